using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the gold balance, stored in PlayerPrefs under "Gold" as a string, and its on-screen text.
/// </summary>
public class Gold : MonoBehaviour
{
    private static Gold instance;
    public static Gold Instance
    {
        get
        {
            return instance;
        }
    }

    public Text gold;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        UpdateGold();
    }

    public void GetGold(float number)
    {
        float goldCount = float.Parse(PlayerPrefs.GetString("Gold", "1000"));
        goldCount += number;
        SaveGold(goldCount);
    }

    /// <summary>
    /// Subtracts without checking; callers grey their buttons when gold falls short.
    /// </summary>
    public void UseGold(float number)
    {
        float goldCount = float.Parse(PlayerPrefs.GetString("Gold", "1000"));
        goldCount -= number;
        SaveGold(goldCount);
    }

    void SaveGold(float goldCount)
    {
        // ToString() reads back with float.Parse, 0 included ("##" would store "" for 0).
        PlayerPrefs.SetString("Gold", goldCount.ToString());
        UpdateGold();
        // Nothing else refreshes the main buy button when gold grows.
        ShootShop.Instance.UpdateBuyBtn();
    }

    public void UpdateGold()
    {
        float goldCount = float.Parse(PlayerPrefs.GetString("Gold", "1000"));
        gold.text = Conversion.StringUnit(goldCount);
    }
}
