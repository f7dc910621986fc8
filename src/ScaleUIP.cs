/*
 * Gives a button a quick bounce by tweening its parent to 110% of the scale recorded on enable and
 * back again, 0.15 s each way, on unscaled time so it also runs while the game is paused.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScaleUIP : MonoBehaviour
{
    Vector3 scale = Vector3.one;
    private void OnEnable()
    {
        // Removing the listener before adding it keeps repeated enables from stacking listeners.
        gameObject.GetComponent<Button>().onClick.RemoveListener(OnButtonClick);
        gameObject.GetComponent<Button>().onClick.AddListener(OnButtonClick);
        scale = transform.parent.localScale;
    }

    public void OnButtonClick()
    {
        transform.parent.DOScale(new Vector3(scale.x * 1.1f, scale.y * 1.1f, scale.z * 1.1f), 0.15f).
            OnComplete(() =>
            {
                transform.parent.DOScale(scale, 0.15f).
                SetUpdate(true);
            }).
            SetUpdate(true);
    }
}
