/*
 * Runs the challenge mode as a singleton: it reads passed levels and remaining tries from
 * PlayerPrefs for the select screen, instantiates the chosen level prefab, and on pass, fail or
 * restart removes it and brings the select UI back behind a fade. DoMask fades the mask image in,
 * fires the MaskFinish event while the screen is covered, then fades it out. Callers clear
 * MaskFinish before subscribing so only their handler runs. A pass awards 10 or 20 diamonds and
 * stores "challenge"+lv as 1, which InitPassText counts out of 50.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;

public class Challenge : MonoBehaviour
{
    [HideInInspector]
    public int curLv = 1;

    [HideInInspector]
    public bool gameover = false;
    [HideInInspector]
    public bool targeting_self = false;

    public GameObject RetryPop;
    public GameObject FailPop;
    public GameObject PassPop;
    public Text retry;
    public Text passText;
    public Text starText;
    public Text star2Text;

    [HideInInspector]
    public GameObject challengeScene = null;

    public GameObject[] challenges;

    int[] starRewards;
    public GameObject challengeUI;

    public Transform ballParent;

    public Image mask;


    public delegate void MaskFinishDe();
    /// <summary>
    /// Fires when DoMask's fade reaches full opacity, so scene swaps happen while the screen is
    /// covered. It is not cleared after firing, so callers reset it with DoNullMask or by assigning
    /// null before subscribing.
    /// </summary>
    public event MaskFinishDe MaskFinish;

    private static Challenge instance;

    public static Challenge Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        // The last Awake wins, and Instance stays null until this object has awoken.
        instance = this;
    }

    private void OnEnable()
    {
        InitPassText();
        InitRemainText();
    }


    public void InitUI()
    {
        InitPassText();
        InitRemainText();
    }
    void InitPassText()
    {
        int cnt = 0;
        int total = 50;
        // Counts levels 1 to 50 whose key is 1; keys above 50 are ignored. For example, with
        // levels 1, 2 and 5 passed the text reads "3/50".
        for (int i = 1; i <= total; i++)
        {
            if (PlayerPrefs.GetInt("challenge" + i, 0) == 1)
            {
                cnt += 1;
            }
        }
        passText.text = cnt + "/" + total;
    }

    void InitRemainText()
    {

        // An unset key counts as 3 tries, so a fresh save shows "3/3"; ChallengeLv lowers the
        // stored value by one per start.
        int cnt = PlayerPrefs.GetInt("RemainChallenge", 3);

        retry.text = cnt + "/" + 3;
    }




    //进入游戏界面
    public void GenerateChallengeLv(int lv)
    {
        UpdateStarUI();
        // lv is 1-based, so lv 1 spawns challenges[0]; a level above the array length throws.
        challengeScene = Instantiate(challenges[lv - 1]);

        challengeUI.SetActive(false);
        gameover = false;
        ClearBall();

    }


    //增加钻石 改变界面 保存通关记录
    public void PassChallengeLv(int lv, bool doublestar)
    {
        if (doublestar)
        {
            // doublestar doubles the reward, giving 20 diamonds instead of 10.
            Diamond.Instance.GetDiamond(20);
            TTADManager.Instance.Get_Coins(20, "Challenge");
        }
        else
        {
            Diamond.Instance.GetDiamond(10);
            TTADManager.Instance.Get_Coins(10, "Challenge");
        }

      


        FlyDiamond.Instance.IAP_Star(ballParent);
        UpdateStarUI();
        // Clearing the event makes this fade purely visual, so a level-start handler left by
        // ChallengeLv cannot fire again.
        MaskFinish = null;
        DoMask();
        challengeUI.SetActive(true);

        InitUI();

        // The pass is saved after InitUI has already drawn the count, so the new pass shows on the
        // next OnEnable or InitUI.
        PlayerPrefs.SetInt("challenge" + lv, 1);
    }

    public void FailChallengeLv(int lv)
    {
        MaskFinish = null;
        DoMask();
        challengeUI.SetActive(true);
        InitUI();
    }

    public void UpdateStarUI()
    {
        int star = PlayerPrefs.GetInt("star", 0);
        starText.text = star.ToString();
        star2Text.text = star.ToString();
    }

    public void DestroyScene()
    {
        // With no level loaded nothing happens: no fade and no UI change.
        if (challengeScene)
        {
            Destroy(challengeScene);
            MaskFinish = null;
            DoMask();
            challengeUI.SetActive(true);
            InitUI();
        }
    }

    public void ClearBall()
    {
        if (ballParent)
        {
            int count = ballParent.childCount;

            // Destroy is deferred to the end of the frame, so childCount and the GetChild indices
            // stay valid for the whole loop.
            for (int i = 0; i < count; i++)
            {
                Destroy(ballParent.GetChild(i).gameObject);
            }
        }
    }

    public void OnRestarBtn()
    {
        // DestroyScene only shows the UI when a level exists; the next two lines also cover the
        // case where none is loaded.
        DestroyScene();
        challengeUI.SetActive(true);
        InitUI();
    }

    public void OnHomeBtn()
    {
        PlayerPrefs.SetInt("FromChallenge", 1);
        SceneManager.LoadScene("SampleScene");
    }

    private void Update()
    {
        // Pressing D deletes every PlayerPrefs key, including passes, remaining tries and stars.
        if (Input.GetKeyDown(KeyCode.D))
        {
            PlayerPrefs.DeleteAll();
        }
    }

    public void DoMask()
    {
        // The mask reaches full opacity in 0.3 s, runs the handler, then fades out over 0.25 s.
        // These tweens use scaled time, so a timeScale of 0 holds the fade.
        mask.DOFade(1, 0.3f).OnComplete(() =>
        {
            if (MaskFinish != null)
                MaskFinish();

            mask.DOFade(0, 0.25f);
        });
    }

    public void DoNullMask()
    {
        MaskFinish = null;
    }


}
