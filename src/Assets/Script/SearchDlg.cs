/*
 * Runs a search screen. OnClick_Search removes spaces from the input and posts the version, the
 * search text and the dialog's type to the fuzzy-search endpoint. ShowList takes the JSON reply
 * and, from the reply's own type, parses either game items or info items. It stores that list on
 * the shared user data and sets the other list to null. OnGetItemByIndex reads that shared state
 * to build GameItem or InfoItem rows, so exactly one list must be non-null. The clear button is
 * shown only while the input has text.
 */
using UnityEngine;
using UnityEngine.UI;
using SuperScrollView;
using static LoadingItemPool;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;

public class SearchDlg : MonoBehaviour
{
    [SerializeField]
    private Button buttonCleanInput;
    [SerializeField]
    private InputField inputSearch;
    public Transform transCall;
    [SerializeField] LoopListView2 m_view;
    private int m_listCount;
    /// <summary>
    /// Sent as the "type" form field; CreatSearchDlg overwrites the default of 1 before Start runs.
    /// </summary>
    public int type = 1;
    private LoadingTipStatus mLoadingTipStatus;
    private int page;

    void Start()
    {
        inputSearch.onValueChanged.AddListener(OnValueChanged_InputSearch);
        FitiPhoneX();
    }

    private void FitiPhoneX()
    {
        if (CommonFunc.IsiPhoneX)
        {
            var NavigationBar = transform.Find("ImageTop");
            NavigationBar.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 158);

            var appsTop = transform.Find("ScrollRect");
            // Moves the scroll area's top edge 158 units below the parent's top, below the header
            // resized just above.
            appsTop.GetComponent<RectTransform>().offsetMax = new Vector2(appsTop.GetComponent<RectTransform>().offsetMax.x, -158);
        }
    }

    public void OnValueChanged_InputSearch(string arg0)
    {
        bool activeSelf = buttonCleanInput.gameObject.activeSelf;
        // Toggles only when the button's state is wrong. With empty text and a visible button,
        // true ^ false hides it; with text "a" and a hidden button, false ^ true shows it; with
        // "a" and a visible button nothing changes.
        if (arg0.Equals(string.Empty) ^ !activeSelf)
            buttonCleanInput.gameObject.SetActive(!activeSelf);
    }

    //点击返回
    public void OnClick_Return()
    {
        if (transCall)
        {
            transCall.gameObject.SetActive(true);
        }
        Destroy(this.gameObject);
    }

    //清空搜索栏
    public void OnClick_Clean()
    {
        // Setting the text raises onValueChanged, so OnValueChanged_InputSearch also hides the
        // clear button.
        inputSearch.text = string.Empty;
    }

    //点击搜索
    public void OnClick_Search()
    {
        string text = inputSearch.text;
        // Removes only space characters, so "a b" is sent as "ab" and input made only of spaces
        // becomes empty and is rejected.
        text = Regex.Replace(text, " ", string.Empty, RegexOptions.IgnoreCase);
        if (text.Length == 0)
        {
            CommonFunc.ShowMessage("搜索内容不能为空");
            return;
        }
        //搜索热门、最新、活动、答题
        SendSearchRequest(text);
    }

    //搜索热门、最新、活动
    private void SendSearchRequest(string content)
    {
        Debug.Log(content);
        Debug.Log(Application.version);
        WWWForm wf = new WWWForm();
        wf.AddField("version", Application.version);
        wf.AddField("condition", content);
        wf.AddField("type", type);

        WebSendMessage.Instance().SendBoardWebRequest(wf, "encyclopaedia/FuzzySearchByName", null);
    }

    //显示搜索列表
    internal void ShowList(LitJson.JsonData jsonData)
    {
        // Clears the list before parsing, so a reply with no content leaves an empty view.
        // Resetting mListViewInited lets InitListView run again on each reply.
        m_view.SetListItemCount(0, false);
        m_view.RefreshAllShownItem();
        m_view.mListViewInited = false;
        int totalCount = jsonData["data"]["content"].Count;
        if (totalCount == 0)
        {
            return;
        }
        if (page == 1) //first page
        {
        }
        if (jsonData["data"]["content"].Count == 0)
        {
            OnDataSourceLoadMoreFinished();
            return;
        }
        // This local shadows the field: the reply's type picks the parser. With 1 the reply is
        // read as games and with 2 as info; any other value leaves the list empty.
        int type = (int)jsonData["data"]["type"];
        if (type == 1)
        {
            List<GameItemData> jsonList = LitJson.JsonMapper.ToObject<List<GameItemData>>(jsonData["data"]["content"].ToJson());
            // Nulls the other list so that OnGetItemByIndex sees exactly one source.
            NetManager.Instance().userData.searchGameList = jsonList;
            NetManager.Instance().userData.searchInfoList = null;
            m_view.InitListView(jsonList.Count, OnGetItemByIndex);
        }
        else if (type == 2)
        {
            List<InfoItemData> jsonList = LitJson.JsonMapper.ToObject<List<InfoItemData>>(jsonData["data"]["content"].ToJson());
            NetManager.Instance().userData.searchInfoList = jsonList;
            NetManager.Instance().userData.searchGameList = null;
            m_view.InitListView(jsonList.Count, OnGetItemByIndex);
        }
    }

    
    /// <summary>
    /// Sets type on the new instance before it starts, so the first search uses the caller's type;
    /// the calling panel is hidden until OnClick_Return.
    /// </summary>
    public static void CreatSearchDlg(Transform transCall, Transform transParent, GameObject prefab, int type)
    {
        GameObject dlg = GameObject.Instantiate(prefab);
        dlg.name = "SearchDlg";
        dlg.GetComponent<SearchDlg>().transCall = transCall;
        dlg.GetComponent<SearchDlg>().type = type;
        dlg.transform.SetParent(transParent, false);
        transCall.gameObject.SetActive(false);
    }

    /// <summary>
    /// LoopListView2 calls this for each visible index. The method recounts from whichever shared
    /// list is set and returns null if both or neither are set, or if the entry is null.
    /// </summary>
    LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
    {
        List<GameItemData> gameDataList = NetManager.Instance().userData.searchGameList;
        List<InfoItemData> infoDataList = NetManager.Instance().userData.searchInfoList;
        if (!(gameDataList == null ^ infoDataList == null))
        {
            Debug.LogError("search list error");
            return null;
        }
        if (gameDataList != null)
        {
            m_listCount = gameDataList.Count;
        }
        if (infoDataList != null)
        {
            m_listCount = infoDataList.Count;
        }
         
        if (index < 0 || index > m_listCount)
        {
            return null;
        }
        LoopListViewItem2 item = null;
        if (gameDataList != null && infoDataList == null)
        {
            var itemData = gameDataList[index];
            if (itemData == null)
            {
                return null;
            }
            item = listView.NewListViewItem("GameItem");
            var itemcmp = item.GetComponent<GameItem>();
            // Only marks the item as initialised; every call refreshes its content whether the
            // item is new or reused.
            if (item.IsInitHandlerCalled == false)
            {
                item.IsInitHandlerCalled = true;
            }
            itemcmp.Refresh(itemData, index);
            return item;
        }
        else if (gameDataList == null && infoDataList != null)//information
        {
            var itemData = infoDataList[index];
            if (itemData == null)
            {
                return null;
            }
            item = listView.NewListViewItem("InfoItem");
            var itemcmp = item.GetComponent<InfoItemUI>();
            if (item.IsInitHandlerCalled == false)
            {
                item.IsInitHandlerCalled = true;
            }
            itemcmp.SetDisp(itemData);
            return item;
        }
        return null;
    }
    
    /// <summary>
    /// Does nothing while no item is shown or unless the status is WaitLoad. Otherwise it resets
    /// the status to None and grows the count to m_listCount + 2, for example 10 items become 12.
    /// </summary>
    void OnDataSourceLoadMoreFinished()
    {
        if (m_view.ShownItemCount == 0)
        {
            return;
        }
        if (mLoadingTipStatus == LoadingTipStatus.WaitLoad)
        {
            mLoadingTipStatus = LoadingTipStatus.None;
            m_view.SetListItemCount(m_listCount + 2, false);
            m_view.RefreshAllShownItem();
        }
    }
    
}
