/*
 * Lists the user's game records from NetManager's userData.recordItemDataList and handles buying
 * and listing them. OnEnable clears the cached list, requests page 1 and scrolls to the top.
 * Refresh then rebuilds one prefab item per record, sizing each by its player count. Pulling past
 * the bottom of the scroll view at drag end requests the next page of 10. Store and list clicks
 * come from RecordInfoItem, which calls ShowAskDlg or ShowOnListDlg; these store the record id
 * that the confirm buttons later send.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RecordInfoDlg : MonoBehaviour
{
    public GameObject recordInfoItemPrefab;

    [SerializeField]
    private Sprite win;
    [SerializeField]
    private Sprite lose;
    [SerializeField]
    private Sprite mid;
    [SerializeField]
    private Sprite outstanding;
    [SerializeField]
    private Sprite unstore;
    [SerializeField]
    private Sprite stored;
    [SerializeField]
    private GameObject askDlg;  // 询问是否收藏录像框
    [SerializeField]
    private GameObject onListDlg;   // 询问是否上榜录像

    /// <summary>
    /// Record id for whichever ask dialog was opened last; both confirm handlers send it.
    /// </summary>
    private int recordID;
    /// <summary>
    /// Number of 10-record pages loaded so far, set by Refresh.
    /// </summary>
    private int page = 1;
    /// <summary>
    /// Latest vertical normalized scroll position reported by OnScrollRectChange.
    /// </summary>
    private float scrollViewY;
    private void OnEnable()
    {
        RefreshGameName();

        // The record purchase cost is requested only while it is not yet known (zero or less).
        if (NetManager.Instance().userData.buyRecordDiamondCost <= 0)
        {
            WebSendMessage.Instance().SendGetGameCostItems();
        }

        // The list is emptied before page 1 is requested, so a reopened page starts from the first
        // page.
        NetManager.Instance().userData.recordItemDataList.Clear();
        WebSendMessage.Instance().SendGetUserGameRecordService(1);

        Transform trans = transform.Find("Scroll View/Viewport/Content");
        RectTransform rect = trans.GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, 0);
    }

    public void OnClick_Return()
    {
        AudioManager.Instance().PlayBtnClick();

        // Reverses PersonalDlg.OnClick_RecordInfo: Personal is shown again, then this page is
        // hidden.
        Transform canvasTransform = GameObject.Find("Canvas").transform;
        Transform personalPage = canvasTransform.Find("Personal");
        personalPage.gameObject.SetActive(true);

        Transform infoTransform = canvasTransform.Find("RecordInfo");
        infoTransform.gameObject.SetActive(false);
        
    }

    public void OnClick_ConfirmBuy()
    {
        AudioManager.Instance().PlayBtnClick();
        askDlg.SetActive(false);
        WebSendMessage.Instance().SendBuyGameReport(recordID);
    }

    public void OnClick_CancelBuy()
    {
        AudioManager.Instance().PlayBtnClick();
        askDlg.SetActive(false);
    }

    public void OnClick_ConfirmOnList()
    {
        AudioManager.Instance().PlayBtnClick();
        Transform trans = onListDlg.transform.Find("InputField");
        string newTitle = trans.GetComponent<InputField>().text;
        // An empty title shows a message and keeps the dialog open, so nothing is sent.
        if (string.IsNullOrEmpty(newTitle))
        {
            CommonFunc.ShowMessage("录像标题不能为空", 0f, null);
            return;
        }
        onListDlg.SetActive(false);
        WebSendMessage.Instance().SendRecommendGameReport(recordID, newTitle);
    }

    public void OnClick_CancelOnList()
    {
        AudioManager.Instance().PlayBtnClick();
        onListDlg.SetActive(false);
    }

    public void OnScrollRectChange(Vector2 pos)
    {
        scrollViewY = pos.y;
    }

    public void OnDragEnd()
    {
        // Normalized y drops below 0 when the list is dragged past its bottom. The threshold
        // shrinks as pages grow: -0.1 with 1 page and about -0.033 with 3. The value is reset so a
        // second drag end without scrolling does not send the same request.
        if (scrollViewY < -0.1f / page )
        {
            scrollViewY = 0.0f;
            WebSendMessage.Instance().SendGetUserGameRecordService(page+1);
        }
    }

    private void RefreshGameName()
    {
        GameType gameType = (GameType)NetManager.Instance().userData.gameid;
        string path = string.Format("GameTitle/record{0}", gameType.ToString());

        Sprite sprite = Resources.Load<Sprite>(path);
        Transform titleTransform = transform.Find("ImageBG/ImageTitle");
        titleTransform.GetComponent<Image>().sprite = sprite;
    }

    private void ClearScrollViewContent()
    {
        Transform content = transform.Find("Scroll View/Viewport/Content");
        // Destroy is deferred to the end of the frame, so DetachChildren also removes the children
        // right away. Otherwise childCount and GetChild indexes would still count the old items.
        for (int i = content.childCount - 1; i >= 0; --i)
        {
            Transform child = content.GetChild(i);
            Destroy(child.gameObject);
        }
        content.DetachChildren();
    }

    private void RefreshItem(Transform trans, RecordItemData data)
    {
        int userid = NetManager.Instance().userData.userid;
        Transform rowsTrans = trans.Find("Rows");
        for (int i = 0; i < rowsTrans.childCount; ++i)
        {
            Transform rowTransform = rowsTrans.GetChild(i);
            // Rows beyond the player count are left as they are; Refresh hides them.
            if (data.recordPlayerList.Count > i)
            {
                rowTransform.Find("TextName").GetComponent<Text>().text = data.recordPlayerList[i].nickname;
                rowTransform.Find("TextScore").GetComponent<Text>().text = data.recordPlayerList[i].score.ToString();
                // Only the logged-in user's row shows the ImageMe mark and sets the item's status
                // sprite from that player's sortnum.
                if (data.recordPlayerList[i].userid == userid)
                {
                    rowTransform.Find("ImageMe").gameObject.SetActive(true);
                    //------主玩家排在第几名，显示相应的图片------

                    Transform statusTrans = trans.Find("ImageStatus");
                    Image statusImage = statusTrans.GetComponent<Image>();
                    statusImage.sprite = ChooseSprite(data.recordPlayerList[i].sortnum, data.recordPlayerList.Count);
                }
            }
        }

        Transform dateTrans = trans.Find("TextDate");
        // The record time is converted by CommonFunc and shown as year/month/day without zero
        // padding.
        System.DateTime datetime = CommonFunc.ConvertJavaLongtimeToDatetime(data.dateTime);
        dateTrans.GetComponent<Text>().text = string.Format("{0}/{1}/{2}", datetime.Year, datetime.Month, datetime.Day);

        // A negative place hides the text, 1 to 49 shows the place, and 0 or 50 and above keep the
        // not-ranked text. The hot list below follows the same rule.
        string valueStr = "新榜：未上榜";
        if(data.newSort < 0)
        {
            valueStr = String.Empty;
        }
        else if (data.newSort < 50 && data.newSort > 0)
        {
            valueStr = string.Format("新榜：{0}", data.newSort);
        }
        Transform newListTrans = trans.Find("TextNewList");
        newListTrans.GetComponent<Text>().text = valueStr;

        valueStr = "热榜：未上榜";
        if (data.hotSort < 0)
        {
            valueStr = String.Empty;
        }
        else if (data.hotSort < 50 && data.hotSort > 0)
        {
            valueStr = string.Format("热榜：{0}", data.hotSort);
        }
        Transform hotListTrans = trans.Find("TextHotList");
        hotListTrans.GetComponent<Text>().text = valueStr;
    }

    /// <summary>
    /// Maps a 0-based finishing order to a status sprite, and order 0 always gives win. With an
    /// even count, the upper half is outstanding and the rest lose: count 4 gives order 1
    /// outstanding and orders 2 and 3 lose. With an odd count, the middle order is mid: count 5
    /// gives 1 outstanding, 2 mid, and 3 and 4 lose.
    /// </summary>
    private Sprite ChooseSprite(int order, int count)
    {
        // 第一名
        if (order == 0)
        {
            return win;
        }

        if (count % 2 == 0)
        {
            int m = count / 2;
            if( order < m)
            {
                return outstanding;
            }
            else
            {
                return lose;
            }
        }

        int n = (count - 1) / 2;
        if (order == n)
        {
            return mid;
        }else if(order < n)
        {
            return outstanding;
        }
        else
        {
            return lose;
        }
    }

    public void Refresh()
    {
        ClearScrollViewContent();

        Transform scrollTransform = transform.Find("Scroll View");
        scrollTransform.GetComponent<ScrollRect>().StopMovement();

        Transform content = transform.Find("Scroll View/Viewport/Content");
        List<RecordItemData> showList = NetManager.Instance().userData.recordItemDataList;

        int count = showList.Count;

        float contentHeight = 0;

        if(count >= 0)
        {
            // Pages hold 10 records, so the count is rounded up: 23 records give page 3.
            page = (count + 9) / 10;
        }
        else
        {
            page = 1;
        }

        for(int i = 0; i < count; ++i)
        {
            GameObject gameObj = GameObject.Instantiate(recordInfoItemPrefab);
            gameObj.transform.SetParent(content);
            gameObj.transform.localScale = new Vector3(1, 1, 1);

            RecordItemData data = showList[i];

            int recordPlayerCount = data.recordPlayerList.Count;
            // Each player missing from 5 removes 64 units. With 3 players, ydif is 128, the item
            // is 372 tall and its rows are 192 tall; 5 players keep the full 500.
            float ydif = (5 - recordPlayerCount) * 64;

            gameObj.GetComponent<RectTransform>().sizeDelta = new Vector2(706, 500 - ydif);
            contentHeight += 500 - ydif;

            RecordInfoItem recordInfoItem = gameObj.GetComponent<RecordInfoItem>();
            // The index ties the item to its position in recordItemDataList, which RecordInfoItem
            // and RefreshItemStatus rely on.
            recordInfoItem.index = i;

            //——————有没有储存——————
            Transform storeTrans = gameObj.transform.Find("ButtonStore");
            // The store button appears only when the record has a positive id and a non-empty url;
            // its sprite shows whether the user already owns it.
            bool isStore = (data.recordID > 0 && (!string.IsNullOrEmpty(data.recordUrl)));

            storeTrans.gameObject.SetActive(isStore);
            if (isStore)
            {
                // ---------收藏按钮-----------
                if (data.isOwn)
                {
                    storeTrans.GetComponent<Image>().sprite = stored;
                }
                else
                {
                    storeTrans.GetComponent<Image>().sprite = unstore;
                }
            }
                      
            // ---------查看录像按钮-----------

            Transform recordTrans = gameObj.transform.Find("Rows");
            recordTrans.GetComponent<RectTransform>().sizeDelta = new Vector2(500, 320 - ydif);
            for (int j = recordPlayerCount; j < recordTrans.childCount; j++)
            {
                recordTrans.GetChild(j).gameObject.SetActive(false);
            }

            RefreshItem(gameObj.transform, data);
        }

        // Adds a 10-unit gap between consecutive items.
        contentHeight += 10 * (count-1);

        content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, contentHeight);
    }

    // 是否收藏询问栏显示
    public void ShowAskDlg(int recordid)
    {
        // A cost of zero or less (not loaded yet) leaves the dialog closed and recordID unchanged.
        int cost = NetManager.Instance().userData.buyRecordDiamondCost;
        if (cost <= 0)
        {
            return;
        }
        this.recordID = recordid;
        askDlg.SetActive(true);
        Text text = askDlg.transform.Find("TextContent").GetComponent<Text>();
        text.text = string.Format("收藏此录像需要花费{0}钻石", cost);
    }


    // 是否上榜询问框显示
    public void ShowOnListDlg(int recordid)
    {
        // Same guard as ShowAskDlg, using the listing cost; this dialog shares recordID with the
        // purchase dialog.
        int cost = NetManager.Instance().userData.onListRecordDiamondCost;
        if (cost <= 0)
        {
            return;
        }
        this.recordID = recordid;
        onListDlg.SetActive(true);
        Text text = onListDlg.transform.Find("TextTip").GetComponent<Text>();
        text.text = string.Format("此操作每次花费{0}钻石", cost);
    }


    public void RefreshItemStatus(int index)
    {
        // Updates only the store button of one existing item; the index must be inside both the
        // content children and the record list.
        if(index < 0)
        {
            return;
        }
        Transform content = transform.Find("Scroll View/Viewport/Content");

        if(index >= content.childCount)
        {
            return;
        }
        List<RecordItemData> showList = NetManager.Instance().userData.recordItemDataList;
        if (index >= showList.Count)
        {
            return;
        }
        RecordItemData data = showList[index];

        Transform trans = content.GetChild(index);

        //——————有没有储存——————
        Transform storeTrans = trans.transform.Find("ButtonStore");
        bool isStore = (data.recordID > 0 && (!string.IsNullOrEmpty(data.recordUrl)));

        storeTrans.gameObject.SetActive(isStore);
        if (isStore)
        {
            // ---------收藏按钮-----------
            if (data.isOwn)
            {
                storeTrans.GetComponent<Image>().sprite = stored;
            }
            else
            {
                storeTrans.GetComponent<Image>().sprite = unstore;
            }
        }
    }
}
