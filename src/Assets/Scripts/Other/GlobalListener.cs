/*
 * Keeps one GameObject alive across scene loads and ties app-wide events to the game's own
 * systems. Error-level log messages go to Crashlytics, the Escape key runs one close action picked
 * by the active scene's name, and pause and focus changes go to the server, GangSDK and voice.
 * Each close method walks UI children from last to first, acts on the first one that qualifies and
 * returns, so one press closes one layer. Static Gang callbacks only fire after InitGangCallBack
 * has assigned them, and the ShareSDK methods set up the SDK and their result handler before
 * showing the platform list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using LitJson;
using cn.sharesdk.unity3d;
using GangSDKUnity;
using UnityEngine.SceneManagement;
using Fabric.Crashlytics;
public class GlobalListener : MonoBehaviour
{
    /// <summary>
    /// Value of Time.realtimeSinceStartup at the last pause, read on resume by HandlePause;
    /// realtime is used because it does not follow Time.timeScale.
    /// </summary>
    float lastPauseRealTime;
    /// <summary>
    /// Background time in seconds that counts as a long absence; paused at 100 s and resumed at 112
    /// s gives 12 &gt; 10 and triggers the checks, while resuming at 108 s does not.
    /// </summary>
    const float pauseTimeLimit = 10f;
    /// <summary>
    /// Filled in Awake from this same GameObject; every share and login method calls through it, so
    /// the component must sit next to this script or those calls throw NullReferenceException.
    /// </summary>
    public ShareSDK sharesdk;

    void Awake()
    {
        // Without this the object would be destroyed on the first scene change, ending back-key
        // handling and the pause and focus callbacks, while the static log event below would still
        // point at it.
        DontDestroyOnLoad(gameObject);
        // The threaded variant can be raised from any thread, so ReportCrash must not touch scene
        // objects; it only logs and forwards to Crashlytics.
        Application.logMessageReceivedThreaded += ReportCrash;
        sharesdk = gameObject.GetComponent<ShareSDK>();
    }

    void ReportCrash(string condition, string stackTrace, LogType type)
    {
        // Warnings and plain logs are ignored. The Debug.Log below is raised with LogType.Log, so
        // it re-enters this handler without passing this filter and cannot loop.
        if (type == LogType.Exception || type == LogType.Assert || type == LogType.Error)
        {
            Debug.Log("统计到崩溃信息:" + type.ToString() + "\n" + condition + "\n" + stackTrace + "------------\n");
            Crashlytics.RecordCustomException(type.ToString(), condition, stackTrace);
        }
    }
 
    void Update()
    {

        // GetKeyUp fires once on release, so holding the key does not close several layers in a
        // row.
        if (Input.GetKeyUp(KeyCode.Escape))  //按下返回键
        {
            // Scenes other than these three ignore the key.
            switch (SceneManager.GetActiveScene().name)
            {
                case "Login": CloseLoginPanel(); break;
                case "Hall": CloseHallPanel(); break;
                case "Shop": CloseShopPanel(); break;
                default: break;
            }
        }
    }

    /// <summary>
    /// 关闭商城面板
    /// </summary>
    void CloseShopPanel()
    {
        // First pass checks top-level canvas children from the last one down and hides the first
        // active one tagged popwindow. Index 0 is left out here because the second pass looks
        // inside that child.
        Transform transCanvas = GameObject.Find("Canvas").transform;
        if (transCanvas != null)
        {
            for (int i = transCanvas.childCount - 1; i > 0; i--)
            {
                GameObject itemObj = transCanvas.GetChild(i).gameObject;
                if (itemObj.activeInHierarchy && itemObj.tag == "popwindow")
                {
                    itemObj.SetActive(false);
                    return;
                }
            }

            // Second pass looks inside the first canvas child. The last active child decides: a
            // popwindow is hidden, anything else makes the shop itself return. If no child is
            // active, the press does nothing.
            for (int i = transCanvas.GetChild(0).childCount - 1; i > 0; i--)
            {
                GameObject objItem = transCanvas.GetChild(0).GetChild(i).gameObject;
                if (objItem.activeInHierarchy)
                {
                    if (objItem.tag == "popwindow")
                    {
                        objItem.SetActive(false);
                        return;
                    }
                    else
                    {
                        transCanvas.Find("Shop").GetComponent<ShopDlg>().OnClick_Return();
                        return;
                    }
                }
            }            
        }
    }

    /// <summary>
    /// 关闭登录面板
    /// </summary>
    void CloseLoginPanel()
    {
        //删除窗口面板上弹出的窗口
        Transform transPopWindow = UIRootManager.Instance.transPopWindow;
        // Order matters: popups go first, then reusable dialogs, and the quit prompt is reached
        // only when neither used the press. activeSelf reads only each object's own flag, not its
        // parents'.
        if (transPopWindow.gameObject.activeSelf && transPopWindow.childCount != 0)
        {
            for (int i = transPopWindow.childCount - 1; i >= 0; i--)
            {
                GameObject objItem = transPopWindow.GetChild(i).gameObject;
                if (objItem.activeSelf)
                {
                    // Popups here are destroyed rather than hidden; Unity removes them at the end
                    // of the frame.
                    Destroy(objItem);
                    return;
                }
            }
        }
        //删除复用窗口面板上的窗口 
        Transform transReUseUI = UIRootManager.Instance.transReUseUI;
        if (transReUseUI.gameObject.activeSelf && transReUseUI.childCount != 0)
        {
            for (int i = transReUseUI.childCount - 1; i >= 0; i--)
            {
                GameObject objItem = transReUseUI.GetChild(i).gameObject;
                if (objItem.activeSelf)
                {
                    // Matched by GameObject name; names ending in "(Clone)" are the names
                    // Instantiate gives to prefab copies. An active child with a name not listed
                    // here falls through, and the loop goes on to the next lower child.
                    switch (objItem.name)
                    {
                        case "Login": objItem.GetComponent<LoginDlg>().OnClick_Return(); return;
                        case "GameDetailsDlg": objItem.GetComponent<GameDetailsDlg>().Onclick_Return(); return;
                        case "Register": objItem.GetComponent<RegisterDlg>().OnClick_Return(); return;
                        case "SearchDlg": objItem.GetComponent<SearchDlg>().OnClick_Return(); return;
                        case "SetupDlg": objItem.GetComponent<SetupDlg>().OnClick_Return(); return;
                        case "WebView": objItem.GetComponent<WebViewDlg_New>().ReturnBtnClick(); return;
                        case "RecommendRecord": objItem.GetComponent<RecommendRecordDlg>().OnClick_Return(); return;
                        case "Friend": objItem.GetComponent<FriendDlg>().OnClick_Return(); return;
                        case "FriendList(Clone)": objItem.GetComponent<FriendListDlg>().OnClick_Return(); return;
                        case "FriendChat(Clone)": objItem.GetComponent<FriendChatDlg>().OnClick_Return(); return;
                        case "Support": objItem.GetComponent<SupportDlg>().OnClick_Return(); return;
                        case "Competition": objItem.GetComponent<CompetitionDlg>().OnClick_Return(); return;
                    }
                }
            }
        }
        // Reached only when no popup was destroyed and no known reusable dialog handled the press.
        Transform transMainPanel = UIRootManager.Instance.transMainPanel;
        if (transMainPanel.gameObject.activeSelf)
        {
            // Passes QuitCallback as the action of a confirmation dialog that asks whether to
            // leave the app.
            UIRootManager.Instance.CreatConfirmDlg("确定要退出应用吗？", QuitCallback);
        }

    }

    void QuitCallback()
    {
        // Tells the server the user is no longer active before quitting; Application.Quit has no
        // effect in the Editor.
        WebSendMessage.Instance().SendChangeActiveService(false);
        Application.Quit();
    }

    /// <summary>
    /// 关闭大厅面板
    /// </summary>
    void CloseHallPanel()
    {
        // Walks canvas children from last to first, skipping inactive ones and MessageBox(Clone).
        // The first child that matches a named case handles the press, and active children with
        // other names are passed over.
        Transform transCanvas = GameObject.Find("Canvas").transform;
        for (int i = transCanvas.childCount - 1; i >= 0; i--)
        {
            Transform itemTrans = transCanvas.GetChild(i);
            if (itemTrans.name == "MessageBox(Clone)" || !itemTrans.gameObject.activeSelf)
                continue;
            if (itemTrans.tag == "popwindow")
            {//needDestroy
                itemTrans.gameObject.SetActive(false);
                return;
            }
            else if (itemTrans.name == "OtherPlayer")
            {
                itemTrans.GetComponent<OtherPlayerDlg>().OnClick_Return();
                return;
            }
            else if (itemTrans.name == "Competition")
            {
                itemTrans.GetComponent<CompetitionDlg>().OnClick_Return();
                return;
            }
            else if (itemTrans.name == "Room")
            {
                // The Room's last active child decides: a popwindow is hidden, anything else makes
                // the room return. If the scan finds no active child, the call after the loop
                // still makes the room return.
                for (int j = itemTrans.childCount - 1; j > 0; j--)
                {
                    GameObject objItem = itemTrans.GetChild(j).gameObject;
                    if (objItem.activeSelf)
                    {
                        if (objItem.tag == "popwindow")
                        {//needDestroy
                            objItem.gameObject.SetActive(false);
                            return;
                        }
                        else
                        {
                            itemTrans.GetComponent<RoomDlg>().OnClick_Return();
                            return;
                        }
                    }
                } 
                itemTrans.GetComponent<RoomDlg>().OnClick_Return();
                return;
            }
            else if (itemTrans.name == "HallBottom")
            {//底部再次返回大厅提示是否退出应用
                // Find only searches direct children. If no Hall child exists, the press is used
                // up and nothing happens.
                if ( transCanvas.Find("Hall") != null )
                {
                    transCanvas.Find("Hall").GetComponent<HallDlg>().OnClick_QuitGame();
                }
                return;
            }
            else if (itemTrans.name == "Rank")
            {
                itemTrans.GetComponent<RankDlg>().OnClick_Return();
                return;
            }
            else if (itemTrans.name == "RuleIntroduce")
            {
                itemTrans.GetComponent<WebViewDlg_New>().ReturnBtnClick();
                return;
            }
            else if (itemTrans.name == "RecordInfo")
            {
                itemTrans.GetComponent<RecordInfoDlg>().OnClick_Return();
                return;
            }
            else if (itemTrans.name == "Personal")
            {
                itemTrans.GetComponent<PersonalDlg>().OnClick_Return();
                return;
            }
        }
    }

    //Application被挂起状态
    void OnApplicationPause(bool pauseStatus)
    {
        // Pause goes to GangSDK and to the voice controller (only when it exists) before the local
        // timing logic runs.
        GangSDK.OnApplicationPause(pauseStatus);
        if (GVoiceController.Instance() != null)
        {
            GVoiceController.Instance().HandleApplicationPause(pauseStatus);
        }
        HandlePause(pauseStatus);
    }

    void HandlePause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            lastPauseRealTime = Time.realtimeSinceStartup;
        }
        else
        {
            // Only a resume after more than pauseTimeLimit seconds reaches the connection checks;
            // short switches to another app do nothing.
            if (Time.realtimeSinceStartup - lastPauseRealTime > pauseTimeLimit)
            {
                lastPauseRealTime = Time.realtimeSinceStartup;
                HandlePauseAwake();
            }
        }
    }

    void HandlePauseAwake()
    {
        // After a long absence, both the main connection and the loudspeaker connection are
        // checked.
        NetManager.Instance().CheckClient();
        NetManager.Instance().CheckLoudspeakerClient();
    }

    //更改记录用户在应用里外的状态 true表示在应用里
    void OnApplicationFocus(bool focus)
    {
        // Called on every focus change with the new state, so the server sees the user go in and
        // out of the app.
        WebSendMessage.Instance().SendChangeActiveService(focus);
    }

    //------------------------------------------初始化SDK，处理回调函数---------------------------------------------
    public static void InitGangCallBack()
    {
        // Plain assignment replaces any earlier handler, so calling this twice does no harm.
        // onReceivedGangFriendInvite points at an empty method, so that event is received and
        // ignored.
        GangSDK.onReceivedGangFriendFollowGame = GangSDKOnReceivedGangFriendFollowGame;
        GangSDK.onReceivedGangFriendInvite = GangSDKOnReceivedGangFriendInvite;
        GangSDK.onClickedGangFriendInvite = GangSDKOnClickedGangFriendInvite;
        GangSDK.startedCallback = GangSDKStartedCallback;
        GangSDK.stopedCallback = GangSDKStopedCallback;
    }

    //Gang账号登录成功回调
    public static void GangSDKLoginSuccessCallback()
    {
        // Sets a flag other code can read to know that Gang login has finished.
        NetManager.Instance().userData.isGangSDKInit = true;
        Debug.Log("GangSDKLoginSuccessCallback");
    }


    //参数是登陆Gang失败的结果信息,辅助调试信息
    public static void GangSDKLoginFailureCallback(string errorDomain, int errorCode, string errorDescription)
    {
        Debug.Log("errorDomain = " + errorDomain + "errorCode = " + errorCode + "errorDescription" + errorDescription);

    }

    public static void GangSDKOnReceivedGangFriendFollowGame(GangFriendFollowGameBean bean)
    {
        // Only a positive target user id leads on: the Gang screen is closed and a room-info
        // request is sent for that user. Zero or negative ids are just logged.
        if (bean.gameuserid > 0)
        {
            GangSDK.exit();
            Debug.Log("准备发起获取房间的网络请求");
            WebSendMessage.Instance().SendGetUserRoomInfoService(bean.gameuserid);
        }
        else
        {
            Debug.Log("跟随未获取到目标用户id");
        }
    }

    public static void FollowAndGetUserRoomInfoSuccess(JsonData data)
    {
        Debug.Log("GetUserRoomInfoSuccess");
        if (data != null)
        {
            // All three fields are read before any check, so they are read even when the game
            // switch is off.
            int gameid = (int)data["gameid"];
            int roomid = (int)data["roomid"];
            string password = (string)data["password"];
            // Checks run in order: game switch, then game-type support, then the ids. A jump needs
            // gameid and roomid above zero and a non-null password (an empty one passes); roomid
            // 0, for example, shows the "not in a room" message.
            if (!NetManager.Instance().systemConfigData.isOpenGame)
            {
                Debug.Log("Is not open game");
                return;
            }
            if (!CommonFunc.CompareGameType(gameid))
            {
                Debug.Log("版本错误");
                CommonFunc.ShowMessage("当前版本不支持,请更新", 2f, null);
                return;
            }
            if (gameid > 0 && roomid > 0 && password != null)
            {
                NetManager.Instance().JumpIntoRoomForNormalMode(gameid, roomid, password);
            }
            else
            {
                Debug.Log("跟随未获取到目标用户gameId roomId数据");
                CommonFunc.ShowMessage("当前用户不在游戏房间", 2f, null);
            }

        }
        else
        {
            Debug.Log("跟随未获取到目标用户data数据");
            CommonFunc.ShowMessage("当前用户不在游戏房间", 2f, null);
        }
    }

    public static void FollowAndGetUserRoomInfoFailure()
    {
        Debug.Log("GetUserRoomInfoFailure");
        CommonFunc.ShowMessage("当前用户不在游戏房间", 2f, null);

    }

    public static void GangSDKOnReceivedGangFriendInvite(GangFriendInviteBean bean)
    {

    }

    public static void GangSDKOnClickedGangFriendInvite(GangFriendInviteBean bean)
    {
        Debug.Log("GangSDKOnClickedGangFriendInvite");

        if (bean.extra != null)
        {
            Debug.Log("bean.extra:" + bean.extra);
            // The Gang screen is closed before the checks, so it is already gone even when the
            // game switch or version check then stops the jump.
            GangSDK.exit();
            Debug.Log("准备加入房间");
            int gameid = (int)bean.extra["gameid"];
            int roomid = (int)bean.extra["roomid"];
            string password = (string)bean.extra["password"];
            if (!NetManager.Instance().systemConfigData.isOpenGame)
            {
                Debug.Log("Is not open game");
                return;
            }
            if (!CommonFunc.CompareGameType(gameid))
            {
                Debug.Log("版本错误");
                CommonFunc.ShowMessage("当前版本不支持,请更新", 2f, null);
                return;
            }
            NetManager.Instance().JumpIntoRoomForNormalMode(gameid, roomid, password);
        }
        else
        {
            Debug.Log("点击聊天界面的邀请消息 bean.extra= null");
        }
    }

    //成功开启 Gang 游戏
    public static void GangSDKStartedCallback()
    {
        Debug.Log("GangSDKStartedCallback");
    }

    //成功退出 Gang 游戏
    public static void GangSDKStopedCallback()
    {
        Debug.Log("GangSDKStopedCallback");
    }

    //------------------------------------------分享SDK--------------------------------------
    public void ShareSDK_Login(PlatformType PlatformType, cn.sharesdk.unity3d.ShareSDK.EventHandler eventHandler)//用户授权
    {
        // The SDK is set up again on each call, so this works without earlier setup. The result of
        // GetUserInfo goes to the eventHandler given by the caller.
        sharesdk.InitSDK("YOUR_SHARESDK_APP_KEY", "YOUR_SHARESDK_APP_SECRET");
        sharesdk.showUserHandler = eventHandler;

        sharesdk.GetUserInfo(PlatformType);
    }

    public void ShareSDK_ShareScore()//积分分享
    {
        sharesdk.InitSDK("YOUR_SHARESDK_APP_KEY", "YOUR_SHARESDK_APP_SECRET");

        // The handler is set before the screenshot starts. Share runs through the Shareaction
        // event with the saved image path once the screenshot is ready.
        sharesdk.shareHandler = ShareScoreResultHandler;
        GameUISharePopUp GameUISharePopUp = gameObject.GetComponent<GameUISharePopUp>();
        GameUISharePopUp.Shareaction += Share;
        GameUISharePopUp.ScreenShot();
    }

    /// <summary>
    /// 截图分享
    /// </summary>
    /// <param name="imagePath">分享图片</param>
    void Share(string imagePath)
    {
        Debug.Log("share+++++");

        string content = "点击网页链接下载，快来与我一决高下！";
        string title = "经典桌游在线玩";
        ShareContent shareContent = new ShareContent();
        shareContent.SetText(content);//内容
        shareContent.SetImagePath(imagePath);//图片
        shareContent.SetTitle(title);//标题
        shareContent.SetTitleUrl(NetManager.Instance().systemConfigData.officialWebsite);//网站链接（官方网站）
        shareContent.SetShareType(2);//内容的类型(InfoType) 0文本,1图片,2网页,3应用,4音乐,5视频，6emoji, 7文件(暂时只支持文件的分享)

        // Platforms are offered only when their client is installed: WeChat adds chat and Moments,
        // QQ adds QQ and QZone. If neither is installed, an empty list is passed on.
        List<PlatformType> plats = new List<PlatformType>();
        if (sharesdk.IsClientValid(PlatformType.WeChat))
        {
            plats.Add(PlatformType.WeChat);
            plats.Add(PlatformType.WeChatMoments);
        }
        if (sharesdk.IsClientValid(PlatformType.QQ))
        {
            plats.Add(PlatformType.QQ);
            plats.Add(PlatformType.QZone);
        }
        sharesdk.ShowPlatformList(plats.ToArray(), shareContent, 100, 100);
    }


    /// <summary>
    /// 分享接口
    /// </summary>
    /// <param name="hasComment">是否带有评论</param>
    public void ShareSDK_Invite(bool hasComment = false)
    {
        sharesdk.InitSDK("YOUR_SHARESDK_APP_KEY", "YOUR_SHARESDK_APP_SECRET");
        sharesdk.shareHandler = ShareInviteResultHandler;

        string content = "点击网页链接下载，快来与我一决高下！";
        string title = "经典桌游在线玩";
        string showWords = NetManager.Instance().systemConfigData.officialWebsite;
        // Without an official site link the method returns before showing anything, though
        // shareHandler is already set.
        if (string.IsNullOrEmpty(showWords))
        {
            Debug.Log("没有邀请的链接");
            return;
        }
        string logoUrl = "http://cdn.tabletop.example/logo200.png"; 
        if (string.IsNullOrEmpty(logoUrl))
        {
            Debug.Log("没有分享的图片地址");
            return;
        }
        // Text with the user's promotion code, attached only when hasComment is true; otherwise
        // null is passed.
        string comment = string.Format("下载哇哦桌游app,注册填写邀请码：{0},到游戏里与我一起玩桌游！", NetManager.Instance().userData.promotioncode);

        ShareContent share = CommonFunc.ShareConfig(content, false, logoUrl, title, showWords, 4, hasComment ? comment : null);//4 url 分享
        List<PlatformType> plats = new List<PlatformType>();
        if (sharesdk.IsClientValid(PlatformType.WeChat))
        {
            plats.Add(PlatformType.WeChat);
            plats.Add(PlatformType.WeChatMoments);
        }
        if (sharesdk.IsClientValid(PlatformType.QQ))
        {
            plats.Add(PlatformType.QQ);
            plats.Add(PlatformType.QZone);
        }

        // The list is copied to an array for ShowPlatformList. With neither WeChat nor QQ
        // installed, nothing is shown and only a log line is written.
        if (plats.Count > 0)
        {
            PlatformType[] plat = new PlatformType[plats.Count];
            for (int i = 0; i < plats.Count; i++)
            {
                plat[i] = plats[i];
            }
            sharesdk.ShowPlatformList(plat, share, 100, 100);
        }
        else
        {
            Debug.Log("没有安装微信和QQ客户端，邀请失败");
        }
    }

    void ShareScoreResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable data)
    {
        Debug.Log("ShareScoreResult");
        // Only a successful score share asks the server for the share reward. On failure the SDK's
        // error_code and error_msg are printed, and states other than these three are ignored.
        if (state == ResponseState.Success)
        {
            WebSendMessage.Instance().SendShareRewardService();
        }
        else if (state == ResponseState.Fail)
        {
            CommonFunc.ShowMessage("分享失败~！", 0f, null);
            print("fail! error code = " + data["error_code"] + "; error msg = " + data["error_msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            CommonFunc.ShowMessage("取消分享~！", 0f, null);
            print("cancel !");
        }
    }

    //分享邀请的结果回调函数
    void ShareInviteResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable data)
    {

        // A successful invite only shows a message and logs the returned data as JSON; unlike the
        // score share, it requests no reward.
        if (state == ResponseState.Success)
        {
            CommonFunc.ShowMessage("分享成功~！", 0f, null);
            print("share result : 邀请成功");
            print(MiniJSON.jsonEncode(data));
        }
        else if (state == ResponseState.Fail)
        {
            CommonFunc.ShowMessage("分享失败~！", 0f, null);
            print("fail! error code = " + data["error_code"] + "; error msg = " + data["error_msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            CommonFunc.ShowMessage("用户取消分享~！", 0f, null);
            print("cancel !");
        }
    }

    //------------------------------------------为玩家更新地理位置接口------------------------------------
    public void StartCoroutineForLocation()
    {
        // Runs only for a logged-in user (userid above zero).
        if (NetManager.Instance().userData.userid > 0)
        {
            StartCoroutine(GetLocation());
        }

    }

    IEnumerator GetLocation()
    {
        // If the user has turned location off, the service is never started.
        if (!Input.location.isEnabledByUser)
        {
            yield break;
        }

        Input.location.Start();

        // Waits up to 20 one-second steps while the service starts. If it is running after 3 s,
        // maxWait is 17 and the code goes on; if it is still starting after 20 s, maxWait is 0 and
        // the branch below stops it.
        int maxWait = 20;
        while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0)
        {
            yield return new WaitForSeconds(1);
            maxWait--;
        }

        if (maxWait < 1)
        {
            Input.location.Stop();
            yield break;
        }

        if (Input.location.status == LocationServiceStatus.Failed)
        {
            Input.location.Stop();
            yield break;
        }
        else
        {
            // Sends only when latitude and longitude are both above 0.00001; a zero reading, such
            // as one taken before a fix, is not sent.
            if (Input.location.lastData.latitude > 0.00001f && Input.location.lastData.longitude > 0.00001f && Input.location.lastData.latitude > 0.00001f)
            {
                WebSendMessage.Instance().SendUpdateLocationService(Input.location.lastData.latitude, Input.location.lastData.longitude, Input.location.lastData.altitude);
            }
        }
        // Stops the service after a reading so location is not left running.
        Input.location.Stop();
    }

    //游戏加载后播放喇叭
    public void PlayLoudspeakerAfterLoadGame()
    {
        // Invoke finds the method by its name as a string, so renaming PlayLoudspeakerInGame
        // breaks this with no compile error. The 3-second delay follows Time.timeScale.
        Invoke("PlayLoudspeakerInGame", 3);//游戏加载
    }

    private void PlayLoudspeakerInGame()
    {
        NetManager.Instance().netLoudspeaker.PlayLouder();
    }
}
