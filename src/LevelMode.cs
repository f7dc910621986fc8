/*
 * Shows challenge progress and a reminder tip on the main screen. OnPlayBtn saves the speed-up
 * seconds, a timestamp for offline time and the auto-merge remaining time, then loads the
 * "Challenge" scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelMode : MonoBehaviour
{
    public Text curLv;
    public GameObject tip;

    private static LevelMode instance;
    public static LevelMode Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Counts cleared challenges by scanning keys "challenge1" to "challenge50", as levels are
    /// saved. A key counts only when it is stored as 1. The result shows as, for example, "12/50".
    /// </summary>
    void Start()
    {
        int curLvi = 0;
        int totalLv = 50;
        for (int i = 1; i <= totalLv; i++)
        {
            if (PlayerPrefs.GetInt("challenge" + i, 0) == 1)
            {
                curLvi++;
            }
        }
        curLv.text = curLvi + "/" + totalLv;
        CheckChallenge();
    }

    public void OnPlayBtn()
    {
        PlayerPrefs.SetInt("moneyTimeInt", Timer.Instance.moneyTimeInt);
        // ToBinary is stored as text so DateTime.FromBinary can rebuild the exact local time
        // later.
        PlayerPrefs.SetString("offlineTime", System.DateTime.Now.ToBinary().ToString());
        PlayerPrefs.SetInt("AutoMergeTime", AutoMergePop.Instance.remainTime);
        SceneManager.LoadScene("Challenge");
        Time.timeScale = 1;
    }

    void CheckChallenge()
    {
        // The tip is left as it is until "DeagGuide" is nonzero. After that, it shows while
        // "RemainChallenge" (default 3) is above zero.
        int index = PlayerPrefs.GetInt("DeagGuide", 0);
        if(index == 0)
        {
            return;
        }
        int remain = PlayerPrefs.GetInt("RemainChallenge", 3);
        if (remain > 0)
        {
            tip.SetActive(true);
        }
        else
        {
            tip.SetActive(false);
        }
    }

    /// <summary>
    /// Invoke counts in scaled time, so the 20-second recheck stalls while timeScale is 0.
    /// </summary>
    public void CheckChallengeAfter()
    {
        Invoke("CheckChallenge", 20);
    }
}
