using UnityEngine;

/// <summary>
/// 好友聊天（ReUseUI/FriendChat(Clone)）
/// </summary>
public class FriendChatDlg : MonoBehaviour
{
    // 聊天条目、文字内容、图片内容的尺寸
    public Vector2 ChatItemSize;
    public Vector2 ChatTextContentSize;
    public Vector2 ChatImageContentSize;

    public void OnClick_Return()
    {
    }

    public void SendMessageSuccessCallback()
    {
    }
}
