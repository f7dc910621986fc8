/*
 * Sets up the offline-reward popup. On enable, the star button is dimmed and disabled unless at
 * least five stars are stored. The ad button shows a loading overlay and polls an ad manager for
 * an ad in real time. It grants the ad reward as soon as an ad is ready, or shows a network tip
 * once the wait runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OfflinePop : MonoBehaviour
{
    public Transform adBtn;
    public Transform starBtn;
    public GameObject loading;

    void OnEnable()
    {
        int star = PlayerPrefs.GetInt("star", 0);
        if (star < 5)
        {
            CloseBtn(starBtn);
        }
        else
        {
            ShowBtn(starBtn);
        }
    }

    /// <summary>
    /// Dims the button and its "Text" and "Image" children to 25% alpha. The "number" child is
    /// optional and is changed only when found. ShowBtn mirrors this at full alpha.
    /// </summary>
    void CloseBtn(Transform trans)
    {
        trans.GetComponent<Button>().interactable = false;
        trans.GetComponent<Image>().color = new Color(1, 1, 1, 0.25f);
        trans.Find("Text").GetComponent<Text>().color = new Color(1, 1, 1, 0.25f);
        trans.Find("Image").GetComponent<Image>().color = new Color(1, 1, 1, 0.25f);
        if (trans.Find("number"))
        {
            trans.Find("number").GetComponent<Text>().color = new Color(1, 1, 1, 0.25f);
        }
    }

    void ShowBtn(Transform trans)
    {
        trans.GetComponent<Button>().interactable = true;
        trans.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        trans.Find("Text").GetComponent<Text>().color = new Color(1, 1, 1, 1);
        trans.Find("Image").GetComponent<Image>().color = new Color(1, 1, 1, 1);
        if (trans.Find("number"))
        {
            trans.Find("number").GetComponent<Text>().color = new Color(1, 1, 1, 1);
        }
    }

    public void OnAdBtn()
    {
        loading.SetActive(true);
        StartCoroutine(CheckOfflineAD());
    }

    IEnumerator CheckOfflineAD()
    {
        // After n failed checks time is 0.5n, which passes 5.5 on the twelfth check, about 5.5 s
        // in. The tip then shows for one second before loading hides. Realtime waits keep polling
        // while timeScale is 0.
        float time = 0;
        while (true)
        {
            if (TTADManager.Instance.couldShow)
            {
                OfflineReward.Instance.GetAdOfflineReward();
                loading.SetActive(false);
                yield break;
            }
            time += 0.5f;
            if (time > 5.5f)
            {
                TipPop.GenerateTip("Please check your network connection", 1f);
                yield return new WaitForSecondsRealtime(1);
                loading.SetActive(false);
                yield break;
            }
            yield return new WaitForSecondsRealtime(0.5f);
        }
    }
}
