using UnityEngine;

/// <summary>
/// 下载战报（Prefabs/UI/LoadReplay）
/// </summary>
public class LoadReplay : MonoBehaviour
{
    public void StartLoad(string url, int gameid)
    {
    }
}
