// Stand-in for Unity Ads (UnityEngine.Advertisements). No video is fetched or played: a placement is
// ready three seconds of game time after Initialize and after each show, and a show waits for the
// host's answer (finished, skipped or failed), which goes to the show's result callback.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static float readyAt;
        static ShowOptions showing;

        public static bool isSupported => true;
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
            readyAt = Time.time + 3;
            Debug.Log($"Unity Ads: initialized {gameId}, test mode {testMode}");
        }

        public static bool IsReady(string placementId) => isInitialized && showing == null && Time.time >= readyAt;

        public static void Show(string placementId, ShowOptions options)
        {
            showing = options;
            Debug.Log("Unity Ads: showing " + placementId);
        }

        /// <summary>The host's answer for the video being shown; false when none is.</summary>
        public static bool Answer(ShowResult result)
        {
            var options = showing;
            if (options == null)
                return false;
            showing = null;
            readyAt = Time.time + 3;
            Debug.Log("Unity Ads: video " + result);
            options.resultCallback?.Invoke(result);
            return true;
        }
    }
}
