/*
 * Drives the two tabs of an upgrade shop and two tiered purchase ladders, "down" and "up", whose
 * progress PlayerPrefs stores 1-based as downLevel and upLevel. Start fills the price tables and
 * labels and wires each tier button. Every enable refreshes the buttons after a short real-time
 * delay. Buying a tier spends its price through Gold, advances the stored level by one, refreshes
 * ShopManager and this panel, and reports the tier to TTADManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopChange : MonoBehaviour
{
    public Image fortBtnBG;
    public Image otherBtnBg;
    public GameObject fortView;
    public GameObject otherView;

    public GameObject[] downLocks;
    public GameObject[] upLocks;
    public GameObject[] downOwners;
    public GameObject[] upOwners;
    public Button[] downBtns;
    public Button[] upBtns;
    public Text[] downTexts;
    public Text[] upTexts;

    /// <summary>
    /// Prices are indexed by tier minus one, so tier n costs price[n-1].
    /// </summary>
    float[] upPrice;
    float[] downPrice;
    private void OnEnable()
    {
        // The 0.1 s real-time wait in InitButtonIE lets Start fill the price tables on the first
        // enable before InitButton reads them.
        StartCoroutine(InitButtonIE());
    }

    private void Start()
    {
        InitDownPrice();
        InitUpPrice();
        InitListnenr();
    }
    public void OnFortBtn()
    {
        fortView.SetActive(true);
        otherView.SetActive(false);
        // The chosen tab turns orange (250,190,90) and the other goes back to white.
        fortBtnBG.color = new Color(250f / 255f, 190f / 255f, 90f / 255f);
        otherBtnBg.color = new Color(1, 1, 1);
    }

    public void OnOtherBtn()
    {
        fortView.SetActive(false);
        otherView.SetActive(true);
        otherBtnBg.color = new Color(250f / 255f, 190f / 255f, 90f / 255f);
        fortBtnBG.color = new Color(1, 1, 1);
    }

    IEnumerator InitButtonIE()
    {
        yield return new WaitForSecondsRealtime(0.1f);
        InitButton();
    }

    //刷新按钮 降价品
    void InitButton()
    {
        // Gold is stored as a string and parsed to float, with 1000 when it is missing.
        float curGold= float.Parse(PlayerPrefs.GetString("Gold", "1000"));
        int curDown = PlayerPrefs.GetInt("downLevel", 1);
        int curUp = PlayerPrefs.GetInt("upLevel", 1);
        // Tiers below the current level are shown as owned, so downLevel 3 marks owners 0 and 1.
        for (int i = 0; i < curDown - 1; i++)
        {
            downOwners[i].SetActive(true);
        }
        // Once every tier is bought, nothing more changes. Otherwise the current tier is unlocked
        // and enabled only if gold covers its price, and every later tier is locked.
        if (curDown - 1 < downBtns.Length)
        {
            downOwners[curDown - 1].SetActive(false);
            downLocks[curDown - 1].SetActive(false);
            if (curGold < downPrice[curDown-1])
            {
                downBtns[curDown - 1].interactable = false;
            }
            else
            {
                downBtns[curDown - 1].interactable = true;
            }
            for (int i = curDown; i < downBtns.Length; i++)
            {
                downLocks[i].SetActive(true);
            }
        }

        for (int i = 0; i < curUp - 1; i++)
        {
            upOwners[i].SetActive(true);
        }
        if (curUp - 1 < upBtns.Length)
        {
            if (curGold < upPrice[curUp-1])
            {
                upBtns[curUp - 1].interactable = false;
            }
            else
            {
                upBtns[curUp - 1].interactable = true;
            }
            upOwners[curUp - 1].SetActive(false);
            upLocks[curUp - 1].SetActive(false);
            for (int i = curUp; i < upBtns.Length; i++)
            {
                upLocks[i].SetActive(true);
            }
        }

    }

    void InitListnenr()
    {
        for (int i = 0; i < downBtns.Length; i++)
        {
            // Copies i so each lambda captures its own value; button i buys tier i+1.
            int down = i;
            downBtns[i].onClick.AddListener(() => OnDownClick(down+1));
        }
        for (int i = 0; i < upBtns.Length; i++)
        {
            int up = i;
            upBtns[i].onClick.AddListener(() => OnUpClick(up+1));
        }
    }
    private void OnUpClick(int uplevel)
    {

        // Tier n spends price[n-1] and stores n+1 as the next tier to buy, then redraws the
        // buttons from the new state.
        Gold.Instance.UseGold(upPrice[uplevel-1]);
        PlayerPrefs.SetInt("upLevel", uplevel + 1);
        ShopManager.Instance.UpdateShop();
        InitButton();
        TTADManager.Instance.Get_Virtual_Items("strength_lv_"+uplevel);
    }
    private void OnDownClick(int downLevel)
    {
        Gold.Instance.UseGold(downPrice[downLevel-1]);
        PlayerPrefs.SetInt("downLevel", downLevel + 1);
        ShopManager.Instance.UpdateShop();
        InitButton();
        TTADManager.Instance.Get_Virtual_Items("discount_lv_"+downLevel);
    }

    void InitDownPrice()
    {
        // Each label is formatted by Conversion.StringUnit, so downTexts needs at least as many
        // entries as there are prices.
        downPrice = new float[] { 46000f, 14512000f, 5974431000f, 1710428900000f, 489681300000000f, 140191600000000000f, 40135660000000000000f, 11490500000000000000000f, 3289632700000000000000000f };
        for (int i = 0; i < downPrice.Length; i++)
        {
            downTexts[i].text = Conversion.StringUnit(downPrice[i]);
        }
    }

    void InitUpPrice()
    {
        upPrice = new float[] { 46000f, 14512000f, 5974431000f, 1710428900000f, 489681300000000f, 140191600000000000f, 40135660000000000000f, 11490500000000000000000f, 3289632700000000000000000f };
        for (int i = 0; i < upPrice.Length; i++)
        {
            upTexts[i].text = Conversion.StringUnit(upPrice[i]);
        }
    }
}
