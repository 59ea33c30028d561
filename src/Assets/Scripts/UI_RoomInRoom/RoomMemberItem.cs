/*
 * A single seat view in the room. RoomDlg.RefreshRoom assigns roomMemberData (null for an empty
 * seat) and, through RefreshItem and ResetItem, calls SetReadyImage and SetNumBg. The seat's own
 * handlers then act on that data. Clicking an empty seat in a team room requests it by seatID, and
 * clicking an occupied seat opens the gift dialog for that user. Kick asks for confirmation before
 * sending the kick request.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomMemberItem : MonoBehaviour 
{
    [HideInInspector]
    public RoomMemberData roomMemberData;
    
    [SerializeField]
    private Sprite spriteReady;
    [SerializeField]
    private Sprite spriteOffLine;

    [SerializeField]
    private Sprite spriteMyNumberBg;
    [SerializeField]
    private Sprite spriteOtherNumberBg;

    /// <summary>
    /// Seat index sent with the seat-choice request; set per seat in the Inspector.
    /// </summary>
    [SerializeField]
    private int seatID;

    public void OnClick_Avatar()
    {
        if (!NetManager.Instance().systemConfigData.isOpenGame)
        {
        }
        //2v2模式上座
        if (roomMemberData == null)
        {
            RoomData roomData = NetManager.Instance().userData.curRoomData;
            if (roomData.teamMode != 0)
            {
                WebSendMessage.Instance().SendSeatChoiceService(roomData.roomid, seatID);
            }
            return;
        }

        GameObject giftPanel = GameObject.Find("Canvas/Room/ImageGift");
        if (giftPanel == null)
        {
            return;
        }
        GiftDlg dlg = giftPanel.GetComponent<GiftDlg>();
        if (dlg != null)
        {
            dlg.ShowDialogGift(roomMemberData.userid);
        }
    }

    // 踢出座位上的玩家：确认踢人价格（服务器配置）后请求服务器
    public void OnClick_Kick()
    {
        // There is no kick for an empty seat or for the local user's own seat.
        if (roomMemberData == null || IsMySelf(NetManager.Instance().userData.userid))
        {
            return;
        }
        // The id is copied before the dialog opens, so the confirm callback kicks the user shown
        // at click time even if the seat's data changes meanwhile.
        int kickUserId = roomMemberData.userid;
        string label = string.Format("踢出{0}需消耗  <color=#ff0000ff>{1}</color> 宝石\n确认踢出", roomMemberData.nickName, NetManager.Instance().systemConfigData.kickUserCost);
        ConfirmDlg.Create(Resources.Load<GameObject>("Prefabs/UI/ConfirmDlg"), GameObject.Find("Canvas").transform, label, delegate ()
        {
            WebSendMessage.Instance().SendKickUserService(kickUserId);
        });
    }

    public bool IsMySelf(int userid)
    {
        if (roomMemberData == null)
        {
            return false;
        }
        return roomMemberData.userid == userid;
    }

    /// <summary>
    /// Offline takes priority: the badge then shows the offline sprite regardless of readyStatus.
    /// Otherwise the badge shows only when ready, and a hidden badge keeps its last sprite.
    /// </summary>
    public void SetReadyImage(bool offline, bool readyStatus)
    {
        if(offline)
        {
            this.transform.Find("ImageReady").gameObject.SetActive(true);
            this.transform.Find("ImageReady").GetComponent<Image>().sprite = spriteOffLine;
        }
        else
        {
            this.transform.Find("ImageReady").gameObject.SetActive(readyStatus);
            if(readyStatus)
            {
                this.transform.Find("ImageReady").GetComponent<Image>().sprite = spriteReady;
            }
        }
    }

    public void SetNumBg(bool isMe)
    {
        Image imageBg = this.transform.Find("ImageNumBg").GetComponent<Image>();
        if( isMe)
        {
            imageBg.sprite = spriteMyNumberBg;
        }
        else
        {
            imageBg.sprite = spriteOtherNumberBg;
        }
    }
}
