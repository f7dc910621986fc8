/*
 * Runs the league progress bar and the league change flow. Start restores forts, spawns the
 * starting bricks, loads the saved progress into the slider and starts whichever guide the saved
 * flags call for. UpdateValue adds progress, saves it, and shows the next-league button once the
 * bar is full. The league buttons compare the fire power from GetCurPower with a fixed table of
 * league targets before moving up or down. Every league change resets the bar and clears the
 * screen through AllScreenKill, and both of its overloads share a one-second cooldown flag.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

public class Progress : MonoBehaviour
{
    public Text curLevel;
    public Text nextLevel;
    public Slider slider;
    public Transform ballParent;
    public GameObject settlePop;
    public GameObject passAnima;
    public GameObject bossTip;
    public GameObject guide;

    public GameObject nextLeague;
    public GameObject suggestPop;

    public Button downButton;
    public Button upButton;
    public GameObject upgradePop;
    public GameObject downgradePop;

    public GameObject downgradeTip;
    public GameObject downgradeGuide;

    private static Progress instance;
    public static Progress Instance { get { return instance; } }

    [HideInInspector]
    public Vector3 guidePos;

    /// <summary>
    /// Cleared by a screen clear and set again by ResetAllCD one second later; while it is false,
    /// both AllScreenKill overloads do nothing.
    /// </summary>
    private bool allScreenCD = true;

    /// <summary>
    /// Power target per league, read by GetNextPower at the saved league number plus one.
    /// </summary>
    private float[] league_power;


    /// <summary>
    /// Counts screen clears made through the AllScreenKill(bool) overload; it is reset to 0 after
    /// each league change.
    /// </summary>
    private int destroyNumber = 0;

    void Awake()
    {
        instance = this;
    }

    void OnApplicationQuit()
    {
        // Destroys the singleton's object and clears the static reference on quit, returning early
        // if the reference is already cleared.
        if (instance == null) return;
        Destroy(instance.gameObject);
        instance = null;
    }

    void Start()
    {
        // Forts are restored and bricks spawned before the slider is set; league_power is filled
        // last, so GetNextPower cannot be used before Start finishes.
        Plantform.Instance.RestoreFort();
        // The saved league index picks this league's progress target, and a missing key means
        // league 0.
        float leagueTarget = League.Instance.leagueTarget[PlayerPrefs.GetInt("league", 0)];
        BrickGenerate.Instance.GenerateInitBrick();            //生成初始的砖块
        InitSlider(leagueTarget);                          //设置滑动栏（攻克进度条）
        InitLeaguePower();

        // At most one guide starts per launch: the buy guide until BuyGuide is 2, then the merge
        // guide until MergeGuide is set; an unset DeagGuide leads to no action.
        if (PlayerPrefs.GetInt("BuyGuide", 0) != 2)
        {
            guide.SetActive(true);
            GuideManager.Instance.BuyGuide();
        }
        else if (PlayerPrefs.GetInt("MergeGuide", 0) == 0)
        {
            Instance.guide.SetActive(true);
            GuideManager.Instance.MergeGuide();

        }
        else if (PlayerPrefs.GetInt("DeagGuide", 0) == 0)
        {
        }

    }


    void InitSlider(float leagueTarget)
    {
        this.slider.maxValue = leagueTarget;
        this.slider.value = PlayerPrefs.GetFloat("leagueProgress", 0);
        // A bar that is already full when loaded shows the next-league button right away.
        if ((this.slider.value >= this.slider.maxValue))
        {
            ShowNextLeague();
        }
    }

    public void DowngradeTip()
    {
        this.suggestPop.SetActive(true);
        this.downgradeTip.SetActive(true);

        // The downgrade guide runs only until OnDowngradeBtn_Guide sets DowngradeGuide to 1.
        if (PlayerPrefs.GetInt("DowngradeGuide", 0) == 0)
        {
            downgradeGuide.SetActive(true);
            guide.SetActive(true);
            GuideManager.Instance.DowngradeGuide();
        }


    }

    public void HideDowngradeTip()
    {
        this.downgradeTip.SetActive(false);
    }

    public void ShowNextLeague()
    {
        nextLeague.SetActive(true);
    }

    public void OnNextLeagueBtn()
    {
        suggestPop.SetActive(true);
    }

    public void OnSureBtn()
    {
        // With too little power, the first press only opens upgradePop; a second press while it is
        // open, or any press with enough power, carries out the league change.
        if (GetCurPower() < GetNextPower() && !upgradePop.activeSelf)
        {
            upgradePop.SetActive(true);
        }
        else
        {
            nextLeague.SetActive(false);
            this.suggestPop.SetActive(false);
            // LeagueUp runs before the league key is read, so the new target comes from the
            // updated league.
            League.Instance.LeagueUp();             //会改变投入的钱
            int league = PlayerPrefs.GetInt("league", 0);
            this.slider.value = 0;
            float leagueTarget = League.Instance.leagueTarget[league];
            this.slider.maxValue = leagueTarget;
            AllScreenKill();
            League.Instance.AnimaFinish += () =>
            {
            };
            this.destroyNumber = 0;
        }
    }

    public void OnDowngradeBtn()
    {
        TTADManager.Instance.Ad_Button_Click("downgrade_level_rank");
        if (TTADManager.Instance.couldShow)
        {
            // With enough power for the next league, the first press only opens downgradePop;
            // pressing again while it is open goes on to the ad.
            if (GetCurPower() >= GetNextPower() && !downgradePop.activeSelf)
            {
                downgradePop.SetActive(true);
            }
            else
            {
                TTADManager.Instance.Ad_Show_Event("downgrade_level_rank");
                TTADManager.Instance.AutoShowReward();
                TTADManager.Instance.CheckRewardEvent();



                // The league change happens only when RewardFinish fires, and each press that
                // reaches this line adds another handler to that event.
                TTADManager.Instance.RewardFinish += () =>
                {
                    TTADManager.Instance.Ad_View("downgrade_level_rank");
                    nextLeague.SetActive(false);
                    this.suggestPop.SetActive(false);
                    League.Instance.LeagueDown();             //会改变投入的钱
                    int league = PlayerPrefs.GetInt("league", 0);
                    this.slider.value = 0;
                    float leagueTarget = League.Instance.leagueTarget[league];
                    this.slider.maxValue = leagueTarget;
                    AllScreenKill();
                    League.Instance.AnimaFinish += () =>
                    {
                    };
                    this.destroyNumber = 0;
                };
            }            
        }        
    }

    /// <summary>
    /// Performs the same downgrade as the ad path, without an ad, then marks the guide done and
    /// hides its overlays.
    /// </summary>
    public void OnDowngradeBtn_Guide()
    {
        nextLeague.SetActive(false);
        this.suggestPop.SetActive(false);
        League.Instance.LeagueDown();             //会改变投入的钱
        int league = PlayerPrefs.GetInt("league", 0);
        this.slider.value = 0;
        float leagueTarget = League.Instance.leagueTarget[league];
        this.slider.maxValue = leagueTarget;
        AllScreenKill();
        League.Instance.AnimaFinish += () =>
        {
        };
        this.destroyNumber = 0;

        PlayerPrefs.SetInt("DowngradeGuide", 1);
        this.downgradeGuide.SetActive(false);
        guide.SetActive(false);
    }

    public void OnCancleBtn()
    {
        this.suggestPop.SetActive(false);
    }

    public void UpdateValue(float value)                            //增加值
    {
        // Values below 1 are logged and leave the bar unchanged, so 0.5 adds nothing while 1 adds
        // 1.
        if (value < 1)
        {
            Debug.Log("error");
        }
        else
        {
            this.slider.value += value;
            // Progress is saved on every increase, so InitSlider can reload it on the next launch.
            PlayerPrefs.SetFloat("leagueProgress", this.slider.value);
            if (this.slider.value >= this.slider.maxValue)
            {
                ShowNextLeague();
                // The review prompt is shown only the first time the bar fills, guarded by the
                // GameReview key.
                if (PlayerPrefs.GetInt("GameReview", 0) == 0)
                {
                    GameReview.GoodGameGuide();
                    PlayerPrefs.SetInt("GameReview", 1);
                }
            }
        }
    }

    public void ClearBall()                                        //清除小球
    {
        if (this.ballParent)
        {
            // count is read once, and Destroy takes effect later in the frame, so GetChild(i)
            // still reaches every child during the loop.
            for (int i = 0, count = this.ballParent.childCount; i < count; i++)
            {
                Destroy(this.ballParent.GetChild(i).gameObject);
            }
        }
    }



    public void RotateFort()                                       //刷新炮台
    {
        Transform[] goArray = Plantform.Instance.plantforms_go;
        // Only slots from index 10 upward are re-aimed, matching the raised slots whose forts
        // shoot.
        for (int i = 10; i < goArray.Length; i++)
        {
            if (goArray[i] != null)
            {
                goArray[i].GetComponent<TankController>().StopAimNearestBrick();
                goArray[i].GetComponent<TankController>().AimNearestBrick();
            }
        }
    }                       

    public float GetCurPower()
    {
        Transform[] goArray = Plantform.Instance.plantforms_go;
        float power = 0f;

        for (int i = 0; i < goArray.Length; i++)
        {
            // Empty slots and objects whose name contains Package add no power.
            if (goArray[i] != null && !goArray[i].name.Contains("Package"))
            {
                ShootBall shootballSrc = goArray[i].GetComponentInChildren<ShootBall>();
                // Each fort adds attack times shots per second times shots per volley; attack 10,
                // rate 0.5 and 3 shots give 10 * 2 * 3 = 60.
                power += shootballSrc.shootAtack * (1 / shootballSrc.shootRate) * shootballSrc.shootNumber;
            }
        }

        // The total is scaled by the shop multiplier for the saved upLevel (level 1 reads index 0)
        // and by the rank attack bonus as a percentage, so a bonus of 20 gives a factor of 1.2.
        float upValue = ShopManager.Instance.upAddition[PlayerPrefs.GetInt("upLevel", 1) - 1];
        float rankValue = (100 + PlayerPrefs.GetFloat("rankAddition_ATK", 0f)) / 100f;
        return power * upValue * rankValue;
    }

    public float GetNextPower()
    {
        // Reads the target of the league above the saved one; at league 0 this is index 1, which
        // holds 6.
        int league = PlayerPrefs.GetInt("league", 0) + 1;

        return league_power[league];
    }

    public bool GetFull()
    {
        if (this.slider.value >= this.slider.maxValue)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void AllScreenKill()
    {
        if (allScreenCD)
        {
            allScreenCD = false;

            // Every object tagged Brick is cleared, then balls are removed, forts are re-aimed and
            // the alarm is stopped.
            GameObject[] goArray = GameObject.FindGameObjectsWithTag("Brick");

            //消除所有砖块
            foreach (GameObject element in goArray)          
            {
                element.GetComponent<Brick>().AllDestroied();
            }
            
            ClearBall();                                     //清理小球

            RotateFort();                                    //刷新炮台

            Alarm.Instance.StopAlarm();                      //停止警报
            MultiHaptic.HapticHeavy();
            // Later calls are ignored until Invoke runs ResetAllCD by name one second from now.
            Invoke("ResetAllCD", 1.0f);
            AudioManager.Instance.PlayAudio("boomb");
        }
    }

    public void AllScreenKill(bool destroyTrigger)
    {
        if (allScreenCD)
        {
            allScreenCD = false;

            GameObject[] goArray = GameObject.FindGameObjectsWithTag("Brick");

            //消除所有砖块
            foreach (GameObject element in goArray)
            {
                element.GetComponent<Brick>().AllDestroied();
            }

            ClearBall();                                     //清理小球

            RotateFort();                                    //刷新炮台

            Alarm.Instance.StopAlarm();                      //停止警报
            MultiHaptic.HapticHeavy();
            Invoke("ResetAllCD", 1.0f);
            AudioManager.Instance.PlayAudio("boomb");
            // Only this overload counts clears; from the fifth clear on, each further clear shows
            // the downgrade suggestion when the league is above 0.
            destroyNumber++;
            if (destroyNumber >= 5)
            {
                int league = PlayerPrefs.GetInt("league", 0);
                if (league > 0)
                {
                    DowngradeTip();
                }
            }
        }
    }

    void ResetAllCD()
    {
        allScreenCD = true;
    }

    void Update()
    {
        // Pressing A triggers a full screen clear, under the same cooldown.
        if (Input.GetKeyDown(KeyCode.A))
        {
            AllScreenKill();
        }
    }


    void InitLeaguePower()
    {
        // Entry i is the power compared against when moving up into league i; at these sizes a
        // float keeps only about seven significant digits.
        league_power = new float[] { 6f, 6f, 42f, 90f, 208f, 516f, 1334f, 3545f, 9613f, 27351f, 81224f, 251052f, 805462f, 2676617f, 7704834f, 22292654f, 64788024f, 189028590f, 553433712f, 1625347536f, 4786648128f,
                                        14132008752f, 41817896112f, 123999164144f, 368380841472f, 1096301355392f, 3267821632032f, 9755051588432f, 29160638601152f, 87280814790144f, 261551475197088f,
                                        784654425591264f, 2356415256473376f, 7083527374533280f, 21313083542317568f, 64182827504719648f, 193439914160537280f, 583456605505516224f, 1761117669375822464f,
                                        5319478967935804416f, 16078123691362971136f, 48626521429106319360f, 1.4715312e+20f, 445565948634451206144f, 1349862402301418030080f, 4091582811703101198336f,
                                        12408168773921493723136f, 37646912575576876376064f, 114274066435140121206784f, 347020042977135309426688f, 1054246803851299224195072f, 3162740361538789551292416f,
                                        9488221077948273049341952f
        };
    }
}
