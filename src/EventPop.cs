/*
 * Runs a paused popup that shows either a package panel or an earnings panel, chosen by type
 * before the object is enabled. Enabling pauses time, shows the chosen panel, sets the buttons
 * from the stored star count and the TTADManager couldShow flag, and scales the parts in. Each
 * purchase path pays with stars or a rewarded ad, applies its reward, and then closes through
 * OnBackBtn. Deactivating the object triggers OnDisable, which hides the panels and sets their
 * scale to zero for the next opening.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class EventPop : MonoBehaviour {

    public Text starText1;
    public Text starText2;
    /// <summary>
    /// Set in CheckButton on each enable and charged by both star handlers, so the amount charged
    /// matches the price shown.
    /// </summary>
    private int starPrice;

    public GameObject package;
    public GameObject earnings;
    public Transform back;

    public Button adbtn_package;
    public Button adbtn_earnings;
    public Button starbtn_package;
    public Button starbtn_earnings;

    [HideInInspector]
    public int type = 1;
    
    void OnEnable()
    {
        Time.timeScale = 0;
        if(type == 1)
        {
            package.SetActive(true);
        }
        if (type == 2)
        {
            earnings.SetActive(true);
        }
        CheckButton();
        Show();
    }

    void CheckButton()
    {
        int star = PlayerPrefs.GetInt("star", 0);
        starPrice = ShopManager.Instance.GetStarPrice();
        starText1.text = starPrice.ToString();
        starText2.text = starPrice.ToString();
        // The star buttons open only when the stored count covers the price. With 5 stars and a
        // price of 6, both stay disabled.
        if (star >= starPrice)
        {
            starbtn_package.interactable = true;
            starbtn_earnings.interactable = true;
        }
        else
        {
            starbtn_package.interactable = false;
            starbtn_earnings.interactable = false;
        }

        if (TTADManager.Instance.couldShow)
        {
            adbtn_earnings.interactable = true;
            adbtn_package.interactable = true;
        }
        else
        {
            adbtn_earnings.interactable = false;
            adbtn_package.interactable = false;
        }
    }

    void OnDisable()
    {
        package.SetActive(false);
        earnings.SetActive(false);
        Reset();
    }

    public void OnBackBtn()
    {
        gameObject.SetActive(false);
        Eventt.Instance.DelayMove();
        // Restores time after the pause set in OnEnable.
        Time.timeScale = 1;
    }
    
    //使用广告
    public void OnAdBtn_Earning()
    {
        TTADManager.Instance.Ad_Show_Event("UFO_Earningx5");
        TTADManager.Instance.Ad_Button_Click("UFO_Earningx5");
        TTADManager.Instance.AutoShowReward();
        TTADManager.Instance.CheckRewardEvent();
        // The handler runs when RewardFinish is raised, so the buff and the closing happen only
        // after the ad has finished.
        TTADManager.Instance.RewardFinish += delegate
        {
            TTADManager.Instance.Ad_View("UFO_Earningx5");
            FlyDiamond.Instance.StartAddtionBuff();
            Eventt.Instance.DelayMove();
            ObjectManager.Instance.fiveAnima.SetActive(true);
            OnBackBtn();
        };
    }

    public void OnStarBtn_Earning()
    {
        // Charges the price cached at enable. The button was made interactable only if the stars
        // covered that price when the popup opened.
        Diamond.Instance.UseDiamond(starPrice);
        TTADManager.Instance.Consume_Star("Earningx5", starPrice);
        FlyDiamond.Instance.StartAddtionBuff();
        Eventt.Instance.DelayMove();
        ObjectManager.Instance.fiveAnima.SetActive(true);
        OnBackBtn();
    }

    public void OnAdBtn_Package()
    {
        TTADManager.Instance.Ad_Show_Event("UFO_FortPackage");
        TTADManager.Instance.Ad_Button_Click("UFO_FortPackage");
        TTADManager.Instance.AutoShowReward();
        TTADManager.Instance.CheckRewardEvent();
        TTADManager.Instance.RewardFinish += delegate
        {
            TTADManager.Instance.Ad_View("UFO_FortPackage");
            FlyDiamond.Instance.StartAddtionBuff();
            PackageManager.Instance.GenerateByEvent();
            Eventt.Instance.DelayMove();
            OnBackBtn();
        };
    }

    public void OnStarBtn_Package()
    {
        Diamond.Instance.UseDiamond(starPrice);
        TTADManager.Instance.Consume_Star("FortPackage", starPrice);
        PackageManager.Instance.GenerateByEvent();
        Eventt.Instance.DelayMove();
        OnBackBtn();
    }

    void Show()
    {
        package.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetUpdate(true);
        // Delays of 0.1 and 0.2 seconds stagger the parts. Unscaled updates let them play while
        // timeScale is 0.
        earnings.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetUpdate(true).SetDelay(0.1f);
        back.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetUpdate(true).SetDelay(0.2f);
    }

    void Reset()
    {
        // Zero scale gives Show a starting point of nothing, so each opening grows from zero.
        back.localScale = Vector3.zero;
        package.transform.localScale = Vector3.zero;
        earnings.transform.localScale = Vector3.zero;
    }
}
