/*
 * Bridges the game to the Android activity through AndroidJavaObject. Init creates a hidden,
 * persistent GameObject carrying this component and caches the current Unity player activity.
 * initLog, initAd, IsReady, SetDebug, MarkPoint, ShowAd and GetOsVersion skip the call when that
 * object is null; in that case IsReady returns false and GetOsVersion returns 0. The On* handlers
 * ask the activity to show a toast and pass their message to the matching static callback if one
 * is set.
 */
using System;
using UnityEngine;

public class YomobGame : MonoBehaviour
{
public static YomobGame Instance{
get{ 
return instance;
}
}
/// <summary>
/// Ad type strings of the kind IsReady and ShowAd take.
/// </summary>
public static string VIDEO = "video";
public static string INTERSTITIAL = "interstitial";
public static string BANNER = "banner";

private static YomobGame instance;

public void initLog(String name,String channel,String logId){
if (_AndroidJavaObject != null) {
  _AndroidJavaObject.Call("initLog", name,channel,logId);
}
}

public void initAd(string appId,string appName,String rewardId){
    if (_AndroidJavaObject != null) {
      _AndroidJavaObject.Call("initAdAndLoad", appId,appName,rewardId);
    }
  }
 
public static bool IsReady(String type){
     bool isReady = false;
 if (_AndroidJavaObject != null) {
    isReady = _AndroidJavaObject.Call<bool>("isReady",type);
    }
    return isReady;
}

public static void SetDebug(bool debug){
     if (_AndroidJavaObject != null) {
       _AndroidJavaObject.Call("setDebug", debug?"yes":"");
    }
}

 public static void MarkPoint(String points){
 Debug.Log(points);
         if (_AndroidJavaObject != null) {
       _AndroidJavaObject.Call("markPoint", points);
    }
 }

 public static void ShowToast(String msg){
 }

/// <summary>
/// Static callbacks set by other code; each handler invokes its own callback only when it is
/// non-null.
/// </summary>
public static System.Action<String> OnAdShowCallback = null;
public static System.Action<String> OnAdCloseCallback = null;
public static System.Action<String> OnAdClickCallback = null;
public static System.Action<String> OnAdFailedCallback = null;
public static System.Action<String> OnRewardLoadedCallBack = null;


 public void ShowAd(String type){
      if (_AndroidJavaObject != null) {
       _AndroidJavaObject.Call("showAd", type);
    }
 }

    public static int GetOsVersion()
    {
        int version = 0;
        if (_AndroidJavaObject != null) {
            version = _AndroidJavaObject.Call<int>("getOsVersion");
        }
        return version;
    }

 private static AndroidJavaObject _AndroidJavaObject;
        private static AndroidJavaClass _AndroidJavaClass;
        public static void Init()
        {
            // The null check on the cached class makes repeat calls do nothing, so only one host
            // object is created.
            if (_AndroidJavaClass == null)
            {
                GameObject go = new GameObject("YomobGame");
                // HideAndDontSave and DontDestroyOnLoad keep the host hidden and alive across
                // scene loads. Awake on the added component sets Instance.
                go.hideFlags = HideFlags.HideAndDontSave;
                DontDestroyOnLoad(go);
                go.AddComponent<YomobGame>();
                _AndroidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                _AndroidJavaObject = _AndroidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
            }
        }

        void Awake()
        {
            instance = this;
        }


    /// <summary>
    /// These handlers call the cached activity without a null check, so they require Init to have
    /// run first.
    /// </summary>
    public void OnAdShow(String msg)
    {
        _AndroidJavaObject.Call("showToast", "OnAdShow");
        if (OnAdShowCallback != null)
        {
            OnAdShowCallback(msg);
        }
    }
    public void OnAdClose(String msg)
    {
        _AndroidJavaObject.Call("showToast", "OnAdClose");
        if (OnAdCloseCallback != null)
        {
            OnAdCloseCallback(msg);
        }
    }
    public void OnAdClick(String msg)
    {
        _AndroidJavaObject.Call("showToast", "OnAdClick");
        if (OnAdClickCallback != null)
        {
            OnAdClickCallback(msg);
        }
    }
    public void OnAdError(String msg)
    {
        _AndroidJavaObject.Call("showToast", "OnAdFailed");
        if (OnAdFailedCallback != null)
        {
            OnAdFailedCallback(msg);
        }
    }

    public void OnRewardLoaded(String msg)
    {
          _AndroidJavaObject.Call("showToast", "OnRewardLoaded");
        if (OnRewardLoadedCallBack != null)
        {
            OnRewardLoadedCallBack(msg);
        }
    }

} 
