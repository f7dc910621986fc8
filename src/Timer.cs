/*
 * Runs the speed-up countdown. The remaining seconds live in moneyTimeInt, which drops once per
 * real-time second and is saved on pause and quit. On Start, the saved value is reduced by the
 * seconds spent offline; if time is left, speed-up restarts and counting resumes, otherwise the
 * value is cleared. When the count runs out, TimeFinish subscribers run.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class Timer : MonoBehaviour
{
    public delegate void TimeFinishDe();
    public event TimeFinishDe TimeFinish;
    private static Timer instance;
    
    [HideInInspector]
    public int moneyTimeInt = 0;

    public static Timer Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
    }

    IEnumerator coroutine = null;

    void Start()
    {
        // When the countdown ends, speed-up turns off (tanks fire at the normal rate again) and the
        // remaining seconds reset to 0.
        TimeFinish += delegate () { ShootShop.Instance.StopSpeedUp(); moneyTimeInt = 0; };
        int offlineTime = OfflineReward.Instance.OfflineTime_Seconds();
        moneyTimeInt = PlayerPrefs.GetInt("moneyTimeInt", 0);
        if (moneyTimeInt != 0)
        {
            // Example: 300 saved seconds and 120 offline resume at 180. With 100 saved and 120
            // offline, the value is cleared instead.
            if (moneyTimeInt > offlineTime)
            {
                moneyTimeInt -= offlineTime;
                ShootShop.Instance.StartSpeedUp();
                StartCountDown(moneyTimeInt);
            }
            else
            {
                moneyTimeInt = 0;
                PlayerPrefs.SetInt("moneyTimeInt", 0);
            }
        }
    }

    public void StartCountDown(float time)
    {
        // Stopping the previous coroutine keeps one ticker running, so a new call replaces the
        // remaining time rather than adding a second countdown.
        if(coroutine != null)
        {
            StopCoroutine(coroutine);
        }
        coroutine = CountDown(time);
        StartCoroutine(coroutine);
    }

    /// <summary>
    /// Shows minutes and seconds only; hours are computed but left out. For example, 3725 seconds
    /// gives "02:05".
    /// </summary>
    public string FormatTime(int totalSeconds)
    {
        int hour = totalSeconds / 3600;
        int minute = (totalSeconds - hour * 3600) / 60;
        string cmin = minute < 10 ? "0" + minute : minute.ToString();
        int second = totalSeconds - hour * 3600 - minute * 60;
        string csec = second < 10 ? "0" + second : second.ToString();
        return string.Format("{0}:{1}", cmin, csec);
    }

    IEnumerator CountDown(float time)
    {
        while(time > 0)
        {
            // Decrementing before each wait means CountDown(3) sets 2, 1 and 0, each followed by a
            // one-second wait, then fires TimeFinish.
            time--;
            moneyTimeInt = (int)time;
            yield return new WaitForSecondsRealtime(1);
        }
        if (TimeFinish != null)
        {
            TimeFinish();
        }
    }

    void OnApplicationQuit()
    {
        PlayerPrefs.SetInt("moneyTimeInt", moneyTimeInt);
    }

    void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            PlayerPrefs.SetInt("moneyTimeInt", moneyTimeInt);
        }
    }
}
