// Stand-in for the Unity Ads service (UnityEngine.Advertisements): ready once Initialize has run,
// and a shown ad runs to its end at once. No ad server is reached. Only a test changes result.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed = 0,
        Skipped = 1,
        Finished = 2,
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// <summary>How every shown ad ends; a test may make it fail or be skipped.</summary>
        public static ShowResult result = ShowResult.Finished;

        public static bool isInitialized { get; internal set; }
        public static bool isShowing => false;

        public static void Initialize(string gameId) => isInitialized = true;

        public static bool IsReady(string placementId = null) => isInitialized;

        public static void Show(string placementId, ShowOptions showOptions = null)
        {
            Debug.Log("Unity ad shown: " + placementId);
            showOptions?.resultCallback?.Invoke(result);
        }

        public static class Banner
        {
            public static void Show() => Debug.Log("Unity banner shown");
        }
    }
}
