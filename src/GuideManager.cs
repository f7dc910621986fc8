/*
 * Drives the tutorial steps. Each guide method points the shared Guide singleton at its highlight
 * rectangle, tweens that rectangle over 0.7 seconds and shows that step's finger. The merge step
 * hides the buy finger and the drag step hides the merge finger, so the steps run in the order
 * buy, merge, drag. Other scripts reach this component through Instance, which stays null until
 * Awake has run.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class GuideManager : MonoBehaviour
{
    public RectTransform buyRect;

    public RectTransform mergeRect;
    public RectTransform dragRect;

    public RectTransform downgradeRect;

    public GameObject buyFinger;

    public GameObject mergeFinger;

    public GameObject dragFinger;

    private static GuideManager instance;

    public static GuideManager Instance
   {
       get
      {
          return instance;
      }
   }

   private void Awake()
   {
       instance = this;
   }

   
    public void BuyGuide()
    {
        Guide.Instance._target = buyRect;
        buyRect.DOScale(new Vector3(1.1f,1.1f,1.1f), 0.7f);
        buyRect.DOLocalMove(new Vector3(0,0,0), 0.7f).OnComplete(() =>
       {
       });

        buyFinger.SetActive(true);
        buyFinger.GetComponentInChildren<BuyFinger>().ReMove(Vector3.zero, false);
    }

    public void MergeGuide()
    {
        Guide.Instance._target = mergeRect;
        buyFinger.SetActive(false);
        mergeRect.DOScale(new Vector3(1f,1f,1f), 0.7f);
        mergeRect.DOLocalMove(new Vector3(67.0f,0,0), 0.7f).OnComplete(() =>
       {
       });
        mergeFinger.SetActive(true);
        mergeFinger.GetComponentInChildren<BuyFinger>().ReMove(Vector3.zero, false);
        
    }

    /// <summary>
    /// Unlike the buy and merge steps, which pass zero and false, this step passes trans and true
    /// to the finger's ReMove.
    /// </summary>
    public void DragGuide(Vector3 trans)
    {
        print(123);
        Guide.Instance._target = dragRect;
        mergeFinger.SetActive(false);
        dragRect.DOScale(new Vector3(1f,1f,1f), 0.7f);
        dragRect.DOLocalMove(new Vector3(145.5f,92.9f,0), 0.7f).OnComplete(() =>
       {
           
       });
        dragFinger.SetActive(true);
        dragFinger.GetComponentInChildren<BuyFinger>().ReMove(trans, true);
    }

    /// <summary>
    /// SetUpdate(true) lets these tweens run while time is paused. This step shows no finger.
    /// </summary>
    public void DowngradeGuide()
   {
       Guide.Instance._target = downgradeRect;
       downgradeRect.DOScale(new Vector3(1f,1f,1f), 0.7f).SetUpdate(true);
        
        downgradeRect.DOLocalMove(new Vector3(0, 0, 0), 0.7f).OnComplete(() =>
       {
       }).SetUpdate(true);

    
    
   }
}
