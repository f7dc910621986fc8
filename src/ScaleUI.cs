/*
 * Gives a button a click pulse: it grows to 1.1 times the scale recorded at enable over 0.15 s,
 * then shrinks back, in unscaled time.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ScaleUI : MonoBehaviour
{
    Vector3 scale = Vector3.one;
    private void OnEnable()
    {
        // Removing first keeps repeated enables from adding the listener twice.
        GetComponent<Button>().onClick.RemoveListener(OnButtonClick);
        GetComponent<Button>().onClick.AddListener(OnButtonClick);
        scale = transform.localScale;
    }

    public void OnButtonClick()
    {
        transform.DOScale( new Vector3(scale.x*1.1f,scale.y*1.1f,scale.z*1.1f), 0.15f).OnComplete(delegate {
            transform.DOScale(scale, 0.15f).SetUpdate(true);
        }).SetUpdate(true);
    }
}
