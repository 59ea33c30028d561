/*
 * Shows the chat with FriendData's current friend as a recycled list over FriendData.chatMsgList.
 * Sending stores the text in sendingMessage and posts it. SendMessageSuccessCallback then appends
 * the message locally, clears the input and updates the list count, so a sent message appears only
 * after that callback.
 */
using UnityEngine;
using UnityEngine.UI;
using SuperScrollView;

/// <summary>
/// 好友聊天（ReUseUI/FriendChat(Clone)）
/// </summary>
public class FriendChatDlg : MonoBehaviour
{
    // 聊天条目、文字内容、图片内容的尺寸
    public Vector2 ChatItemSize;
    public Vector2 ChatTextContentSize;
    public Vector2 ChatImageContentSize;

    [SerializeField] private LoopListView2 chatList;
    [SerializeField] private InputField inputField;
    [SerializeField] private Text textTitle;

    // 已发送、等待服务器确认的消息
    private string sendingMessage;

    void Start()
    {
        textTitle.text = FriendData.Instance().msgFriend.nickname;
        // The count is fixed at Start; later messages show only after SetListItemCount is called
        // with the new size.
        chatList.InitListView(FriendData.Instance().chatMsgList.Count, OnGetItemByIndex);
    }

    LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
    {
        // Indices outside the message list produce no item.
        if (index < 0 || index >= FriendData.Instance().chatMsgList.Count)
        {
            return null;
        }
        LoopListViewItem2 item = listView.NewListViewItem("FriendChatItem");
        // Pooled items are reused, so Init runs once per item object while SetItemData runs each
        // time the item is shown at an index.
        if (item.IsInitHandlerCalled == false)
        {
            item.IsInitHandlerCalled = true;
            item.GetComponent<FriendChatItemDlg>().Init();
        }
        item.GetComponent<FriendChatItemDlg>().SetItemData(FriendData.Instance().chatMsgList[index], index);
        return item;
    }

    public void OnClick_Send()
    {
        string message = inputField.text;
        if (string.IsNullOrEmpty(message))
        {
            CommonFunc.ShowMessage("发送内容不能为空");
            return;
        }
        // Holds one pending text; SendMessageSuccessCallback appends whatever it holds when it is
        // called.
        sendingMessage = message;
        // The friend id is stored as a string and parsed here, so a non-numeric id throws.
        WebSendMessage.Instance().SendGangsdkMessageRequest(int.Parse(FriendData.Instance().msgFriend.gameuserid), (int)FriendData.MsgTypeEnum.Str, message);
    }

    public void OnClick_Return()
    {
        // The friend list is re-shown and its chat list re-requested only when a sibling named
        // Friend exists; the chat dialog is destroyed either way.
        Transform friend = transform.parent.Find("Friend");
        if (friend != null)
        {
            friend.gameObject.SetActive(true);
            WebSendMessage.Instance().SendGangsdkGetChatListRequest();
        }
        Destroy(gameObject);
    }

    public void SendMessageSuccessCallback()
    {
        UserData userData = NetManager.Instance().userData;
        // The confirmed message is built from the player's own id, nickname and icon, with the
        // text saved at send time rather than the current input.
        FriendData.Instance().chatMsgList.Add(new FriendData.ChatMsgBean((int)FriendData.MsgTypeEnum.Str,
            userData.userid.ToString(), userData.nickname, userData.iconurl, sendingMessage));
        inputField.text = string.Empty;
        chatList.SetListItemCount(FriendData.Instance().chatMsgList.Count);
    }
}
