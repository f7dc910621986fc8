/*
 * Runs a three-tier gift that pays diamonds for watching ads. Tiers 1, 2 and 3 need 2, 3 and 5
 * views and pay 5, 7 and 10 diamonds per view. The tier is saved under "giftLevel" and the views
 * within the current tier under "adViewNumber", so progress survives restarts. After tier 3 the
 * gift is finished, and the button stays disabled with a received label. OnAdBtn shows a rewarded
 * ad, and the view is granted through OnBtn when TTADManager raises RewardFinish.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarGift : MonoBehaviour
{

    /// <summary>
    /// Starts at 1 and is replaced by the saved tier in InitUI.
    /// </summary>
    private int giftLevel = 1;
    public Text rewardText;
    public Text persent;

    public Image adImage;

    public Button adBtn;

    public Transform generatePos;
    // Use this for initialization
    void Start()
    {
        InitUI();
    }

    private void OnEnable()
    {
        // On the first enable, OnEnable runs before Start, so giftLevel is still 1 here. InitUI
        // then applies the saved tier and disables the button if the gift is finished.
        CheckButton();
    }

    public void OnAdBtn()
    {
        TTADManager.Instance.Ad_Show_Event("StarGift");
        TTADManager.Instance.Ad_Button_Click("StarGift");
        TTADManager.Instance.AutoShowReward();
        TTADManager.Instance.CheckRewardEvent();
        // The reward is granted from this handler when TTADManager raises RewardFinish, not at the
        // click itself.
        TTADManager.Instance.RewardFinish += ()=>
        {
             TTADManager.Instance.Ad_View("StarGift");
            OnBtn();
        };
    }

    public void OnBtn()
    {
        // The incremented count is saved before the tier check and reset to 0 when a tier
        // completes. Example in tier 1 with one saved view: the count is saved as 2, which meets
        // the goal of 2, so it returns to 0, the tier becomes 2 and the labels read "0/3" and
        // "+7".
        int adViewNumber = PlayerPrefs.GetInt("adViewNumber",0);
        PlayerPrefs.SetInt("adViewNumber", adViewNumber + 1);
        if(giftLevel == 1)
        {
            FlyDiamond.Instance.IAP_Star(generatePos);
            Diamond.Instance.GetDiamond(5);
            TTADManager.Instance.Get_Coins(5,"StarGift");
            if(adViewNumber + 1 >= 2)
            {
                  PlayerPrefs.SetInt("adViewNumber", 0);
                  giftLevel = 2;
                  PlayerPrefs.SetInt("giftLevel", giftLevel);
                  persent.text = "0/3";
                  rewardText.text = "+" + 7;
            }else
            {
                persent.text = (adViewNumber+1) + "/" + 2;
            }
        }else if(giftLevel == 2)
        {
            FlyDiamond.Instance.IAP_Star(generatePos);
            Diamond.Instance.GetDiamond(7);
            TTADManager.Instance.Get_Coins(7,"StarGift");
            if(adViewNumber + 1 >= 3)
            {
                  PlayerPrefs.SetInt("adViewNumber", 0);
                  giftLevel = 3;
                  PlayerPrefs.SetInt("giftLevel", giftLevel);
                  persent.text = "0/5";
                  rewardText.text = "+" + 10;
            }else
            {
                persent.text = (adViewNumber+1) + "/" + 3;
            }
        }else if(giftLevel == 3)
        {
            FlyDiamond.Instance.IAP_Star(generatePos);
            Diamond.Instance.GetDiamond(10);
            TTADManager.Instance.Get_Coins(10,"StarGift");
            if(adViewNumber + 1 >= 5)
            {
               PlayerPrefs.SetInt("adViewNumber", 0);
                giftLevel = 4;
                PlayerPrefs.SetInt("giftLevel", giftLevel);
                // Tier 3 is the last one: finishing it disables the button, and the final branch
                // of InitUI keeps it disabled on later runs.
                adBtn.interactable = false;
                if(Application.systemLanguage == SystemLanguage.Chinese||Application.systemLanguage == SystemLanguage.ChineseSimplified)
               {
                   persent.text = "已领取";
               }else
               {
                   persent.text = "RECEIVED";
               }
            }else
            {
                persent.text = (adViewNumber+1) + "/" + 5;
            }
        }   
        

    }

    private void InitUI()
    {
        int adViewNumber = PlayerPrefs.GetInt("adViewNumber",0);
        giftLevel = PlayerPrefs.GetInt("giftLevel", 1);
        if(giftLevel == 1)
        {
            rewardText.text = "+" + 5;
            persent.text = adViewNumber + "/2";
        }else if(giftLevel == 2)
        {
            rewardText.text = "+" + 7;
            persent.text = adViewNumber + "/3";
        }else if(giftLevel == 3)
        {
             rewardText.text = "+" + 10;
            persent.text = adViewNumber + "/5";
        }else
        {
            // Any saved tier outside 1 to 3 ends up here and is shown as finished.
            rewardText.text = "+" + 10;
            adBtn.interactable = false;
            if(Application.systemLanguage == SystemLanguage.Chinese||Application.systemLanguage == SystemLanguage.ChineseSimplified)
               {
                   persent.text = "已领取";
               }else
               {
                   persent.text = "RECEIVED";
               }
        }
    }


    private void CheckButton()
    {
        // The button is on while an ad is available and the gift is not finished (tiers 1 to 3).
        if(TTADManager.Instance.couldShow && giftLevel >= 1 && giftLevel <= 3)
        {
            adBtn.interactable = true;
            // The ad image keeps its color and uses full alpha while the button works, dropping to
            // 0.3 alpha when it does not.
            adImage.color = new Color(adImage.color.r,adImage.color.g,adImage.color.b, 1);
        }else
        {
            adBtn.interactable = false;
            adImage.color = new Color(adImage.color.r,adImage.color.g,adImage.color.b, 0.3f);
        }
    }
}
