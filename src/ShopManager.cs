/*
 * Builds the fort shop list under fortParent, with one row per entry in fortSprite, and prices the
 * rows from progress saved in PlayerPrefs. Awake fills the per-level tables in a fixed order,
 * because prices need the discount table, the fort count and the base prices first. InitShop then
 * uses the highest saved level to pick a locked, star, gold, ad or placeholder row for each level.
 * It records the gold and star buttons so CheckBtn can later enable or dim them as gold and stars
 * change. UpdateShop clears and rebuilds everything, which the free-buy coroutine also does after
 * thirty real seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour {

    private static ShopManager instance;
    public static ShopManager Instance
    {
        get
        {
            return instance;
        }
    }

    public GameObject fort;
    public Transform fortParent;
    /// <summary>
    /// Set from fortSprite.Length. Every per-level table that AddFort reads must have at least this
    /// many entries.
    /// </summary>
    private int fortNumber;

    [HideInInspector]
    public float[] fortInitPrice;
    [HideInInspector]
    public float[] fortCurPrice;
    [HideInInspector]
    public int[] fortStarPrice;
    [HideInInspector]
    public string[] fortName;

    public Sprite[] fortSprite;
    public Sprite defaultSprite;

    [HideInInspector]
    public float[] fortRate;
    [HideInInspector]
    public float[] fortAtk;

    [HideInInspector]
    public bool shopping = false;

    /// <summary>
    /// Gold buttons in the order InitShop adds them, lowest level first. CheckBtn finds each row's
    /// level through the FortPurchase component on the button's parent.
    /// </summary>
    [HideInInspector]
    public List<Transform> goldFortBtn;

    /// <summary>
    /// The two star buttons, lower level first. CheckBtn relies on this order.
    /// </summary>
    [HideInInspector]
    public List<Transform> starFortBtn;

    [HideInInspector]
    public int[] boxLv;

    [HideInInspector]
    public int[] starConsume;

    [HideInInspector]
    public float[] downAddition;

    [HideInInspector]
    public float[] upAddition;

    private void Awake()
    {
        instance = this;
        StartInit();
    }

    void StartInit()
    {
        // Must come before InitFortPrice, which reads downAddition.
        InitAddition();
        // fortNumber must be set before the base price and current price arrays are sized.
        fortNumber = fortSprite.Length;
        InitFortBasePrice();
        InitFortPrice();
        InitFortStarPrice();
        InitFortRateAtk();
        InitFortName();
        
        InitBoxLevel();
        FreeBuyTime();
        InitStarConsume();
    }

    public void InitShopAll()
    {
        fortNumber = fortSprite.Length;
        // Fresh lists drop the buttons of rows that ClearFort destroyed.
        goldFortBtn = new List<Transform>();
        starFortBtn = new List<Transform>();
        InitFortPrice();
        InitShop();
    }

    public void UpdateShop()
    {
        ClearFort();
        InitShopAll();
    }

    public void InitShop()
    {
        int maxLv = PlayerPrefs.GetInt("maxFortLv",1);
        int freeType = PlayerPrefs.GetInt("FreeBuy", 0);
        int freeRandom = PlayerPrefs.GetInt("FreeBuyRandom", 0);
        int fortRandom;
        // fortRandom is how many levels below the highest level the random ad row sits.
        // Random.Range excludes its upper bound, so it is 6 to 8 above level 35 and 4 to 6
        // otherwise, unless an offset was saved earlier.
        if (maxLv > 35)
        {
            int randIndex = PlayerPrefs.GetInt("FreeBuyRandomIndex", 0);
            if (randIndex == 0)
            {
                fortRandom = Random.Range(6, 9);
            }
            else
            {
                fortRandom = randIndex;
            }
        }
        else
        {
            int randIndex = PlayerPrefs.GetInt("FreeBuyRandomIndex", 0);
            if (randIndex == 0)
            {
                fortRandom = Random.Range(4, 7);
            }
            else
            {
                fortRandom = randIndex;
            }
        }
        // Example with maxLv 10 and offset 5: levels 9 and 10 get locked rows, and levels 7 and 8
        // get star rows. Level 6 gets an ad row if FreeBuy is 1; otherwise level 5 gets one if the
        // random free buy is on. The other levels below 7 get gold rows, and levels above 10 get
        // placeholders.
        if (maxLv >= 6) 
        {
            for (int i = 0; i < fortNumber; i++)
            {
                if (i + 1 <= maxLv)
                {
                    if (i + 1 > maxLv - 2)
                    {
                        AddFort(1, i);
                    }
                    else if (i + 1 > maxLv - 4)
                    {
                        AddFort(2, i);
                    }
                    else
                    {
                        // The random branch requires FreeBuy not to be 1, so at most one ad row
                        // appears.
                        if (i + 1 == (maxLv - 4) && freeType == 1 && TTADManager.Instance.couldShow)
                        {
                            AddFort(4, i);
                        }
                        else if (i + 1 == (maxLv - fortRandom) && TTADManager.Instance.couldShow && freeRandom == 1 && freeType != 1)
                        {
                            AddFort(4, i);
                            // Saving the offset keeps the ad row on the same level across
                            // rebuilds, because a saved index replaces the random pick.
                            PlayerPrefs.SetInt("FreeBuyRandomIndex", fortRandom);
                        }
                        else
                        {
                            AddFort(3, i);
                        }
                    }
                }
                else
                {
                    GameObject fm = GameObject.Instantiate(fort, fortParent);
                    Transform fmTran = fm.transform;
                    SetDefault(fmTran);
                }
            }
        }
        else
        {
            // Below level 6 the layout is fixed: level 1 is gold, levels 2 and 3 are star, levels
            // 4 up to maxLv are locked, and the rest are placeholders.
            AddFort(3, 0);
            AddFort(2, 1);
            AddFort(2, 2);
            for (int i = 3; i < fortNumber; i++)
            {
                if (i + 1 <= maxLv)
                {
                    AddFort(1, i);
                }
                else
                {
                    GameObject fm = GameObject.Instantiate(fort, fortParent);
                    Transform fmTran = fm.transform;
                    SetDefault(fmTran);
                }
            }
        }
    }

    private void AddFort(int type, int index)
    {
        float gold = float.Parse(PlayerPrefs.GetString("Gold", "1000"));
        int star = PlayerPrefs.GetInt("star", 0);
        GameObject fm = GameObject.Instantiate(fort, fortParent);
        Transform fmTran = fm.transform;

        fmTran.GetComponent<FortPurchase>().FortLevel = index + 1;
        fmTran.Find("sprite").GetComponent<Image>().sprite = fortSprite[index];
        fmTran.Find("name").GetComponent<Text>().text = fortName[index];
        // Slider maximums come from the last table entry, so every bar is drawn against the final
        // level's value.
        fmTran.Find("rate").GetComponent<Slider>().maxValue = fortRate[fortRate.Length - 1];
        fmTran.Find("rate").GetComponent<Slider>().value = fortRate[index];
        fmTran.Find("atk").GetComponent<Slider>().maxValue = fortAtk[fortAtk.Length - 1];
        fmTran.Find("atk").GetComponent<Slider>().value = fortAtk[index];
        // type selects the row's button: 1 shows the lock, 2 a star price, 3 a gold price and 4 an
        // ad button. The default button stays visible only for type 3.
        if (type == 1)
        {

            fmTran.Find("button").gameObject.SetActive(false);
            fmTran.Find("lockBtn").gameObject.SetActive(true);
        }
        else if (type == 2)
        {
            fmTran.Find("button").gameObject.SetActive(false);
            fmTran.Find("StarBtn").gameObject.SetActive(true);
            fmTran.Find("StarBtn").Find("price").GetComponent<Text>().text = fortStarPrice[index].ToString();
            if (star < fortStarPrice[index])
            {
                CloseBtn(fmTran.Find("StarBtn"));
            }
            // Added even when dimmed, so CheckBtn can enable it once the stars suffice.
            starFortBtn.Add(fmTran.Find("StarBtn"));
        }
        else if (type == 3)
        {
            fmTran.Find("button").Find("price").GetComponent<Text>().text = "$" + Conversion.StringUnit(fortCurPrice[index]);
            if (!Conversion.FloatCompare(gold, fortCurPrice[index]))
            {
                CloseBtn(fmTran.Find("button"));
            }
            goldFortBtn.Add(fmTran.Find("button"));
        }
        else if (type == 4)
        {
            fmTran.Find("button").gameObject.SetActive(false);
            fmTran.Find("AdBtn").gameObject.SetActive(true);
            if (!TTADManager.Instance.couldShow)
            {
                CloseBtn(fmTran.Find("AdBtn"));
            }
        }
    }

    void SetDefault(Transform trans)
    {
        trans.Find("sprite").GetComponent<Image>().sprite = defaultSprite;
        trans.Find("name").GetComponent<Text>().text = "??????";
        trans.Find("button").gameObject.SetActive(false);
        trans.Find("lockBtn").gameObject.SetActive(true);
        trans.Find("rate").Find("Fill Area").gameObject.SetActive(false);
        trans.Find("atk").Find("Fill Area").gameObject.SetActive(false);
    }

    //获得坦克基本价格
    void InitFortBasePrice()
    {
        // Has fortNumber + 1 entries, and rows read entry level - 1. Level 1 uses the base of 100,
        // and level n from 2 up uses 1500 x 3.1^(n - 2), for example 1500 for level 2 and 4650 for
        // level 3. Rows reach at most entry fortNumber - 1.
        fortInitPrice = new float[fortNumber + 1];
        fortInitPrice[0] = 100f;
        for (int i = 1; i <= fortNumber; i++)
        {
            fortInitPrice[i] = 1500f * Mathf.Pow(3.1f, i - 1);
        }
    }

    void InitFortPrice()
    {
        int[] buyTimes = new int[fortNumber + 1];
        for(int i = 0; i <= fortNumber; i++)
        {
            buyTimes[i] = PlayerPrefs.GetInt("buyTimes" + i, 0);
        }
        fortCurPrice = new float[fortNumber + 1];
        int downLevel = PlayerPrefs.GetInt("downLevel", 1);
        // The price is base x growth^(times bought) x the discount for downLevel, which must be 1
        // to 10. Level 1 grows by 1.07 per purchase and the others by 1.175. For example, a base
        // of 1500 bought twice at downLevel 3 gives 1500 x 1.175² x 0.85, about 1760.
        fortCurPrice[0] = fortInitPrice[0] * Mathf.Pow(1.07f, buyTimes[0]) * downAddition[downLevel - 1];
        for (int i = 1; i <= fortNumber; i++)
        {
            fortCurPrice[i] = fortInitPrice[i] * Mathf.Pow(1.175f , buyTimes[i]) * downAddition[downLevel - 1]; 
        }
    }

    void InitFortStarPrice()
    {
        // Indexed by level - 1 with 50 entries, like fortRate, fortAtk, fortName and boxLv.
        // fortSprite can therefore hold at most 50 sprites for the lookups in AddFort to stay in
        // range.
        fortStarPrice = new int[] { 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 8, 10, 15 ,20 ,30,40,50,60,70,90,
        110,130,150,170,200,230,260,290,320,350,390,430,470,510,550,600,650,700,750,800,850,900,950,1000,1050,1100,1150,1200,1250};
    }

    void InitFortRateAtk()
    {
        fortRate = new float[] { 0.67f, 1f, 2f, 2f, 3.33f, 3.33f, 3.33f, 3.33f, 5f, 5f, 5f, 5f, 5f, 5f, 10f, 10f ,2f, 10f, 10f, 10f,
        10f,10f,10f,10f,20f,20f,20f,30f,30f,30f,33f,36f,39f,42f,45f,48f,51f,54f,57f,60f,63f,66f,69f ,52f,55f,58f,61f,64f,67f,70f};

        fortAtk = new float[] { 0.67f, 1.1f, 2.2f, 3.2f, 3f, 4f, 5f, 6f, 6f, 6f, 7f, 8f, 9f, 10f, 8f, 8f, 20f, 15f, 16f, 17f,
        19f,21f,23f,25f,25f,29f,33f,30f,34f,40f,43f,46f,49f,52f,55f,58f,61f,64f,67f,70f,73f,76f,79f,82f,85f,88f,91f,94f,97f,100f };

    }

    void InitFortName()
    {
        fortName = new string[] {"E1", "KV2", "T-34-1", "FCM", "M4A2E4", "T-34-3", "SU-76G", "E50M", "T-34-2G", "WZ113G"
        , "AMX 40", "WZ132", "Sfl IVc", "Rhm-B WT", "50M", "AMX ELC", "VK430P", "VK450B", "M4A3E8", "BDR G1B"
        , "WZ111", "FV304", "ST1", "FV215B", "WZ132-1", "AIR-44", "RU251", "SPIC", "E100", "T30"
        , "CXK-02", "AMG-28", "GTX-007", "T-34-S", "WZ331-A", "STN3", "T30-7", "JBT-2", "Rhm·B WT-S", "Sfl IVc-A"
        , "VK410B-C", "VK420P-B", "M4A2E4-S", "M4A3E8-S", "AMX ELC-2", "KZW-N2", "FHG04", "PSII-2", "SSFK-1", "KOF-N0"};
    }
    
    public void CloseBtn(Transform btn)
    {
        // Dims the button, its Image child and its price text to 40% alpha. Every button passed
        // here needs both of those children.
        btn.GetComponent<Button>().interactable = false;
        btn.GetComponent<Image>().color = new Color(1, 1, 1, 0.4f);
        btn.Find("Image").GetComponent<Image>().color = new Color(1, 1, 1, 0.4f);
        btn.Find("price").GetComponent<Text>().color = new Color(1, 1, 1, 0.4f);
    }

    public void ShowBtn(Transform btn)
    {
        btn.GetComponent<Button>().interactable = true;
        btn.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        btn.Find("Image").GetComponent<Image>().color = new Color(1, 1, 1, 1);
        btn.Find("price").GetComponent<Text>().color = new Color(1, 1, 1, 1);
    }

    public void CheckBtn()
    {
        float gold = float.Parse(PlayerPrefs.GetString("Gold", "1000"));
        int star = PlayerPrefs.GetInt("star", 0);
        int maxLv = PlayerPrefs.GetInt("maxFortLv", 1);

        //金币坦克购买
        for(int i = 0; i < goldFortBtn.Count; i++)
        {
            // Compares each gold button with the price of its own row, as an ad row may stand
            // between gold rows.
            if (Conversion.FloatCompare( gold, fortCurPrice[goldFortBtn[i].parent.GetComponent<FortPurchase>().FortLevel - 1]))
            {
                ShowBtn(goldFortBtn[i]);
            }
            else
            {
                CloseBtn(goldFortBtn[i]);
            }
        }

        for (int i = 0; i < starFortBtn.Count; i++)
        {
            // Clamping to 5 lets the fixed low layout, whose star rows are levels 2 and 3, use the
            // same formula.
            if (maxLv < 5)
            {
                maxLv = 5;
            }
            // Two star rows are assumed, lower level first, so i = 0 checks the higher one. For
            // example, with maxLv 10, i = 0 compares entry 7 (level 8) for starFortBtn[1], and i =
            // 1 compares entry 6 (level 7) for starFortBtn[0].
            if (star >= fortStarPrice[maxLv - 3 - i])
            {
                ShowBtn(starFortBtn[1 - i]);
            }
            else
            {
                CloseBtn(starFortBtn[1 - i]);
            }
        }

    }

    public void ClearFort()
    {
        // Destroy takes effect at the end of the frame, so childCount stays fixed and the loop
        // reaches every child.
        for(int i = 0; i < fortParent.childCount; i ++)
        {
            Destroy(fortParent.GetChild(i).gameObject);
        }
    }

    void InitBoxLevel()
    {
        // Per-level values: levels 1 to 4 map to 1, the value climbs to 6 by level 16, and from
        // there it rises by one per level up to 40 at level 50.
        boxLv = new int[]
        {
            1,1,1,1,
            2,2,2,
            3,3,3,
            4,4,4,
            5,5,
            6,
            7,8,9,10,11,12,13,14,15,16,17,18,19,20,21,22,23,24,25,26,27,28,29,30,31,32,33,34,35,36,37,38,39,40
        };
    }

    void InitStarConsume()
    {
        starConsume = new int[fortSprite.Length];
        for(int i = 0; i < starConsume.Length; i++)
        {
            // Integer division steps the cost every five levels: levels 1 to 4 cost 3, levels 5 to
            // 9 cost 6, and levels 10 to 14 cost 9.
            starConsume[i] = ((i + 1) / 5 + 1) * 3;
        }
    }

    public int GetStarPrice()
    {
        int maxLv = PlayerPrefs.GetInt("maxFortLv", 1);
        // Needs maxFortLv to be between 1 and fortSprite.Length.
        return starConsume[maxLv - 1];
    }

    public void FreeBuyTime()
    {
        StartCoroutine("FreeBuyTimeIe");
    }

    IEnumerator FreeBuyTimeIe()
    {
        // A real-time wait, so it ends even while timeScale is 0.
        yield return new WaitForSecondsRealtime(30);
        if(PlayerPrefs.GetInt("FreeBuy", 0) == 0)
        {
            // Turns on the random ad row that InitShop places. A list that is already showing is
            // rebuilt so the ad row appears at once.
            PlayerPrefs.SetInt("FreeBuyRandom", 1);
            if (fortParent.childCount > 1)
            {
                UpdateShop();
            }
        }
    }
    
    void InitAddition()
    {
        // Ten discount steps. InitFortPrice indexes downAddition by downLevel - 1.
        downAddition = new float[] { 1f, 0.95f, 0.85f, 0.75f, 0.65f, 0.5f, 0.45f, 0.4f, 0.35f, 0.3f };
        upAddition = new float[] { 1f, 1.05f, 1.10f, 1.20f, 1.40f, 1.70f, 2.10f, 2.60f, 3.25f, 6.00f };
    }
}
