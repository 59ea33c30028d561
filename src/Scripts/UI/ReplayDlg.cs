using UnityEngine;

/// <summary>
/// 战报回放控制（Prefabs/UI/Replay）
/// </summary>
public class ReplayDlg : MonoBehaviour
{
    // 回放结束后回到 Login 场景（否则回到大厅）
    public static bool bGoBackLogin;

    public void StartPlay()
    {
    }

    public string GetReplayMsg()
    {
        return string.Empty;
    }

    public void PlayReplayMsgByGame(float time)
    {
    }

    public void PlayFinalReplayMsg()
    {
    }
}
