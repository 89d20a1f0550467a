/*
 * Initializes Unity Ads from an object that persists across scene loads and shows the
 * "rewardedVideo" placement on request. The result comes back through HandleShowResult. When the
 * active scene is named "Physics Ball", it finds the PhysicsBallCustomization there and reports
 * whether the video finished or failed. When no ad is ready, a toast shows the localized not-ready
 * text instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using System;

public class UnityAds : MonoBehaviour
{
    public static UnityAds instance;
    private static Action<ShowResult> showResultCallback;

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        Initialize();
    }

    private void Initialize()
    {
        string gameId = "YOUR_UNITY_GAME_ID";
        // Skipped when the platform is unsupported or the SDK is already initialized, so a second
        // instance does not initialize it again.
        if (Advertisement.isSupported && !Advertisement.isInitialized)
        {
            Advertisement.Initialize(gameId, false);
        }
    }

    public static void ShowVideoAd()
    {
        // Does nothing until Awake has set the instance.
        if (instance != null)
        {
            if (Advertisement.IsReady("rewardedVideo"))
            {
                ShowOptions options = new ShowOptions { resultCallback = HandleShowResult };
                Advertisement.Show("rewardedVideo", options);
            }
            else
            {
                FindObjectOfType<ToastMessageScript>().showToastOnUiThread(Localizator.GetTextValue("Unity video ads is not ready"));
            }
        }
    }

    private static void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            // Only the "Physics Ball" scene reacts; other results and other scenes are ignored.
            switch (SceneManager.GetActiveScene().name)
            {
                case "Physics Ball":
                    FindObjectOfType<PhysicsBallCustomization>().ADS_FinishedCallBack();
                    break;

                default:
                    break;
            }
        }
        else if (result == ShowResult.Failed)
        {
            switch (SceneManager.GetActiveScene().name)
            {
                case "Physics Ball":
                    FindObjectOfType<PhysicsBallCustomization>().ADS_FailedCallBack();
                    break;

                default:
                    break;
            }
        }
    }
}
