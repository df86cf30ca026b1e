// Stand-in for the ad service (UnityEngine.Advertisements): an ad can't be had here, so Show
// prints the placement and reports it as watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static readonly bool isSupported = true;
        public static bool isInitialized { get; private set; }
        public static string gameId = "stand-in";

        public static void Initialize(string _gameId)
        {
            isInitialized = true;
            Console.WriteLine("[ads] initialized");
        }

        public static bool IsReady(string _placementId)
        {
            return isInitialized;
        }

        public static void Show(string _placementId, ShowOptions _options)
        {
            Console.WriteLine("[ads] shown " + _placementId + ": Finished");
            if (_options.resultCallback != null)
            {
                _options.resultCallback(ShowResult.Finished);
            }
        }
    }
}
