/*
 * Drives the recent-chat friend panel. It copies FriendData's friendList into its public list and
 * sizes a looping vertical scroll view to that list, and each cell reads the list by index. The
 * list is refreshed shortly after the panel is enabled, or after a pull-down that requests a new
 * chat list. Its buttons open the full friend list or a chat panel as siblings of this panel, or
 * return to the main panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SG;
using UnityEngine.Rendering;
using System;
using LitJson;
using UnityEngine.Events;

/// <summary>
/// 好友列表面板
/// </summary>
public class FriendDlg : MonoBehaviour
{
	public Sprite[] itemBgs;
	public List<FriendData.FriendBean> list;
	/// <summary>
	/// Holds Refresh while a pull-down request is pending. Refresh clears it, so it runs once per
	/// pull-down.
	/// </summary>
	public Action RefreshData;

	[Space]
	public GameObject friendChatPrefab;

	[Space]
	public GameObject friendListPrefab;
	
	[Space]
	[SerializeField]
	private DragScrollView dragScrollView;

	private void OnEnable()
	{
		// Under a parent named Gang, the return button is hidden and no delayed refresh is
		// scheduled.
		if (this.transform.parent.name == "Gang")
			transform.Find("ImageHeader/ButtonReturn").gameObject.SetActive(false);
		else
			Invoke("Refresh", 0.2f);
	}

	void Start()
	{
		dragScrollView._dragDownEndCallback.AddListener(new UnityAction(DragDownToRefresh));
	}

	void DragDownToRefresh()
	{
		Debug.Log("DragDownToRefresh");
		RefreshData = Refresh;
		WebSendMessage.Instance().SendGangsdkGetChatListRequest();
	}
		
	public void Refresh()
	{
		RefreshData = null;
		list = FriendData.Instance().friendList;
		ShowGameList(list);
	}

	public void ShowGameList(List<FriendData.FriendBean> list)
	{
		Transform tran = this.transform.Find("Loop Vertical Scroll Rect");
		// An empty list shows a message and clears the existing cells, so no stale friends remain
		// on screen.
		if (list.Count == 0)
		{
			CommonFunc.ShowMessage("未检索到好友信息");
			tran.GetComponent<SG.InitOnStart>().ClearScrollView();
			return;
		}

		// totalCount is set before the refresh so that the view builds one cell per friend.
		tran.GetComponent<LoopVerticalScrollRect>().totalCount = list.Count;
		tran.GetComponent<SG.InitOnStart>().Refresh();
	}

	public void OnClick_Return()
	{
		GameObject mainObj = GameObject.Find("/Canvas/UIRoot/MainPanel/UpPanel");
		if (mainObj != null)
		{
			Transform pkTrans = mainObj.transform.Find("PK");
			if (pkTrans != null)
			{
				pkTrans.gameObject.SetActive(true);
				this.gameObject.SetActive(false);
			}
		}

        Transform bottomPanel = UIRootManager.Instance.transMainPanel.Find("BottomPanel");
        if (bottomPanel!=null)
        {
            bottomPanel.gameObject.SetActive(true);
        }
    }

    public void OnClick_FriendList()
    {
        WebSendMessage.Instance().SendGangsdkGetFriendListRequest();
    }

    public void ShowFriendListPanel()
    {
        GameObject.Instantiate(friendListPrefab, this.transform.parent);
    }

    public void ShowFriendMessagePanel()
    {
        GameObject.Instantiate(this.GetComponent<FriendDlg>().friendChatPrefab, this.transform.parent);
    }
}
