/*
 * On enable, shakes this object's rotation for one second, then slides it along x to its parent's
 * "Mid" child and destroys it; SetUpdate(true) keeps both tweens running while the game is paused.
 */
using UnityEngine;
using DG.Tweening;

public class MergePunch : MonoBehaviour
{
    private void OnEnable()
    {
        transform.DOPunchRotation(new Vector3(0, 0, 10), 1, Random.Range(5, 10), 1).SetUpdate(true).OnComplete(() =>
        {
            transform.DOLocalMoveX(transform.parent.Find("Mid").localPosition.x, 0.3f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(() =>
             {
                 Destroy(this.gameObject);
             });
        });
    }
}
