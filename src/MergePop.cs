/*
 * Popup for a newly reached maximum fort level. It pauses scaled time and fills images, name and
 * sliders from the shop tables for the stored level. It then animates in with unscaled timing.
 * Time resumes when the back button is pressed or an ad reward completes.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MergePop : MonoBehaviour
{
    public GameObject FortImage;
    public Image LeftImage;
    public Image RightImage;
    /// <summary>
    /// Real-time delay before the fort image scales up.
    /// </summary>
    private float time = 1.3f;
    public GameObject LevelUpPs;
    public GameObject LevelPassPs;

    public Transform mergeName;
    public Transform rate;
    public Transform atk;
    public Transform close;
    public GameObject backBtn;
    public Text starNumber;
    public Button adBtn;
    public Transform generateStarPos;

    /// <summary>
    /// Audio object returned by PlayAudio, destroyed when the popup is disabled.
    /// </summary>
    GameObject audioGO;
    private void OnEnable()
    {
        Init();
        StartCoroutine(MergeFinish());
        Show();
        audioGO = AudioManager.Instance.PlayAudio("mergeFortMaxAudio");
    }

    private void OnDisable() {
        if(audioGO != null){
            Destroy(audioGO);
        }
    }

    IEnumerator MergeFinish()
    {
        // With timeScale at 0, this coroutine waits in real time, and every tween uses
        // SetUpdate(true) so it still plays while paused.
        Time.timeScale = 0;
        
        yield return new WaitForSecondsRealtime(time);
        FortImage.transform.DOScale(140, 0.5f).SetEase(Ease.OutBack).SetUpdate(true);
        LevelPassPs.SetActive(true);
        yield return new WaitForSecondsRealtime(0.2f);
        LevelUpPs.SetActive(true);
        
    }

    void Init()
    {
        // Requires fortLv of at least 2. Both side images show the previous level, at index
        // fortLv-2. For example, level 3 shows sprite 1 twice and sprite 2 as the result.
        int fortLv = PlayerPrefs.GetInt("maxFortLv", 1);

        LeftImage.sprite = ShopManager.Instance.fortSprite[fortLv - 2];
        RightImage.sprite = LeftImage.sprite;
        FortImage.GetComponent<SpriteRenderer>().sprite = ShopManager.Instance.fortSprite[fortLv - 1];

        mergeName.GetComponent<Text>().text = ShopManager.Instance.fortName[fortLv - 1];
        float[] rates = ShopManager.Instance.fortRate;
        float[] Atks = ShopManager.Instance.fortAtk;

        // Each slider's maximum is the last table entry, so the bar shows this level against the
        // top level.
        rate.GetComponent<Slider>().maxValue = rates[rates.Length - 1];
        rate.GetComponent<Slider>().value = rates[fortLv - 1];

        atk.GetComponent<Slider>().maxValue = Atks[Atks.Length - 1];
        atk.GetComponent<Slider>().value = Atks[fortLv - 1];

        starNumber.text = "x" + fortLv;

        CheckButton();
    }

    void Show()
    {

        // These tweens are staggered 0.2 s apart, from 1.6 s to 2.2 s, after the fort image
        // animation starts.
        mergeName.DOScale(1, 0.3f).SetDelay(1.6f).SetEase(Ease.OutBack).SetUpdate(true);
        rate.DOScale(1, 0.3f).SetDelay(1.8f).SetEase(Ease.OutBack).SetUpdate(true);
        atk.DOScale(1, 0.3f).SetDelay(2f).SetEase(Ease.OutBack).SetUpdate(true);
        // The back button appears only after the last tween finishes. It restores time, refreshes
        // the shop's buy button and destroys the popup.
        close.DOScale(1, 0.3f).SetDelay(2.2f).SetEase(Ease.OutBack).SetUpdate(true).OnComplete(() => {
            backBtn.SetActive(true);
            backBtn.GetComponent<Button>().onClick.AddListener(() => {
                Time.timeScale = 1;
                ShootShop.Instance.UpdateBuyBtn();
                Destroy(gameObject);
            });
        });
    }

    public void OnAdBtn()
    {
        TTADManager.Instance.Ad_Show_Event("UnlockFort_Star");
		TTADManager.Instance.Ad_Button_Click("UnlockFort_Star"); 
        TTADManager.Instance.AutoShowReward();
        TTADManager.Instance.CheckRewardEvent();
        // On reward, the player gets diamonds equal to fortLv, time resumes and the popup closes.
        TTADManager.Instance.RewardFinish += () =>
        {
            TTADManager.Instance.Ad_View("UnlockFort_Star");
            int fortLv = PlayerPrefs.GetInt("maxFortLv", 1);
            FlyDiamond.Instance.IAP_Star(generateStarPos);
            Diamond.Instance.GetDiamond(fortLv);
            TTADManager.Instance.Get_Coins(fortLv, "UnlockFort");
            Time.timeScale = 1;
            ShootShop.Instance.UpdateBuyBtn();
            Destroy(gameObject);
        };
    }

    private void CheckButton() {
        // The ad button is clickable only while the ad manager reports that an ad can be shown.
        if(TTADManager.Instance.couldShow)
            adBtn.interactable = true;
        else
            adBtn.interactable = false;
    }

}
