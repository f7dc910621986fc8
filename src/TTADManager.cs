/*
 * Holds the single ad and analytics helper: Awake stores the instance and initialises the SDKs,
 * after which other scripts show rewarded videos and log events through YomobGame.MarkPoint.
 * Callers clear old handlers with CheckRewardEvent, subscribe to RewardFinish, and call
 * AutoShowReward. Closing the ad then runs RewardFinish once and CheckButton every time.
 */
using UnityEngine;
using Together;
using YomSDKModel;

public class TTADManager : MonoBehaviour
{
    [HideInInspector]
    public bool couldShow = false;

    private static TTADManager instance;

    private string appID = "YOUR_TGSDK_APP_ID";

    public static TTADManager Instance
    { get { return instance; } }

    private void Awake ()
    {
        instance = this;
        YomobGame.Init ();
        //调试开关
        YomobGame.SetDebug(false);
        YomobGame.Instance.initLog("idlefort_android","taptap","YOUR_LOG_APP_ID");
        //广告SDK的初始化
        YomobGame.Instance.initAd("YOUR_AD_APP_ID","我不是塔防-安卓","YOUR_AD_SLOT_ID");
        //预加载激励视频广告
        YomobGame.OnRewardLoadedCallBack = delegate (string msg)
        {
            couldShow = true;
        };
        TGSDK.SetDebugModel(false);
        Together.TGSDK.Initialize(appID);
    }
    public delegate void RewardFinishDe();
    public event RewardFinishDe RewardFinish;
    public delegate void CheckButtonDe();
    public event CheckButtonDe CheckButton;

    public void ExRewardFinish()
    {
        if(RewardFinish!=null)
        {
            RewardFinish();
            // Cleared after invoking, so each set of subscribers runs for one ad only; CheckButton
            // is kept for later ads.
            RewardFinish = null;
        }
        if (CheckButton != null)
        {
            CheckButton();
        }
    }

    public void AutoShowReward()
    {
        YomobGame.Instance.ShowAd(YomobGame.VIDEO);
        couldShow = false;
        // Reassigned on each call; every close runs ExRewardFinish and refreshes couldShow.
        YomobGame.OnAdCloseCallback = delegate (string msg)
        {
            Debug.Log("rewardVideoAd close");
            instance.ExRewardFinish();
            couldShow = YomobGame.IsReady("video");
        };
    }

    public void CheckRewardEvent()
    {
        if (RewardFinish != null)
        {
            RewardFinish = null;
        }
	// Unlike ExRewardFinish, this also drops CheckButton subscribers.
	if(CheckButton!=null)
        {
            CheckButton = null;
        }
    }

    // 广告
	public void Ad_Show_Event(string ad_position)
    {
        // Assignment replaces earlier callbacks, so show and failure reports carry the most
        // recently passed position.
        YomobGame.OnAdShowCallback = delegate (string msg) {
            YomobGame.MarkPoint("ad_show&ad_position|" + ad_position + "&is_success|yes");
        };
        YomobGame.OnAdFailedCallback = delegate (string msg) {
            YomobGame.MarkPoint("ad_show&ad_position|" + ad_position + "&is_success|no");
        };
    }

	public void Ad_Button_Click(string ad_position)
	{
		// Event strings name the event first, then key|value pairs joined by &.
		YomobGame.MarkPoint("ad_button_click&ad_position|"+ad_position);
	}

	public void Ad_View(string ad_position)
	{
		YomobGame.MarkPoint("ad_view&ad_position|"+ad_position + "&is_completed|yes");
	}

    // 关键节点
    public void Get_Coins(int number,string from)
    {
        YomobGame.MarkPoint("get_coins&get_from|"+from+"&coin_amount|"+number);
    }

	public void Update_Level(int level)
    {
        YomobGame.MarkPoint("update_maxlevel_fort&maxlevel_fort|"+level);
    }
	
	public void Update_Level_Rank(int level)
    {
    	YomobGame.MarkPoint("update_level_rank&level_rank|"+level);
    }
	
	public void Downgrade_Level_Rank(int level)
    {
    	YomobGame.MarkPoint("downgrade_level_rank&level_rank|"+level);
    }

	public void Click_Award(string type)
    {
        YomobGame.MarkPoint("click_award&award_type|"+type);
    }

    // 功能
    public void Daily_Reward(int day,string type)
    {   
        // day is written in decimal; type goes in unchanged as the is_double value.
        YomobGame.MarkPoint("daily_reward&count_days|" + day.ToString() + "&is_double|" +type);
    }

    public void Consume_Star(string usefrom,int count)
    {
        YomobGame.MarkPoint("consume_star&star_use_from|"+ usefrom + "&star_use_amount|" + count.ToString());
    }

    public void Get_Virtual_Items(string name)
    {
        YomobGame.MarkPoint("get_virtual_items&item_name|" + name);
    }
    
    public void Quest(string lv,string success)
    {
        YomobGame.MarkPoint("quest&is_success|" + success + "&quest_type|"+lv);
    }
}
