// Stand-in for the Facebook SDK: Init initialises at once and calls back; ActivateApp is
// recorded. Nothing leaves the machine.
using UnityStandIn;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete) => Init(onInitComplete, null);

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            Sdk.Record("FB.Init");
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() => Sdk.Record("FB.ActivateApp");

        internal static void Reset() => IsInitialized = false;
    }
}
