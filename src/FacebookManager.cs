/*
 * Starts the Facebook SDK and logs an app activation on launch and on each resume. While the SDK
 * reports the game as hidden, OnHideUnity pauses the game by setting timeScale to 0. It restores
 * timeScale to 1 when the game is shown again.
 */
using UnityEngine;
using Facebook.Unity;

public class FacebookManager : MonoBehaviour
{
    void Awake()
    {
        if (!FB.IsInitialized)
        {
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            FB.ActivateApp();
        }
    }

    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();

            Debug.Log("Initialize the Facebook SDK");
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // A false pauseStatus means the app is returning to the foreground. If Init has not
        // completed yet, it is retried before activating.
        if (!pauseStatus)
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                FB.Init(() =>
                {
                    FB.ActivateApp();
                });
            }
        }
    }
}
