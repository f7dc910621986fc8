/*
 * Singleton popup that shows the current and next fort sprites for a level-up, pauses the game,
 * and exposes four events that other code subscribes to. OpenPop clears every subscriber before
 * showing, so handlers added before it are dropped. ClosePop fires the back events. OnAdBtn hooks
 * the ad manager's RewardFinish to fire the finish events, hide the popup and call ShootShop's
 * back handler. Time scale returns to 1 only when a Quick subscriber is present.
 */
using UnityEngine;
using UnityEngine.UI;


public class FortLevelUp : MonoBehaviour
{
    private static FortLevelUp instance;
    public static FortLevelUp Instance { get => instance; }

    public GameObject fortLevelUpPop;
    public Image curFort;
    public Image nextFort;
    public Button adBtn;
    private void Awake()
    {
        instance = this;
    }

    public event AdDe AdFinish;
    public event AdDeQuick AdFinishQuick;
    public event AdBackDe AdBack;
    public event AdBackDeQuick AdBackQuick;
    //打开升级弹窗
    public void OpenPop(int level)
    {
        // Reset here so handlers attached for an earlier popup do not run for this one.
        AdFinish = null;
        AdBack = null;
        AdFinishQuick = null;
        AdBackQuick = null;
        curFort.sprite = ShopManager.Instance.fortSprite[level - 1];
        nextFort.sprite = ShopManager.Instance.fortSprite[level + 1];

        // The ad button can be pressed only while the ad manager reports that an ad can be shown.
        if (TTADManager.Instance.couldShow)
        {
            adBtn.interactable = true;
        }
        else
        {
            adBtn.interactable = false;
        }

        fortLevelUpPop.SetActive(true);
        Time.timeScale = 0;
    }
    //关闭升级弹窗
    public void ClosePop()
    {
        fortLevelUpPop.SetActive(false);
        if (AdBack != null)
        {
            AdBack();
        }
        if(AdBackQuick!=null)
        {
            AdBackQuick();
            Time.timeScale = 1;
        }
    }

    //看广告升级
    public void OnAdBtn(int level)
    {
        TTADManager.Instance.Ad_Show_Event("FortLevelUp");
        TTADManager.Instance.Ad_Button_Click("FortLevelUp");
        TTADManager.Instance.AutoShowReward();
        TTADManager.Instance.CheckRewardEvent();
        TTADManager.Instance.RewardFinish += delegate ()
        {
            TTADManager.Instance.Ad_View("FortLevelUp");
            if (AdFinish != null)
            {
                AdFinish();
            }
            if (AdFinishQuick != null)
            {
                AdFinishQuick();
                Time.timeScale = 1;
            }
            fortLevelUpPop.SetActive(false);
            ShootShop.Instance.OnShopBackBtn();
        };   
    }

    /// <summary>
    /// Four parameterless delegate types back the events above, one type per event.
    /// </summary>
    public delegate void AdDe();
    public delegate void AdDeQuick();

    public delegate void AdBackDe();
    public delegate void AdBackDeQuick();
}
