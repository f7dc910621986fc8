/*
 * Stores the player's star count in PlayerPrefs under "star", mirrors it in the diamond text, and
 * runs a star gift panel that pauses the game while it is open. Every change reads the stored
 * count, adjusts it, shows it and writes it back.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Diamond : MonoBehaviour {

    private static Diamond instance;
    public static Diamond Instance
    {
        get
        {
            return instance;
        }
    }

    public Text diamond;
    public GameObject starGift;
    public Image starGiftBG;
    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start () {
        UpdateDiamond();
    }
	
    public void GetDiamond(int number)
    {
        int diamCount = PlayerPrefs.GetInt("star", 0);
        // For example, a stored 10 plus a number of 5 is shown and saved as 15.
        diamCount += number;
        diamond.text = diamCount.ToString();
        PlayerPrefs.SetInt("star", diamCount);
    }

    public void UseDiamond(int number)
    {
        int diamCount = PlayerPrefs.GetInt("star", 0);
        diamCount -= number;
        diamond.text = diamCount.ToString();
        PlayerPrefs.SetInt("star", diamCount);
    }

    public void UpdateDiamond()
    {
        int diamCount = PlayerPrefs.GetInt("star", 0);
        diamond.text = diamCount.ToString();
    }

    public void OpenStarGift()
    {
        Time.timeScale = 0;
        starGiftBG.gameObject.SetActive(true);
        // From() animates from zero alpha up to the current color, and SetUpdate(true) runs the
        // tween on unscaled time so it plays while timeScale is 0.
        starGiftBG.DOFade(0, 0.2f).From().SetUpdate(true);
        starGift.transform.DOScale(0, 0.2f).From().SetEase(Ease.OutBack).SetUpdate(true);
    }

    public void CloseStarGift()
    {
        starGiftBG.DOFade(0, 0.2f).SetUpdate(true).OnComplete(() => 
        {
            // The alpha is put back after fading to 0 because the From() fade in OpenStarGift
            // returns to whatever alpha the image has when it starts.
            starGiftBG.color = new Color(starGiftBG.color.r, starGiftBG.color.g, starGiftBG.color.b, 0.7843137f);
            starGiftBG.gameObject.SetActive(false);
            if (!ShootShop.Instance.shop.activeSelf)
            {
                Time.timeScale = 1;
            }
        });
        starGift.transform.DOScale(0, 0.2f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(() => 
        {
            starGift.transform.localScale = Vector3.one;
        });
    }
    

}
