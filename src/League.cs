/*
 * Shows the player's league badge and name, and animates moves between leagues. The league index
 * is saved in PlayerPrefs under "league" and indexes the leagues prefab array; the badge on
 * display is the child of leagueParent. LeagueUp, LeagueDown and SetLeague each save a new index
 * and grow a new badge with a particle effect under newLeague. Each then moves the badge into
 * leagueParent, destroys the old one, updates the name and raises AnimaFinish. On Chinese systems
 * the name comes from leagueChineseName by prefab name; otherwise the prefab name is shown as it
 * is.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class League : MonoBehaviour
{
   
   private static League instance;

   public delegate void AnimaFinishDe();

   /// <summary>
   /// Raised at the end of every league transition, after the old badge is destroyed and the name
   /// is set. Because of the null check, having no subscribers is fine.
   /// </summary>
   public event AnimaFinishDe AnimaFinish;

   public GameObject[] leagues;

   public Text leagueName;

   public Transform leagueParent;
   public Transform newLeague;

   public float[] leagueTarget;

   /// <summary>
   /// Filled in code by InitLeagueTarget during Awake, so any value set in the Inspector would be
   /// overwritten.
   /// </summary>
   [HideInInspector]

   public float[] mergeExp;

   public static League Instance
   {
       get
      {
          return instance;
      }
   }

   public GameObject rankPop;

   private void Awake()
   {
       instance = this;
       // InitLeagueTarget reads ShopManager.Instance, so ShopManager must have set its instance
       // before this Awake runs.
       InitLeagueTarget(45);
   }

   public Dictionary<string, string> leagueChineseName;

   private void Start()
   {
       // The name dictionary has to exist before UpdateUI, which reads it on Chinese systems.
       InitLeagueChineseName();
       UpdateUI();
   }


   private void UpdateUI()
   {
       int curLeague = PlayerPrefs.GetInt("league", 0);
       GameObject go = Instantiate(leagues[curLeague],leagueParent);
       go.transform.localPosition = new Vector3(0,0,0);
       Debug.Log("systemLanguage:" + Application.systemLanguage);
       if(Application.systemLanguage == SystemLanguage.Chinese||Application.systemLanguage == SystemLanguage.ChineseSimplified)
       {
           // The dictionary indexer throws if a prefab name has no entry, so every prefab in
           // leagues needs a matching key.
           leagueName.text = leagueChineseName[leagues[curLeague].name];
       }else
       {
           leagueName.text = leagues[curLeague].name;
       }
   }

   /// <summary>
   /// The saved index plus one must still be a valid index into leagues. The new index is saved and
   /// reported at once, before the animation starts.
   /// </summary>
   public void LeagueUp()
   {
       int curLeague = PlayerPrefs.GetInt("league", 0) + 1;
       PlayerPrefs.SetInt("league", curLeague);
       TTADManager.Instance.Update_Level_Rank(curLeague);
       GameObject go = Instantiate(leagues[curLeague],newLeague);
       // The new badge starts at zero scale at local z -25. Its particle effect is parented to it,
       // scaled up 100 times and set to local z 60.
       go.transform.localScale = Vector3.zero;
       go.transform.localPosition = new Vector3(0, 0, -25);
       

       GameObject ps = Instantiate(PSManager.Instance.LevelUp, go.transform.position, Quaternion.identity,
           go.transform);
       ps.transform.localScale = Vector3.one * 100;
       ps.transform.localPosition = new Vector3(0, 0, 60);

       // Timing: after a 0.2 s delay the badge grows over 0.5 s. It then waits 0.5 s and moves to
       // leagueParent's center over 1 s. Only after that does the old badge go and AnimaFinish
       // fire, about 2.2 s after the call.
       go.transform.DOScale(Vector3.one, 0.5f).OnComplete(() =>
       {
           // The old badge is taken as child 0 before the new badge is reparented. SetParent adds
           // the new badge as the last child, and by default it keeps its world position, so the
           // move starts from where the badge grew.
           GameObject curimage = leagueParent.GetChild(0).gameObject;
           go.transform.SetParent(leagueParent);
           go.transform.DOLocalMove(Vector3.zero, 1f).SetEase(Ease.InBack).SetDelay(0.5f);
           go.transform.DOScale(Vector3.one, 1f).SetEase(Ease.InBack).SetDelay(0.5f).OnComplete(() =>
           {
                Destroy(curimage);
               if(Application.systemLanguage == SystemLanguage.Chinese||Application.systemLanguage == SystemLanguage.ChineseSimplified)
               {
                   leagueName.text = leagueChineseName[leagues[curLeague].name];
               }else
               {
                   leagueName.text = leagues[curLeague].name;
               }
               if(AnimaFinish != null)
               {
                   AnimaFinish();
               }
           });
       }).SetEase(Ease.OutBack).SetDelay(0.2f);

        // The rank popup appears only on reaching a league above the highest ever saved. Example:
        // with maxLeague at 3, moving up to 4 saves 4 and shows the popup, but dropping to 3 and
        // climbing back to 4 does not. This check runs immediately, not after the animation.
        int maxLeague = PlayerPrefs.GetInt("maxLeague", 0);
          if(curLeague > maxLeague)
          {
              PlayerPrefs.SetInt("maxLeague", curLeague);
              Instantiate(rankPop, GameObject.Find("CanvasTop").transform);
          }
    }
  
     /// <summary>
     /// Plays the same animation as LeagueUp, one league lower. The saved index must be at least 1,
     /// and maxLeague and the rank popup are left unchanged.
     /// </summary>
     public void LeagueDown()
   {
       int curLeague = PlayerPrefs.GetInt("league", 0) - 1;
       PlayerPrefs.SetInt("league", curLeague);
       TTADManager.Instance.Downgrade_Level_Rank(curLeague);

       GameObject go = Instantiate(leagues[curLeague],newLeague);
       go.transform.localScale = Vector3.zero;
       go.transform.localPosition = new Vector3(0, 0, -25);
      

 GameObject ps = Instantiate(PSManager.Instance.LevelUp, go.transform.position, Quaternion.identity,
           go.transform);
       ps.transform.localScale = Vector3.one * 100;
       ps.transform.localPosition = new Vector3(0, 0, 60);

              
       go.transform.DOScale(Vector3.one, 0.5f).OnComplete(() =>
       {
           GameObject curimage = leagueParent.GetChild(0).gameObject;
           go.transform.SetParent(leagueParent);
           go.transform.DOLocalMove(Vector3.zero, 1f).SetEase(Ease.InBack).SetDelay(0.5f);
           go.transform.DOScale(Vector3.one, 1f).SetEase(Ease.InBack).SetDelay(0.5f).OnComplete(() =>
           {
               Destroy(curimage);
                if(Application.systemLanguage == SystemLanguage.Chinese||Application.systemLanguage == SystemLanguage.ChineseSimplified)
               {
                   leagueName.text = leagueChineseName[leagues[curLeague].name];
               }else
               {
                   leagueName.text = leagues[curLeague].name;
               }
               if(AnimaFinish != null)
               {
                   AnimaFinish();
               }
           });
       }).SetEase(Ease.OutBack).SetDelay(0.2f);
    }


    /// <summary>
    /// leagueTarget gets leagueNumber + 1 entries, so fortInitPrice needs at least that many; the
    /// call from Awake with 45 gives 46 entries. Example: a fortInitPrice[2] of 10 gives
    /// leagueTarget[2] = 30.
    /// </summary>
    public void InitLeagueTarget(int leagueNumber)
    {
        leagueTarget = new float[leagueNumber + 1];
        float[] fortInitPrice = ShopManager.Instance.fortInitPrice;
        for (int j = 0; j <= leagueNumber; j++)
        {
            leagueTarget[j] = fortInitPrice[j] * 3;
        }

        
        mergeExp = new float[]{0.0f,100.0f,133.0f,200.0f,320.0f,533.0f,914.0f,1600.0f,2844.0f,5120.0f,9309.0f,
     17067.0f,31508.0f,58514.0f,109227.0f,204800.0f,385506.0f,728178.0f,1379705.0f,2621440.0f,
     4993219.0f,9532509.0f,18236104.0f,34952532.0f,67108864.0f,129055500.0f,248551345.0f,479349028.0f,
     925639500.0f,1789569706.0f,3463683294.0f,6710886400.0f,13015051926.0f,25264513000.0f,49085340219.0f,
     95443717809.0f,185728319996.0f,361681454292.0f,704815146104.0f,1374389534720.0f,2681735791878.0f,5235769962496.0f,
     10228015371568.0f,19991119858174.0f,39093753941704.0f,76487764223400.0f,149720733941512.0f,293203099892684.0f,
     574438722357316.0f,2251799813685248.0f};
    }

    /// <summary>
    /// Jumps to any league index with the same animation. Unlike LeagueUp and LeagueDown, it
    /// neither reports to TTADManager nor touches maxLeague.
    /// </summary>
    public void SetLeague(int curLeague)
    {
        PlayerPrefs.SetInt("league", curLeague);
        GameObject go = Instantiate(leagues[curLeague],newLeague);
        go.transform.localScale = Vector3.zero;
        go.transform.localPosition = new Vector3(0, 0, -25);
        

        GameObject ps = Instantiate(PSManager.Instance.LevelUp, go.transform.position, Quaternion.identity,
            go.transform);
        ps.transform.localScale = Vector3.one * 100;
        ps.transform.localPosition = new Vector3(0, 0, 60);

        go.transform.DOScale(Vector3.one, 0.5f).OnComplete(() =>
        {
            GameObject curimage = leagueParent.GetChild(0).gameObject;
            go.transform.SetParent(leagueParent);
            go.transform.DOLocalMove(Vector3.zero, 1f).SetEase(Ease.InBack).SetDelay(0.5f);
            go.transform.DOScale(Vector3.one, 1f).SetEase(Ease.InBack).SetDelay(0.5f).OnComplete(() =>
            {
                Destroy(curimage);
                if(Application.systemLanguage == SystemLanguage.Chinese||Application.systemLanguage == SystemLanguage.ChineseSimplified)
               {
                   leagueName.text = leagueChineseName[leagues[curLeague].name];
               }else
               {
                   leagueName.text = leagues[curLeague].name;
               }
               if(AnimaFinish != null)
               {
                   AnimaFinish();
               }
            });
        }).SetEase(Ease.OutBack).SetDelay(0.2f);


      
    }


    /// <summary>
    /// The keys are league prefab names. Add throws on a duplicate key, so this must be called only
    /// once per instance, as Start does.
    /// </summary>
    private void InitLeagueChineseName()
    {
        leagueChineseName = new Dictionary<string, string>();
        leagueChineseName.Add("bronze4","青铜4");
        leagueChineseName.Add("bronze3","青铜3");
        leagueChineseName.Add("bronze2","青铜2");
        leagueChineseName.Add("bronze1","青铜1");
        leagueChineseName.Add("challenger","最强王者");
        leagueChineseName.Add("diamond1","钻石1");
        leagueChineseName.Add("diamond2","钻石2");
        leagueChineseName.Add("diamond3","钻石3");
        leagueChineseName.Add("diamond4","钻石4");
        leagueChineseName.Add("gold1","黄金1");
        leagueChineseName.Add("gold2","黄金2");
        leagueChineseName.Add("gold3","黄金3");
        leagueChineseName.Add("gold4","黄金4");
        leagueChineseName.Add("grandmaster1","超凡大师1");
        leagueChineseName.Add("grandmaster2","超凡大师2");
        leagueChineseName.Add("grandmaster3","超凡大师3");
        leagueChineseName.Add("grandmaster4","超凡大师4");
        leagueChineseName.Add("grandmaster5","超凡大师5");
        leagueChineseName.Add("master1","大师1");
        leagueChineseName.Add("master2","大师2");
        leagueChineseName.Add("master3","大师3");
        leagueChineseName.Add("master4","大师4");
        leagueChineseName.Add("master5","大师5");
        leagueChineseName.Add("platinum1","铂金1");
        leagueChineseName.Add("platinum2","铂金2");
        leagueChineseName.Add("platinum3","铂金3");
        leagueChineseName.Add("platinum4","铂金4");
        leagueChineseName.Add("silver1","白银1");
        leagueChineseName.Add("silver2","白银2");
        leagueChineseName.Add("silver3","白银3");
        leagueChineseName.Add("silver4","白银4");
        leagueChineseName.Add("infinite5","无限轮回5");
        leagueChineseName.Add("infinite4","无限轮回4");
        leagueChineseName.Add("infinite3","无限轮回3");
        leagueChineseName.Add("infinite2","无限轮回2");
        leagueChineseName.Add("infinite1","无限轮回1");
        leagueChineseName.Add("eternal5","永恒至尊5");
        leagueChineseName.Add("eternal4","永恒至尊4");
        leagueChineseName.Add("eternal3","永恒至尊3");
        leagueChineseName.Add("eternal2","永恒至尊2");
        leagueChineseName.Add("eternal1","永恒至尊1");
        leagueChineseName.Add("immortal1","不朽传说1");
        leagueChineseName.Add("immortal2","不朽传说2");
        leagueChineseName.Add("immortal3","不朽传说3");
        leagueChineseName.Add("immortal4","不朽传说4");
        leagueChineseName.Add("immortal5","不朽传说5");
    }

   

   

  
}
