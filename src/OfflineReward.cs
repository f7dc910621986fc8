/*
 * Tracks time spent away from the game and pays gold for it. The quit or pause time is stored in
 * PlayerPrefs as a binary DateTime. On start or resume, the minutes since then (capped at 180)
 * times the saved total level times 30 give the reward, shown in a popup that pauses the game
 * until one of three claim methods pays it out. Resuming also takes the seconds away off the money
 * timer and the auto-merge timer. Separately, a remote time query resets daily counters when the
 * day of year changes.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using System.Collections.Generic;


public class OfflineReward : MonoBehaviour
{
    public GameObject offlineGO;
    public Transform goldPos;
    public Text offlineGold;
    DateTime currentDate;
    DateTime oldDate;
    float offlineGoldInt = 0;

    static OfflineReward instance;
    public static OfflineReward Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
        StartCoroutine(GetNetWorkTime());
    }
    void Start()
    {
        // The stored stamp is read here, before SetCurrentTime overwrites it five seconds later.
        AutoPopOffline();
        Invoke("SetCurrentTime", 5);
    }

    void SetCurrentTime()
    {
        PlayerPrefs.SetString("offlineTime", DateTime.Now.ToBinary().ToString());
    }

    void OnApplicationQuit()
    {
        PlayerPrefs.SetString("offlineTime", DateTime.Now.ToBinary().ToString());
        PlayerPrefs.SetFloat("TotalLevel", Plantform.Instance.GetTotalLevel());
    }

    void OnApplicationPause(bool isPause)
    {

        if (isPause)
        {
            PlayerPrefs.SetString("offlineTime", DateTime.Now.ToBinary().ToString());
            PlayerPrefs.SetFloat("TotalLevel", Plantform.Instance.GetTotalLevel());
        }
        else
        {
            // Until the DeagGuide flag is set, resuming does not count offline time.
            if (PlayerPrefs.GetInt("DeagGuide", 0) == 0)
                return;
            int timeSpan = OfflineTime_Seconds();
            int money = Timer.Instance.moneyTimeInt;
            if (money != 0)
            {
                // Time away is taken off the money timer; if it exceeds what was left, the timer
                // is set to 1 rather than 0. With 300 s left and 120 s away, 180 s remain.
                if (money > timeSpan)
                {
                    Timer.Instance.moneyTimeInt -= timeSpan;
                }
                else
                {
                    Timer.Instance.moneyTimeInt = 1;
                }
            }

            int automerge = AutoMergePop.Instance.remainTime;
            if (automerge != 0)
            {
                if (automerge > timeSpan)
                {
                    // The same rule restarts auto merge with the time that is left, or with 1.
                    AutoMergePop.Instance.StartAutoMerge(automerge - timeSpan);
                }
                else
                {
                    AutoMergePop.Instance.StartAutoMerge(1);
                }
            }

            AutoPopOffline();
        }
    }



    public void GetOfflineReward()
    {
        offlineGO.SetActive(false);
        Time.timeScale = 1;
        // Claims send ten coins of a tenth each, of a fifth after an ad, or of a third for 5 stars:
        // 54000 pays 54000, 108000 or 180000.
        float gold = offlineGoldInt / 10;
        FlyDiamond.Instance.DestroyBrick(goldPos, gold, false, true);
        TTADManager.Instance.Click_Award("OfflineReward");
        if (CheckIn.Instance.autoPop)
        {
            CheckIn.Instance.OnOpenBtn();
        }

    }

    public void GetAdOfflineReward()
    {
        TTADManager.Instance.Ad_Show_Event("offline_reward");
        TTADManager.Instance.Ad_Button_Click("offline_reward");
        TTADManager.Instance.AutoShowReward();
        TTADManager.Instance.CheckRewardEvent();
        // The reward is paid only from the RewardFinish handler, once the ad has finished.
        TTADManager.Instance.RewardFinish += () =>
        {

            TTADManager.Instance.Ad_View("offline_reward");
            float gold = offlineGoldInt / 5;
            FlyDiamond.Instance.DestroyBrick(goldPos, gold, false, true);
            TTADManager.Instance.Click_Award("OfflineReward");
            offlineGO.SetActive(false);
            Time.timeScale = 1;
            if (CheckIn.Instance.autoPop)
            {
                CheckIn.Instance.OnOpenBtn();
            }
        };
    }

    public void GetStarOfflineReward()
    {
        Time.timeScale = 1;
        offlineGO.SetActive(false);
        float gold = offlineGoldInt / 3;
        FlyDiamond.Instance.DestroyBrick(goldPos, gold, false, true);
        TTADManager.Instance.Click_Award("OfflineReward");
        // Five stars are spent and reported for the payout of a third.
        Diamond.Instance.UseDiamond(5);
        TTADManager.Instance.Consume_Star("Offlineline", 5);
        if (CheckIn.Instance.autoPop)
        {
            CheckIn.Instance.OnOpenBtn();
        }
    }

    void AutoPopOffline()
    {
        if (PlayerPrefs.GetInt("DeagGuide", 0) == 0)
            return;
        // A stored FromChallenge flag skips one popup and is cleared, so the next start is counted
        // again.
        if (PlayerPrefs.GetInt("FromChallenge", 0) == 1)
        {
            PlayerPrefs.SetInt("FromChallenge", 0);
            return;
        }
        int timeSpan = OfflineTime();
        // Below 5 minutes no popup appears and nothing is paid.
        if (timeSpan >= 5)
        {
            offlineGO.SetActive(true);
            ShootShop.Instance.OnShopBackBtn();
            // Time.timeScale stays 0 until a claim method sets it back to 1.
            Time.timeScale = 0;
            if (timeSpan > 180)
                timeSpan = 180;
            // Uses the TotalLevel saved at quit or pause, falling back to the current total level;
            // with TotalLevel 4 and 20 minutes the reward is 4 × 30 × 20 = 2400.
            offlineGoldInt = PlayerPrefs.GetFloat("TotalLevel", Plantform.Instance.GetTotalLevel()) * 30 * timeSpan;
            offlineGold.text = "$" + Conversion.StringUnit(offlineGoldInt);
        }
    }

    int OfflineTime()
    {
        currentDate = System.DateTime.Now;
        // With no stored stamp the default is the current time, so the difference is 0 and no
        // reward follows.
        long temp = Convert.ToInt64(PlayerPrefs.GetString("offlineTime", currentDate.ToBinary().ToString()));
        DateTime oldDate = DateTime.FromBinary(temp);
        System.TimeSpan difference = currentDate.Subtract(oldDate);
        // The result is whole minutes, truncated, so 4 minutes 59 seconds gives 4.
        return (int)difference.TotalMinutes;
    }

    public int OfflineTime_Seconds()
    {
        currentDate = System.DateTime.Now;
        long temp = Convert.ToInt64(PlayerPrefs.GetString("offlineTime", currentDate.ToBinary().ToString()));
        DateTime oldDate = DateTime.FromBinary(temp);
        System.TimeSpan difference = currentDate.Subtract(oldDate);
        return (int)difference.TotalSeconds;
    }

    IEnumerator GetNetWorkTime()
    {
        WWW req = new WWW("http://www.hko.gov.hk/cgi-bin/gts/time5a.pr?a=2");
        yield return req;

        if (req.error == null)
        {
            int lastDay = PlayerPrefs.GetInt("DayOfYear", 0);
            // The part of the response after the first '=' must begin with 10 digits, read as
            // seconds since the Unix epoch; appending seven zeros turns them into the
            // 100-nanosecond ticks that TimeSpan takes.
            string timeStamp = req.text.Split('=')[1].Substring(0, 10);
            // The epoch is converted to local time first, so now comes out in local time.
            DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            long lTime = long.Parse(timeStamp + "0000000");
            TimeSpan toNow = new TimeSpan(lTime);
            DateTime now = dtStart.Add(toNow);

            // A day-of-year other than the stored one counts as a new day (also after the new
            // year, when it is smaller) and resets the daily counters.
            if ((now.DayOfYear - lastDay) != 0)
            {
                PlayerPrefs.SetInt("DayOfYear", now.DayOfYear);
                PlayerPrefs.SetInt("NewDay", 1);
                PlayerPrefs.SetInt("giftLevel", 1);
                PlayerPrefs.SetInt("adViewNumber", 0);
                PlayerPrefs.SetInt("FreeTurnTable", 3);
                PlayerPrefs.SetInt("RemainChallenge", 3);
            }
        }
        else
        {
            // On an error the request is retried every 5 s of real time, so retries continue while
            // the game is paused, until one succeeds.
            yield return new WaitForSecondsRealtime(5);
            StartCoroutine(GetNetWorkTime());
        }
    }

}
