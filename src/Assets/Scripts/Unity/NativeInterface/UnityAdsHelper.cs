/*
 * Wraps Unity Ads rewarded videos. Init starts the SDK once. ShowAd plays the ad for a placement
 * and reports the outcome to one of three callbacks, each passed the placement id. If the SDK is
 * not initialized or the placement is not ready, onFailed is called at once and nothing is shown.
 * Otherwise the SDK's ShowResult is mapped to the matching callback, and gamerSid travels in the
 * show options.
 */
using System;
using UnityEngine.Advertisements;

/// <summary>
/// Unity Ads 激励视频
/// </summary>
public static class UnityAdsHelper
{
    private const string GameId = "YOUR_UNITY_ADS_GAME_ID";
    private const bool TestMode = false;

    public static void Init()
    {
        // Calling Init again after the SDK is initialized does nothing.
        if (!Advertisement.isInitialized)
        {
            Advertisement.Initialize(GameId, TestMode);
        }
    }

    /// <summary>
    /// 播放广告位 placementId 的广告；结果回调的参数是 placementId
    /// </summary>
    /// <param name="gamerSid">玩家ID（服务器发奖用）</param>
    public static void ShowAd(string gamerSid, string placementId, Action<string> onFinished, Action<string> onSkipped, Action<string> onFailed)
    {
        if (!Advertisement.isInitialized || !Advertisement.IsReady(placementId))
        {
            // Any callback left null is skipped, here and in the result mapping below.
            if (onFailed != null)
            {
                onFailed(placementId);
            }
            return;
        }
        ShowOptions options = new ShowOptions();
        options.gamerSid = gamerSid;
        options.resultCallback = delegate (ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    if (onFinished != null)
                    {
                        onFinished(placementId);
                    }
                    break;
                case ShowResult.Skipped:
                    if (onSkipped != null)
                    {
                        onSkipped(placementId);
                    }
                    break;
                case ShowResult.Failed:
                    if (onFailed != null)
                    {
                        onFailed(placementId);
                    }
                    break;
            }
        };
        Advertisement.Show(placementId, options);
    }
}
