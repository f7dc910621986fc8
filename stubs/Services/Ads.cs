// Stand-in for the phone's Java side, reached through AndroidJavaClass/AndroidJavaObject:
// the rewarded-video ad SDK behind YomobGame, its toasts and the OS version. It answers the
// calls the game makes and calls back as the SDK does, by a message to the "YomobGame"
// object in a later frame, never inside the call. An ad is available by default; the
// AdsAvailable switch makes none load.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityStandIn;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal Func<string, object[], object> handler;

        internal AndroidJavaObject(Func<string, object[], object> handler) { this.handler = handler; }

        public void Call(string methodName, params object[] args) => handler?.Invoke(methodName, args);

        public T Call<T>(string methodName, params object[] args) => (T)handler?.Invoke(methodName, args);

        public T GetStatic<T>(string fieldName) => (T)handler?.Invoke("get:" + fieldName, Array.Empty<object>());
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(null)
        {
            if (className == "com.unity3d.player.UnityPlayer")
                handler = (name, args) => name == "get:currentActivity" ? new AndroidJavaObject(UnityStandIn.PhoneActivity.Call) : null;
            else Debug.LogError("AndroidJavaException: java.lang.ClassNotFoundException: " + className);
        }
    }
}

namespace UnityStandIn
{
    public static class PhoneActivity
    {
        /// <summary>How long a shown ad plays before it closes, in real seconds.</summary>
        public const float AdLength = 1f;

        /// <summary>Whether the ad network fills requests; false makes no ad load.</summary>
        public static bool AdsAvailable = true;

        static bool loaded;

        /// <summary>Every call the game made, "method(args)", oldest first.</summary>
        public static readonly List<string> Calls = new List<string>();

        public static void Reset()
        {
            AdsAvailable = true;
            loaded = false;
            Calls.Clear();
        }

        static void Send(string method, string msg, float delay = 0) =>
            Engine.Schedule(delay, () => GameObject.Find("YomobGame")?.SendMessage(method, msg));

        internal static object Call(string method, object[] args)
        {
            Calls.Add(method + "(" + string.Join(", ", args) + ")");
            switch (method)
            {
                case "initAdAndLoad":
                    loaded = AdsAvailable;
                    if (loaded) Send("OnRewardLoaded", "video");
                    return null;
                case "isReady":
                    return loaded;
                case "showAd":
                    if (!loaded) { Send("OnAdError", "no ad loaded"); return null; }
                    loaded = false;
                    Send("OnAdShow", "video");
                    Engine.Schedule(AdLength, () =>
                    {
                        // the ad was watched to the end; the next one is loaded before the close
                        loaded = AdsAvailable;
                        GameObject.Find("YomobGame")?.SendMessage("OnAdClose", "video");
                    });
                    return null;
                case "getOsVersion":
                    return 28;
                default:
                    // initLog, setDebug, markPoint, showToast: recorded only
                    return null;
            }
        }
    }
}
