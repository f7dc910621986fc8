/*
 * Runs the shop buttons for one fort level: paid purchase with gold, purchase with diamonds, and
 * free purchase after a rewarded ad. A paid purchase spawns the fort, charges the stored current
 * price, raises that price from the persisted buy count and saves the platform. Purchases of
 * levels between five and ten below the highest unlocked level are counted, and after ten of them
 * the next one opens a level-up popup whose callbacks finish the purchase instead. FortLevel is
 * 1-based and indexes every price array at FortLevel - 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class FortPurchase : MonoBehaviour
{
    [HideInInspector]
    public int FortLevel;

    public void OnPurchaseBtn()
    {
        if (!Plantform.Instance.CheckFullFort())
        {
            int levelup = PlayerPrefs.GetInt("FortLevelUp", 0);
            int maxLv = PlayerPrefs.GetInt("maxFortLv", 1);
            // Direct purchase unless the counter has reached 10 and FortLevel lies strictly
            // between maxLv - 10 and maxLv - 5. Example: maxLv 20 puts levels 11 to 14 in that
            // window; buying level 12 with counter 3 goes direct, and with counter 10 opens the
            // popup.
            if (levelup < 10 || FortLevel >= maxLv - 5 || FortLevel <= maxLv - 10 || FortLevel <= 0)
            {
                FortGenerate.Instance.GenerateFort(Plantform.Instance.forts[FortLevel - 1].gameObject);
                int buyTimes = PlayerPrefs.GetInt("buyTimes" + (FortLevel - 1), 0);
                PlayerPrefs.SetInt("buyTimes" + (FortLevel - 1), buyTimes + 1);
                // The gold charged is the price stored before this purchase; the price recomputed
                // below applies to the next one.
                Gold.Instance.UseGold(ShopManager.Instance.fortCurPrice[FortLevel - 1]);

                float curPrice;
                float downAdd = ShopManager.Instance.downAddition[PlayerPrefs.GetInt("downLevel", 1) - 1];
                if (FortLevel == 1)
                {
                    // buyTimes still holds the count before this purchase, hence the +1. Example:
                    // initial price 100, buyTimes 0, downAdd 1 gives 107 for level 1, or 117.5 at
                    // the 1.175 rate for other levels.
                    curPrice = ShopManager.Instance.fortInitPrice[0] * Mathf.Pow(1.07f, buyTimes + 1) * downAdd;
                }
                else
                {
                    curPrice = ShopManager.Instance.fortInitPrice[FortLevel - 1] * Mathf.Pow(1.175f, buyTimes + 1) * downAdd;
                }
                ShopManager.Instance.fortCurPrice[FortLevel - 1] = curPrice;
                transform.Find("button").Find("price").GetComponent<Text>().text = "$" + Conversion.StringUnit(curPrice);
                ShopManager.Instance.CheckBtn();
                Plantform.Instance.SaveFort();

                // Same window as above, so only in-window purchases advance the counter toward the
                // popup.
                if (FortLevel < maxLv - 5 && FortLevel > maxLv - 10 && FortLevel > 0)
                {
                    PlayerPrefs.SetInt("FortLevelUp", levelup + 1);
                }
            }
            else
            {
                FortLevelUp.Instance.OpenPop(FortLevel);
                // The popup's outcome is finished by these two handlers, and the counter restarts
                // at 0.
                FortLevelUp.Instance.AdFinish += GenerateFort;
                FortLevelUp.Instance.AdBack += GenerateFortNormal;
                PlayerPrefs.SetInt("FortLevelUp", 0);
            }
        }
        else
        {
            TipPop.Instance.ShowFull();
        }
    }

    void GenerateFort()
    {
        // Spawns the fort at index FortLevel + 1 but charges, counts and reprices level FortLevel
        // as a normal purchase does.
        FortGenerate.Instance.GenerateFort(Plantform.Instance.forts[FortLevel + 1].gameObject);
        int buyTimes = PlayerPrefs.GetInt("buyTimes" + (FortLevel - 1), 0);
        PlayerPrefs.SetInt("buyTimes" + (FortLevel - 1), buyTimes + 1);
        Gold.Instance.UseGold(ShopManager.Instance.fortCurPrice[FortLevel - 1]);
        float curPrice;
        float downAdd = ShopManager.Instance.downAddition[PlayerPrefs.GetInt("downLevel", 1) - 1];
        if (FortLevel == 1)
        {
            curPrice = ShopManager.Instance.fortInitPrice[0] * Mathf.Pow(1.07f, buyTimes + 1) * downAdd;
        }
        else
        {
            curPrice = ShopManager.Instance.fortInitPrice[FortLevel - 1] * Mathf.Pow(1.175f, buyTimes + 1) * downAdd;
        }
        ShopManager.Instance.fortCurPrice[FortLevel - 1] = curPrice;
        transform.Find("button").Find("price").GetComponent<Text>().text = "$" + Conversion.StringUnit(curPrice);
        ShopManager.Instance.CheckBtn();
        Plantform.Instance.SaveFort();
    }

    void GenerateFortNormal()
    {
        // Same steps as the direct purchase branch, run from the popup's AdBack event.
        FortGenerate.Instance.GenerateFort(Plantform.Instance.forts[FortLevel - 1].gameObject);
        int buyTimes = PlayerPrefs.GetInt("buyTimes" + (FortLevel - 1), 0);
        PlayerPrefs.SetInt("buyTimes" + (FortLevel - 1), buyTimes + 1);
        Gold.Instance.UseGold(ShopManager.Instance.fortCurPrice[FortLevel - 1]);
        float curPrice;
        float downAdd = ShopManager.Instance.downAddition[PlayerPrefs.GetInt("downLevel", 1) - 1];
        if (FortLevel == 1)
        {
            curPrice = ShopManager.Instance.fortInitPrice[0] * Mathf.Pow(1.07f, buyTimes + 1) * downAdd;
        }
        else
        {
            curPrice = ShopManager.Instance.fortInitPrice[FortLevel - 1] * Mathf.Pow(1.175f, buyTimes + 1) * downAdd;
        }
        ShopManager.Instance.fortCurPrice[FortLevel - 1] = curPrice;
        transform.Find("button").Find("price").GetComponent<Text>().text = "$" + Conversion.StringUnit(curPrice);
        ShopManager.Instance.CheckBtn();
        Plantform.Instance.SaveFort();
    }

    public void OnStarBtn()
    {
        if (!Plantform.Instance.CheckFullFort())
        {
            FortGenerate.Instance.GenerateFort(Plantform.Instance.forts[FortLevel - 1].gameObject);
            // Diamond purchases leave the gold price and buy count unchanged.
            Diamond.Instance.UseDiamond(ShopManager.Instance.fortStarPrice[FortLevel - 1]);
            TTADManager.Instance.Consume_Star("FortShop", ShopManager.Instance.fortStarPrice[FortLevel - 1]);
            ShopManager.Instance.CheckBtn();
            Plantform.Instance.SaveFort();
        }
        else
        {
            TipPop.Instance.ShowFull();
        }
    }

    public void OnFreeBtn()
    {
        if (!Plantform.Instance.CheckFullFort())
        {
            TTADManager.Instance.Ad_Show_Event("Shop_Free_Fort");
            TTADManager.Instance.Ad_Button_Click("Shop_Free_Fort");
            TTADManager.Instance.AutoShowReward();
            // Cleared before subscribing, so only the handler below runs when the ad closes;
            // TTADManager drops it after one call.
            TTADManager.Instance.CheckRewardEvent();
            TTADManager.Instance.RewardFinish += delegate
            {
                TTADManager.Instance.Ad_View("Shop_Free_Fort");
                FortGenerate.Instance.GenerateFort(Plantform.Instance.forts[FortLevel - 1].gameObject);
                ShopManager.Instance.CheckBtn();
                Plantform.Instance.SaveFort();
                ShootShop.Instance.OnShopBackBtn();
                // Resets the three free-buy keys to 0 before calling FreeBuyTime.
                PlayerPrefs.SetInt("FreeBuy", 0);
                PlayerPrefs.SetInt("FreeBuyRandom", 0);
                PlayerPrefs.SetInt("FreeBuyRandomIndex", 0);
                ShopManager.Instance.FreeBuyTime();
            };
        }
        else
        {
            TipPop.Instance.ShowFull();
        }
    }
}
