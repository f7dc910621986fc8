/*
 * Runs the seven-day check-in popup. After a web request succeeds, CheckNewDay reads the NewDay
 * preference, shows the tips and may open the popup. OnOpenBtn pauses time and marks the days
 * already claimed. OnClaimBtn, or the ad reward handler added by OnAdBtn, pays the day's diamonds,
 * increments CheckInDay and clears NewDay. The ad reward is doubled. The popup tweens use
 * SetUpdate(true), so they still play while Time.timeScale is 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CheckIn : MonoBehaviour
{   
    public GameObject tip_main;
    public GameObject tip_checkin;
    public GameObject checkInPop;
    public GameObject[] gettedGOs;
    public Button claimBtn;
    public Button adBtn;
    public GameObject tomorrow;
    public Transform content;//界面
    [HideInInspector]
    public bool autoPop =false;

    /// <summary>
    /// Indexed by the CheckInDay count before it is incremented, so day one pays 5 and day seven
    /// pays 40.
    /// </summary>
    private int[] rewards;//每次签到的奖励

    public Transform generateStarPos;

    private static CheckIn instance;
    public static CheckIn Instance{
        get{
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        StartCoroutine(CheckNetWork());
        rewards =new []{5,7,10,15,20,30,40};
    }


    #region Network
    /// <summary>
    /// Waits for the request and then 3 s of real time. On an error it waits 5 s of scaled time and
    /// starts a fresh copy of itself, so it retries until a request succeeds.
    /// </summary>
    IEnumerator CheckNetWork()
    {
        WWW req = new WWW("http://www.hko.gov.hk/cgi-bin/gts/time5a.pr?a=2");
        yield return req;
        yield return new WaitForSecondsRealtime(3);
        if(req.error==null)
        {
            CheckNewDay();
        }
        else{
            yield return new WaitForSeconds(5f);
            StartCoroutine(CheckNetWork());
        }
    }

      #endregion


    #region Check

    void CheckNewDay()
    {
       // A NewDay value above 0 means today's reward is unclaimed; both claim handlers set it back
       // to 0.
       int  newDay = PlayerPrefs.GetInt("NewDay",0);
        if(newDay>0)
        {
            tip_main.SetActive(true);
            tip_checkin.SetActive(true);
            autoPop =true;
            // The popup opens by itself only when the offline-reward panel is hidden and DeagGuide
            // is nonzero. Otherwise only the tips and autoPop are set.
            if(!OfflineReward.Instance.offlineGO.activeSelf)
            {
           if(PlayerPrefs.GetInt("DeagGuide",0)==0)
          {
              return;
          }
           OnOpenBtn();
            }
        }
        else{
             tip_main.SetActive(false);
             tip_checkin.SetActive(false);
             autoPop =false;
        }
    }
    #endregion


    #region  UI
    public void OnOpenBtn()
    {
        CheckButton();
        checkInPop.SetActive(true);
        content.DOScale(0,0.3f).From().SetUpdate(true).SetEase(Ease.OutBack);
        int gettedCount = PlayerPrefs.GetInt("CheckInDay",0);
        // A count of 7 or more means the whole week was claimed, so the cycle restarts at day one
        // before the claimed markers are shown.
        if(gettedCount>=7)
        {
            PlayerPrefs.SetInt("CheckInDay",0);
            gettedCount =0;
        }
        for(int i =0;i<gettedCount;i++)
        {
            gettedGOs[i].SetActive(true);
        }
        // Every open pauses game time and calls ResetFort on each TankMerge in the scene.
        // OnCloseBtn sets timeScale back to 1 once its tween ends.
        Time.timeScale =0;
        TankMerge[] tankMerges = FindObjectsOfType<TankMerge>();
        for(int i = 0;i<tankMerges.Length;i++)
        {
           tankMerges[i].ResetFort();
        }
    }

    public void OnCloseBtn()
    {
        content.DOScale(0,0.3f).SetUpdate(true).SetEase(Ease.InBack).OnComplete(()=>
        {
            checkInPop.SetActive(false);
            content.localScale = Vector3.one;
            Time.timeScale =1;
        });
    }

    public void OnClaimBtn()
    {
        // The count before the increment picks both the reward and the marker. Example: with
        // CheckInDay 2, rewards[2] pays 10 diamonds, marker 2 appears and the count becomes 3.
        int getCoun = PlayerPrefs.GetInt("CheckInDay",0);
        PlayerPrefs.SetInt("CheckInDay",getCoun+1);
        PlayerPrefs.SetInt("NewDay",0);
        FlyDiamond.Instance.IAP_Star(generateStarPos);
        Diamond.Instance.GetDiamond(rewards[getCoun]);
        TTADManager.Instance.Get_Coins(rewards[getCoun], "CheckIn");
          tip_main.SetActive(false);
         tip_checkin.SetActive(false);
        autoPop =false;
         gettedGOs[getCoun].SetActive(true);
         gettedGOs[getCoun].transform.DOScale(0,0.2f).SetUpdate(true).From();
          claimBtn.gameObject.SetActive(false);
            adBtn.gameObject.SetActive(false);
            tomorrow.SetActive(true);
            TTADManager.Instance.Daily_Reward(getCoun + 1, "no");
    }

    public void OnAdBtn()
    {  
          TTADManager.Instance.Ad_Show_Event("CheckIn");
            TTADManager.Instance.Ad_Button_Click("CheckIn");
            TTADManager.Instance.AutoShowReward();
            TTADManager.Instance.CheckRewardEvent();
           // The payout runs in a handler added to RewardFinish and pays twice the day's amount.
           // Example: on day three, 10 becomes 20.
           TTADManager.Instance.RewardFinish +=()=>
           {
            TTADManager.Instance.Ad_View("CheckIn");
            int getCoun = PlayerPrefs.GetInt("CheckInDay",0);
        PlayerPrefs.SetInt("CheckInDay",getCoun+1);
        PlayerPrefs.SetInt("NewDay",0);
        FlyDiamond.Instance.IAP_Star(generateStarPos);
        Diamond.Instance.GetDiamond(rewards[getCoun]*2);
        TTADManager.Instance.Get_Coins(rewards[getCoun]*2, "CheckIn");
          tip_main.SetActive(false);
         tip_checkin.SetActive(false);
        autoPop =false;
         gettedGOs[getCoun].SetActive(true);
         gettedGOs[getCoun].transform.DOScale(0,0.2f).SetUpdate(true).From();

            claimBtn.gameObject.SetActive(false);
            adBtn.gameObject.SetActive(false);
            tomorrow.SetActive(true);
            TTADManager.Instance.Daily_Reward(getCoun + 1, "yes");
           };
    }

    void CheckButton()
    {
        // With no pending day, both buttons are hidden and the tomorrow label is shown. Otherwise
        // claim is enabled, and the ad button follows TTADManager.Instance.couldShow.
        int newDay = PlayerPrefs.GetInt("NewDay",0);
        if(newDay<=0)
        {
            claimBtn.gameObject.SetActive(false);
            adBtn.gameObject.SetActive(false);
            tomorrow.SetActive(true);
        }
        else{
               if(newDay>0)
               {
                 claimBtn.interactable =true;
               }
               else{
                   claimBtn.interactable =false;
               }

                if(TTADManager.Instance.couldShow)
                {
                     adBtn.interactable =true;
                }
                else{
                       adBtn.interactable =false;
                }
        }
    }
    #endregion
}
