using UnityEngine;

/// <summary>
/// 房间聊天和小喇叭记录
/// </summary>
public class ChatDlg : MonoBehaviour
{
    public void AddNewChatItem(ChatItemData data)
    {
    }

    public void AddNewLoudspeakerItem(ChatItemData data)
    {
    }
}
