/*
 * Shows the league promotion popup. Enabling it freezes time and fills in the new league's name,
 * the previous and new league objects, and an award that alternates with the league index. Each
 * part then scales in from zero, 0.1 s apart, in unscaled time. Claiming adds the bonus to stored
 * totals and passes the league index to Diamond.GetDiamond and Get_Coins. It then restores time
 * and destroys the popup; the ad path does the same with doubled amounts once a rewarded ad
 * finishes.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RankPop : MonoBehaviour
{
    public Text rankName;
    public Transform curRankParent;
    public Transform nextRankParent;
    public GameObject atkAward;
    public GameObject saleAward;
    public Text awardText;
    public Text starText;
    public Button adBtn;
    public Transform toTrans;
    public Transform awardTrans;
    public Transform claimTrans;
    public Transform adTrans;
    public Transform generateStarPos;

    public GameObject LevelPassPs;
    public GameObject LevelUpPs;

    void OnEnable()
    {
        Time.timeScale = 0;
        Init();
        Show();
    }

    void Init()
    {
        // The index must be at least 1, since the league at rankIndex - 1 is also instantiated.
        int rankIndex = PlayerPrefs.GetInt("league", 0);
        League league = League.Instance;
        if(Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            // Chinese system languages look up a translated name keyed by the league object's
            // name.
            rankName.text = league.leagueChineseName[league.leagues[rankIndex].name];
        }
        else
        {
            rankName.text = league.leagues[rankIndex].name;
        }
        
        Instantiate(league.leagues[rankIndex - 1], curRankParent);
        Instantiate(league.leagues[rankIndex], nextRankParent);

        // Integer halving picks the award. Even indices add index/2 × 0.5 to the discount, and odd
        // ones add index/2 + 1 to attack. For example, index 4 shows "+1%" discount and index 5
        // shows "+3%" attack.
        if(rankIndex % 2 == 0)
        {
            saleAward.SetActive(true);
            atkAward.SetActive(false);
            awardText.text = "+" + (rankIndex / 2 * 0.5f) + "%";
        }
        else
        {
            saleAward.SetActive(false);
            atkAward.SetActive(true);
            awardText.text = "+" + ((rankIndex / 2 + 1) * 1f) + "%";
        }
        
        starText.text = "+" + (rankIndex);
        CheckBtn();
    }

    void Show()
    {
        StartCoroutine(PlayParticl());
        // From() animates up from scale 0 to the current scale. SetUpdate(true) lets the tween run
        // although OnEnable set timeScale to 0.
        rankName.transform.DOScale(0f, 0.2f).SetEase(Ease.OutBack).SetUpdate(true).From();
        curRankParent.DOScale(0f, 0.2f).SetEase(Ease.OutBack).SetUpdate(true).From().SetDelay(0.1f);
        toTrans.DOScale(0f, 0.2f).SetEase(Ease.OutBack).SetUpdate(true).From().SetDelay(0.2f);
        nextRankParent.DOScale(0f, 0.2f).SetEase(Ease.OutBack).SetUpdate(true).From().SetDelay(0.3f);
        awardTrans.DOScale(0f, 0.2f).SetEase(Ease.OutBack).SetUpdate(true).From().SetDelay(0.4f);
        claimTrans.DOScale(0f, 0.2f).SetEase(Ease.OutBack).SetUpdate(true).From().SetDelay(0.5f);
        adTrans.DOScale(0f, 0.2f).SetEase(Ease.OutBack).SetUpdate(true).From().SetDelay(0.6f);
    }

    /// <summary>
    /// Recomputes the same bonus as Init and adds it to the stored total, so each promotion's bonus
    /// stacks on earlier ones.
    /// </summary>
    public void OnClaimBtn()
    {
        int rankIndex = PlayerPrefs.GetInt("league", 0);
        float atkAddition = PlayerPrefs.GetFloat("rankAddition_ATK", 0);
        float discountAddition = PlayerPrefs.GetFloat("rankAddition_DISCOUNT", 0);
        if (rankIndex % 2 == 0)
        {
            discountAddition += rankIndex / 2 * 0.5f;
            PlayerPrefs.SetFloat("rankAddition_DISCOUNT", discountAddition);
        }
        else
        {
            atkAddition += (rankIndex / 2 + 1) * 1f;
            PlayerPrefs.SetFloat("rankAddition_ATK", atkAddition);
        }
        FlyDiamond.Instance.IAP_Star(generateStarPos);
        Diamond.Instance.GetDiamond(rankIndex);
        TTADManager.Instance.Get_Coins(rankIndex, "UnlockLeague");
        Time.timeScale = 1;
        Destroy(gameObject);
    }

    /// <summary>
    /// Nothing is granted here. The bonus is applied only in the RewardFinish handler, matching
    /// OnClaimBtn except that the GetDiamond and Get_Coins amounts are doubled.
    /// </summary>
    public void OnAdBtn()
    {
        TTADManager.Instance.Ad_Show_Event("UnlockLeague");
        TTADManager.Instance.Ad_Button_Click("UnlockLeague");
        TTADManager.Instance.AutoShowReward();
        TTADManager.Instance.CheckRewardEvent();
        TTADManager.Instance.RewardFinish += delegate ()
        {
            TTADManager.Instance.Ad_View("UnlockLeague");
            int rankIndex = PlayerPrefs.GetInt("league", 0);
            float atkAddition = PlayerPrefs.GetFloat("rankAddition_ATK", 0);
            float discountAddition = PlayerPrefs.GetFloat("rankAddition_DISCOUNT", 0);
            if (rankIndex % 2 == 0)
            {
                discountAddition += rankIndex / 2 * 0.5f;
                PlayerPrefs.SetFloat("rankAddition_DISCOUNT", discountAddition);
            }
            else
            {
                atkAddition += (rankIndex / 2 + 1) * 1f;
                PlayerPrefs.SetFloat("rankAddition_ATK", atkAddition);
            }
            FlyDiamond.Instance.IAP_Star(generateStarPos);
            Diamond.Instance.GetDiamond(rankIndex * 2);
            TTADManager.Instance.Get_Coins(rankIndex * 2, "UnlockLeague_Double");
            Time.timeScale = 1;
            Destroy(gameObject);
        };
    }

    /// <summary>
    /// Checked once from Init, so an ad that becomes ready later does not enable the button.
    /// </summary>
    void CheckBtn()
    {
        if(TTADManager.Instance.couldShow)
        {
            adBtn.interactable = true;
        }
        else
        {
            adBtn.interactable = false;
        }
    }

    IEnumerator PlayParticl()
    {
        LevelPassPs.SetActive(true);
        yield return null;
    }
}
