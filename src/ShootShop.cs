/*
 * Runs the main screen's turret purchase button, opens the shop and holds the firing-speed factor.
 * OnBuyBtn picks a turret tier from the highest turret level saved in PlayerPrefs and stores its
 * index and base price in tempIndex and tempPrice. It then either opens the FortLevelUp ad popup,
 * whose callbacks lead to GenerateFortNormal or GenerateFort, or buys at once through
 * GenerateFortNormal. A tier's price grows with that tier's saved buy count and is scaled by the
 * shop discount. UpdateBuyBtn and CheckBuyBtn show the next price and enable or grey out the
 * button by comparing it against the saved gold.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShootShop : MonoBehaviour
{
    /// <summary>
    /// ShootBall multiplies its pause between bursts by this value: 1 normally, 0.5 during a
    /// speed-up.
    /// </summary>
    public float speed=1;
    FortGenerate fortGenerate;
    GameObject targetFort;

    GameObject[] healthText;
    /// <summary>
    /// Set to false for 0.15 seconds after each accepted press, so quick repeated taps are ignored.
    /// </summary>
    bool buycd = true;
    /// <summary>
    /// The tier index chosen by the latest OnBuyBtn. The popup callbacks read it later, when they
    /// run.
    /// </summary>
    int tempIndex=0;
    /// <summary>
    /// Base price of the next purchase at tempIndex, kept between calls so GenerateFortNormal can
    /// grow it and then charge it.
    /// </summary>
    float tempPrice=0;
    [HideInInspector]
    public bool speedUp=false;

    GameObject menuGO = null;
    GameObject levelModeGo = null;


    Vector3 goldInitPos;
    Vector3 starInitScale;

    public GameObject speedUpPop;

    /// <summary>
    /// Assigned in Awake, which lets other scripts reach it through Instance. ShootBall tests
    /// Instance before reading speed.
    /// </summary>
    static ShootShop instance;
    public static ShootShop Instance => instance;
    private void Awake() {
        instance = this;
    }

    void Start()
    {
        fortGenerate = GameObject.Find("FortGenerate").GetComponent<FortGenerate>();
        healthText = GameObject.FindGameObjectsWithTag("healthText");
        // Starts as the first turret and is replaced on each purchase.
        targetFort = Plantform.Instance.forts[0].gameObject;
        UpdateBuyBtn();
    }

    public void OnBuyBtn()
    {
        if (!buycd) return;
        StartCoroutine(BuyCD());
        //购买引导

        if (PlayerPrefs.GetInt("BuyGuide", 0) == 1)
        {
            // BuyGuide advances one step per press: 0 becomes 1 on the first purchase, and 1
            // becomes 2 on the second, which opens the merge guide. Because the value-1 check runs
            // first, a press that sets 1 cannot also reach the value-2 step.
            PlayerPrefs.SetInt("BuyGuide", 2);
            Progress.Instance.guide.SetActive(true);
            GuideManager.Instance.MergeGuide();
        }
        if (PlayerPrefs.GetInt("BuyGuide", 0) == 0)
        {
            PlayerPrefs.SetInt("BuyGuide", 1);
        }


        if (!Plantform.Instance.CheckFullFort())
        {
            int maxLv = PlayerPrefs.GetInt("maxFortLv", 1);
            int fortIndex = 0; float price = 0; 
            // Tier table, worked through. maxLv 3 gives index 0 at price 100; maxLv 7 gives index
            // 1 at 1500; maxLv 11 gives index 2 at 1500 × 3.1 = 4650. maxLv 15 gives index 6 at
            // 1500 × 3.1^5, about 429,437.
            if (maxLv <= 5)
            {
                fortIndex = 0;
                price = 100;
            }
            else if (maxLv <= 9)
            {
                fortIndex = 1;
                price = 1500;
            }
            else if (maxLv <= 12)
            {
                fortIndex = 2;
                //价格可以通过序列求得
                price = 1500 * Mathf.Pow(3.1f, fortIndex-1);
            }
            else
            {
                fortIndex = maxLv - 9;
                price = 1500 * Mathf.Pow(3.1f, fortIndex - 1);
            }
            tempIndex = fortIndex;
            tempPrice = price;

            int levelUp = PlayerPrefs.GetInt("FortLevelUp", 0);
            // The popup needs at least 10 counted purchases, and index + 1 must lie strictly
            // between maxLv - 10 and maxLv - 5. For example, maxLv 8 at index 1 passes (2 < 3 and
            // 2 > -2), while maxLv 3 at index 0 fails (1 < -2 is false). From maxLv 13 up, index +
            // 1 equals maxLv - 8, so this range test always passes.
            if (levelUp >= 10 && fortIndex + 1 < maxLv - 5 && fortIndex + 1 > maxLv - 10 && fortIndex + 1 > 0)
            {
                FortLevelUp.Instance.OpenPop(fortIndex + 1);
                // These handlers run later and read tempIndex and tempPrice as they are then.
                FortLevelUp.Instance.AdBackQuick += GenerateFortNormal;
                FortLevelUp.Instance.AdFinishQuick += GenerateFort;
                // Resets the counter, so at least 10 more counted purchases are needed before the
                // popup can open again.
                PlayerPrefs.SetInt("FortLevelUp", 0);
            }
            else
            {
                GenerateFortNormal();
                Plantform.Instance.SaveFort();

                // Only purchases that meet the same range test as the popup add to its counter.
                if (fortIndex + 1 < maxLv - 5 && fortIndex + 1 > maxLv - 10 && fortIndex + 1 > 0)
                {
                    PlayerPrefs.SetInt("FortLevelUp", levelUp + 1);
                }
            }
        }
        else
        {
            TipPop.Instance.ShowFull();
        }
    }

    IEnumerator BuyCD()
    {
        buycd = false;
        // WaitForSeconds runs on scaled time, so the cooldown stalls while Time.timeScale is 0.
        yield return new WaitForSeconds(0.15f);
        buycd = true;
    }

    /// <summary>
    /// Places the tier's turret, grows tempPrice by the tier's earlier buys and charges it scaled by
    /// the shop discount (the price the button showed), then shows the next price. buyTimes is read
    /// before the increment, so the shown price is one 1.07 or 1.175 step ahead.
    /// </summary>
    void GenerateFortNormal()//炮台循环
    {
        targetFort = Plantform.Instance.forts[tempIndex].gameObject;
        fortGenerate.GenerateFort(targetFort);
        int buyTimes = PlayerPrefs.GetInt("buyTimes" + tempIndex, 0);
        PlayerPrefs.SetInt("buyTimes" + tempIndex, buyTimes + 1);
        // downLevel is saved 1-based, so level 1 reads downAddition[0].
        float downAddition = ShopManager.Instance.downAddition[PlayerPrefs.GetInt("downLevel", 1) - 1];
        if (tempIndex == 0)
        {
            // Tier 0 recomputes its price from 100 instead of growing tempPrice. With buyTimes 2,
            // the price is 100 × 1.07² = 114.49, and the button then shows 114.49 × 1.07 ≈ 122.50,
            // times the discount.
            tempPrice = 100 * Mathf.Pow(1.07f, buyTimes);
            transform.Find("buy").Find("price").GetComponent<Text>().text = Conversion.StringUnit(tempPrice * 1.07f * downAddition);
            CheckBuyBtn(tempPrice * 1.07f * downAddition);
        }
        else
        {
            // OnBuyBtn sets tempPrice to the tier base price, so this grows it by the tier's buys,
            // as UpdateBuyBtn's formula does.
            tempPrice *= Mathf.Pow(1.175f, buyTimes);
            transform.Find("buy").Find("price").GetComponent<Text>().text = Conversion.StringUnit(tempPrice * 1.175f * downAddition);
            CheckBuyBtn(tempPrice * 1.175f * downAddition);
        }
        // Charged once the price has grown by this tier's buys: the price the button showed.
        Gold.Instance.UseGold(tempPrice * downAddition);
    }

    /// <summary>
    /// Upgraded purchase from the ad popup: places the turret two indices above the normal tier but
    /// charges tempPrice, the normal tier's price grown by that tier's buys (the price the button
    /// showed), which the button then shows again.
    /// </summary>
    void GenerateFort()
    {
        targetFort = Plantform.Instance.forts[tempIndex+2].gameObject;
        fortGenerate.GenerateFort(targetFort);

        // Counts the purchase against the upgraded tier's key, not against tempIndex.
        int buyTimes = PlayerPrefs.GetInt("buyTimes" + (tempIndex + 2), 0);
        PlayerPrefs.SetInt("buyTimes" + (tempIndex + 2), buyTimes + 1);
        float downAddition = ShopManager.Instance.downAddition[PlayerPrefs.GetInt("downLevel", 1) - 1];
        if (tempIndex+2 == 0)
        {
            tempPrice = 100 * Mathf.Pow(1.07f, buyTimes);
            transform.Find("buy").Find("price").GetComponent<Text>().text = Conversion.StringUnit(tempPrice * 1.07f * downAddition);
            CheckBuyBtn(tempPrice * 1.07f * downAddition);
        }
        else
        {
            // The button buys the normal tier, whose buys are not counted here: its price grows
            // by that tier's own buys and stays the next price.
            tempPrice *= Mathf.Pow(1.175f, PlayerPrefs.GetInt("buyTimes" + tempIndex, 0));
            transform.Find("buy").Find("price").GetComponent<Text>().text = Conversion.StringUnit(tempPrice * downAddition);
            CheckBuyBtn(tempPrice * downAddition);
        }
        Gold.Instance.UseGold(tempPrice * downAddition);
    }



    public void OnShopBtn()
    {
        // Pauses the game at the end of this method. The gold tweens use SetUpdate(true), so they
        // still play on unscaled time.
        ShopManager.Instance.InitShopAll();
        if (!menuGO) menuGO = FindObjectOfType<Menu>().gameObject;
        if (!levelModeGo) levelModeGo = FindObjectOfType<LevelMode>().gameObject;
        menuGO.SetActive(false);
        levelModeGo.SetActive(false);

        shop.SetActive(true);
        ShopManager.Instance.shopping = true;

        goldTrans.DOScale(1.15f, 0.3f).SetUpdate(true);
        // The position is read before the move tween starts, so OnShopBackBtn can return the gold
        // display there.
        goldInitPos = goldTrans.localPosition;
        starInitScale = starTrans.localScale;
        goldTrans.DOMove(goldPos.position, 0.3f).SetUpdate(true);

        Time.timeScale = 0;
    }

    public GameObject shop;
    public Transform goldTrans;
    public Transform starTrans;
    public Transform goldPos;

    public void OnShopBackBtn()
    {
        // Acts only while the shop is open. The menuGO and levelModeGo it reactivates are cached
        // by OnShopBtn.
        if (shop.activeSelf)
        {
            ShopManager.Instance.ClearFort();

            foreach (var item in healthText)
            {
                item.SetActive(true);
            }
            shop.SetActive(false);
            ShopManager.Instance.shopping = false;

            UpdateBuyBtn();

            // These tweens run on scaled time; they still play because timeScale returns to 1
            // later in this same call.
            goldTrans.DOScale(1f, 0.3f);
            goldTrans.DOLocalMove(goldInitPos, 0.3f);
            starTrans.DOScale(starInitScale, 0.3f);

            Time.timeScale = 1;
            menuGO.SetActive(true);
            levelModeGo.SetActive(true);
        }
    }


    public void OnSpeedBtn()
    {
        // Shows the speed-up popup and pauses the game; StartSpeedUp and StopSpeedUp then switch
        // speed between 0.5 and 1.
        speedUpPop.SetActive(true);
        Time.timeScale = 0;
    }
    public void StartSpeedUp()
    {
        speed = 0.5f;
        speedUp = true;
    }
    public void StopSpeedUp()
    {
        speed = 1;
        speedUp = false;
    }
    IEnumerator SpeedNormal()
    {
        yield return new WaitForSeconds(150);
        speed = 1;
        speedUp = false;
    }

    void CloseBtn()
    {
        // CloseBtn disables the button and drops it and its children to 40% alpha; ShowBtn
        // reverses both.
        transform.Find("buy").GetComponent<Button>().interactable = false;
        transform.Find("buy").GetComponent<Image>().color = new Color(1, 1, 1, 0.4f);
        transform.Find("buy").Find("price").GetComponent<Text>().color = new Color(1, 1, 1, 0.4f);
        transform.Find("buy").Find("tank").GetComponent<Image>().color = new Color(1, 1, 1, 0.4f);
        transform.Find("buy").Find("gold").GetComponent<Image>().color = new Color(1, 1, 1, 0.4f);
    }
    void ShowBtn()
    {
        transform.Find("buy").GetComponent<Button>().interactable = true;
        transform.Find("buy").GetComponent<Image>().color = new Color(1, 1, 1, 1);
        transform.Find("buy").Find("price").GetComponent<Text>().color = new Color(1, 1, 1, 1);
        transform.Find("buy").Find("tank").GetComponent<Image>().color = new Color(1, 1, 1, 1);
        transform.Find("buy").Find("gold").GetComponent<Image>().color = new Color(1, 1, 1, 1);
    }

    public void UpdateBuyBtn()
    {
        // Repeats OnBuyBtn's tier table, so the two tables must stay in step. For example, tier 1
        // with buyTimes 2 and discount 0.9 gives 1500 × 1.175² × 0.9 ≈ 1863.84.
        int maxLv = PlayerPrefs.GetInt("maxFortLv",1);
        int fortIndex = 0; float price = 0;
        if (maxLv <= 5)
        {
            fortIndex = 0;
            price = 100;
        }
        else if (maxLv <= 9)
        {
            fortIndex = 1;
            price = 1500;
        }
        else if (maxLv <= 12)
        {
            fortIndex = 2;
            //价格可以通过序列求得
            price = 1500 * Mathf.Pow(3.1f, fortIndex-1);
        }
        else
        {
            fortIndex = maxLv - 9;
            price = 1500 * Mathf.Pow(3.1f, fortIndex - 1);
        }

        int buyTimes = PlayerPrefs.GetInt("buyTimes" + fortIndex, 0);
        float downAddition = ShopManager.Instance.downAddition[PlayerPrefs.GetInt("downLevel", 1) - 1];

        if (fortIndex == 0)
        {
            price = 100 * Mathf.Pow(1.07f, buyTimes) *downAddition;
        }
        else
        {
            price = price * Mathf.Pow(1.175f, buyTimes) * downAddition;
        }

        transform.Find("buy").Find("price").GetComponent<Text>().text = Conversion.StringUnit(price);
        // The tier index also chooses the turret icon on the button, so fortSprite needs an entry
        // for every index the table can reach.
        transform.Find("buy").Find("tank").GetComponent<Image>().sprite = ShopManager.Instance.fortSprite[fortIndex];
        CheckBuyBtn(price);
    }

    void CheckBuyBtn(float curPrice)
    {
        // Gold is saved as a string, and "1000" is used when nothing has been saved yet.
        float allgold = float.Parse(PlayerPrefs.GetString("Gold","1000"));

        if (Conversion.FloatCompare(allgold, curPrice))
        {
            ShowBtn();
        }
        else
        {
            CloseBtn();
        }
    }
}
