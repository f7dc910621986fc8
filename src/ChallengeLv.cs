/*
 * Drives one level button on the challenge select screen. Shortly after being enabled it compares
 * lv with maxUnLockLv and the "challenge"+lv flag to show a lock, a passed badge with a disabled
 * button, or a live button. Pressing a live button spends one of the tries stored in
 * RemainChallenge: it subscribes a handler to Challenge's MaskFinish, and DoMask runs it while the
 * screen is covered to swap in the level. With no tries left it opens a retry pop-up whose yes
 * button starts the level after a rewarded ad.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeLv : MonoBehaviour
{
    public int lv;

    public GameObject owner;
    public GameObject unlock;
    public Button normalBtn;
    public Button ownerBtn;


    private void OnEnable()
    {
        // Init runs 0.1 s after enabling. Invoke uses scaled time, so it waits while timeScale is
        // 0.
        Invoke("Init",0.1f);
    }

    void Init()
    {
        int maxUnLockLv = PlayerPrefs.GetInt("maxUnLockLv", 1);


        // maxUnLockLv defaults to 1, so a fresh save opens only lv 1. With a value of 3, lv 4 and
        // above show the lock.
        if (maxUnLockLv < lv)
        {
            unlock.SetActive(true);
        }
        else
        {
            unlock.SetActive(false);

            int finish = PlayerPrefs.GetInt("challenge" + lv, 0);

            if (finish == 0)//未完成
            {
                // Removing before adding keeps a single DoMask listener even though every OnEnable
                // runs Init again.
                normalBtn.onClick.RemoveListener(DoMask);
                normalBtn.onClick.AddListener(DoMask);
            }
            if (finish == 1)//完成
            {
                owner.SetActive(true);
                normalBtn.interactable = false;
            }
        }
    }

    void DoMask()
    {
        // remain is read at click time and captured. The handler stores remain - 1 once the screen
        // is covered, so 3 becomes 2 and the text reads "2/3".
        int remain = PlayerPrefs.GetInt("RemainChallenge", 3);

        if (remain > 0)
        {
            Challenge.Instance.DoNullMask();
            Challenge.Instance.MaskFinish += () =>
                {
                    // If a level is still loaded, DestroyScene removes it and starts its own
                    // handler-less fade before the new level spawns.
                    Challenge.Instance.DestroyScene();
                    Challenge.Instance.GenerateChallengeLv(lv);
                    Challenge.Instance.curLv = lv;

                    PlayerPrefs.SetInt("RemainChallenge", remain - 1);
                    Challenge.Instance.retry.text = (remain - 1) + "/3";
                };
            Challenge.Instance.DoMask();
        }
        else
        {
            AdRetry();
        }
    }

    void AdRetry()
    {
        // The pop-up goes under the object named "Canvas", and its buttons are found by the child
        // names "yes" and "no".
        GameObject retryPop = Instantiate(Challenge.Instance.RetryPop, GameObject.Find("Canvas").transform);

        if (!TTADManager.Instance.couldShow)
        {
            // yes is disabled whenever couldShow is false at the moment the pop-up opens.
            retryPop.transform.Find("yes").GetComponent<Button>().interactable = false;
        }

        retryPop.transform.Find("yes").GetComponent<Button>().onClick.AddListener(() =>
           {
               TTADManager.Instance.Ad_Show_Event("challenge");
               TTADManager.Instance.Ad_Button_Click("challenge");

               TTADManager.Instance.AutoShowReward();
               TTADManager.Instance.CheckRewardEvent();

               // A level started through the ad leaves RemainChallenge untouched, so the stored
               // count stays at 0.
               TTADManager.Instance.RewardFinish += () =>
                   {
                       TTADManager.Instance.Ad_View("challenge");
                       
                       Challenge.Instance.DoNullMask();
                       Challenge.Instance.MaskFinish += () =>
                       {
                           Challenge.Instance.DestroyScene();
                           Challenge.Instance.GenerateChallengeLv(lv);
                           Challenge.Instance.curLv = lv;


                           // On this path the pop-up is destroyed only once the mask handler runs;
                           // "no" destroys it at once.
                           Destroy(retryPop);
                       };
                       Challenge.Instance.DoMask();
                   };

           }

        );

        retryPop.transform.Find("no").GetComponent<Button>().onClick.AddListener(() =>
        {
            Destroy(retryPop);
        });
    }
}
