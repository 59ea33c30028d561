/*
 * Fills one tag-group cell of the friend list panel. It titles the cell with the group's tag,
 * rebuilds one child row per friend and sets the cell height to fit. The group is taken by index
 * from the FriendListDlg on the object named FriendList(Clone), which is the name Instantiate
 * gives the friend list prefab. Each row's buttons open a chat with that friend or request their
 * room info.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class FriendTagItemDlg : MonoBehaviour, IPointerClickHandler
{
	private List<FriendData.FriendBean> itemInfo;

	[Space]
	[SerializeField]
	private GameObject friendItemPrefab;
	void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
	{
	}

	private void ScrollCellIndex(int idx)
	{
		GameObject obj = GameObject.Find("FriendList(Clone)");
		if (null == obj)
		{
			return;
		}

		List<List<FriendData.FriendBean>> list = obj.GetComponent<FriendListDlg>().list;
		if (idx >= list.Count)
		{
			return;
		}
		this.itemInfo = list[idx];

		transform.GetComponent<Image>().sprite = obj.GetComponent<FriendListDlg>().itemBgs[idx % 5];
		transform.Find("TiTle/Text").GetComponent<Text>().text = itemInfo[0].pinyin.ToString();

		// DestroyImmediate is needed here, because a deferred Destroy would leave the child
		// findable and the loop would never end.
		while (transform.Find("friendItem(Clone)"))
		{
			DestroyImmediate(transform.Find("friendItem(Clone)").gameObject);
		}

		for (int i = 0; i < itemInfo.Count; i++)
		{
			// bean is declared inside the loop, so each row's listeners capture their own friend.
			var bean = itemInfo[i];
			GameObject go = GameObject.Instantiate<GameObject>(friendItemPrefab, transform);
			go.gameObject.SetActive(true);
			go.transform.Find("TextName").GetComponent<Text>().text = bean.nickname;
			go.GetComponent<AsyncImageDownload>().SetAsyncCircleImage(bean.iconurl, go.transform.Find("Avatar").GetComponent<CircleImage>());

			go.GetComponent<Button>().onClick.AddListener(() =>
			{
				FriendData.Instance().msgFriend = bean;
				WebSendMessage.Instance().SendGangsdkGetFriendMessageRequest(int.Parse(bean.gameuserid));
			});

			go.transform.Find("ButtonFllow").GetComponent<Button>().onClick.AddListener(() =>
			{
				WebSendMessage.Instance().SendGetUserRoomInfoService(int.Parse(bean.gameuserid));
			});
		}
		// The height is a 101-unit header plus 104 units per row, so three friends give 413.
		transform.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 101 + 104 * itemInfo.Count);
	}

	public void Onclick_Follow()
	{
	}
}
