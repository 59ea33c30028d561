using System;
using System.Collections.Generic;
using GangSDKUnity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SplashCtrl : MonoBehaviour
{

    private void Awake()
    {

#if !XLDEVELOP
        Debug.unityLogger.logEnabled = false;
#endif
    }
    void Start()
    {
        GetSystemConfig();

        GameObject temp = Resources.Load("Prefabs/UI/GlobalListener") as GameObject;
        GameObject newGlobalListener = Instantiate(temp);
        newGlobalListener.name = "GlobalListener";



        if (PlayerPrefs.GetString("IsFirstStartApp", "defaultValue") == "defaultValue")
        {
            string channel = CommonFunc.GetChannel();
            Dictionary<string, object> _event_Download = new Dictionary<string, object>();
            _event_Download.Add("channel", channel);
            Fabric.Answers.Answers.LogCustom("Download", _event_Download);


            PlayerPrefs.SetString("IsFirstStartApp", "FirstStartApp");
        }

        XLMiPush.initMiPush("YOUR_MIPUSH_APP_ID", "YOUR_MIPUSH_APP_KEY");
        XLMiPush.pushCallback += PushCallback;
    }

    private void GetSystemConfig()
    {
        var version = GetVersionnumWithString(Application.version);
        NetManager.Instance().systemConfigData.version = version;
        WebSendMessage.Instance().SendGetSysConfigService();
    }

    public void GetCurrentSystemConfigSuccess()
    {

        AsyncImageDownload asyncImageDownload = GetComponent<AsyncImageDownload>();
        if (NetManager.Instance().systemConfigData.welcome_pic_url.Length > 0)
        {
            asyncImageDownload.SetAsyncImage(NetManager.Instance().systemConfigData.welcome_pic_url, GetComponent<Image>());
        }

        transform.Find("ReloadButton").gameObject.SetActive(false);

        string account = PlayerPrefs.GetString("account", "defaultValue");
        string password = PlayerPrefs.GetString("password", "defaultValue");
        string loginType = PlayerPrefs.GetString("logintype", "defaultValue");
        if (account != "defaultValue" && password != "defaultValue" && loginType != "defaultValue" && !UpdateDlg.IsUpdateMust())
        {

            WebManager.Instance().IsAutoLogin = true;
            WebSendMessage.Instance().SendLoginInBackground();
        }
        else
        {

            Invoke("LoadLogin", int.Parse(NetManager.Instance().systemConfigData.welcome_pic_delay));
        }
    }

    public void GetCurrentSystemConfigFailure()
    {
        transform.Find("ReloadButton").gameObject.SetActive(true);
    }

    public void OnClick_ReloadGetSystemConfig()
    {
        GetSystemConfig();
    }

    /// <summary>
    /// 自动登录成功
    /// </summary>
    public void AutoLoginSuccess()
    {
        LoginXMPP();
        GameObject glb = GameObject.Find("/GlobalListener");
        if (glb != null)
        {
            glb.GetComponent<GlobalListener>().StartCoroutineForLocation();
        }
        GVoiceController.Instance().Setup();
        UnityAdsHelper.Init();
    }

    public void LoginXMPP()
    {
        Connect();
        InitGangSDK();
    }

    private void Connect()
    {

        CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);
        NetManager.Instance().XMPPLoudspeakerClientConnect(NetManager.Instance().systemConfigData.trumpetServer, NetManager.Instance().systemConfigData.trumpetPort, connectCallback);

    }

    private void connectCallback(XMPP.XMPPClient client)
    {
        CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);
        NetManager.Instance().LoudspeakerConnectCallback(client);
        NetManager.Instance().userData.DescribeData.gameLaunchId = 3;
        NetManager.Instance().userData.DescribeData.gameIcon = "http://assets.gamehost.example/gameinfo/1531366061998.png";
        NetManager.Instance().userData.gameid = (int)GameType.Stones;
        WebSendMessage.Instance().SendCheckUserInRoomService();
    }

    public void InitGangSDK()
    {
        GangSDK.init("YOUR_GANGSDK_APP_KEY");
        var userID = NetManager.Instance().userData.userid.ToString();
        var nickname = NetManager.Instance().userData.nickname;
        var iconUrl = NetManager.Instance().userData.iconurl;
        var level = NetManager.Instance().userData.level;
        GangSDK.login(userID, nickname, iconUrl, level, null, null, GlobalListener.GangSDKLoginSuccessCallback,
            GlobalListener.GangSDKLoginFailureCallback);
        GlobalListener.InitGangCallBack();

    }

    public void AutoLoginFailure()
    {
        Invoke("LoadLogin", int.Parse(NetManager.Instance().systemConfigData.welcome_pic_delay));
    }

    internal static int GetVersionnumWithString(string str)
    {
        string[] versionArray = str.Split('.');
        string result = string.Empty;
        foreach (var s in versionArray)
        {
            result += s.PadLeft(2,'0');
        }

        return int.Parse(result);
    }

    /// <summary>
    /// 跳转到登录界面
    /// </summary>
    private void LoadLogin()
    {
        SceneManager.LoadScene("Login");
    }

    /// <summary>
    /// 推送回调
    /// </summary>
    void PushCallback(XLMiPush.XLMiPushCMD cmd, XLMiPush.XLMiPushResult result, Dictionary<string, object> data)
    {
        Debug.Log("推送\ndata = " + GangSDK.objectToJsonString(data));
        if (data == null)
        {
            return;
        }
        PushData pushData = new PushData();
        if (cmd == XLMiPush.XLMiPushCMD.NotificationClicked || cmd == XLMiPush.XLMiPushCMD.PassThroughMessage)
        {
            if (data.ContainsKey("description"))
            {
                pushData.alert = (string)data["description"];
            }
            Dictionary<string, object> pushExtraData = null;
            if (data.ContainsKey("extra"))
            {
                pushExtraData = (Dictionary<string, object>)data["extra"];
            }
            if (pushExtraData != null)
            {
                if (pushExtraData.ContainsKey("inviteid"))
                {
                    pushData.inviteid = (string)pushExtraData["inviteid"];
                }
                if (pushExtraData.ContainsKey("fromid"))
                {
                    pushData.fromid = (string)pushExtraData["fromid"];
                }
                if (pushExtraData.ContainsKey("fromnick"))
                {
                    pushData.fromnick = (string)pushExtraData["fromnick"];
                }
                if (pushExtraData.ContainsKey("gameid"))
                {
                    pushData.gameid = (string)pushExtraData["gameid"];
                }
                if (pushExtraData.ContainsKey("gamename"))
                {
                    pushData.gamename = (string)pushExtraData["gamename"];
                }
                if (pushExtraData.ContainsKey("invitetype"))
                {
                    pushData.invitetype = (string)pushExtraData["invitetype"];
                }
                if (pushExtraData.ContainsKey("roomid"))
                {
                    pushData.roomid = (string)pushExtraData["roomid"];
                }
                if (pushExtraData.ContainsKey("roomname"))
                {
                    pushData.roomname = (string)pushExtraData["roomname"];
                }
                if (pushExtraData.ContainsKey("pushtype"))
                {
                    pushData.pushtype = (string)pushExtraData["pushtype"];
                }
                if (pushExtraData.ContainsKey("password"))
                {
                    pushData.password = (string)pushExtraData["password"];
                }
                if (pushExtraData.ContainsKey("url"))
                {
                    pushData.url = (string)pushExtraData["url"];
                }
                if (pushExtraData.ContainsKey("title"))
                {
                    pushData.title = (string)pushExtraData["title"];
                }
                if (pushExtraData.ContainsKey("urldesc"))
                {
                    pushData.urldesc = (string)pushExtraData["urldesc"];
                }
                if (pushExtraData.ContainsKey("reportTxt"))
                {
                    pushData.reportTxt = (string)pushExtraData["reportTxt"];
                }
                if (pushExtraData.ContainsKey("content")) {
                    pushData.content = (string)pushExtraData["content"];
                }
            }
        }

        if (cmd == XLMiPush.XLMiPushCMD.NotificationClicked)
        {
            HandlePushData(pushData);
        }
        else if (cmd == XLMiPush.XLMiPushCMD.PassThroughMessage)
        {
            HandlePushData(pushData);
        }
        else if (cmd == XLMiPush.XLMiPushCMD.REGISTER)
        {
            if (result == XLMiPush.XLMiPushResult.FAIL)
            {
                return;
            }

            if (!string.IsNullOrEmpty(SystemInfo.deviceUniqueIdentifier))
            {
                Debug.Log("deviceUniqueIdentifier" + SystemInfo.deviceUniqueIdentifier);
                XLMiPush.setAlias(SystemInfo.deviceUniqueIdentifier);
                isRegistMiPush = true;
            }
            if (PlayerPrefs.GetString("XLMiPushAccount", "defaultValue") != "defaultValue")
            {
                Debug.Log("unsetAccount = " + NetManager.Instance().userData.userid);
                XLMiPush.unsetAccount(PlayerPrefs.GetString("XLMiPushAccount"));
            }
            if (NetManager.Instance().userData.userid != -1)
            {
                Debug.Log("setAccount0 = " + NetManager.Instance().userData.userid);
                XLMiPush.setAccount(NetManager.Instance().userData.userid.ToString());
            }
        }
        else if (cmd == XLMiPush.XLMiPushCMD.SET_ACCOUNT && result == XLMiPush.XLMiPushResult.SUCCESS)
        {
            Debug.Log("XLMiPush.XLMiPushResult.SUCCESS = " + NetManager.Instance().userData.userid);
            PlayerPrefs.SetString("XLMiPushAccount", NetManager.Instance().userData.userid.ToString());
        }
    }

    public static bool isRegistMiPush = false;

    /// <summary>
    /// 处理推送
    /// </summary>
    /// <param name="pushdata"></param>
    public static void HandlePushData(PushData pushdata)
    {
        if (!string.IsNullOrEmpty(pushdata.pushtype))
        {
            var pushtypeInt = int.Parse(pushdata.pushtype);
            if (pushtypeInt == 1001)
            {   //邀请打开
                PopUpInviteDlg(pushdata);
            }
            else if (pushtypeInt == 1002)
            {   //邀请加密打开
                bool isPlayingGame = CommonFunc.IsPlayingGame();
                if (!isPlayingGame)
                {
                    ConfirmDlg.CreatePushConfirmDlg(pushdata);
                }
            }
            else if (pushtypeInt == 3001)
            {   //系统通知
                Debug.Log("Normaltype = " + pushdata.title);
                bool isPlayingGame = CommonFunc.IsPlayingGame();
            }
            else if (pushtypeInt == 3002)
            {   //房间内结算时的广播
                bool isPlayingGame = CommonFunc.IsPlayingGame();
                if (!isPlayingGame && NetManager.Instance().userData.userid != -1) //app打开状态，处于房间里
                {
                    ConfirmDlg.CreatePushReportConfirmDlg(pushdata);
                }
            }
        }
    }

    private static void PopUpInviteDlg(PushData data)
    {
        if (NetManager.Instance().userData.userid == -1)
        {  //还没有登陆
            NetManager.Instance().userData.pushData = data;
            return;
        }
        if (SceneManager.GetActiveScene().name == "Splash")
        {//闪屏页，直接退出
            return;
        }
        bool isPlayingGame = CommonFunc.IsPlayingGame();
        if (!isPlayingGame)
        {//没处于游戏阶段
            if (SceneManager.GetActiveScene().name == "Login")
            {//处于登陆界面
                Debug.Log("Login GangSDKOnReceivedGangFriendInvite");
                UIRootManager.Instance.CreatReceiveInviteDlg(data.alert, data.password, int.Parse(data.gameid), int.Parse(data.roomid), int.Parse(data.inviteid));
            }
            else
            {//处于Hall界面
                Debug.Log("Hall GangSDKOnReceivedGangFriendInvite");
                GameObject creatObj = Resources.Load("Prefabs/UI/ReceiveInviteDlg") as GameObject;
                ReceiveInviteDlg.CreatHallReceiveInviteDlg(creatObj, data.alert, data.password, int.Parse(data.gameid), int.Parse(data.roomid), int.Parse(data.inviteid));
            }
        }
        NetManager.Instance().userData.pushData = null;
    }
}
