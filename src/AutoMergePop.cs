/*
 * Runs a timed auto-merge bought from a popup with an ad or with stars: once a second it finds two
 * equal turrets in slots 0 to 9 and merges them into the next level. StartAutoMerge drives it by
 * running the AutoMergeCD countdown, which starts the AutoMerge scan loop and stops it when time
 * runs out. The seconds left are kept in remainTime and saved to PlayerPrefs on pause or quit.
 * Start reduces them by the offline time, so a countdown resumes with the seconds that are still
 * left. OnOpenBtn calls CheckButton, which sets starPrice before the star button can be used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AutoMergePop : MonoBehaviour
{
    private static AutoMergePop instance;
    public static AutoMergePop Instance
    {
        get { return instance; }
    }

    public Text starText;
    private int starPrice;

    public GameObject autoMergePop;
    public Transform popTrans;
    public Button adBtn;
    public Button starBtn;//钻石自动3分钟
    public GameObject cdGo;
    public Text cdText;

    [HideInInspector]
    public int remainTime = 0;

    private void Awake()
    {
        instance = this;
    }
    private void Start()
    {
        // Example: with 180 seconds saved and 60 offline, the countdown resumes at 120; with 200
        // offline the saved time is cleared instead.
        int offlineTime = OfflineReward.Instance.OfflineTime_Seconds();
        remainTime = PlayerPrefs.GetInt("AutoMergeTime",0);
        if (remainTime != 0)
        {
            if(remainTime > offlineTime)
            {
                remainTime -= offlineTime;
                StartAutoMerge(remainTime);
            }
            else
            {
                remainTime = 0;
                PlayerPrefs.SetInt("AutoMergeTime", 0);
            }
        }
    }

    public void OnOpenBtn()
    {
        CheckButton();
        autoMergePop.SetActive(true);
        // From() grows the popup from scale 0 to its current scale; SetUpdate(true) lets it play
        // while timeScale is 0.
        popTrans.DOScale(0, 0.3f).From().SetUpdate(true).SetEase(Ease.OutBack);
    }
    public void OnCloseBtn()
    {
        // The ad flow sets timeScale to 0, so closing the popup starts time again.
        if (Time.timeScale == 0)
        {
            Time.timeScale = 1;
        }
        // Scale is reset to one after hiding, so the next From() tween in OnOpenBtn grows to full
        // size instead of from 0 to 0.
        popTrans.DOScale(0, 0.3f).SetUpdate(true).SetEase(Ease.InBack).OnComplete(delegate { autoMergePop.SetActive(false);popTrans.localScale = Vector3.one; });
    }

    public void OnAdBtn()
    {
        // Time stays paused while the ad plays; the reward handler starts it again after granting
        // 180 seconds.
        Time.timeScale = 0;
        TTADManager.Instance.Ad_Show_Event("AutoMerge");
        TTADManager.Instance.Ad_Button_Click("AutoMerge");
        TTADManager.Instance.AutoShowReward();
        TTADManager.Instance.CheckRewardEvent();
        TTADManager.Instance.RewardFinish += delegate
        {
            TTADManager.Instance.Ad_View("AutoMerge");
            StartAutoMerge(180);
            OnCloseBtn();
            Time.timeScale = 1;

        };
        // Buttons are checked again for ad availability and star balance when the ad manager
        // raises CheckButton.
        TTADManager.Instance.CheckButton += delegate {
            CheckButton();
        };
    }
    public void OnStarBtn()
    {
        // starPrice is the value CheckButton last read and showed on starText.
        Diamond.Instance.UseDiamond(starPrice);
        TTADManager.Instance.Consume_Star("AutoMerge", starPrice);
        StartAutoMerge(180);
        OnCloseBtn();
    }

    public void StartAutoMerge(int time)
    {
        // Restarting stops the running countdown and its merge loop, so buying again resets the
        // timer to the new time instead of stacking it, and one loop merges.
        StopCoroutine("AutoMergeCD");
        StopCoroutine("AutoMerge");
        StartCoroutine("AutoMergeCD",time);
    }

    IEnumerator AutoMergeCD(int time)
    {
        cdGo.SetActive(true);
        // Started by name, so AutoMergeFinish and StartAutoMerge can stop it by name.
        StartCoroutine("AutoMerge");
        // remainTime follows the value shown and is set to 0 when the countdown ends, so an
        // ended auto-merge is not started again on the next launch or resume.
        while (time > 0)
        {
            remainTime = time;
            cdText.text = Timer.Instance.FormatTime(time);
            // Waits in real seconds, so the countdown keeps running while timeScale is 0.
            yield return new WaitForSecondsRealtime(1);
            time--;
        }
        remainTime = 0;
        AutoMergeFinish();
    }

    private void AutoMergeFinish()
    {
        cdGo.SetActive(false);
        StopCoroutine("AutoMerge");
    }

    private void CheckButton()
    {
        //1是否看广告次数
        if (TTADManager.Instance.couldShow)
        {
            adBtn.interactable = true;
        }
        else
        {
            adBtn.interactable = false;
        }
        //2是否钻石余额
        int curStar = PlayerPrefs.GetInt("star", 0);
        starPrice = ShopManager.Instance.GetStarPrice();
        starText.text = starPrice.ToString();
        if (curStar >= starPrice)
        {
            starBtn.interactable = true;
        }
        else
        {
            starBtn.interactable = false;
        }
    }

    void OnApplicationQuit()
    {
        PlayerPrefs.SetInt("AutoMergeTime", remainTime);
    }
    void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            PlayerPrefs.SetInt("AutoMergeTime", remainTime);
        }
    }

    IEnumerator AutoMerge()
    {
        while (true)
        {
            // This wait uses scaled time, so no merges happen while timeScale is 0.
            yield return new WaitForSeconds(1f);
            Transform fort1 = null;
            Transform fort2 = null;
            Transform[] fortInSpace = Plantform.Instance.plantforms_go;
            // Only slots 0 to 9 are scanned; empty slots, slots whose goState is not 0 and objects
            // whose name contains Package are skipped.
            for (int i = 0; i <= 9; i++)
            {
                if (fortInSpace[i] != null && Plantform.Instance.goState[i] == 0 && !fortInSpace[i].name.Contains("Package"))
                {
                    fort1 = fortInSpace[i];
                    for (int j = i + 1; j <= 9; j++)
                    {
                        if (fortInSpace[j] != null && Plantform.Instance.goState[j] == 0 && !fortInSpace[j].name.Contains("Package"))
                        {
                            // Turrets match by object name, and a pair is taken only if fortLv
                            // differs from forts.Length, which leaves turrets at that level
                            // unmerged.
                            if (fortInSpace[j].name == fort1.name)
                            {
                                int nextFortLevel = fort1.Find("RealTank").GetComponent<ShootBall>().fortLv;
                                if (nextFortLevel != Plantform.Instance.forts.Length)
                                {
                                    fort2 = fortInSpace[j];
                                    break;
                                }
                            }
                        }
                    }
                    if (fort2 != null)
                    {
                        MergeFort(fort1, fort2);
                        // At most one pair merges per tick; with four equal turrets, the second
                        // pair merges one second later.
                        break;
                    }
                }
            }
            fort1 = null; 
            fort2 = null;
        }
    }

    private void MergeFort(Transform fort1, Transform fort2)
    {
        int nextFortLevel = fort1.Find("RealTank").GetComponent<ShootBall>().fortLv;
        int nextPlantIndex = fort1.GetComponent<TankMerge>().plantformIndex;
        int plantIndex = fort2.GetComponent<TankMerge>().plantformIndex;
        // Both slots go to state 2 before the tween, so the next scan skips them while they
        // animate.
        Plantform.Instance.goState[nextPlantIndex] = 2;
        Plantform.Instance.goState[plantIndex] = 2;
        AudioManager.Instance.PlayAudio("mergeFortAudio");
        Vector3 nextPos = fort1.position;
        // The turrets spread 0.5 to each side over 0.15 s, then meet at fort1's position; the
        // merge happens when fort2 arrives.
        fort1.DOMove(nextPos - new Vector3(0.5f, 0, 0), 0.15f).OnComplete(delegate
        {
            fort1.DOMove(nextPos, 0.2f);
        });
        fort2.DOMove(nextPos + new Vector3(0.5f, 0, 0), 0.15f).OnComplete(delegate
        {
            fort2.DOMove(nextPos, 0.2f).OnComplete(delegate
            {
                MergeEffect(nextPos + new Vector3(0, 0.2f, 0));
                // forts[fortLv] is built in fort1's slot and counted as level fortLv + 1, e.g. two
                // level-3 turrets produce forts[3] and level 4.
                FortGenerate.Instance.GenerateFort(nextPlantIndex, Plantform.Instance.forts[nextFortLevel].gameObject);
                Plantform.Instance.SaveFort();
                // A new highest level is logged, saved to maxFortLv and announced with the merge
                // popup.
                if (nextFortLevel + 1 > PlayerPrefs.GetInt("maxFortLv", 1))
                {
                    FaceBookGetLog.Instance.LogUnlockFort(nextFortLevel + 1);
                    TTADManager.Instance.Update_Level(nextFortLevel + 1);
                    PlayerPrefs.SetInt("maxFortLv", nextFortLevel + 1);
                    Instantiate(PopManager.Instance.MergePop, GameObject.Find("CanvasTop").transform);
                }

                Destroy(fort1.gameObject);
                Destroy(fort2.gameObject);
            });
        });
    }
    private void MergeEffect(Vector3 pos)
    {
        GameObject eff = Instantiate(PSManager.Instance.LevelUp, pos, Quaternion.identity);
        Destroy(eff, 2);
    }
}
