/*
 * Asks the player to confirm deleting a turret. On enable it pauses time, scales the popup in, and
 * shows the sprite and starting price of the turret at fortIndex. Confirm refunds coins and clears
 * the turret through tankMerge. Cancel scales the popup out and resets the turret, and both
 * buttons start time again.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TrashPop : MonoBehaviour
{
    public GameObject trashPop;
    public Image fort;
    public Text gold;
    public Button confirm;
    public Button cancle;

    [HideInInspector]
    public int fortIndex = 0;
    [HideInInspector]
    public TankMerge tankMerge;

    private void OnEnable()
    {
        Time.timeScale = 0;
        trashPop.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack).SetUpdate(true);
        // fortIndex is read here, so it has to hold the turret's index by the time the object is
        // enabled.
        fort.sprite = ShopManager.Instance.fortSprite[fortIndex];
        float getGold = ShopManager.Instance.fortInitPrice[fortIndex];
        gold.text ="$"+ Conversion.StringUnit(getGold);
        confirm.onClick.AddListener(delegate { 
            Time.timeScale = 1;
            Destroy(gameObject);
            tankMerge.ClearSelf();
            // The refund is ten coins of a tenth of the turret's starting price each, e.g. 500
            // pays 500.
            FlyDiamond.Instance.DestroyBrick(GameObject.Find("trashcan").transform, getGold / 10, true, true);
        });
        cancle.onClick.AddListener(delegate
        {
            Time.timeScale = 1;
            trashPop.transform.DOScale(0, 0.3f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(delegate {
                Destroy(gameObject);
                tankMerge.ResetSelf();
            });            
        });
    }
}
