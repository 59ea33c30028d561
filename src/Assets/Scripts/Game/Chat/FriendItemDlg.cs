/*
 * Fills one recent-chat cell from the list of the FriendDlg on the object named Friend, and
 * remembers which friend the cell shows. Clicking the cell records that friend as FriendData's
 * msgFriend and requests their messages. The follow button requests the friend's room info.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FriendItemDlg : MonoBehaviour, IPointerClickHandler
{
	private FriendData.FriendBean itemInfo;
	void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
	{
		FriendData.Instance().msgFriend = itemInfo;
		// gameuserid must parse as an int.
		WebSendMessage.Instance().SendGangsdkGetFriendMessageRequest(int.Parse(itemInfo.gameuserid));
	}

	/// <summary>
	/// Indexes past the end of the list are ignored. Backgrounds cycle by idx % 5, so itemBgs needs
	/// at least five sprites; row 7, for example, takes sprite 2.
	/// </summary>
	private void ScrollCellIndex(int idx)
	{
		GameObject obj = GameObject.Find("Friend");
		if (null == obj)
		{
			return;
		}

		System.Collections.Generic.List<FriendData.FriendBean> list = obj.GetComponent<FriendDlg>().list;
		if (idx >= list.Count)
		{
			return;
		}
		this.itemInfo = list[idx];

		transform.GetComponent<Image>().sprite = obj.GetComponent<FriendDlg>().itemBgs[idx % 5];
		transform.Find("TextName").GetComponent<Text>().text = list[idx].nickname;
        if (list[idx].messagetype == (int)FriendData.MsgTypeEnum.Str)
            transform.Find("TextLastMessage").GetComponent<Text>().text = list[idx].message;
        else
            transform.Find("TextLastMessage").GetComponent<Text>().text = "[暂不支持的消息]";
        // Shows the time of the last message as relative text, such as hours or days ago.
        transform.Find("TextOnline").GetComponent<Text>().text = FriendData.Instance().TimeStampTranslate(list[idx].createtime);
		transform.GetComponent<AsyncImageDownload>().SetAsyncCircleImage(list[idx].iconurl, transform.Find("Avatar").GetComponent<CircleImage>());
	}


	public void Onclick_Follow()
	{
		WebSendMessage.Instance().SendGetUserRoomInfoService(int.Parse(itemInfo.gameuserid));
	}
}
