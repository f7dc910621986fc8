/*
 * Keeps a piggy bank of gold as a string in PlayerPrefs and shows it on a slider whose maximum is
 * twice the current league's target; the player cracks it for stars. GetGold adds to the store,
 * and UseGold pays the store out through FlyDiamond and empties it; both redraw through UpdateUI.
 * Opening the popup prices the claim from the league and pauses time until the back button is
 * pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PiggyGold : MonoBehaviour
{
    public Text gold;
    public Slider goldSlider;

    float[] leagueMax;

    public GameObject piggyPop;
    public Transform scalePop;
    public Button claimBtn;
    public Text claimStar;
    int starPrice = 3;
    GameObject audioGO = null;

    static PiggyGold instance;
    public static PiggyGold Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }
    // Use this for initialization
    void Start()
    {
        // UpdateUI indexes leagueMax, so the array is built first, and League.Instance must
        // already be set.
        InitLeagueMax();
        UpdateUI();
    }

    public void GetGold(float number)
    {
        float oldgold = float.Parse(PlayerPrefs.GetString("PiggyGold", "0"));
        oldgold += number;
        goldSlider.value = oldgold;
        gold.text = "$" + Conversion.StringUnit(oldgold);
        // "0" stores the total rounded to a whole number, "0" when it rounds to zero.
        PlayerPrefs.SetString("PiggyGold", oldgold.ToString("0"));
        UpdateUI();
    }

    public void UseGold()
    {
        float oldgold = float.Parse(PlayerPrefs.GetString("PiggyGold", "0"));
        // Cracking sends ten coins of a tenth of the stored gold each: 5000 pays 5000.
        FlyDiamond.Instance.DestroyBrick(transform, oldgold / 10, true, true);

        gold.text = "0$";
        goldSlider.value = 0;
        PlayerPrefs.SetString("PiggyGold", "0");
        UpdateUI();
    }

    public void UpdateUI()
    {
        float oldgold = float.Parse(PlayerPrefs.GetString("PiggyGold", "0"));
        int league = PlayerPrefs.GetInt("league", 0);
        goldSlider.maxValue = leagueMax[league];
        goldSlider.value = oldgold;
        // The Slider clamps value to maxValue, so stored gold at or above the cap shows the cap
        // without the dollar sign, while the stored amount itself stays uncapped; with a 1000
        // target the cap is 2000, and 2500 stored shows 2000.
        if (goldSlider.value == goldSlider.maxValue)
        {
            gold.text = Conversion.StringUnit(goldSlider.maxValue);
        }
        else
        {
            gold.text = Conversion.StringUnit(oldgold) + "$";
        }
    }

    /// <summary>
    /// leagueMax is a copy of League.Instance.leagueTarget, so the doubling leaves the league
    /// targets as they are.
    /// </summary>
    void InitLeagueMax()
    {
        float[] leagueTarget = League.Instance.leagueTarget;
        leagueMax = (float[])leagueTarget.Clone();
        for (int i = 0; i < leagueMax.Length; i++)
        {
            leagueMax[i] *= 2;
        }
    }

    public void OnPiggyBtn()
    {
        CheckClaimBtn();
        piggyPop.SetActive(true);
        Time.timeScale = 0;
        scalePop.DOScale(1.2f, 0.3f).SetEase(Ease.OutBack).SetUpdate(true);

        //Audio
        audioGO = AudioManager.Instance.PlayAudio("openPiggyAudio");
    }
    public void OnBackBtn()
    {
        scalePop.localScale = Vector3.zero;
        piggyPop.SetActive(false);
        Time.timeScale = 1;
        if (audioGO != null)
        {
            Destroy(audioGO);
        }
    }

    public void OnClaimBtn()
    {
        Diamond.Instance.UseDiamond(starPrice);
        TTADManager.Instance.Consume_Star("Piggy", starPrice);
        UseGold();
        // OnBackBtn restores the time scale and stops the opening sound before the claim sound
        // plays.
        OnBackBtn();
        //Audio
        AudioManager.Instance.PlayAudio("getPiggyAudio");
        if (audioGO != null)
        {
            Destroy(audioGO);
        }
    }


    void CheckClaimBtn()
    {
        int league = PlayerPrefs.GetInt("league", 0);
        // The claim price is three times the league's fort star price, so a fort star price of 4
        // gives 12.
        starPrice = ShopManager.Instance.fortStarPrice[league] * 3;
        claimStar.text = starPrice.ToString();
        int star = PlayerPrefs.GetInt("star", 0);
        // The button is disabled when the stored star count is below the price.
        if (star < starPrice)
        {
            claimBtn.interactable = false;
        }
        else
        {
            claimBtn.interactable = true;
        }

    }
}
