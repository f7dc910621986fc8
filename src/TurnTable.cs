/*
 * Runs a prize wheel that pauses the game while it is open. A spin is paid either by a rewarded
 * ad, limited by the FreeTurnTable count, or by 5 stars. Each spin calls GetReward, which draws a
 * weighted prize, makes that prize's handler the only TurnReward subscriber and returns a target
 * angle. fg then rotates to that angle for three seconds of unscaled time, after which TurnReward
 * runs and lights one of the bounds highlights. CheckButton re-enables the spin buttons based on
 * the star balance, ad availability and the remaining free count.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TurnTable : MonoBehaviour
{
    public delegate void TurnRewardDe();
    public event TurnRewardDe TurnReward;

    public GameObject turntableGO;
    public Transform turntable;
    public Transform fg;
    public Button adBtn, starBtn, backBtn;
    public Transform generatePos;
    public Text freeCountText;

    public GameObject[] bounds;

    public void OnBackBtn()
    {
        // The close tween runs on unscaled time because the game is paused. The scale goes back to
        // one after hiding, so the next From() tween grows to full size.
        turntable.DOScale(0, 0.3f).SetUpdate(true).SetEase(Ease.InBack).OnComplete(()=> {
            turntableGO.SetActive(false);
            turntable.localScale = Vector3.one;
            Time.timeScale = 1;
        });
    }
    public void OnOpenBtn()
    {
        CheckButton();
        turntableGO.SetActive(true);
        // From() animates from scale 0 up to the wheel's current scale.
        turntable.DOScale(0, 0.3f).From().SetUpdate(true).SetEase(Ease.OutBack);
        fg.localRotation = Quaternion.Euler(0, 0, 0);

        int free = PlayerPrefs.GetInt("FreeTurnTable", 3);
        freeCountText.text = "("+free+"/"+3+")";
        // The free count defaults to 3 and is shown as, for example, "(3/3)".
        if (free <= 0) adBtn.interactable = false;
        Time.timeScale = 0;
    }

    public void OnAdBtn()
    {
        // Hides the previous prize highlight before the new spin.
        for (int i = 0; i < bounds.Length; i++)
        {
            bounds[i].SetActive(false);
        }

        TTADManager.Instance.Ad_Show_Event("TurnTable");
        TTADManager.Instance.Ad_Button_Click("TurnTable");
        TTADManager.Instance.AutoShowReward();
        TTADManager.Instance.CheckRewardEvent();
        // The spin starts only when TTADManager raises RewardFinish. The free count drops only
        // after the wheel stops, for example from 3 to 2, shown as "(2/3)".
        TTADManager.Instance.RewardFinish += () =>
        {
            TTADManager.Instance.Ad_View("TurnTable");
            backBtn.interactable = false;
            starBtn.interactable = false;
            fg.DOLocalRotate(new Vector3(0, 0, GetReward()), 3f).SetUpdate(true).OnComplete(() => {
                if (TurnReward != null) TurnReward();
                CheckButton();
                backBtn.interactable = true;

                int free = PlayerPrefs.GetInt("FreeTurnTable", 3)-1;
                PlayerPrefs.SetInt("FreeTurnTable", free);
                freeCountText.text = "(" + free + "/" + 3 + ")";
                if (free <= 0) adBtn.interactable = false;
            });
        };
    }

    public void OnStarBtn()
    {
        for (int i = 0; i < bounds.Length; i++)
        {
            bounds[i].SetActive(false);
        }

        // The cost of 5 matches the 5 that CheckButton requires in the saved "star" value.
        Diamond.Instance.UseDiamond(5);
        TTADManager.Instance.Consume_Star("TurnTable", 5);
        backBtn.interactable = false;
        starBtn.interactable = false;
        fg.DOLocalRotate(new Vector3(0, 0, GetReward()), 3f).SetUpdate(true).OnComplete(()=> {
            if (TurnReward != null) TurnReward();
            backBtn.interactable = true;
            CheckButton();
        });
    }

    void CheckButton()
    {
        int dimaond = PlayerPrefs.GetInt("star", 0);
        if (dimaond >= 5)
        {
            starBtn.interactable = true;
        }
        else
        {
            starBtn.interactable = false;
        }

        // The ad button needs both ad availability and at least one free spin left.
        if (TTADManager.Instance.couldShow)
        {
            int free = PlayerPrefs.GetInt("FreeTurnTable", 3);
            if (free > 0)
                adBtn.interactable = true;
            else
                adBtn.interactable = false;
        }
        else
        {
            adBtn.interactable = false;
        }

    }

    int GetReward()
    {
        // Prize weights over 0–99: 5% for 0–4, 10% each for 5–14 and 15–24, and 25% each for
        // 25–49, 50–74 and 75–99. Each branch subtracts 1440, which is four full turns, and clears
        // TurnReward before subscribing, so only this prize's handler runs.
        int rand = Random.Range(0, 100);
        if (rand >= 0 && rand < 5)
        {
            rand = Random.Range(-213, -145) - 1440;
            TurnReward = null;
            TurnReward += () => {
                // With GetTotalLevel 10, coin is 10 × 30 × 60 × 24 = 432,000 and the reward is
                // 144,000. The branch below gives 72,000 and 24,000.
                float coin = Plantform.Instance.GetTotalLevel() * 30 * 60 * 24;
                float reward = coin / 3f;
                FlyDiamond.Instance.DestroyBrick(generatePos, reward, false, true);

                bounds[3].SetActive(true);
            };
            return rand;
        }
        else if (rand >= 5 && rand < 15)
        {
            rand = Random.Range(-331, -385) - 1440;
            TurnReward = null;
            TurnReward += () => {
                FlyDiamond.Instance.IAP_Star(generatePos);
                Diamond.Instance.GetDiamond(20);
                TTADManager.Instance.Get_Coins(20, "TurnTable");

                bounds[0].SetActive(true);
            };
            return rand;
        }
        else if (rand >= 15 && rand < 25)
        {
            rand = Random.Range(-273, -331) - 1440;
            TurnReward = null;
            TurnReward += () => {
                float coin = Plantform.Instance.GetTotalLevel() * 30 * 60 * 4;
                float reward = coin / 3f;
                FlyDiamond.Instance.DestroyBrick(generatePos, reward, false, true);

                bounds[5].SetActive(true);
            };
            return rand;
        }
        else if(rand >=25 && rand < 50)
        {
            rand = Random.Range(-25, -85) - 1440;
            TurnReward = null;
            TurnReward += () => {
                PackageManager.Instance.GenerateByEvent();

                bounds[1].SetActive(true);
            };
            return rand;
        }
        else if (rand >= 50 && rand < 75)
        {
            rand = Random.Range(-85, -145) - 1440;
            TurnReward = null;
            TurnReward += () => {
                FlyDiamond.Instance.StartAddtionBuff();
                ObjectManager.Instance.fiveAnima.SetActive(true);

                bounds[2].SetActive(true);
            };
            return rand;
        }
        else if (rand >= 75 && rand < 100)
        {
            rand = Random.Range(-213, -273) - 1440;
            TurnReward = null;
            TurnReward += () => {
                // With no countdown running, the speed-up lasts 150 seconds. Otherwise 150 is
                // added and the total is capped at 1800: 1000 becomes 1150, and 1700 becomes 1800.
                int second = Timer.Instance.moneyTimeInt;
                ObjectManager.Instance.speedAnima.SetActive(true);
                if (second == 0)
                {
                    ShootShop.Instance.StartSpeedUp();
                    Timer.Instance.StartCountDown(150);
                }
                else
                {
                    ShootShop.Instance.StartSpeedUp();
                    if(second>1650)
                        Timer.Instance.StartCountDown(1800);
                    else
                        Timer.Instance.StartCountDown(second+150);
                }

                bounds[4].SetActive(true);
            };
            return rand;
        }
        else
        {
            return 0;
        }

    }

}
