/*
 * Opens the star shop panel and handles purchases completed through Unity IAP. OpenStarShop slides
 * the panel in with tweens that ignore time scale, shows the saved star count, hides bundle or
 * ad-removal buttons already bought, and pauses the game. OnPurchasFinish maps each product id to
 * a star grant or to a one-time unlock saved in PlayerPrefs, reports it through
 * TTT.UploadPurchase, and then either closes the panel or refreshes its buttons after a short
 * real-time delay.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class StarShopBtn : MonoBehaviour
{
    public GameObject starShop;
    public GameObject bundleGo;
    public GameObject adGo;
    public GameObject restoreGo;
    public Text starText;
    public Transform generateStarPos;

    public void OpenStarShop()
    {
        // Time scale is set to 0 now and again when the slide-in ends, after
        // ShootShop.OnShopBackBtn runs.
        starShop.transform.DOLocalMoveY(0, 0.3f).SetUpdate(true).OnComplete(()=>
        {
            ShootShop.Instance.OnShopBackBtn();
            Time.timeScale = 0;
        });
        int star = PlayerPrefs.GetInt("star", 0);
        starText.text = star.ToString();
        UpdateBtnState();
        Time.timeScale = 0;
    }


    void UpdateBtnState()
    {
        // Bundle owned: the restore button takes the ad button's x and the bundle button's y, then
        // the bundle and ad buttons are hidden. The activeSelf check stops this from repeating
        // once they are hidden.
        if (PlayerPrefs.GetInt("bundle_8.99",0)==1)
        {
            if (bundleGo.activeSelf)
            {
                restoreGo.transform.position = adGo.transform.position;
                restoreGo.transform.position = new Vector3(restoreGo.transform.position.x, bundleGo.transform.position.y, restoreGo.transform.position.z);
                bundleGo.SetActive(false);
                adGo.SetActive(false);
            }
        }
        else if (PlayerPrefs.GetInt("NoAds",0)==1)
        {
            // Only ad removal owned: the restore button moves into the ad button's place and the
            // ad button is hidden.
            if (adGo.activeSelf)
            {
                restoreGo.transform.position = adGo.transform.position;
                adGo.SetActive(false);
            }
        }
       
    }

    public void OnPurchasFinish(Product product)
    {
        // Null products are ignored, and unknown ids are only logged.
        if (product != null)
        {
            switch (product.definition.id)
            {            
                case "star_0.99":
                    Debug.Log("star_0.99");
                    // Each star pack grants its listed star count, plays the star effect and
                    // closes the shop.
                    GetStar(30);
                    StartCoroutine(OnBackBtn());
                    TTT.UploadPurchase("star","30",6,true);
                    break;
                case "star_4.99":
                    Debug.Log("star_4.99");
                    GetStar(180);
                    StartCoroutine(OnBackBtn());
                    TTT.UploadPurchase("star", "180", 30, true);
                    break;
                case "star_9.99":
                    Debug.Log("star_9.99");
                    GetStar(420);
                    StartCoroutine(OnBackBtn());
                    TTT.UploadPurchase("star", "420", 68, true);
                    break;
                case "star_19.99":
                    Debug.Log("star_19.99");
                    GetStar(960);
                    StartCoroutine(OnBackBtn());
                    TTT.UploadPurchase("star", "960", 128, true);
                    break;
                case "star_49.99":
                    Debug.Log("star_49.99");
                    GetStar(2550);
                    StartCoroutine(OnBackBtn());
                    TTT.UploadPurchase("star", "2550", 328, true);
                    break;
                case "star_99.99":
                    Debug.Log("star_99.99");
                    GetStar(5700);
                    StartCoroutine(OnBackBtn());
                    TTT.UploadPurchase("star", "5700", 648, true);
                    break;
                case "bundle_8.99":
                    Debug.Log("bundle_8.99");
                    // The bundle grants 480 stars and ad removal only if it is not yet owned, so a
                    // repeated callback grants nothing.
                    if (PlayerPrefs.GetInt("bundle_8.99", 0) == 0)
                    {
                        GetStar(480);
                        PlayerPrefs.SetInt("NoAds", 1);
                        PlayerPrefs.SetInt("bundle_8.99", 1);
                        TTT.UploadPurchase("bundle", "1", 58, true);
                        StartCoroutine(OnBackBtn());
                    }
                    break;
                case "remove_ad":
                    Debug.Log("remove_ad");
                    // Ad removal leaves the shop open and only refreshes the buttons.
                    if (PlayerPrefs.GetInt("NoAds", 0) == 0)
                    {
                        PlayerPrefs.SetInt("NoAds", 1);
                        TTT.UploadPurchase("noad", "1", 30, true);
                        StartCoroutine(UpdateBtn());
                    }
                    break;
                default:
                    Debug.Log(string.Format("Unrecognized productId \"{0}\"", product.definition.id));
                    break;
            }
        }
    }

    /// <summary>
    /// Plays the star fly effect from generateStarPos, adds the stars through Diamond and reports
    /// the amount to TTADManager under "Recharge".
    /// </summary>
    void GetStar(int number)
    {
        FlyDiamond.Instance.IAP_Star(generateStarPos);
        Diamond.Instance.GetDiamond(number);
        TTADManager.Instance.Get_Coins(number, "Recharge");
    }
    IEnumerator OnBackBtn()
    {
      // Real-time wait, so the delay still passes while the game is paused.
      yield return  new WaitForSecondsRealtime(0.1f);
        // Slides the panel up by Screen.height and unpauses.
        starShop.transform.DOLocalMoveY(Screen.height, 0.3f).SetUpdate(true);
        Time.timeScale = 1;
    }

    IEnumerator UpdateBtn()
    {
        yield return new WaitForSecondsRealtime(0.1f);
        UpdateBtnState();
    }
}
