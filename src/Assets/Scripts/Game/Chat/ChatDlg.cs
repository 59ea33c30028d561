/*
 * Shows room chat and loudspeaker records in two lists built from one item prefab. Enabling
 * rebuilds both lists from the history kept in user data, and new messages are appended as they
 * arrive. Each list keeps only the newest MaxItems entries. Sending only forwards the text and
 * clears the input; the line appears when the server echoes it back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 房间聊天和小喇叭记录
/// </summary>
public class ChatDlg : MonoBehaviour
{
    // 最多显示的记录条数（与 chatItemDataList 保留的条数一致）
    private const int MaxItems = 20;

    [SerializeField]
    private InputField inputChat;
    [SerializeField]
    private Transform chatContent;
    [SerializeField]
    private Transform loudspeakerContent;
    [SerializeField]
    private GameObject itemPrefab;

    void OnEnable()
    {
        // 打开时显示已有的记录，隐藏未读提示
        CommonFunc.SetChatAlertVisible(false);
        ShowItems(chatContent, NetManager.Instance().userData.chatItemDataList);
        ShowItems(loudspeakerContent, NetManager.Instance().userData.loudspeakerItemDataList);
    }

    public void AddNewChatItem(ChatItemData data)
    {
        AddItem(chatContent, data);
    }

    public void AddNewLoudspeakerItem(ChatItemData data)
    {
        AddItem(loudspeakerContent, data);
    }

    // 发送：经房间发出，服务器回传（120）后才显示
    public void OnClick_Send()
    {
        string content = inputChat.text;
        if (string.IsNullOrEmpty(content))
        {
            return;
        }
        NetManager.Instance().netSendMsg.Send_ChatMsg(content);
        inputChat.text = string.Empty;
    }

    public void OnClick_Close()
    {
        gameObject.SetActive(false);
    }

    private void ShowItems(Transform content, List<ChatItemData> dataList)
    {
        // RemoveItem detaches the child at once, so childCount shrinks and the loop ends; Destroy
        // alone would leave the child counted until the frame ends.
        while (content.childCount > 0)
        {
            RemoveItem(content.GetChild(0));
        }
        foreach (ChatItemData data in dataList)
        {
            AddItem(content, data);
        }
    }

    private void AddItem(Transform content, ChatItemData data)
    {
        GameObject item = Instantiate(itemPrefab);
        item.transform.SetParent(content, false);
        item.GetComponent<Text>().text = string.Format("{0}：{1}", data.userName, data.content);
        // The oldest entry is the first child, so adding a 21st item drops it and the list keeps
        // 20.
        if (content.childCount > MaxItems)
        {
            RemoveItem(content.GetChild(0));
        }
    }

    // 销毁在本帧末生效，先移出列表
    private void RemoveItem(Transform item)
    {
        item.SetParent(null);
        Destroy(item.gameObject);
    }
}
