// Stand-in for the Unity Ads service, written from what src/ calls; no ad network is reached. Ads are ready 0.2 s of
// game time after Initialize, as if loading, each Show writes one line to the console, and a video is always watched
// to the end.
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
        static float readyAt = float.MaxValue;

        public static void Initialize(string gameId) => readyAt = Time.time + 0.2f;
        public static bool IsReady() => Time.time >= readyAt;
        public static bool IsReady(string placementId) => IsReady();
        public static void Show() => Console.WriteLine("[ad] interstitial shown");

        public static void Show(string placementId, ShowOptions options)
        {
            Console.WriteLine("[ad] " + placementId + " shown");
            options.resultCallback(ShowResult.Finished);
        }
    }
}
