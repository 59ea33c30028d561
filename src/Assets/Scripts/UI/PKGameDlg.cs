/*
 * Drives the PK tab of the main panel: the player header, the paged list of PK games and the
 * buttons that switch to other panels or scenes. The list data lives in NetManager's fightList.
 * This dialog requests pages with SendFreshGameList, and once the list is filled, ShowGameList
 * sets the scroll view's cell count so each PKGameItem reads its own entry. Each PKGameItem finds
 * this dialog by scene path and reads sprBg, sprGameIcon and arrColor from it. Most buttons first
 * pass UIRootManager's login check, and panel switches hide this object and, for some targets, the
 * bottom panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using cn.sharesdk.unity3d;
using SG;

public class PKGameDlg : ChangeAvatar {
    /// <summary>
    /// Row backgrounds, cycled by row index in PKGameItem.
    /// </summary>
    public Sprite[] sprBg;
    /// <summary>
    /// Game icons, indexed by game id minus 1.
    /// </summary>
    public Sprite[] sprGameIcon;

    [SerializeField]
    private GameObject goHeader;
    [SerializeField]
    private GameObject goVIP;

    [SerializeField]
    private Text txtName;
    [SerializeField]
    private Text txtTitle;
    [SerializeField]
    private Text txtMeili;      // 魅力值
    [SerializeField]
    private Text txtDiamond;    // 钻石数
    [SerializeField]
    private Text txtGold;       // 金币数

    [SerializeField]
    private GameObject emptyBg;

    [SerializeField]
    private GameObject recommendRedDot;
    [SerializeField]
    private GameObject friendRedDot;

    /// <summary>
    /// Rebuilt in Awake, so colours set in the inspector are replaced.
    /// </summary>
    public Color[] arrColor;    // 列表中游戏人数的颜色
    /// <summary>
    /// Set by the competition button just before its room check is sent. It is public so other code
    /// can read it.
    /// </summary>
    public bool bSendCheckFromCompetition = false;      //竞技场跳转

    /// <summary>
    /// Next page to request. It is 1 after a clearing refresh and is recomputed from the list size
    /// in ShowGameList.
    /// </summary>
    private int page = 1;

    private void Awake() {
        // Colours are parsed in this order, so PKGameItem's row index modulo 5 picks one of these
        // five.
        string[] temp = {"04638bFF", "870820FF", "0E8126FF", "681375FF", "BC5800FF"};
        arrColor = new Color[temp.Length];
        Debug.Log(arrColor);
        for (int i=0; i<temp.Length; i++) {
            arrColor[i] = CommonFunc.HexToColor(temp[i]);
        }
    }

    /// <summary>
    /// Runs each time the tab is shown. The broadcast plays only when both loudspeaker flags are
    /// ready, and the header is refreshed from UserData. Red points are requested only for a
    /// logged-in user (id above 0). The share button is shown only when both clients checked
    /// through ShareSDK are valid, and it is not hidden again here.
    /// </summary>
    private void OnEnable() {
        // 按规则显示每日广播
        if (NetManager.Instance().netLoudspeaker.EnLouderReady && NetManager.Instance().netLoudspeaker.FiLouderReady) {
            NetManager.Instance().netLoudspeaker.PlayLouder();
        }

        RefreshPlayerInfo();

        // 发送获取红点值的请求
        if (NetManager.Instance().userData.userid > 0) {
            WebSendMessage.Instance().SendGetRedPointService();
        }

        /*show invite if has installed wx and qq*/
        GlobalListener global = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
        ShareSDK ssdk = global.sharesdk;
        if (ssdk.IsClientValid(PlatformType.QQ) && ssdk.IsClientValid(PlatformType.WeChat)) {
            Transform tf = this.transform.Find("ButtonShare");
            if (tf != null) {
                tf.gameObject.SetActive(true);
            }
        }

        RefreshIPhoneTempInfo();
    }

    private void Start() {
        // Forces a canvas layout pass now. The list is filled a quarter second later through
        // Invoke, which calls by name, so the string must match the method name.
        Canvas.ForceUpdateCanvases();
        Invoke("RefreshGameList", 0.25f);
    }

    /// <summary>
    /// 更新列表
    /// </summary>
    private void RefreshGameList() {
        // Reuses a fight list already held in UserData; only an empty list triggers a fresh
        // request from page 1.
        if (NetManager.Instance().userData.fightList.Count > 0) {
            ShowGameList();
        } else {
            SendFreshGameList(true);
        }
    }

    /// <summary>
    /// 刷新玩家信息
    /// </summary>
    public void RefreshPlayerInfo() {
        UserData userinfo = NetManager.Instance().userData;
        txtName.text = userinfo.nickname;
        txtMeili.text = userinfo.meili.ToString();
        txtDiamond.text = userinfo.diamond.ToString();
        txtGold.text = userinfo.gold.ToString();

        if (!string.IsNullOrEmpty(userinfo.title)) {
            txtTitle.text = userinfo.title;
        } else {
            txtTitle.text = "未获得称号";
        }

        CircleImage image = goHeader.GetComponent<CircleImage>();
        goHeader.GetComponent<AsyncImageDownload>().SetAsyncCircleImage(userinfo.iconurl, image);

        goVIP.SetActive(userinfo.isvip);
    }

    public void RefreshIPhoneTempInfo() {
    }

    private void OnDisable() {
        // Stops pending avatar downloads in the list rows while the tab is hidden.
        Transform transContent = transform.Find("Loop Vertical Scroll Rect/Content");
        if (transContent != null) {
            AsyncImageDownload[] asyncImageDownload = transContent.GetComponentsInChildren<AsyncImageDownload>();
            foreach (AsyncImageDownload temp in asyncImageDownload) {
                temp.StopAllCoroutines();
            }
        }
    }

    /// <summary>
    /// 跳转到竞技场界面
    /// </summary>
    public void OnClick_Competition() {
        AudioManager.Instance().PlayBtnClick();

        if (!UIRootManager.Instance.CheckLogin(this.gameObject)) {
            return ;
        }

        bSendCheckFromCompetition = true;
        WebSendMessage.Instance().SendCheckUserInRoomService();
    }

    public void ShowCompetitionDlg() {
        Transform trans = UIRootManager.Instance.transReUseUI.Find("Competition");
        trans.gameObject.SetActive(true);

        this.gameObject.SetActive(false);

        Transform transBottomPanel = UIRootManager.Instance.transMainPanel.Find("BottomPanel");
        if (transBottomPanel != null) {
            transBottomPanel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 跳转到商城
    /// </summary>
    public void OnClick_Shop() {
        if (!UIRootManager.Instance.CheckLogin(this.gameObject)) {
            return ;
        }

        // Both statics are set before LoadScene because loading the Shop scene replaces this
        // dialog, while static fields keep their values.
        ShopDlg.callScene = CallScene.Login; //充值
        MainPanelDlg.startPage = UIRootManager.Instance.GetActivePanel();
        SceneManager.LoadScene("Shop");
    }

    /// <summary>
    /// 跳转到推荐战绩界面
    /// </summary>
    public void OnClick_RecommendRecord() {
        if (!UIRootManager.Instance.CheckLogin(this.gameObject)) {
            return ;
        }

        GameObject goReUse = GameObject.Find("/Canvas/UIRoot/ReUseUI");
        if (goReUse != null) {
            Transform trans = goReUse.transform.Find("RecommendRecord");
            if (trans != null) {
                trans.gameObject.SetActive(true);
                // This tab is hidden only when the RecommendRecord panel was found, so a missing
                // panel leaves the screen unchanged.
                this.gameObject.SetActive(false);

                Transform transBottomPanel = UIRootManager.Instance.transMainPanel.Find("BottomPanel");
                if (transBottomPanel != null) {
                    transBottomPanel.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 跳转到好友界面
    /// </summary>
    public void OnClick_Friend() {
        if (!UIRootManager.Instance.CheckLogin(this.gameObject)) {
            return ;
        }

        NetManager.Instance().userData.isGangToFriend = false; // 从菜单跳转到好友界面时置此标志为false，要与从游戏杠一杠到好友界面区分开，显示返回按钮
        WebSendMessage.Instance().SendGangsdkGetChatListRequest();
    }

    /// <summary>
    /// 跳转到客服
    /// </summary>
    public void OnClick_Support() {
        if (!UIRootManager.Instance.CheckLogin(this.gameObject)) {
            return ;
        }

        GameObject goReUse = GameObject.Find("/Canvas/UIRoot/ReUseUI");
        if (goReUse != null) {
            Transform trans = goReUse.transform.Find("Support");
            if (trans != null) {
                trans.gameObject.SetActive(true);
                this.gameObject.SetActive(false);
            }
        }
    }

    private void stopedCallback() {
    }

    private void startedCallback() {
    }

    /// <summary>
    /// 增加金币
    /// </summary>
    public void OnClick_AddGold() {
        if (!UIRootManager.Instance.CheckLogin(this.gameObject)) {
            return ;
        }

        // Gold and diamond top-ups are handed to the Personal panel's handlers; nothing happens if
        // that panel is missing.
        Transform trans = UIRootManager.Instance.transMainPanel.Find("UpPanel/Personal");
        if (trans != null) {
            trans.GetComponent<MainUI_PersonalDlg>().Onclick_AddGold();
        }
    }

    public void OnClick_AddDiamond() {
        if (!UIRootManager.Instance.CheckLogin(this.gameObject)) {
            return ;
        }

        Transform trans = UIRootManager.Instance.transMainPanel.Find("UpPanel/Personal");
        if (trans != null) {
            trans.GetComponent<MainUI_PersonalDlg>().Onclick_AddDiamond();
        }
    }

    public void OnClick_Header() {
        if (!UIRootManager.Instance.CheckLogin(this.gameObject)) {
            return ;
        }

        ChangeAvatarRequest();
    }

    #region 发送服务器请求

    /// <summary>
    /// 请求游戏列表
    /// </summary>
    public void SendFreshGameList(bool isClear) {
        // A clearing request restarts at page 1. Otherwise page keeps the value ShowGameList
        // computed, so loading more asks for the page after those already held.
        if (isClear) {
            page = 1;
        }
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("version", Application.version);
        wwwForm.AddField("page", page);
        // Each request asks for 15 games of game type 2. The user id is sent only when logged in,
        // and the response is routed with the tag "PK".
        wwwForm.AddField("limit", 15);
        wwwForm.AddField("gameType", 2);

        int userid = NetManager.Instance().userData.userid;
        if (userid != -1) {
            wwwForm.AddField("userId", userid);
        }
        WebSendMessage.Instance().SendBoardWebRequest(wwwForm, "encyclopaedia/GetBoardGamesInfo", "PK");
    }

    /// <summary>
    /// 显示游戏数据
    /// </summary>
    public void ShowGameList() {
        emptyBg.SetActive(false);

        List<GameItemData> gameList = NetManager.Instance().userData.fightList;
        // An empty list shows a message and leaves the scroll view untouched.
        if (gameList.Count == 0) {
            CommonFunc.ShowMessage("FightDlg 未检索到数据", 0f, null);
            return;
        }

        Transform trans = this.transform.Find("Loop Vertical Scroll Rect");
        // 更新页码
        if (gameList.Count >= 0) {
            // The next page follows from the count already held: if the page size is 15 and 30
            // games are loaded, page becomes 3.
            page = gameList.Count / WebManager.BoardGameCountInPage + 1;
        } else {
            page = 1;
        }
        // ScrollCells count
        trans.GetComponent<LoopVerticalScrollRect>().totalCount = gameList.Count;
        trans.GetComponent<InitOnStart>().Refresh();
    }

    /// <summary>
    /// 显示游戏数据红点（推荐战绩和好友界面的红点）
    /// </summary>
    /// <param name="recommendValue">Recommend value.</param>
    /// <param name="friendMsgValue">Friend message value.</param>
    public void ShowRedDot(int recommendValue, int friendMsgValue) {
        UserData userInfo = NetManager.Instance().userData;

        // Dots appear only for values that changed since the last call, and only once either
        // stored value is above 0. For example, stored 3 and 2 with new 5 and 2 shows the
        // recommend dot and hides the friend dot. The first call, with both stored values at 0,
        // hides both dots and just records the new values.
        if (userInfo.recommendRecordValue > 0 || userInfo.friendMsgValue > 0) {
            recommendRedDot.SetActive(!(userInfo.recommendRecordValue == recommendValue));
            friendRedDot.SetActive(!(userInfo.friendMsgValue == friendMsgValue));
        } else {
            recommendRedDot.SetActive(false);
            friendRedDot.SetActive(false);
        }

        // The new values are stored after the comparison, so the next call compares against them.
        userInfo.recommendRecordValue = recommendValue;
        userInfo.friendMsgValue = friendMsgValue;
    }

    #endregion

    #region 点击响应事件

    public void RefreshTitle() {
        // Uses the same title fallback as RefreshPlayerInfo, but finds the text by path instead of
        // through the txtTitle field.
        Transform trans = this.transform.Find("TopRoot/playerInfo/TextTitle");
        string title = NetManager.Instance().userData.title;
        if (!string.IsNullOrEmpty(title)) {
            trans.GetComponent<Text>().text = title;
        } else {
            trans.GetComponent<Text>().text = "未获得称号";
        }
    }

    public void OnClick_ChangeTitle() {
        UIRootManager.Instance.CreatSetTitle();
    }

    /// <summary>
    /// 邀请好友
    /// </summary>
    public void OnClick_Share() {
        if (!UIRootManager.Instance.CheckLogin(this.gameObject)) {
            return ;
        }

        GlobalListener global = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
        global.ShareSDK_Invite(false);
    }

    public void OnClick_EmptyClick() {
        SendFreshGameList(true);
    }

    #endregion

    #region 刷新回调

    /// <summary>
    /// A failed list request shows the empty background, whose tap handler OnClick_EmptyClick asks
    /// again from page 1.
    /// </summary>
    public void HandleFailedRequest() {
        emptyBg.SetActive(true);
    }

    /// <summary>
    /// 上拉加载更多时触发
    /// </summary>
    public void OnDragUpEnd() {
        // Pulling up appends the next page, while pulling down (OnDragDownEnd) restarts from page
        // 1.
        SendFreshGameList(false);
    }

    /// <summary>
    /// 下拉刷新时触发
    /// </summary>
    public void OnDragDownEnd() {
        SendFreshGameList(true);
    }

    #endregion

    #region iOS临时入口

    // index代表的是点击的菜单项，值域为（1-3）
    public void OnClick_iOSTempGame(int index) {
        if (!UIRootManager.Instance.CheckLogin(this.gameObject)) {
            return ;
        }

        // isFromBaike is set for every index. Only index 2 sets a single-player Stones rule and
        // the next scene name, and every index then loads the Switch scene.
        NetManager.Instance().userData.isFromBaike = true;
        switch (index) {
            case 1: {
                    break;
                }
            case 2: {
                    Stones.GameRuleSetting.instance().mode = GameMode.Single;
                    Stones.GameRuleSetting.instance().gameRule = Stones.DataResources.instance().player2Mode;
                    SwitchScene.nextSceneName = "Stones";
                    break;
                }
            case 3: {
                    break;
                }
        }

        SceneManager.LoadScene("Switch");
    }

    #endregion
}
