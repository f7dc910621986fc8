/*
 * Shows a league popup that compares current and next power while the game is paused, placing its
 * confirm and downgrade buttons by whether progress is full and by the saved league. Enabling it
 * sets time scale to 0 and disabling it sets it to 1. OnBackBtn deactivates the object once the
 * shrink tween finishes, so closing that way resumes play. The other buttons pass through to
 * Progress and hide its upgrade or downgrade popups.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class SuggestPop : MonoBehaviour
{
    public Transform GO;
    public Text curPower;
    public Text nextPower;
    public Transform suggestPos1;
    public Transform suggestPos2;
    public Transform surePos1;
    public Transform surePos2;
    public GameObject sureBtn;
    public GameObject downGo;
    public GameObject downBtn;
    public Text atkText;
    public Text saleText;

    private void OnEnable()
    {
        Time.timeScale = 0;
        int league = PlayerPrefs.GetInt("league", 0);
        // Confirm shows only when progress is full, and the downgrade block moves to suggestPos1
        // or suggestPos2 to match.
        if (Progress.Instance.GetFull())
        {
            sureBtn.SetActive(true);
            downGo.transform.position = suggestPos1.position;
        }
        else
        {
            sureBtn.SetActive(false);
            downGo.transform.position = suggestPos2.position;
        }
        // League 0 hides the downgrade button and moves confirm to surePos1.
        if (league==0)
        {
            downBtn.SetActive(false);
            sureBtn.transform.position = surePos1.position;
        }
        else
        {
            downBtn.SetActive(true);
            sureBtn.transform.position = surePos2.position;
        }
        float f1 = Progress.Instance.GetCurPower();
        float f2 = Progress.Instance.GetNextPower();
        curPower.text = Conversion.StringUnit(f1);
        nextPower.text = Conversion.StringUnit(f2);

        GO.DOScale(0, 0.3f).From().SetEase(Ease.OutBack).SetUpdate(true).OnComplete(() =>
         {

         });

        // Next power turns green when current power already reaches it and red when it does not.
        if (f1 >= f2)
        {
            nextPower.color = new Color(114f/255f,234f/255f,117f/255f);
        }
        else
        {
            nextPower.color = new Color(183f/255f,51f/255f,31f/255f);
        }

        // Downgrade is disabled in league 0 or when the ad manager reports that no ad can be
        // shown.
        if (!TTADManager.Instance.couldShow||league==0)
        {
            Progress.Instance.downButton.interactable = false;
        }
        else
        {
            Progress.Instance.downButton.interactable = true;
        }
        // Upgrade is disabled once the saved league is the last index of League.leagues.
        if (league>=League.Instance.leagues.Length-1)
        {
            Progress.Instance.upButton.interactable = false;
        }
        // Saved rank bonuses are shown as "+n%", so 5 becomes "+5%".
        float disCount= PlayerPrefs.GetFloat("rankAddition_DISCOUNT", 0);
        float addATK = PlayerPrefs.GetFloat("rankAddition_ATK", 0);

        atkText.text = "+" + addATK + "%";
        saleText.text="+"+disCount+"%";
    }

    private void OnDisable()
    {
        Time.timeScale = 1;
    }

    public void OnBackBtn()
    {
        GO.DOScale(0, 0.2f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(() =>
        {
            GO.localScale = Vector3.one;
            gameObject.SetActive(false);
            Progress.Instance.HideDowngradeTip();
        });
    }

    public void OnUpgradeSureBtn()
    {
        Progress.Instance.OnSureBtn();
        Progress.Instance.upgradePop.SetActive(false);
    }
    public void OnUpgradeCancleBtn()
    {
        Progress.Instance.upgradePop.SetActive(false);
    }

    public void OnDowngradeSureBtn()
    {
        Progress.Instance.OnDowngradeBtn();
        Progress.Instance.downgradePop.SetActive(false);
    }
    public void OnDowngradeCancleBtn()
    {
        Progress.Instance.downgradePop.SetActive(false);
    }
}
