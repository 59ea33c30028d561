// Stand-in for Unity Ads (UnityEngine.Advertisements): ready once initialized; a shown ad ends as a setting
// (BOARDGAME_AD_RESULT: Finished, Skipped or Failed) or a test (StandInResult) says, watched to the end by default.
// The reward and its daily limits stay with the game's server; the last shown ad's options are kept (StandInShown), as
// the ad service hands their gamerSid to the server's reward callback.
using System;
using UnityStandIn;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
        public string gamerSid { get; set; }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        public static ShowOptions StandInShown;

        public static ShowResult StandInResult = (ShowResult)Enum.Parse(typeof(ShowResult), Environment.GetEnvironmentVariable("BOARDGAME_AD_RESULT") ?? "Finished");

        public static void Initialize(string gameId, bool testMode = false)
        {
            isInitialized = true;
        }

        public static bool IsReady(string placementId = null)
        {
            return isInitialized;
        }

        public static void Show(string placementId = null, ShowOptions options = null)
        {
            ShowResult result = isInitialized ? StandInResult : ShowResult.Failed;
            StandInShown = options;
            Loop.Post(() => options?.resultCallback?.Invoke(result));
        }
    }
}
