// Stand-ins for the analytics SDKs the game reports to (Together's TGSDK, the YomSDKModel
// namespace and TTT): each call is recorded and logged, nothing leaves the machine.
using System.Collections.Generic;
using UnityEngine;

namespace Together
{
    public static class TGSDK
    {
        public static void SetDebugModel(bool debug) => UnityStandIn.Sdk.Record($"TGSDK.SetDebugModel({debug})");
        public static void Initialize(string appId) => UnityStandIn.Sdk.Record($"TGSDK.Initialize({appId})");
    }
}

namespace YomSDKModel
{
    /// <summary>The SDK's model namespace; the game imports it but uses none of its types.</summary>
    public static class SdkModel { }
}

public static class TTT
{
    public static void TTInit(string appid, string channel, string appname) =>
        UnityStandIn.Sdk.Record($"TTT.TTInit({appid}, {channel}, {appname})");

    public static void UploadPurchase(string type, string name, int price, bool success) =>
        UnityStandIn.Sdk.Record($"TTT.UploadPurchase({type}, {name}, {price}, {success})");
}

/// <summary>The phone's vibration motor: each call is recorded and logged.</summary>
public static class MultiHaptic
{
    public static void HapticLight() => UnityStandIn.Sdk.Record("MultiHaptic.HapticLight");
    public static void HapticHeavy() => UnityStandIn.Sdk.Record("MultiHaptic.HapticHeavy");
}

namespace UnityStandIn
{
    /// <summary>The record of calls made to the SDK stand-ins.</summary>
    public static class Sdk
    {
        public static readonly List<string> Calls = new List<string>();

        internal static void Record(string call)
        {
            Calls.Add(call);
            Debug.Log("[sdk] " + call);
        }
    }
}
