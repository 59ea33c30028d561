/*
 * Shows the full friend list grouped by tag in a looping scroll view, with one cell per group, and
 * filters it by nickname. The public list holds either FriendData's grouped list or a search
 * result, and FriendTagItemDlg cells read it by index. Returning destroys this panel, reactivates
 * the recent-chat panel under whichever parent exists and requests a new chat list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using SG;
using UnityEngine.Rendering;
using System;
using LitJson;

public class FriendListDlg : MonoBehaviour
{
	public Sprite[] itemBgs;
	public List<List<FriendData.FriendBean>> list;

    [Space]
    [SerializeField] InputField inputField;

    private void Awake()
    {
        // On iPhone X layouts, the header grows to 160 units and the list's top edge moves down by
        // 60.
        if (CommonFunc.IsiPhoneX)
        {
            transform.Find("ImageHeader").GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 160);
            RectTransform listRT = transform.Find("Loop Vertical Scroll Rect").GetComponent<RectTransform>();
            listRT.offsetMax -= Vector2.up * 60f;
        }
    }

    private void OnEnable()
	{
		Invoke("Refresh", 0.2f);
	}

	private void Refresh()
	{
		list = FriendData.Instance().friendCreaterList;
		ShowGameList(list);
	}

	public void ShowGameList(List<List<FriendData.FriendBean>> list)
	{
		// An empty list only shows a message and leaves the scroll view as it was.
		if (list.Count == 0)
		{
			CommonFunc.ShowMessage("未检索到好友信息");
			return;
		}

		Transform tran = this.transform.Find("Loop Vertical Scroll Rect");
		tran.GetComponent<LoopVerticalScrollRect>().totalCount = list.Count;
		tran.GetComponent<SG.InitOnStart>().Refresh();
	}

	public void OnClick_Return()
	{
		GameObject obj = GameObject.Find("/Canvas/UIRoot");

        // The Gang panel is checked first, and ReUseUI is used only when Gang is missing or
        // inactive.
        Transform gangTran = obj.transform.Find("MainPanel/UpPanel/Gang");
        GameObject gangObj = gangTran != null ? gangTran.gameObject : null;
        if (gangObj != null && gangObj.activeSelf)
        {
            Transform friendTran = gangObj.transform.Find("Friend");
            friendTran.gameObject.SetActive(true);
            GameObject.Destroy(this.gameObject);
            WebSendMessage.Instance().SendGangsdkGetChatListRequest(); 
            return;
        }

        GameObject reObj = GameObject.Find("/Canvas/UIRoot/ReUseUI");
        if (reObj != null)
        {
            Transform friendTran = reObj.transform.Find("Friend");
            friendTran.gameObject.SetActive(true);
            GameObject.Destroy(this.gameObject); 
            WebSendMessage.Instance().SendGangsdkGetChatListRequest();
        }
    }

    public void Onclick_Search()
    {
        string keyWord = inputField.text;
        if (string.IsNullOrEmpty(keyWord))
        {
            CommonFunc.ShowMessage("搜索内容不能为空");
            return;
        } 

        List<FriendData.FriendBean> searchList = new List<FriendData.FriendBean>();
        // Searches the ungrouped list with a case-sensitive substring match, then regroups the
        // hits. For example, "an" matches the nickname "Dan" but not "AN".
        foreach (var item in FriendData.Instance().FriendDefaultList)
        {
            if (item.nickname.Contains(keyWord)==true)
            {
                searchList.Add(item);
            }
        }

        if(searchList.Count<=0)
        {
            CommonFunc.ShowMessage("没有符合条件的好友");
            return;
        }

        List<List<FriendData.FriendBean>> createrList = FriendData.Instance().GroupBeanList(searchList);
        // Only this panel's list changes. FriendData keeps the full grouping, so the next Refresh
        // after re-enabling shows all friends again.
        this.list = createrList;
        ShowGameList(this.list);
    }
} 
