/*
 * Drops fort packages onto randomly chosen empty platforms every 20 seconds and in bursts, and
 * runs the big-package popup that an ad unlocks. AutoGenerate normally spawns a regular package
 * holding a fort of the current box level and records it in Plantform and PlayerPrefs. After five
 * regular drops outside a burst it spawns one big package instead, and no other big package
 * appears until that one is clicked. Clicking it pauses the game and opens a popup whose confirm
 * button, after a rewarded ad, queues four more packages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class PackageManager : MonoBehaviour
{
    /// <summary>
    /// Packages still to place in the running burst; GenerateByBig adds to it while a burst is
    /// active.
    /// </summary>
    [HideInInspector]
    public int saveNumber = 0;

    /// <summary>
    /// Regular drops made outside bursts; once it reaches 5, the next drop is a big package.
    /// </summary>
    private int accuNumber = 0;
    /// <summary>
    /// True while a big package sits on a platform, forcing regular drops until it is clicked.
    /// </summary>
    private bool hasAccu = false;
    /// <summary>
    /// True while PackageEvent runs, so drops made during a burst do not count toward accuNumber.
    /// </summary>
    private bool accuing = false;

    public GameObject fortPackage;
    public GameObject fortPackage_big;
    public GameObject bigPop;
    public GameObject popMask;
    public Button adBtn;


    private static PackageManager instance;
    public static PackageManager Instance { get => instance; }

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // InvokeRepeating ignores the bool result; only PackageEvent reads it.
        InvokeRepeating("AutoGenerate", 20, 20);
    }



    //在空白平台随机自动生成炮台
    bool AutoGenerate()
    {
        List<Transform> emptyPlatform = Plantform.Instance.GetEmptySpace();
        // Nothing spawns while the "DeagGuide" preference is 0 or no platform is empty; returning
        // false lets PackageEvent retry without using up a burst slot.
        if (emptyPlatform.Count > 0 && PlayerPrefs.GetInt("DeagGuide", 0) != 0)
        {
            Transform randomTransform = emptyPlatform[Random.Range(0, emptyPlatform.Count)];
            // Packages are created 10 units above the chosen platform and tween down onto it over
            // 0.5 s.
            Vector3 endPos = randomTransform.position + new Vector3(0, 10f, 0);
            if (accuNumber < 5 || hasAccu)
            {
                GameObject package = Instantiate(fortPackage, endPos, Quaternion.identity, GameObject.Find("Canvas").transform);
                // The platform index is the text after "form" in the platform's name: "Plantform7"
                // splits into "Plant" and "7", giving 7. A name without "form" makes the [1]
                // access throw.
                int index = int.Parse(randomTransform.name.Split(new string[] { "form" }, System.StringSplitOptions.None)[1]);
                // The fort level comes from boxLv, indexed by the highest fort level reached,
                // which "maxFortLv" stores 1-based.
                int lv = ShopManager.Instance.boxLv[PlayerPrefs.GetInt("maxFortLv", 1) - 1];

                package.GetComponent<FortPackage>().index = index;
                package.GetComponent<FortPackage>().fortIndex = lv;
                // Claims the slot in Plantform and saves the fort level under "plantform" plus the
                // index.
                Plantform.Instance.plantforms_go[index] = package.transform;
                PlayerPrefs.SetInt("plantform" + index, lv);

                package.transform.DOMove(randomTransform.position, 0.5f).OnComplete(() =>
                {
                    package.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.5f, 10, 1).OnComplete(() =>
                    {
                        package.transform.DOPunchRotation(new Vector3(0, 0, 5), 1f, Random.Range(5, 10), 1).SetLoops(-1, LoopType.Yoyo);
                    });
                });

                if (!accuing)
                {
                    accuNumber++;
                }
            }
            else
            {
                // Big package: it takes the platform slot but writes nothing to PlayerPrefs, and
                // its button opens the ad popup.
                GameObject package = Instantiate(fortPackage_big, endPos, Quaternion.identity, GameObject.Find("Canvas").transform);
                int index = int.Parse(randomTransform.name.Split(new string[] { "form" }, System.StringSplitOptions.None)[1]);
                Plantform.Instance.plantforms_go[index] = package.transform;

                package.transform.DOMove(randomTransform.position, 0.5f).OnComplete(() =>
                {
                    package.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.5f, 10, 1).OnComplete(() =>
                    {
                        package.transform.DOPunchRotation(new Vector3(0, 0, 5), 1f, Random.Range(5, 10), 1).SetLoops(-1, LoopType.Yoyo);
                    });
                });
                accuNumber = 0;
                hasAccu = true;
                package.GetComponent<Button>().onClick.AddListener(()=>OnBigClick(package, index));
            }
            return true;
        }
        return false;
    }

    private IEnumerator PackageEvent()
    {
        // A burst tries to place four packages, one attempt every 0.3 s of scaled time. Attempts
        // that fail because no platform is empty do not count, so the loop keeps waiting until
        // space frees up.
        saveNumber = 4;
        accuing = true;
        while (saveNumber>0)
        {
            if (AutoGenerate())
            {
                saveNumber--;
            }
            yield return new WaitForSeconds(0.3f);
        }
        accuing = false;
        yield return null;
    }

    public void GenerateByEvent()
    {
        StartCoroutine(PackageEvent());
    }

    /// <summary>
    /// Starts a burst if none is running; otherwise adds four to the running one, so 2 remaining
    /// becomes 6.
    /// </summary>
    public void GenerateByBig()
    {
        if (saveNumber == 0)
        {
            StartCoroutine(PackageEvent());
        }
        else
        {
            saveNumber += 4;
        }
    }



    //大礼包按钮点击
    void OnBigClick(GameObject go,int index)
    {
        // Pauses the game; every tween here uses SetUpdate(true) so it still plays at time scale
        // 0.
        Time.timeScale = 0;
        popMask.SetActive(true);
        // From() fades the mask in from transparent to its current alpha and grows the popup from
        // scale 0 to its current scale.
        popMask.GetComponent<Image>().DOFade(0, 0.2f).From().SetUpdate(true);
        bigPop.transform.DOScale(0f, 0.2f).From().SetEase(Ease.OutBack).SetUpdate(true);
        // Once the package has shrunk away it is destroyed and its slot cleared, and hasAccu is
        // reset so a later big package can appear.
        go.transform.DOScale(0, 0.2f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(() =>
        {
            Destroy(go);
            Plantform.Instance.plantforms_go[index] = null;
            accuNumber = 0;
            hasAccu = false;
        });
        CheckBtn();
    }

    //礼包广告确认
    public void OnSureBtn()
    {
        TTADManager.Instance.Ad_Show_Event("occupied_package");
        TTADManager.Instance.Ad_Button_Click("occupied_package");
        TTADManager.Instance.AutoShowReward();
        TTADManager.Instance.CheckRewardEvent();
        // On reward: logs the view, queues four packages through GenerateByBig, closes the popup
        // and unpauses.
        TTADManager.Instance.RewardFinish += delegate
        {
            TTADManager.Instance.Ad_View("occupied_package");
            GenerateByBig();
            bigPop.transform.DOScale(0, 0.2f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(delegate
            {
                bigPop.transform.localScale = Vector3.one;
                popMask.SetActive(false);
            });
            popMask.GetComponent<Image>().DOFade(0, 0.2f).SetUpdate(true).OnComplete(delegate
            {
                Color c = popMask.GetComponent<Image>().color;
                // After the fade-out the mask alpha is set back to 190/255, which the next From()
                // fade uses as its end value.
                popMask.GetComponent<Image>().color = new Color(c.r, c.g, c.b, 190f / 255f);
            });
            Time.timeScale = 1;
        };
    }

    //关闭大礼包
    public void OnCloseBtn()
    {
        bigPop.transform.DOScale(0, 0.2f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(() =>
        {
            bigPop.transform.localScale = Vector3.one;
            popMask.SetActive(false);
        });
        popMask.GetComponent<Image>().DOFade(0, 0.2f).SetUpdate(true).OnComplete(delegate
        {
            Color c = popMask.GetComponent<Image>().color;
            popMask.GetComponent<Image>().color = new Color(c.r, c.g, c.b, 190f / 255f);
        });
        // Unpauses right away while the close tweens, which ignore time scale, are still playing.
        Time.timeScale = 1;
    }


    //查看广告是否可用
    void CheckBtn()
    {
        if (TTADManager.Instance.couldShow)
        {
            adBtn.interactable = true;
        }
        else
        {
            adBtn.interactable = false;
        }
    }
}
