/*
 * Lets the player pick a gift for another user and plays the flying-gift animations.
 * ShowDialogGift records the recipient and requests the gift list. Refresh rebuilds one button per
 * gift from NetManager's gift data and opens the panel, which is the first child. A button click
 * sends that gift to the recorded recipient and closes the panel. The panel's position also serves
 * as the default start or end point of the animations.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 送礼物（房间、游戏中）：第一个子节点为礼物面板
/// </summary>
public class GiftDlg : MonoBehaviour
{
    // 礼物条目模板及其父节点
    [SerializeField] private GameObject giftItem;
    [SerializeField] private Transform giftContent;

    // 收礼人
    private int targetUserid;

    public void ShowDialogGift(int userid)
    {
        targetUserid = userid;
        WebSendMessage.Instance().SendGetGiftListService();
    }

    /// <summary>
    /// 显示礼物列表（价格来自服务器的礼物列表）
    /// </summary>
    public void Refresh()
    {
        transform.GetChild(0).gameObject.SetActive(true);
        foreach (Transform child in giftContent)
        {
            if (child.gameObject != giftItem)
            {
                Destroy(child.gameObject);
            }
        }
        foreach (GiftItemData gift in NetManager.Instance().userData.giftItemDataList)
        {
            GameObject go = Instantiate(giftItem, giftContent);
            go.name = "GiftItem" + gift.id;
            go.SetActive(true);
            go.transform.Find("TextTitle").GetComponent<Text>().text = gift.title;
            // A gift with any diamond price shows diamonds, otherwise gold, e.g. diamond 0 and
            // gold 100 gives "100金币".
            go.transform.Find("TextCost").GetComponent<Text>().text = gift.diamond > 0 ? gift.diamond + "钻石" : gift.gold + "金币";
            go.GetComponent<AsyncImageDownload>().SetAsyncImage(gift.iconUrl, go.GetComponent<Image>());
            // The id is copied into a local so each button's listener sends its own gift.
            int giftid = gift.id;
            go.GetComponent<Button>().onClick.AddListener(() => SendGift(giftid));
        }
    }

    private void SendGift(int giftid)
    {
        WebSendMessage.Instance().SendSendGiftService(giftid, targetUserid);
        OnClick_Close();
    }

    public void OnClick_Close()
    {
        transform.GetChild(0).gameObject.SetActive(false);
    }

    /// <summary>
    /// 房间内自己送出的礼物：从自己的座位（围观时从礼物面板）飞向收礼人
    /// </summary>
    public void StartHallSendGiftAnim(ReceiveGiftData data)
    {
        // Starts from the panel, which stays the start point when the sender has no seat in the
        // list.
        Vector3 start = transform.GetChild(0).position;
        Transform target = null;
        foreach (Transform seat in transform.parent.GetComponent<RoomDlg>().PlayerInfoRoot())
        {
            RoomMemberItem member = seat.GetComponent<RoomMemberItem>();
            // Each seat is checked against both ids, so the sender's seat becomes the start and
            // the recipient's seat the target.
            if (member.IsMySelf(data.userid))
            {
                start = seat.position;
            }
            if (member.IsMySelf(data.targetuserid))
            {
                target = seat;
            }
        }
        // No animation plays when the recipient has no seat in the room.
        if (target != null)
        {
            GiftAnimUtil.Instance().PlaySendGiftAnim(start, target.position, data.giftid);
        }
    }

    /// <summary>
    /// 游戏内自己送出的礼物：从礼物面板飞向收礼人
    /// </summary>
    public void StartStonesSendGiftAnim(Vector3 startPosition, int giftid)
    {
        // The position argument is used as the end point and the panel as the start.
        GiftAnimUtil.Instance().PlaySendGiftAnim(transform.GetChild(0).position, startPosition, giftid);
    }

    public void StopSendAnim()
    {
        GiftAnimUtil.Instance().StopSendGiftAnim();
    }
}
