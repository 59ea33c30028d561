/*
 * Shows the board-game list in a recycling list view backed by the encyclopedia list in user data.
 * On enable it shows cached entries, or requests a page if there are none. ShowGameList resizes
 * the view, or initializes it the first time, and the item callback fills each visible row from
 * the list by index.
 */
using SuperScrollView;
using UnityEngine;

/// <summary>
/// 百科页（MainPanel/UpPanel/Encyclopedia）：桌游列表
/// </summary>
public class EncyclopediaDlg : MonoBehaviour
{
    [SerializeField] LoopListView2 m_view;
    private int page = 1;

    private void OnEnable()
    {
        if (NetManager.Instance().userData.encyclopediaList.Count > 0)
        {
            ShowGameList();
        }
        else
        {
            SendFreshGameList();
        }
    }

    /// <summary>
    /// 请求游戏列表（上拉加载下一页）
    /// </summary>
    public void SendFreshGameList()
    {
        WWWForm form = new WWWForm();
        form.AddField("version", Application.version);
        form.AddField("page", page);
        form.AddField("limit", WebManager.BoardGameCountInPage);
        int userid = NetManager.Instance().userData.userid;
        if (userid != -1)
        {
            // The user id field is sent only when it is not -1.
            form.AddField("userId", userid);
        }
        WebSendMessage.Instance().SendBoardWebRequest(form, WebManager.GetBoardGamesInfo, "Encyclopedia");
    }

    public void ShowGameList()
    {
        int count = NetManager.Instance().userData.encyclopediaList.Count;
        // The next page comes from the loaded count. If the page size were 10, both 20 and 25
        // items would give page 3, so a partial page is requested again.
        page = count / WebManager.BoardGameCountInPage + 1;
        if (m_view.mListViewInited)
        {
            m_view.SetListItemCount(count);
        }
        else
        {
            m_view.InitListView(count, OnGetItemByIndex);
        }
    }

    LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
    {
        LoopListViewItem2 item = listView.NewListViewItem("GameItem");
        item.GetComponent<GameItem>().Refresh(NetManager.Instance().userData.encyclopediaList[index], index);
        return item;
    }

    public void OnClick_Search()
    {
        UIRootManager.Instance.CreatSearchDlg(1);
    }
}
