/*
 * Initializes the TTT SDK in Awake with an app id, a channel name and an app name.
 */
using UnityEngine;

public class TTManager : MonoBehaviour
{
    string appid = "YOUR_APP_ID";
    string channel = "App Store";
    string appname = "IdleFort";

    void Awake()
    {
        TTT.TTInit(appid, channel, appname);
    }
}
