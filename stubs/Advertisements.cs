// Stand-in for the Unity Ads service, written from what src/ calls; no ad network is reached. It is ready once
// Initialize has been called, each Show writes one line to the console, and a video is always watched to the end.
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
        static bool initialized;

        public static void Initialize(string gameId) => initialized = true;
        public static bool IsReady() => initialized;
        public static bool IsReady(string placementId) => initialized;
        public static void Show() => Console.WriteLine("[ad] interstitial shown");

        public static void Show(string placementId, ShowOptions options)
        {
            Console.WriteLine("[ad] " + placementId + " shown");
            options.resultCallback(ShowResult.Finished);
        }
    }
}
