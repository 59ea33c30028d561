using UnityEngine;

/// <summary>
/// 游戏中显示的小喇叭消息（Prefabs/UI/LoudspeakerInGame）
/// </summary>
public class LoudspeakerInGame : MonoBehaviour
{
    public void ShowMsg(string msg)
    {
    }
}
