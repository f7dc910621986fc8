/*
 * Drives the speed-up popup, which buys or extends a timed boost with diamonds or a rewarded ad.
 * OnEnable refreshes the buttons, staggers the panel pieces in, and starts a real-time coroutine.
 * That coroutine shows the remaining seconds from Timer.Instance.moneyTimeInt and scales a bar
 * against 1800 seconds. A first purchase starts a 150-second boost, and later ones add 150 up to
 * 1800. OnBackBtn hides the panel, zeroes its pieces for the next Show and resumes time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SpeedUpPop : MonoBehaviour
{
    public Text starText;
    private int starPrice;
    public Text remaining;
    public Button adbtn;
    public Button starbtn;
    public GameObject speedUpAnima;

    public Transform _image;
    public Transform _content;
    public Transform _timeBar;
    public Transform _adbtn;
    public Transform _starbtn;
    public Transform _back;
    public Transform timeBarFill;

    /// <summary>
    /// Set when a purchase during this opening starts a new boost, so that OnBackBtn plays
    /// speedUpAnima. It is cleared on each enable.
    /// </summary>
    private bool firstSpeedUp =false;

    void OnEnable()
    {
        CheckButton();
        Show();
        if(ShootShop.Instance.speedUp)
        {
         StartCoroutine(CountDown());
        }
        else{
            remaining.text="00:00";
            timeBarFill.localScale = new Vector3(0,1,1);
        }
        firstSpeedUp = false;
    }

    
    void CheckButton()
    {
        // The star button is enabled when the stored star balance covers the current price from
        // ShopManager.
        int money = PlayerPrefs.GetInt("star",0);
        starPrice =  ShopManager.Instance.GetStarPrice();
        starText.text =starPrice.ToString();
        if(money>=starPrice)
        {
            starbtn.interactable =true;
        }
        else{
              starbtn.interactable =false;
        }
        if(!TTADManager.Instance.couldShow)
        {
              adbtn.interactable =false;
        }
        else{
            adbtn.interactable =true;
        }
    }
    public void OnBackBtn()
    {
        gameObject.SetActive(false);
        Reset();
        Time.timeScale =1;
        if(firstSpeedUp)
        {
            speedUpAnima.SetActive(true);
        }
    }

    public void OnStarBtn()
    {
        Diamond.Instance.UseDiamond(starPrice);
        TTADManager.Instance.Consume_Star("SpeedUp", starPrice);
       //设置加速时间
       if(!ShootShop.Instance.speedUp)
       {
           firstSpeedUp = true;
            ShootShop.Instance.StartSpeedUp();
            StartCountDown();
            // Tweens the bar to moneyTimeInt/1800 over 0.5 s. Example: at 150 seconds the x scale
            // is about 0.083.
            timeBarFill.DOScale(new Vector3(Timer.Instance.moneyTimeInt/1800f,1,1),0.5f).SetUpdate(true);
       }
       else{
           AddCountDown();
       }
       CheckButton();
    }

     public void OnAdBtn()
     {
       
        TTADManager.Instance.Ad_Show_Event("DoubleSpeed");
        TTADManager.Instance.Ad_Button_Click("DoubleSpeed");
        TTADManager.Instance.AutoShowReward();
        TTADManager.Instance.CheckRewardEvent();
        // The ad path grants the same boost inside the RewardFinish handler and refreshes the
        // buttons through the CheckButton event.
        TTADManager.Instance.RewardFinish +=()=>
        {
              TTADManager.Instance.Ad_View("DoubleSpeed");
       if(!ShootShop.Instance.speedUp)
       {
           firstSpeedUp = true;
            ShootShop.Instance.StartSpeedUp();
            StartCountDown();
            timeBarFill.DOScale(new Vector3(Timer.Instance.moneyTimeInt/1800f,1,1),0.5f).OnComplete(() =>
            {

            }).SetUpdate(true);
       }
       else{
           AddCountDown();
       }
        };
        TTADManager.Instance.CheckButton +=()=>
        {
             CheckButton();
        };
     }

     void Show()
     {
       // Delays step by 0.07 s so the six pieces pop in one after another; the last one finishes
       // 0.65 s after opening.
       _image.DOScale(1,0.3f).SetEase(Ease.OutBack).SetUpdate(true);
       _content.DOScale(1,0.3f).SetEase(Ease.OutBack).SetUpdate(true).SetDelay(0.07f);
       _timeBar.DOScale(1,0.3f).SetEase(Ease.OutBack).SetUpdate(true).SetDelay(0.14f);
       _adbtn.DOScale(1,0.3f).SetEase(Ease.OutBack).SetUpdate(true).SetDelay(0.21f);
       _starbtn.DOScale(1,0.3f).SetEase(Ease.OutBack).SetUpdate(true).SetDelay(0.28f);
       _back.DOScale(1,0.3f).SetEase(Ease.OutBack).SetUpdate(true).SetDelay(0.35f);
     }

     void Reset()
     {
        _back.localScale =Vector3.zero;
       _adbtn.localScale = Vector3.zero;
        _content.localScale = Vector3.zero;
       _image.localScale = Vector3.zero;
       _starbtn.localScale = Vector3.zero;
       _timeBar.localScale = Vector3.zero;
     }

     public void StartCountDown()
     {
        Timer.Instance.StartCountDown(150);
        StartCoroutine(CountDown());
     }

     public void AddCountDown()
     {
          // Above 1650, another 150 would pass 1800, so the time is set to exactly 1800. Example:
          // 1700 becomes 1800, while 1000 becomes 1150.
          if(Timer.Instance.moneyTimeInt>1650)
          {
              Timer.Instance.StartCountDown(1800);
          }
          else{
              Timer.Instance.StartCountDown(Timer.Instance.moneyTimeInt+150); 
              timeBarFill.DOScale(new Vector3(Timer.Instance.moneyTimeInt/1800f,1,1),0.5f).SetUpdate(true);
          }
     }

     IEnumerator CountDown()
     {
         while(true)
         {
         int totalRewardTime = Timer.Instance.moneyTimeInt;
         remaining.text = Timer.Instance.FormatTime(totalRewardTime);
// With no boost the bar updates after the one-second wait, and during a boost before it. Both use
// the time read at the top of the pass.
if(!ShootShop.Instance.speedUp)
{
yield return new WaitForSecondsRealtime(1);
 timeBarFill.localScale = new Vector3(totalRewardTime/1800f,1,1);
}
else{
 timeBarFill.localScale = new Vector3(totalRewardTime/1800f,1,1);
yield return new WaitForSecondsRealtime(1);
}
         }
     }
}
