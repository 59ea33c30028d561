using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using LitJson;
using Fabric.Answers;
using System.Text;
using Stones;

public class WebManager
{
    public bool IsAutoLogin;
    public bool IsAutoLoginSuccess;

    private static WebManager instance = null;

    public const string XMPPDomain = "openfire.boardgame.example";
    public const int XMPPPort = 5004;

    public const string BaseURL = "http://www.boardgame.example/waoapi/";
    public const string LoginService = "LoginService";
    public const string RegisterService = "RegisterService";
    public const string ModifyPwdService = "ModifyPwdService";
    public const string ForgetPwdService = "ForgetPwdService";
    public const string ModifyNicknameService = "ModifyNicknameService";
    public const string ModifyIconService = "ModifyIconService";
    public const string QueryUserInfoService = "QueryUserInfoService";
    public const string BindPhonenumService = "BindPhonenumService";
    public const string SendLouderService = "SendLouderService";
    public const string CreateRoomService = "CreateRoomService";
    public const string JoinRoomService = "JoinRoomService";
    public const string FastJoinRoomService = "FastJoinRoomService";
    public const string ReadyService = "ReadyService";
    public const string KickUserService = "KickUserService";
    public const string SeatService = "SeatService";
    public const string SeatChoiceService = "SeatChoiceService";
    public const string GetRoomListService = "GetRoomListService";
    public const string GetLookerListService = "GetLookerListService";
    public const string CheckUserInRoomService = "CheckUserInRoomService";
    public const string ShareRewardService = "ShareRewardService"; //分享成功获取奖励
    public const string GetUserGameRecordService = "GetUserGameRecordService";
    public const string BuyGameReport = "BuyGameReport";
    public const string GetGameCostItems = "GetGameCostItems";
    public const string GetUserRoomInfoService = "GetUserRoomInfoService";
    public const string UpdateLocationService = "UpdateLocationService";
    public const string BindInvitationCodeService = "BindInvitationCodeService";
    public const string QueryInvitationCodeService = "queryInvitationCodeService";
    public const string GetGameTipsService = "GetGameTipsService";
    public const string GetGoodsListService = "GetGoodsListService";
    public const string BuyGoodsService = "BuyGoodsService";
    public const string UpdateGoodsUseService = "UpdateGoodsUseService";
    public const string GetMyGoodsListService = "GetMyGoodsListService";
    public const string GetGiftListService = "GetGiftListService";
    public const string SendGiftService = "SendGiftService";
    public const string GetChargeInfoService = "GetChargeInfoService";
    public const string CreatePayOrderService = "CreatePayOrderService";
    public const string GetVIPInfoService = "GetVipInfoService";
    public const string CreateVIPPayOrderService = "CreateVipPayOrderService";
    public const string GetAllUserHonorService = "GetAllUserHonor";
    public const string ActiveUserHonorService = "ActiveUserHonor";
    public const string GetAllUserAchievementService = "GetAllUserAchievement";
    public const string ActiveAchievementService = "ActiveAchievement";
    public const string GetRecommendGameRecordService = "GetRecommendGameRecordService";
    public const string RecommendGameReport = "RecommendGameReport";
    public const string AddGameRecordSupport = "AddGameRecordSupport";
    public const string AddGameRecordComment = "AddGameRecordComment";
    public const string AddGameRecordPlay = "AddGameRecordPlay";
    public const string GetGameRecordInfoService = "GetGameRecordInfoService";

    //排行榜
    public const string GetGameSortedListService = "GetGameSortedListService";

    //获取配置信息
    public const string GetSysConfigService = "GetSysConfigService";

    public const string FileUpload = "FileUpload";

    //游戏邀请
    public const string QueryRecentOnlineUsers = "QueryRecentOnlineUsers";
    public const string InviteUserService = "InviteUserService";
    public const string UpdateInviteStateService = "UpdateInviteStateService";
    public const string ChangeActiveService = "ChangeActiveService";
    public const string BuyGameService = "BuyGameService";
    public const string StoneToGoldExchangeService = "StoneToGoldExchangeService";
    public const string InviteRecentService = "InviteRecentService";

    public const string GangsdkBaseUrl = "http://service.gangsdk.com/gangsdk/api/friend/";
    public const string GetFriendListFromGameService = "GetFriendListFromGameService";
    public const string GetFriendChatListFromGameService = "GetFriendChatListFromGameService";
    public const string GetFriendMessageListFromGameService = "GetFriendMessageListFromGameService";
    public const string SendMessageFromGameService = "SendMessageFromGameService";

    // 周赛月赛
    public const string GetRaceListService = "GetRaceListService";
    public const string SignUpRaceService = "SignUpRaceService";
    public const string StartRaceService = "StartRaceService";
    public const string GetRaceRoomListService = "GetRaceRoomListService";
    public const string GetRaceGroupService = "GetRaceGroupService";
    public const string GetRaceRewardService = "GetRaceRewardService";

    // 广告
    public const string AdGetStone = "AdGetStone";
    public const string AdGetStandings = "AdGetStandings";
    public const string AdGetCount = "AdGetCount";
    public const int TimeOut = 30;
    public const int UpLoadTimeOut = 30;
    public const int CountInPage = 18;

    public const string BoardDomain = "http://www.boardgame.example/BoardGame/";
    public const string GetBoardGamesInfo = "encyclopaedia/GetBoardGamesInfo";
    public const string GetAds = "advertising/GetAds";
    public const string FuzzySearchByName = "encyclopaedia/FuzzySearchByName";
    public const string GetBoardGameInfo = "encyclopaedia/GetBoardGameInfo";
    public const string GetBoardGameInner = "encyclopaedia/GetBoardGameInner";
    public const string GetBoardGameComments = "encyclopaedia/GetBoardGameComments";
    public const string GetBoardGamesInfoCount = "encyclopaedia/GetBoardGamesInfoCount";
    public const string RecommendBoardGame = "encyclopaedia/RecommendBoardGame";
    public const string CommentOnBoardGame = "encyclopaedia/CommentOnBoardGame";
    public const string GetInfomations = "infomation/GetInfomations";
    public const string GetInfomationsComments = "infomation/GetInfomationsComments";
    public const string CommentOnInfomation = "infomation/CommentOnInfomation";

    public const string GetGameUnlockCost = "encyclopaedia/GetGameUnlockCost";
    public const string CheckGameUnlocked = "encyclopaedia/CheckGameUnlocked";

    public const string GetRedPointService = "GetRedPointService";//红点请求接口

    //验证码
    public const string CodeBaseURL = "http://www.boardgame.example/mns/";
    public const string SendCode = "SendCode";
    public const string SendForgetCode = "SendForgetCode";
    public const string SendBindPhone = "SendBindPhone";
    public const string CheckCode = "CheckCode";
    public CodeType codeType;

    public string loginType = "";
    public string registType = "";
    public const string DefaultPassword = "123456";
    public const int BoardGameCountInPage = 15;
    public ReportCacheData reportCacheData;
    public bool reJoinRoomByNative;

    private static Dictionary<string, int> serviceCountDic;
    private static Dictionary<string, int> serviceUpLoadCountDic;
    
    public WebManager()
    {
    }

    public static WebManager Instance()
    {
        if (instance == null)
        {
            instance = new WebManager();
        }
        return instance;
    }

    public IEnumerator SendGangsdkWebRequest(string data, string service)
    {
        string strEncrypt = DESEncrypt.GangsdkEncrypt(data);

        Dictionary<string, string> formFields = new Dictionary<string, string>();
        formFields.Add("gamekey", "YOUR_GANGSDK_GAMEKEY");
        formFields.Add("json", strEncrypt);

        UnityWebRequest www = UnityWebRequest.Post(GangsdkBaseUrl + service, formFields);
        www.SetRequestHeader("content-type", "application/x-www-form-urlencoded;charset=UTF-8");
        www.timeout = TimeOut;
        yield return www.SendWebRequest();
        HandleGangsdkRequestWithWWW(www, service);
        www.Dispose();
    }

    //请求link
    public IEnumerator SendWebRequest(string data, string service)
    {
        string strEncrypt = DESEncrypt.Encrypt(data);
        UnityWebRequest www = UnityWebRequest.Post(BaseURL + service, strEncrypt);
        www.SetRequestHeader("content-type", "application/json;charset=UTF-8");
        www.timeout = TimeOut;
        
        if (!service.Equals(GetGiftListService) && !service.Equals(SendGiftService) &&
            !service.Equals(UpdateInviteStateService) && !service.Equals(GetSysConfigService) && !service.Equals(ChangeActiveService))
        {
            CommonFunc.ShowLoadingDlg();
        }

        yield return www.SendWebRequest();
        HandleRequestWithWWW(www, service, null);
        www.Dispose();
    }

    public IEnumerator SendBoardWebRequest(WWWForm data, string service, string panelName = null)
    {
        UnityWebRequest www = UnityWebRequest.Post(BoardDomain + service, data);
        www.timeout = TimeOut;
        yield return www.SendWebRequest();
        HandleRequestWithWWW(www, service, panelName);
        www.Dispose();
    }

    public IEnumerator SendUpLoadTextureRequest(WWWForm data, string service)
    {
        UnityWebRequest www = UnityWebRequest.Post(BaseURL + service, data);
        www.timeout = UpLoadTimeOut;
        yield return www.SendWebRequest();
        HandleRequestWithWWW(www, service, null);
        www.Dispose();
    }

    public IEnumerator SendCodeRequest(WWWForm data, string service)
    {
        UnityWebRequest www = UnityWebRequest.Post(CodeBaseURL + service, data);
        www.timeout = TimeOut;
        yield return www.SendWebRequest();
        HandleCodeRequestWithWWW(www, service);
        www.Dispose();
    }

    private JsonData GetJsonData(JsonData jsonData)
    {
        if (jsonData["data"] == null)
        {
            return null;
        }

        string str = (string)jsonData["data"];
        if (string.IsNullOrEmpty(str))
        {
            return null;
        }

        string decodeStr = DESEncrypt.Decrypt(str);
        JsonData temp = JsonMapper.ToObject(decodeStr);            
        return temp;
    }

    private string GetStringFromJsonData(JsonData jsonData)
    {
        if (jsonData["data"] == null)
        {
            return string.Empty;
        }

        string str = (string)jsonData["data"];
        if (string.IsNullOrEmpty(str))
        {
            return string.Empty;
        }

        string decodeStr = DESEncrypt.Decrypt(str);
        return decodeStr;
    }

    private void HandleRequestWithWWW(UnityWebRequest www, string serviceString, string panelName = null)
    {
        CommonFunc.CloseLoadingDlg();
        if (www.isNetworkError)
        {
            HandleFailedMsg(serviceString, "网络异常，请稍后再试~!", panelName);
            return;
        }

        if (www.isHttpError)
        {
            HandleFailedMsg(serviceString, "访问服务器超时，请稍后再试~!", panelName);
            return;
        }

        JsonData jsonData = JsonMapper.ToObject(www.downloadHandler.text);
        WebStatus status = (WebStatus)(int)jsonData["status"];
        if (status == WebStatus.Failed)
        {
            HandleFailedMsg(serviceString, (string)jsonData["msg"], panelName);
            return;
        }
        else if (status == WebStatus.UserUnRegist)
        {
            if (serviceString == LoginService)
            {
                Transform trans_ReUseUI = UIRootManager.Instance.transReUseUI;
                if (trans_ReUseUI != null)
                {
                    Transform trans_Login = trans_ReUseUI.transform.Find("Login");
                    if (trans_Login != null)
                    {
                        trans_Login.GetComponent<LoginDlg>().PopSetNicknameWindow();
                    }
                }
                return;
            }
            else
            {
                HandleFailedMsg(serviceString, "服务器异常，请稍后再试~!", panelName);
                return;
            }
        }
        else if (status != WebStatus.Success)
        {
            HandleFailedMsg(serviceString, "请求错误，请稍后再试~!", panelName);
            return;
        }

        switch (serviceString)
        {
            case RegisterService:
                Recv_Register();
                break;
            case LoginService:
                Recv_Login(jsonData);
                break;
            case CreateRoomService:
                Recv_CreateRoom(jsonData);
                break;
            case JoinRoomService:
            case FastJoinRoomService:
                Recv_JoinRoom(jsonData);
                break;
            case ReadyService:
                Recv_Ready();
                break;
            case SeatChoiceService:
                Recv_SeatChoiceService(jsonData);
                break;
            case GetRoomListService:
                Recv_GetRoomList(jsonData);
                break;
            case GetLookerListService:
                Recv_GetRoomLookerList(jsonData);
                break;
            case CheckUserInRoomService:
                Recv_CheckUserInRoom(jsonData);
                break;
            case QueryUserInfoService:
                Recv_QueryUserInfo(jsonData);
                break;
            case QueryInvitationCodeService:
                Recv_QueryInvitationCodeService(jsonData);
                break;
            case ModifyNicknameService:
                Recv_ModifyNickName(jsonData);
                break;
            case BindPhonenumService:
                Recv_BindPhonenumService(jsonData);
                break;
            case BindInvitationCodeService:
                Recv_BindInvitationCodeService(jsonData);
                break;
            case ModifyPwdService:
                Recv_ModifyPwdService(jsonData);
                break;
            case ForgetPwdService:
                Recv_FindPwd(jsonData);
                break;
            case GetGameTipsService:
                Recv_GetGameTipsService(jsonData);
                break;
            case GetGoodsListService:
                Recv_GetGoodsList(jsonData);
                break;
            case BuyGoodsService:
                Recv_BuyGoods(jsonData);
                break;
            case UpdateGoodsUseService:
                Recv_UpdateGoodsUse(jsonData);
                break;
            case GetMyGoodsListService:
                Recv_GetMyGoodsList(jsonData);
                break;
            case GetGiftListService:
                Recv_GetGiftList(jsonData);
                break;
            case GetChargeInfoService:
                Recv_GetChargeInfoList(jsonData);
                break;
            case CreatePayOrderService:
                Recv_CreatePayOrderServiceSuccess(jsonData);
                break;
            case GetVIPInfoService:
                Recv_GetVipInfoService(jsonData);
                break;
            case CreateVIPPayOrderService:
                Recv_CreateVipPayOrderService(jsonData);
                break;
            case GetSysConfigService:
                Recv_GetSystemConfig(jsonData);
                break;
            case GetGameSortedListService:
                Recv_GetGameSortedList(jsonData);
                break;
            case GetUserGameRecordService:
                Recv_GetUserGameRecord(jsonData);
                break;
            case BuyGameReport:
                Recv_BuyGameReport(jsonData);
                break;
            case GetGameCostItems:
                Recv_GetGameCostItems(jsonData);
                break;
            case GetAllUserHonorService:
                Recv_GetAllUserHonor(jsonData);
                break;
            case ActiveUserHonorService:
                Recv_ActiveUserHonor(jsonData);
                break;
            case GetAllUserAchievementService:
                Recv_GetAllUserAchievement(jsonData);
                break;
            case ActiveAchievementService:
                Recv_ActiveAchievement(jsonData);
                break;
            case GetRecommendGameRecordService:
                Recv_GetRecommendGameRecordService(jsonData);
                break;
            case GetGameRecordInfoService:
                Recv_GetGameRecordInfoService(jsonData);
                break;
            case GetRaceListService:
                Recv_GetRaceListService(jsonData);
                break;
            case SignUpRaceService:
                Recv_SignUpRaceService(jsonData);
                break;
            case StartRaceService:
                Recv_StartRaceService(jsonData);
                break;
            case GetRaceRoomListService:
                Recv_GetRaceRoomListService(jsonData);
                break;
            case GetRaceGroupService:
                Recv_GetRaceGroupService(jsonData);
                break;
            case GetRaceRewardService:
                Recv_GetRaceRewardService(jsonData);
                break;

            // -------Ad---------
            case AdGetStone:
                Recv_AdGetStone(jsonData);
                break;
            case AdGetStandings:
                Recv_AdGetStandings(jsonData);
                break;
            case AdGetCount:
                Recv_AdGetCount(jsonData);
                break;
            // -------ACT---------
            case GetBoardGamesInfo:
                Recv_GetBoardGamesInfo(jsonData, panelName);
                break;
            case FuzzySearchByName:
                Recv_FuzzySearchByName(jsonData);
                break;
            case GetAds:
                Recv_GetAds(jsonData);
                break;
            case GetInfomations:
                Recv_GetInfomations(jsonData);
                break;
            case GetBoardGameInfo:
                Recv_GetBoardGameInfo(jsonData);
                break;
            case RecommendBoardGame:
                Recv_RecommendBoardGame(jsonData);
                break;
            case FileUpload:
                Recv_FileUpload(jsonData);
                break;
            case ModifyIconService:
                Recv_ModifyIconService(jsonData);
                break;
            case ShareRewardService:
                Recv_ShareRewardService(jsonData);
                break;
            case GetBoardGameInner:
                Recv_GetBoardGameInner(jsonData);
                break;
            case GetUserRoomInfoService:
                Recv_GetUserRoomInfoService(jsonData);
                break;
            case QueryRecentOnlineUsers:
                Recv_QueryRecentOnlineUsers(jsonData);
                break;
            case InviteUserService:
                Recv_InviteUserService(jsonData);
                break;
            case GetGameUnlockCost:
                Recv_GetGameUnlockCost(jsonData);
                break;
            case CheckGameUnlocked:
                Recv_CheckGameUnlocked(jsonData);
                break;
            case BuyGameService:
                Recv_BuyGameService(jsonData);
                break;
            case StoneToGoldExchangeService:
                Recv_StoneToGoldExchangeService(jsonData);
                break;
            case InviteRecentService:
                Recv_InviteRecent(jsonData);
                break;
            case GetRedPointService:
                Recv_GetRedPointService(jsonData);
                break;
        }
    }

    private void HandleFailedMsg(string serviceString, string msg, string panelName = null)
    {
        CommonFunc.CloseLoadingDlg();
        CommonFunc.ShowMessage(msg);
        switch (serviceString)
        {
            case BuyGoodsService:
                HideAskBuy();
                break;
            case GetBoardGamesInfo:
                RecvFailed_GetBoardGamesInfo(panelName);
                break;
            case GetInfomations:
                RecvFailed_GetInfomations();
                break;
            case SendCode:
                RecvFailed_SendCode();
                break;
            case SendForgetCode:
                RecvFailed_SendForgetCode();
                break;
            case SendBindPhone:
                RecvFailed_SendBindPhone();
                break;
            case CheckCode:
                RecvFailed_CheckCode();
                break;
            case FileUpload:
                RecvFailed_FileUpload();
                break;
            case ModifyIconService:
                RecvFailed_ModifyIconService();
                break;
            case CreatePayOrderService:
                RecvFailed_CreatePayOrderServiceFailure();
                break;
            case CreateVIPPayOrderService:
                RecvFailed_CreateVipPayOrderServiceFailure();
                break;
            case GetUserRoomInfoService:
                GlobalListener.FollowAndGetUserRoomInfoFailure();
                break;
            case LoginService:
                RecvFailed_LoginService();
                break;
            case RegisterService:
                RecvFailed_RegisterService();
                break;
            case GetSysConfigService:
                RecvFailed_GetSysConfigService();
                break;
            case JoinRoomService:
            case FastJoinRoomService:
                RecvFailed_JoinRoom();
                break;
            case QueryRecentOnlineUsers:
                break;
            case InviteUserService:
                RecvFailed_InviteUserService();
                break;
            case CheckGameUnlocked:
                RecvFailed_CheckGameUnlocked();
                break;
            case GetRaceListService:
                RecvFailed_GetRaceListService();
                break;
        }
    }

    private void HandleCodeRequestWithWWW(UnityWebRequest www, string serviceString)
    {
        CommonFunc.CloseLoadingDlg();
        if (www.isNetworkError)
        {
            Debug.LogFormat("www.error : {0}\n{1}", serviceString, www.error);
            HandleFailedMsg(serviceString, "网络异常，请稍后再试~!", null);
            return;
        }

        if (www.isHttpError)
        {
            Debug.LogFormat("www.error : {0}\n{1}", serviceString, www.error);
            HandleFailedMsg(serviceString, "HTTP请求超时，请稍后再试~!", null);
            return;
        }

        JsonData jsonData = JsonMapper.ToObject(www.downloadHandler.text);
        WebStatus status = (WebStatus)(int)jsonData["status"];
        if (status == WebStatus.Failed)
        {
            HandleFailedMsg(serviceString, (string)jsonData["message"], null);
            return;
        }
        else if (status == WebStatus.ServerError)
        {
            HandleFailedMsg(serviceString, "服务器异常，请稍后再试~!", null);
            return;
        }
        else if (status != WebStatus.Success)
        {
            HandleFailedMsg(serviceString, "请求错误，请稍后再试~!", null);
            return;
        }

        switch (serviceString)
        {
            case SendCode:
                if (UIRootManager.Instance != null)
                {
                    Transform trans_ReUseUI = UIRootManager.Instance.transReUseUI;
                    if (trans_ReUseUI != null)
                    {
                        Transform trans_Register = trans_ReUseUI.transform.Find("Register");
                        if (trans_Register != null)
                        {
                            trans_Register.GetComponent<RegisterDlg>().GetVerificationCodeSuccess();
                        }
                    }
                }
                break;
            case SendForgetCode:
                if (UIRootManager.Instance != null)
                {
                    Transform trans_PopWindow = UIRootManager.Instance.transPopWindow;
                    if (trans_PopWindow != null)
                    {
                        Transform findPwd = trans_PopWindow.transform.Find("FindPwd");
                        if (findPwd != null)
                        {
                            findPwd.GetComponent<FindPwdDlg>().GetVerificationCodeSuccess();
                        }
                    }
                }
                break;
            case SendBindPhone:
                if (UIRootManager.Instance != null)
                {
                    Transform trans_PopWindow = UIRootManager.Instance.transPopWindow;
                    if (trans_PopWindow != null)
                    {
                        Transform bindMobile = trans_PopWindow.transform.Find("BindMobileDlg");
                        if (bindMobile != null)
                        {
                            bindMobile.GetComponent<BindMobileDlg>().GetVerificationCodeSuccess();
                        }
                    }
                }
                break;
            case CheckCode:
                if (codeType == CodeType.SendCode)
                {
                    if (UIRootManager.Instance != null)
                    {
                        Transform trans_ReUseUI = UIRootManager.Instance.transReUseUI;
                        if (trans_ReUseUI != null)
                        {
                            Transform trans_Register = trans_ReUseUI.transform.Find("Register");
                            if (trans_Register != null)
                            {
                                trans_Register.GetComponent<RegisterDlg>().CommitVerificationCodeSuccess();
                            }
                        }
                    }
                }
                else if (codeType == CodeType.SendForgetCode)
                {
                    if (UIRootManager.Instance != null)
                    {
                        Transform trans_PopWindow = UIRootManager.Instance.transPopWindow;
                        if (trans_PopWindow != null)
                        {
                            Transform findPwd = trans_PopWindow.transform.Find("FindPwd");
                            if (findPwd != null)
                            {
                                findPwd.GetComponent<FindPwdDlg>().CommitVerificationCodeSuccess();
                            }
                        }
                    }
                }
                else if (codeType == CodeType.SendBindPhone)
                {
                    if (UIRootManager.Instance != null)
                    {
                        Transform trans_PopWindow = UIRootManager.Instance.transPopWindow;
                        if (trans_PopWindow != null)
                        {
                            Transform bindMobile = trans_PopWindow.transform.Find("BindMobileDlg");
                            if (bindMobile != null)
                            {
                                bindMobile.GetComponent<BindMobileDlg>().CommitVerificationCodeSuccess();
                            }
                        }
                    }
                }
                break;
        }
    }

    private void HandleGangsdkRequestWithWWW(UnityWebRequest www, string service)
    {
        Debug.Log("HandleGangsdkRequest");
        CommonFunc.CloseLoadingDlg();
        if (www.isNetworkError)
        {
            CommonFunc.ShowMessage("网络异常，请稍后再试~!");
            return;
        }

        if (www.isHttpError)
        {
            CommonFunc.ShowMessage("访问服务器超时，请稍后再试~!");
            return;
        }

        JsonData jsonData = JsonMapper.ToObject(www.downloadHandler.text);
        string result = DESEncrypt.GangsdkDecrypt((string)jsonData["json"]);
        JsonData jd = JsonMapper.ToObject(result);
        if ((int)jd["status"] != 1)
        {
            CommonFunc.ShowMessage((string)jd["message"]);
            return;
        }

        switch (service)
        {
            case GetFriendListFromGameService:
                Recv_GangsdkFriendList(jd);
                break;
            case GetFriendChatListFromGameService:
                Recv_GangsdkFriendChatList(jd);
                break;
            case GetFriendMessageListFromGameService:
                Recv_GangsdkFriendMessageList(jd);
                break;
            case SendMessageFromGameService:
                Recv_GangsdkSendMessageList(jd);
                break;
        }
    }

    private void Recv_GangsdkFriendList(JsonData jsonData)
    {
        FriendData.Instance().FriendDefaultList =
            JsonMapper.ToObject<List<FriendData.FriendBean>>(jsonData["data"].ToJson());

        GameObject friend = GameObject.Find("/Canvas/UIRoot/ReUseUI");
        if (friend != null)
        {
            Transform trans = friend.transform.Find("Friend");
            trans.gameObject.SetActive(false);
            trans.GetComponent<FriendDlg>().ShowFriendListPanel();
        }
    }

    private void Recv_GangsdkFriendChatList(JsonData jsonData)
    {
        FriendData.Instance().friendList = JsonMapper.ToObject<List<FriendData.FriendBean>>(jsonData["data"].ToJson());

        GameObject uiroot = GameObject.Find("/Canvas/UIRoot");
        Transform gangTran = uiroot.transform.Find("MainPanel/UpPanel/Gang");
        GameObject gang = gangTran != null ? gangTran.gameObject : null;
        if (gang != null && NetManager.Instance().userData.isGangToFriend)
        {
            Transform trans = gang.transform.Find("Friend");
            trans.GetComponent<FriendDlg>().Refresh();
        }
        else
        {
            Transform tran = uiroot.transform.Find("ReUseUI");
            if (tran != null)
            {
                Transform trans = tran.transform.Find("Friend");
                if (trans != null)
                {
                    if (trans.GetComponent<FriendDlg>().RefreshData == null)
                    {
                        trans.gameObject.SetActive(true);

                        Transform pkFriend = uiroot.transform.Find("MainPanel/UpPanel/PK");
                        if (pkFriend != null)
                        {
                            pkFriend.gameObject.SetActive(false);
                        }
                        Transform botPanel = UIRootManager.Instance.transMainPanel.Find("BottomPanel");
                        if (botPanel != null)
                        {
                            botPanel.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        trans.GetComponent<FriendDlg>().RefreshData();
                    }
                }
            }
        }
    }

    private void Recv_GangsdkFriendMessageList(JsonData jsonData)
    {
        FriendData.Instance().chatMsgList = JsonMapper.ToObject<List<FriendData.ChatMsgBean>>(jsonData["data"].ToJson());

        GameObject ui = GameObject.Find("/Canvas/UIRoot/ReUseUI");
        if (ui != null)
        {
            Transform trans = ui.transform.Find("Friend");
            trans.GetComponent<FriendDlg>().ShowFriendMessagePanel();
            trans.gameObject.SetActive(false);

            Transform tran = ui.transform.Find("FriendList(Clone)");
            if (null != tran)
            {
                GameObject.Destroy(tran.gameObject);
            }
        }
    }

    private void Recv_GangsdkSendMessageList(JsonData jsonData)
    {
        GameObject ui = GameObject.Find("/Canvas/UIRoot/ReUseUI");
        if (ui != null)
        {
            Transform trans = ui.transform.Find("FriendChat(Clone)");
            if (null != trans)
            {
                trans.GetComponent<FriendChatDlg>().SendMessageSuccessCallback();
            }
        }
    }

    private void Recv_Register()
    {
        CommonFunc.ShowMessage("注册成功");

        Transform trans_ReUseUI = UIRootManager.Instance.transReUseUI;
        if (trans_ReUseUI != null)
        {
            Transform trans_Register = trans_ReUseUI.transform.Find("Register");
            if (trans_Register != null)
            {
                RegisterDlg registerDlg = trans_Register.GetComponent<RegisterDlg>();
                registerDlg.FillAccountAndPwd();
                registerDlg.OnClick_Return();
            }
            Transform trans_Login = trans_ReUseUI.transform.Find("Login");
            if (trans_Login != null)
            {
                trans_Login.GetComponent<LoginDlg>().ResetAccountAndPwd();
            }
        }

        Transform trans_PopWindow = UIRootManager.Instance.transPopWindow;
        if (trans_PopWindow != null)
        {
            Transform trans_Nickname = trans_PopWindow.transform.Find("Nickname");
            if (trans_Nickname != null)
            {
                SetNicknameDlg setNicknameDlg = trans_Nickname.GetComponent<SetNicknameDlg>();
                setNicknameDlg.OnClick_Close();
            }
        }
        var channelName = CommonFunc.GetChannel();
        Dictionary<string, object> value = new Dictionary<string, object>();
        value.Add("channel", channelName);
        Answers.LogSignUp(instance.registType, true, value);
    }

    private void Recv_Login(JsonData jsonData)
    {
        UpdateUserData(jsonData, false, true);

        if (NetManager.Instance().userData.bIsGameOpen)
        {
            NetManager.Instance().systemConfigData.isOpenGame = true;
            MainPanelDlg.startPage = MainPage.PK;
            MainPanelDlg.shown = MainPage.PK;
        }
        //进入状态
        WebSendMessage.Instance().SendChangeActiveService(true);
        if (Instance().IsAutoLogin)
        {
            Instance().IsAutoLogin = false;
            GameObject go = GameObject.Find("/Canvas/Image");
            if (go != null)
            {
                SplashCtrl splash = go.GetComponent<SplashCtrl>();
                splash.AutoLoginSuccess();
            }
        }
        else
        {
            if (UIRootManager.Instance != null)
            {
                Transform trans_ReUseUI = UIRootManager.Instance.transReUseUI;
                if (trans_ReUseUI != null)
                {
                    Transform trans_Login = trans_ReUseUI.transform.Find("Login");
                    if (trans_Login != null)
                    {
                        trans_Login.GetComponent<LoginDlg>().SetupModules();
                    }
                }
            }
        }
        LoginFor3Party();
    }

    private void LoginFor3Party()
    {
		// 为避免游戏启动过程中出现关联关系，目前清空通行证的历史游戏内部id
        if(PlayerPrefs.GetString("XLMiPushAccount") != "defaultValue")
        {
            XLMiPush.unsetAccount(PlayerPrefs.GetString("XLMiPushAccount"));
        }
        if (NetManager.Instance().userData.userid != -1 && SplashCtrl.isRegistMiPush)
        {
#if UNITY_ANDROID && !UNITY_EDITOR
			Debug.Log("setAccount1 = "+NetManager.Instance().userData.userid.ToString());
			XLMiPush.setAccount(NetManager.Instance().userData.userid.ToString());
#endif
        }
        var channelName = CommonFunc.GetChannel();
        Dictionary<string, object> value = new Dictionary<string, object>();
        value.Add("channel", channelName);
        Answers.LogLogin(instance.loginType, true, value);
    }

    private void Recv_CreateRoom(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);
        if (jsData == null)
        {
            CommonFunc.ShowMessage("创建房间失败");
            return;
        }

        ShowRooms(jsData, jsonData);
    }

    private void ShowRooms(JsonData jsData, JsonData jsonData)
    {
        RoomData rd = NetManager.Instance().userData.curRoomData;
        ParseRoomData(jsData, rd);

        NetManager.Instance().watchModeWhenJoin = false;
        NetManager.Instance().XMPPConnect(rd.host, rd.port);

        GameObject dlg_CreateRoom = GameObject.Find("Canvas/CreateRoom");
        if (dlg_CreateRoom != null)
        {
            CreateRoomDlg createRoomDlg = dlg_CreateRoom.GetComponent<CreateRoomDlg>();
            createRoomDlg.OnClick_Close();
        }
        GameObject dlg_hall = GameObject.Find("Canvas/Hall");
        if (dlg_hall != null)
        {
            HallDlg hallDlg = dlg_hall.GetComponent<HallDlg>();
            int total = 1;
            if (jsData.Contains("total"))
            {
                total = (int)jsData["total"];
            }
            hallDlg.RefreshRooms(total);
        }
    }

    private void Recv_JoinRoom(JsonData jsonData)
    {
        if (reJoinRoomByNative)
        {
            reJoinRoomByNative = false;
            NetManager.Instance().HandleRoomJoinNative();
            return;
        }

        JsonData jsData = GetJsonData(jsonData);
        if (jsData == null)
        {
            CommonFunc.ShowMessage("加入房间失败");
            return;
        }

        RoomData rd = NetManager.Instance().userData.curRoomData;
        ParseRoomData(jsData, rd);

        if (NetManager.Instance().userData.bIsPlaying)
        {
            NetManager.Instance().watchModeWhenJoin = false;
        }
        else
        {
            NetManager.Instance().watchModeWhenJoin = (rd.status > 0);
        }

        NetManager.Instance().XMPPConnect(rd.host, rd.port);
    }

    private void Recv_Ready()
    {
        GameObject uiRoot = GameObject.Find("/Canvas");
        if (uiRoot != null)
        {
            Transform trans_Hall = uiRoot.transform.Find("Hall");
            if (trans_Hall != null)
            {
                HallDlg hallDlg = trans_Hall.GetComponent<HallDlg>();
                if (hallDlg.IsOnlineAIGame())
                {
                    CommonFunc.ShowLoadingDlg();
                }
            }
        }
    }

    private void Recv_SeatChoiceService(JsonData jsonData)
    {
    }

    private void Recv_GetRoomList(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);
        if (jsData == null)
        {
            CommonFunc.ShowMessage("更新房间失败");
            return;
        }

        UserData ud = NetManager.Instance().userData;
        int curpage = (int)jsData["page"];
        int total = (int)jsData["total"];
        if (curpage == 1)
        {
            ud.roomItemDataList.Clear();
        }

        bool bIsAchievementIconVisible = false;
        JsonData custom = jsData["custom"];
        if (custom != null)
        {
            bIsAchievementIconVisible = (bool)custom["lightAchievement"];
        }

        JsonData content = jsData["content"];
        for (int i = 0; i < content.Count; ++i)
        {
            RoomItemData roomItem = new RoomItemData();
            ParseRoomItemData(content[i], roomItem);

            ud.UpdateRoomItemDataInRoomList(roomItem);
        }

        GameObject dlg_hall = GameObject.Find("/Canvas/Hall");
        if (dlg_hall != null)
        {
            HallDlg hallDlg = dlg_hall.GetComponent<HallDlg>();
            hallDlg.RefreshRooms(total);
        }

        GameObject dlg_HallBottom = GameObject.Find("/Canvas/HallBottom");
        if (dlg_HallBottom != null)
        {
            dlg_HallBottom.GetComponent<HallBottomDlg>().ShowAchievementRedDot(bIsAchievementIconVisible);
        }
    }

    private void Recv_GetRoomLookerList(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);
        if (jsData != null)
        {
            List<RoomLookerData> lookers = JsonMapper.ToObject<List<RoomLookerData>>(jsData.ToJson());
            GameObject dlgWatch = GameObject.Find("Canvas/Room/Watch");
            if (dlgWatch != null)
            {
                WatchSubDlg watchDlg = dlgWatch.GetComponent<WatchSubDlg>();
                watchDlg.ShowLookerData(lookers);
            }
        }
    }

    private void Recv_CheckUserInRoom(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);
        if (Instance().reportCacheData != null)
        {
            int gameid = Instance().reportCacheData.gameid;
            string url = Instance().reportCacheData.infourl;
            Instance().reportCacheData = null;
            if (jsData == null)
            {
                //检测到不在任何游戏里面
                if (CommonFunc.CompareGameType(gameid))
                {
                    //解析出战报
                    if (!string.IsNullOrEmpty(url))
                    {
                        string base64Str = DESEncrypt.Decrypt(url);
                        CommonFunc.StartLoadReplay(base64Str, gameid, true);
                    }
                    else
                    {
                        CommonFunc.ShowMessage("数据解析失败，请稍后再试");
                    }
                }
                else
                {
                    CommonFunc.ShowMessage("暂时无法查看该战报，请稍后再试");
                }
            }
            else
            {
                CommonFunc.ShowMessage("检测到你正在进行游戏，无法查看此战报");
            }
        }
        else
        {
            GameObject ui = GameObject.Find("/Canvas/UIRoot");
            PKGameDlg pk = ui != null ? ui.transform.Find("MainPanel/UpPanel/PK").GetComponent<PKGameDlg>() : null;
            if (jsData == null && pk != null && pk.bSendCheckFromCompetition)
            {
                // 竞技场跳转：不在房间中，显示比赛界面
                pk.bSendCheckFromCompetition = false;
                pk.ShowCompetitionDlg();
            }
            else if (jsData == null)
            {
                NetManager.Instance().userData.bIsPlaying = false;
                NetManager.Instance().joinRoomMode = true;
                NormalStart();
            }
            else
            {
                NetManager.Instance().userData.bIsPlaying = true;
                RoomData rd = NetManager.Instance().userData.curRoomData;
                ParseRoomData(jsData, rd);
                if (jsData.Contains("raceid") && jsData["raceid"] != null)
                {
                    NetManager.Instance().userData.competitionMode = true;
                }
                AfterCheckStart(rd);
            }
        }
    }

    public void AfterCheckStart(RoomData item)
    {
        if(item.gameid != NetManager.Instance().userData.DescribeData.gameLaunchId)
        {
            NetManager.Instance().enterRecordMode = false;
            if (UIRootManager.Instance != null)
            {
                UIRootManager.Instance.CreateCheckInOtherGame(item);
            }
            else
            {
                // 自动登录时还在启动画面：打开主界面后再提示
                UnityEngine.Events.UnityAction<Scene, LoadSceneMode> offer = null;
                offer = (scene, mode) => { SceneManager.sceneLoaded -= offer; UIRootManager.Instance.CreateCheckInOtherGame(item); };
                SceneManager.sceneLoaded += offer;
                SceneManager.LoadScene("Login");
            }
        }
        else
        {
            NormalStart();
        }

    }

    public void NormalStart()
    {
        NetManager.Instance().userData.gameid = NetManager.Instance().userData.DescribeData.gameLaunchId;
        NetManager.Instance().userData.gameIcon = NetManager.Instance().userData.DescribeData.gameIcon;
        CreateRoomDlg.MemberCount[0] = 2;
        CreateRoomDlg.MemberCount[1] = 4;

        if (NetManager.Instance().userData.gameid == (int)GameType.Stones && PlayerPrefs.GetInt("StonesGuide", 0) == 0)
        {
            PlayerPrefs.SetInt("StonesGuide", 1);
            PlayerPrefs.Save();
            SwitchScene.nextSceneName = "Stones";
            GameRuleSetting.instance().mode = GameMode.Guide;
            SceneManager.LoadScene("Switch");
        }
        else
        {
            SceneManager.LoadScene("Hall");
        }
    }

    public UserData UpdateUserData(JsonData resultData, bool bCheckOnlyMe = false, bool bLogin = false)
    {
        JsonData jsonData = GetJsonData(resultData);
        int userid = (int)jsonData["userid"];
        if (bCheckOnlyMe && userid != NetManager.Instance().userData.userid)
        {
            return new UserData();
        }

        UserData ud = null;
        if (NetManager.Instance().userData.userid == -1 || userid == NetManager.Instance().userData.userid)
        {
            ud = NetManager.Instance().userData;
        }
        else
        {
            ud = new UserData();
        }

        ud.userid = userid;
        ud.nickname = jsonData["nickname"].ToString();
        if (bLogin)
        {
            ud.bIsPlaying = (bool)jsonData["isplayer"];
        }
        if (jsonData.Contains("phonenum") && jsonData["phonenum"] != null)
        {
            ud.phonenum = jsonData["phonenum"].ToString();
        }
        if (jsonData.Contains("iconurl") && jsonData["iconurl"] != null)
        {
            ud.iconurl = jsonData["iconurl"].ToString();
        }
        if (jsonData.Contains("title") && jsonData["title"] != null)
        {
            ud.title = jsonData["title"].ToString();
        }
        if (jsonData.Contains("gold") && jsonData["gold"] != null)
        {
            ud.gold = (int)jsonData["gold"];
        }
        if (jsonData.Contains("stone") && jsonData["stone"] != null)
        {
            ud.diamond = (int)jsonData["stone"];
        }
        if (jsonData.Contains("meili") && jsonData["meili"] != null)
        {
            ud.meili = (int)jsonData["meili"];
        }
        if (jsonData.Contains("integral") && jsonData["integral"] != null)
        {
            ud.integral = (int)jsonData["integral"];
        }
        if (jsonData.Contains("promotioncode") && jsonData["promotioncode"] != null)
        {
            ud.promotioncode = (string)jsonData["promotioncode"];
        }
        if (jsonData.Contains("invitationcode") && jsonData["invitationcode"] != null)
        {
            ud.invitationcode = (string)jsonData["invitationcode"];
        }
        if (jsonData.Contains("isgameopen") && jsonData["isgameopen"] != null)
        {
            ud.bIsGameOpen = (bool)jsonData["isgameopen"];
        }

        if (jsonData.Contains("gamedatas") && jsonData["gamedatas"] != null)
        {
            ud.gamedataList.Clear();
            JsonData gamedatas = jsonData["gamedatas"];
            for (int i = 0; i < gamedatas.Count; i++)
            {
                UserGameData data = new UserGameData();
                data.gameid = (int)gamedatas[i]["gameid"];
                data.userid = (int)gamedatas[i]["userid"];
                data.gamename = (string)gamedatas[i]["gamename"];
                if (gamedatas[i]["gameiconurl"] != null)
                    data.gameiconurl = (string)gamedatas[i]["gameiconurl"];
                data.score = (int)gamedatas[i]["score"];
                data.exp = (int)gamedatas[i]["exp"];
                data.level = (int)gamedatas[i]["level"];

                data.totalbout = (int)gamedatas[i]["totalbout"];
                data.winbout = (int)gamedatas[i]["winbout"];
                data.losebout = (int)gamedatas[i]["losebout"];
                data.escapebout = (int)gamedatas[i]["escapebout"];
                data.standings = (int)gamedatas[i]["standings"];
                data.unlocked = (bool)gamedatas[i]["unlocked"];
                ud.gamedataList.Add(data);
            }
        }

        if (jsonData.Contains("goods") && jsonData["goods"] != null)
        {
            //重新请求皮肤穿戴
            ud.wearedUrlList.Clear();
            JsonData wd = jsonData["goods"];
            for (int i = 0; i < wd.Count; i++)
            {
                var urlList = (string)wd[i];
                if (!ud.wearedUrlList.Contains(urlList))
                {
                    ud.wearedUrlList.Add(urlList);
                }
            }
        }

        if (jsonData.Contains("isvip") && jsonData["isvip"] != null)
        {
            ud.isvip = (bool)jsonData["isvip"];
        }
        if (jsonData.Contains("vipoverdate") && jsonData["vipoverdate"] != null)
        {
            ud.vipoverdate = (long)jsonData["vipoverdate"];
        }

        return ud;
    }

    private void UpdateGoodsDataInUserData(JsonData data)
    {
        if (data["goods"] == null)
        {
            return;
        }
        UserData ud = NetManager.Instance().userData;
        JsonData goodsList = data["goods"];
        for (int i = 0; i < goodsList.Count; ++i)
        {
            JsonData goods = goodsList[i];
            GoodsData gd = new GoodsData();
            UpdateGoodsData(goods, gd);

            ud.UpdateGoodsData(gd);
        }
    }

    private void UpdateGoodsData(JsonData jsonData, GoodsData gd)
    {
        gd.id = (int)jsonData["id"];
        gd.classid = (int)jsonData["classid"];
        gd.goodsname = (string)jsonData["goodsname"];
        gd.goodsdec = (string)jsonData["goodsdec"];
        gd.goodstype = (int)jsonData["goodstype"];
        gd.iconurl = (string)jsonData["iconurl"];
        gd.userurl = (string)jsonData["userurl"];
        gd.gameurl = (string)jsonData["gameurl"];
        gd.goldnum = (int)jsonData["goldnum"];
        gd.diamondNum = (int)jsonData["stonenum"];
        gd.canbuy = (bool)jsonData["canbuy"];
        gd.issingle = (bool)jsonData["issingle"];

        if (jsonData.Contains("keepdays") && jsonData["keepdays"] != null)
            gd.keepdays = (int)jsonData["keepdays"];
        if (jsonData.Contains("sex") && jsonData["sex"] != null)
            gd.sex = (int)jsonData["sex"];
        if (jsonData.Contains("goodsnum") && jsonData["goodsnum"] != null)
            gd.goodsnum = (int)jsonData["goodsnum"];
        if (jsonData.Contains("isweared") && jsonData["isweared"] != null)
            gd.isweared = ((int)jsonData["isweared"] > 0);
    }

    public void ParseRoomItemData(JsonData jsData, RoomItemData item)
    {
        item.roomid = (int)jsData["roomid"];
        item.title = jsData["title"].ToString();
        item.nowNum = (int)jsData["nownum"];
        item.maxNum = (int)jsData["maxnum"];
        item.timeOut = (int)jsData["timeout"];
        item.status = (int)jsData["status"];
        item.gameMode = (int)jsData["gamemode"];
        item.teamMode = (int)jsData["teammode"];
        if (jsData.Contains("password") && jsData["password"] != null)
        {
            item.password = jsData["password"].ToString();
        }
    }

    public void ParseRoomData(JsonData jsData, RoomData item)
    {
        item.roomid = (int)jsData["roomid"];
        item.nowNum = (int)jsData["nownum"];
        item.maxNum = (int)jsData["maxnum"];
        item.timeOut = (int)jsData["timeout"];
        item.status = (int)jsData["status"];
        if (jsData.Contains("title") && jsData["title"] != null)
        {
            item.title = jsData["title"].ToString();
        }
        if (jsData.Contains("gameid") && jsData["gameid"] != null)
        {
            item.gameid = (int)jsData["gameid"];
        }
        if (jsData.Contains("gamemode") && jsData["gamemode"] != null)
        {
            item.gameMode = (int)jsData["gamemode"];
        }
        if (jsData.Contains("teammode") && jsData["teammode"] != null)
        {
            item.teamMode = (int)jsData["teammode"];
        }
        if (jsData.Contains("chatid") && jsData["chatid"] != null)
        {
            item.chatid = jsData["chatid"].ToString();
        }
        if (jsData.Contains("host") && jsData["host"] != null)
        {
            item.host = jsData["host"].ToString();
        }
        if (jsData.Contains("port") && jsData["port"] != null)
        {
            item.port = (int)jsData["port"];
        }
        if (jsData.Contains("domain") && jsData["domain"] != null)
        {
            item.domain = jsData["domain"].ToString();
        }
        if (jsData.Contains("nickname") && jsData["nickname"] != null)
        {
            item.nickName = jsData["nickname"].ToString();
        }
        if (jsData.Contains("chatservice") && jsData["chatservice"] != null)
        {
            item.chatService = jsData["chatservice"].ToString();
        }
        if (jsData.Contains("password") && jsData["password"] != null)
        {
            item.password = jsData["password"].ToString();
        }
    }

    private void Recv_GetGoodsList(JsonData jsonData)
    {
        UserData ud = NetManager.Instance().userData;
        ud.shopGoods.Clear();
        JsonData jsData = GetJsonData(jsonData);
        if (jsData == null)
        {
            return;
        }

        for (int i = 0; i < jsData.Count; ++i)
        {
            JsonData goods = jsData[i];
            GoodsData gd = new GoodsData();
            UpdateGoodsData(goods, gd);

            ud.UpdateGoodsData(gd);
        }
        GameObject dlg_shop = GameObject.Find("Canvas/Shop");
        if (dlg_shop != null)
        {
            ShopDlg shopDlg = dlg_shop.GetComponent<ShopDlg>();
            shopDlg.ShowSkins();
        }
    }

    private void Recv_GetMyGoodsList(JsonData jsonData)
    {
        UserData ud = NetManager.Instance().userData;
        ud.myGoodsDataList.Clear();
        NetManager.Instance().userData.giftItemDataList.Clear();
        JsonData jsData = GetJsonData(jsonData);
        if (jsData == null)
        {
            return;
        }

        for (int i = 0; i < jsData.Count; ++i)
        {
            JsonData goods = jsData[i];
            GoodsData gd = new GoodsData();
            UpdateGoodsData(goods, gd);

            ud.UpdateMyGoodsData(gd);
        }

        GameObject dlg_shop = GameObject.Find("Canvas/Shop");
        if (dlg_shop != null)
        {
            ShopDlg shopDlg = dlg_shop.GetComponent<ShopDlg>();
            shopDlg.ShowSkins();
        }
    }

    private void Recv_BuyGoods(JsonData jsData)
    {
        CommonFunc.ShowMessage("购买成功");
        GameObject dlg_shop = GameObject.Find("Canvas/Shop");
        if (dlg_shop != null)
        {
            ShopDlg shopDlg = dlg_shop.GetComponent<ShopDlg>();
            shopDlg.SendRefreshUserDataRequest();
        }
        HideAskBuy();
    }

    private void HideAskBuy()
    {
        Transform trans_Canvas = GameObject.Find("Canvas").transform;
        Transform trans_askBuy = trans_Canvas.Find("AskBuy");
        if (trans_askBuy != null)
        {
            trans_askBuy.gameObject.SetActive(false);
        }
    }

    private void Recv_UpdateGoodsUse(JsonData jsonData)
    {
        NetManager.Instance().userData.giftItemDataList.Clear();
        JsonData jsData = GetJsonData(jsonData);
        if (jsData == null)
        {
            return;
        }

        int goodsId = (int)jsData["goodsid"];
        bool isUse = (bool)jsData["isused"];

        GoodsData gd = NetManager.Instance().userData.GetMyGoodsDataByid(goodsId);
        if (gd != null)
        {
            if (isUse)
            {
                NetManager.Instance().userData.ResetAllMyGoodsDataWearedStatus();
            }

            gd.isweared = isUse;
            GameObject dlg_shop = GameObject.Find("Canvas/Shop");
            if (dlg_shop != null)
            {
                ShopDlg shopDlg = dlg_shop.GetComponent<ShopDlg>();
                shopDlg.ShowSkins();
                shopDlg.SendRefreshUserDataRequest();
            }
        }
    }

    private void Recv_GetGiftList(JsonData jsonData)
    {
        NetManager.Instance().userData.giftItemDataList.Clear();
        JsonData jsData = GetJsonData(jsonData);
        if (jsData == null)
        {
            return;
        }

        for (int i = 0; i < jsData.Count; ++i)
        {
            GiftItemData giftItem = new GiftItemData();
            giftItem.id = (int)jsData[i]["id"];
            giftItem.title = (string)jsData[i]["title"];
            giftItem.info = (string)jsData[i]["info"];
            giftItem.iconUrl = (string)jsData[i]["iconurl"];
            giftItem.meili = (int)jsData[i]["meili"];
            giftItem.diamond = (int)jsData[i]["stone"];
            giftItem.gold = (int)jsData[i]["gold"];
            NetManager.Instance().userData.UpdateGiftItemData(giftItem);
        }

        if (CommonFunc.IsInGameScene())
        {
            GameType gametype = (GameType)NetManager.Instance().userData.gameid;
            switch (gametype)
            {
                case GameType.Stones:
                    Refresh_StonesGiftList();
                    break;
                default:
                    break;
            }
        }
        else
        {
            if (SceneManager.GetActiveScene().name == "Hall")
            {
                //房间开始前，直接显示道具
                GameObject room = GameObject.Find("Canvas/Room");
                if (room != null)
                {
                    room.GetComponent<RoomDlg>().ShowGift();
                }
            }
        }
    }

    private void Refresh_StonesGiftList()
    {
        GameObject uiRoot = GameObject.Find("Canvas");
        if (uiRoot == null)
        {
            return;
        }
        Transform trans_Gift = uiRoot.transform.Find("Root/ImageGift").transform;
        trans_Gift.gameObject.SetActive(true);
        trans_Gift.GetComponent<GiftDlg>().Refresh();
    }

    private void Recv_GetChargeInfoList(JsonData jsonData)
    {
        NetManager.Instance().userData.chargeInfoDataList.Clear();
        JsonData jsData = GetJsonData(jsonData);
        if (jsData == null)
        {
            return;
        }

        for (int i = 0; i < jsData.Count; ++i)
        {
            ChargeInfoData giftItem = new ChargeInfoData();
            giftItem.id = (int)jsData[i]["id"];
            giftItem.title = (string)jsData[i]["title"];
            giftItem.iconUrl = (string)jsData[i]["iconurl"];
            giftItem.costMoney = (int)jsData[i]["costmoney"];
            giftItem.diamondNum = (int)jsData[i]["stonenum"];
            NetManager.Instance().userData.UpdateChargeInfoData(giftItem);
        }
        GameObject go = GameObject.Find("Canvas/Shop/ImageCharge");
        if (go != null)
        {
            go.GetComponent<ChargeInfoDlg>().ShowChargeInfo();
        }
        if (UIRootManager.Instance != null)
        {
            Transform trans_PopWindow = UIRootManager.Instance.transPopWindow;
            Transform t = trans_PopWindow.Find("ImageCharge");
            if (t != null)
            {
                t.GetComponent<ChargeInfoDlg>().ShowChargeInfo();
            }
        }
        GameObject go2 = GameObject.Find("Canvas/Personal/ImageCharge");
        if (go2 != null)
        {
            go2.GetComponent<ChargeInfoDlg>().ShowChargeInfo();
        }
    }

    private void Recv_GetVipInfoService(JsonData jsonData)
    {
        NetManager.Instance().userData.vipInfoDataList.Clear();
        JsonData jsData = GetJsonData(jsonData);
        if (jsData == null)
        {
            return;
        }

        for (int i = 0; i < jsData.Count; ++i)
        {
            VIPInfoData vipInfoItem = new VIPInfoData();
            vipInfoItem.id = (int)jsData[i]["id"];
            vipInfoItem.title = (string)jsData[i]["title"];
            vipInfoItem.iconUrl = (string)jsData[i]["iconurl"];
            vipInfoItem.costMoney = (int)jsData[i]["costmoney"];
            vipInfoItem.vipDays = (int)jsData[i]["vipdays"];
            NetManager.Instance().userData.UpdateVipInfoData(vipInfoItem);
        }
        GameObject go = GameObject.Find("Canvas");
        if (go)
        {
            Transform trans_Support = go.transform.Find("UIRoot/ReUseUI/Support");
            if (null != trans_Support && trans_Support.gameObject.activeInHierarchy)
            {
                trans_Support.GetComponent<SupportDlg>().UpdateVIPList(NetManager.Instance().userData.vipInfoDataList);
            }
        }
    }

    private void Recv_CreateVipPayOrderService(JsonData jsonData)
    {
        string vipOrderNumber = GetStringFromJsonData(jsonData);
        if (string.IsNullOrEmpty(vipOrderNumber))
        {
            return;
        }

        if (SceneManager.GetActiveScene().name == "Login")
        {
            GameObject go = GameObject.Find("Canvas");
            if (go)
            {
                Transform trans = go.transform.Find("UIRoot/ReUseUI/Support");
                if(trans)
                {
                    trans.GetComponent<SupportDlg>().CreateVIPPayOrderServiceSuccess(vipOrderNumber);
                }
            }
        }
        else
        {
            CommonFunc.ShowMessage("获取订单信息失败", 2f, null);
        }
    }

    private void Recv_GetSystemConfig(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);
        if (jsData == null)
        {
            return;
        }

        NetManager.Instance().systemConfigData.trumpetServer = (string)jsData["louder_server"];
        NetManager.Instance().systemConfigData.trumpetPort = int.Parse((string)jsData["louder_port"]);
        NetManager.Instance().systemConfigData.changeNickNameCost = int.Parse((string)jsData["modify_nickname_cost"]);
        NetManager.Instance().systemConfigData.changeIconCost = int.Parse((string)jsData["modify_icon_cost"]);
        NetManager.Instance().systemConfigData.createRoomNoPwdCost = int.Parse((string)jsData["create_room_nopwd_cost"]);
        NetManager.Instance().systemConfigData.createRoomPwdCost = int.Parse((string)jsData["create_room_pwd_cost"]);
        NetManager.Instance().systemConfigData.sendTrumpetCost = int.Parse((string)jsData["speak_louder_cost"]);
        NetManager.Instance().systemConfigData.kickUserCost = int.Parse((string)jsData["kick_user_cost"]);
        NetManager.Instance().systemConfigData.stoneExGoldRate = int.Parse((string)jsData["stone_ex_gold_rate"]);
        NetManager.Instance().systemConfigData.isOpenGame = (bool)jsData["is_game_open"];
        NetManager.Instance().systemConfigData.notification = (string)jsData["louder_default_message"];
        NetManager.Instance().systemConfigData.officialWebsite = (string)jsData["official_website"];
        NetManager.Instance().systemConfigData.shareRewardGold = int.Parse((string)jsData["share_reward_gold"]);
        NetManager.Instance().systemConfigData.welcome_pic_url = (string)jsData["welcome_pic_url"];
        NetManager.Instance().systemConfigData.welcome_pic_delay = (string)jsData["welcome_pic_delay"];
        if (NetManager.Instance().systemConfigData.isOpenGame)
        {
            PlayerPrefs.SetInt("isOpenGame", 1);
        }

        if (jsData.Contains("update_info") && jsData["update_info"] != null)
        {
            NetManager.Instance().systemConfigData.updateInfo = JsonMapper.ToObject<UpdateInfo>(jsData["update_info"].ToJson());
        }

        GameObject go = GameObject.Find("Canvas");
        if (go != null && !string.IsNullOrEmpty(NetManager.Instance().systemConfigData.notification))
        {
			string changeMessage = NetManager.Instance().systemConfigData.notification;
            changeMessage = "<color=#ff0000ff>[系统]"+ changeMessage + "</color>";
            NetManager.Instance().netLoudspeaker.louderRecords.Add(changeMessage);

            NetManager.Instance().netLoudspeaker.sysLouder = changeMessage;
            //最后播放
            if (NetManager.Instance().netLoudspeaker.EnLouderReady && NetManager.Instance().netLoudspeaker.FiLouderReady )
            {
                NetManager.Instance().netLoudspeaker.PlayLouder();
            }
        }
        if (go != null)
        {
            Transform trans_Image = go.transform.Find("Image");
            if (trans_Image != null)
            {
                trans_Image.GetComponent<SplashCtrl>().GetCurrentSystemConfigSuccess();
            }
        }
    }

    private void Recv_GetGameSortedList(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);
        if (jsData == null)
        {
            return;
        }

        int sortType = (int)jsData["sorttype"];
        JsonData sortedList = jsData["sortedlist"];
        UserData ud = NetManager.Instance().userData;
        List<RankItemData> rankItems = null;
        switch ((RankType)sortType)
        {
                case RankType.Meili:
                    rankItems = ud.meiliRankItemDataList;
                    break;
                case RankType.Score:
                    rankItems = ud.scoreRankItemDataList;
                    break;
                case RankType.Power:
                    rankItems = ud.battleInfoRankItemDataList;
                    break;
                default:
                    {
                        return;
                    }
        }

        rankItems.Clear();
        for (int i = 0; i < sortedList.Count; ++i)
        {
            RankItemData rankItem = new RankItemData();
            rankItem.userid = (int)sortedList[i]["userid"];
            rankItem.nickname = (string)sortedList[i]["nickname"];
            rankItem.iconUrl = (string)sortedList[i]["iconurl"];
            rankItem.value = (int)sortedList[i]["value"];
            ud.UpdateRankItemData(rankItem, rankItems);
        }

        GameObject dlg_rank = GameObject.Find("Canvas/Rank");
        if (dlg_rank != null)
        {
            RankDlg rankDlg = dlg_rank.GetComponent<RankDlg>();
            rankDlg.ShowRanks((RankType)sortType);
        }
    }

    private void Recv_GetUserGameRecord(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);
        if (jsData == null)
        {
            return;
        }

        for (int i = 0; i < jsData.Count; ++i)
        {
            RecordItemData recordItem = new RecordItemData();
            recordItem.dateTime = (long)jsData[i]["datetime"];
            recordItem.isOwn = (bool)jsData[i]["isfavourite"];
            if (jsData[i].Contains("recommondhotsort") && jsData[i]["recommondhotsort"] != null)
            {
                recordItem.hotSort = (int)jsData[i]["recommondhotsort"];
            }
            if (jsData[i].Contains("recommondnewsort") && jsData[i]["recommondnewsort"] != null)
            {
                recordItem.newSort = (int)jsData[i]["recommondnewsort"];
            }

            JsonData players = jsData[i]["players"];
            for (int j = 0; j < players.Count; ++j)
            {
                RecordPlayerData player = new RecordPlayerData();
                player.userid = (int)players[j]["userid"];
                player.nickname = (string)players[j]["nickname"];
                player.sortnum = (int)players[j]["sortnum"];
                player.gold = (int)players[j]["gold"];
                player.exp = (int)players[j]["exp"];
                player.score = (int)players[j]["score"];
                player.standings = (int)players[j]["standings"];
                player.isescape = (bool)players[j]["isescape"];
                player.iswin = (bool)players[j]["iswin"];
                if (players[j]["recordid"] != null)
                    recordItem.recordID = (int)players[j]["recordid"];
                if (players[j]["reprot"] != null)
                    recordItem.recordUrl = (string)players[j]["reprot"];

                recordItem.recordPlayerList.Add(player);
            }

            recordItem.SortList();
            NetManager.Instance().userData.recordItemDataList.Add(recordItem);
        }
        GameObject go = GameObject.Find("Canvas/RecordInfo");
        if (go != null)
        {
            RecordInfoDlg recordInfoDlg = go.GetComponent<RecordInfoDlg>();
            recordInfoDlg.Refresh();
        }
    }

    private void Recv_BuyGameReport(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);
        if (jsData == null)
        {
            return;
        }

        int id = -1;
        int recordid = (int)jsData["recordid"];
        List<RecordItemData> listItemData = NetManager.Instance().userData.recordItemDataList;
        for (int i = 0; i < listItemData.Count; i++)
        {
            if (recordid == listItemData[i].recordID)
            {
                listItemData[i].isOwn = true;
                id = i;
                break;
            }
        }

        GameObject go = GameObject.Find("/Canvas/RecordInfo");
        if (go != null)
        {
            RecordInfoDlg recordInfoDlg = go.GetComponent<RecordInfoDlg>();
            recordInfoDlg.RefreshItemStatus(id);
        }
    }

    private void Recv_GetGameCostItems(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);
        if (jsData == null)
        {
            return;
        }

        if (jsData.Count <= 1)
        {
            return;
        }

        int buyCost = (int)jsData[0]["cost"];
        int onlistCost = (int)jsData[1]["cost"];

        NetManager.Instance().userData.buyRecordDiamondCost = buyCost;
        NetManager.Instance().userData.onListRecordDiamondCost = onlistCost;
    }

    private void Recv_InviteRecent(JsonData jsonData)
    {
        CommonFunc.ShowMessage("邀请成功");
        JsonData jsData = GetJsonData(jsonData);
        if (jsData == null)
        {
            return;
        }

        string delay = (string)jsData["delay"];
        if (string.IsNullOrEmpty(delay))
        {
            return;
        }

        int cd = int.Parse(delay);
        NetManager.Instance().userData.callRoomMemberRealTime = Time.realtimeSinceStartup;
        NetManager.Instance().userData.callRoomMemberCoolDownTime = cd;

        GameObject go = GameObject.Find("Canvas/Room");
        if (go != null)
        {
            RoomDlg room = go.GetComponent<RoomDlg>();
            room.CalledRoomMember(cd);
        }
    }

    private void Recv_GetRedPointService(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);
        if (jsData == null)
        {
            return;
        }

        if (jsData.Contains("recommendrecordid") && jsData["recommendrecordid"] != null
            && jsData.Contains("friendmessageid") && jsData["friendmessageid"] != null)
        {
            int recommendredpid = (int)jsData["recommendrecordid"];
            int friendmessagered = (int)jsData["friendmessageid"];
            GameObject go = GameObject.Find("/Canvas/UIRoot/MainPanel/UpPanel/PK");
            if(go)
            {
                go.GetComponent<PKGameDlg>().ShowRedDot(recommendredpid, friendmessagered); 
            }
        }
    }

    private void Recv_QueryUserInfo(JsonData jsonData)
    {
        Transform trans_Canvas = GameObject.Find("Canvas").transform;
        if (NetManager.Instance().userData.bIsGameEnd)
        {
            NetManager.Instance().userData.bIsGameEnd = false;
            UpdateUserData(jsonData, true);
            GVoiceController.Instance().ResetCallback();
            SceneManager.LoadScene("Hall");
            return;
        }

        if (LookOtherPlayerInfo(jsonData))
        {
            return;
        }

        UpdateUserData(jsonData, true);

        Transform trans_PersonalInfo = trans_Canvas.Find("Personal");
        if (trans_PersonalInfo != null && trans_PersonalInfo.gameObject.activeSelf)
        {
            PersonalDlg personalDlg = trans_PersonalInfo.GetComponent<PersonalDlg>();
            personalDlg.Refresh();
            return;
        }
        Transform trans_PersonalInfo2 = trans_Canvas.Find("UIRoot/MainPanel/UpPanel/Personal");
        if (trans_PersonalInfo2 != null && trans_PersonalInfo2.gameObject.activeSelf)
        {
            MainUI_PersonalDlg personalDlg = trans_PersonalInfo2.GetComponent<MainUI_PersonalDlg>();
            personalDlg.Refresh(NetManager.Instance().userData);
            return;
        }
        Transform trans_PKdlg = trans_Canvas.Find("UIRoot/MainPanel/UpPanel/PK");
        if (trans_PKdlg != null && trans_PKdlg.gameObject.activeSelf)
        {
            PKGameDlg pKGameDlg = trans_PKdlg.GetComponent<PKGameDlg>();
            pKGameDlg.RefreshPlayerInfo();
            return;
        }
        Transform trans_Shop = trans_Canvas.Find("Shop");
        if (trans_Shop != null && trans_Shop.gameObject.activeSelf)
        {
            trans_Shop.GetComponent<ShopDlg>().RefreshDiamond();
            return;
        }
    }

    void Recv_QueryInvitationCodeService(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);
        GameObject gameObject = GameObject.Find("Canvas");
        if (gameObject)
        {
            Transform setupDlg = gameObject.transform.Find("UIRoot/ReUseUI/SetupDlg");
            if (setupDlg)
            {
                setupDlg.GetComponent<SetupDlg>().QueryInvitationCodeCallback(jsData);
            }
        }
    }

    private bool LookOtherPlayerInfo(JsonData jsonData)
    {
        string rootPath;
        CommonFunc.GetOtherPlayerRootPath(out rootPath);
        string ownerNodePath = string.Format("{0}/OtherPlayer", rootPath);
        GameObject subClientPanel = GameObject.Find(ownerNodePath);
        if (subClientPanel != null)
        {
            UserData ud = UpdateUserData(jsonData);
            subClientPanel.GetComponent<OtherPlayerDlg>().ShowDlg(ud);
            return true;
        }
        return false;
    }

    private void Recv_BindPhonenumService(JsonData jsonData)
    {
        Transform bindMobile = UIRootManager.Instance.transPopWindow.Find("BindMobileDlg");
        if (bindMobile != null)
        {
            bindMobile.GetComponent<BindMobileDlg>().RespondRequest(jsonData);
        }
        JsonData jsData = GetJsonData(jsonData);
        if (jsData == null)
        {
            return;
        }
        CommonFunc.ShowMessage("绑定成功！");
    }

    private void Recv_BindInvitationCodeService(JsonData jsonData)
    {
        Transform bindinvitor = UIRootManager.Instance.transPopWindow.Find("BindInvitor");
        if (bindinvitor != null)
        {
            GameObject.Destroy(bindinvitor.gameObject);
        }

        CommonFunc.ShowMessage("绑定成功");
    }

    private void Recv_ModifyPwdService(JsonData jsonData)
    {
        Transform changePwd = UIRootManager.Instance.transPopWindow.Find("ChangePasswordDlg");
        if (changePwd != null)
        {
            changePwd.GetComponent<ChangePasswordDlg>().ChangePasswordSuccess();
        }
        Transform bindPwd = UIRootManager.Instance.transPopWindow.Find("BindPhoneSetPwdDlg");
        if (bindPwd != null)
        {
            bindPwd.GetComponent<BindPhoneSetPwdDlg>().BindPasswordSuccess();
        }
    }

    private void Recv_ModifyNickName(JsonData jsonData)
    {
        GameObject personal = GameObject.Find("Canvas/Personal");
        if (personal != null)
        {
            personal.GetComponent<PersonalDlg>().ModifyNickName();
            return;
        }
        if (UIRootManager.Instance)
        {
            Transform trans = UIRootManager.Instance.transPopWindow.Find("NicknameChange");
            if (trans)
            {
                trans.GetComponent<NicknameChangeDlg>().ModifyNickName();
            }
        }
    }

    private void Recv_FindPwd(JsonData jsonData)
    {
        Transform findPwd = UIRootManager.Instance.transPopWindow.Find("FindPwd");
        if (findPwd != null)
        {
            findPwd.GetComponent<FindPwdDlg>().OnClick_Close();
        }
        CommonFunc.ShowMessage("密码找回成功，请登录~！");
    }

    private void Recv_CreatePayOrderServiceSuccess(JsonData jsonData)
    {
        string orderNumber = GetStringFromJsonData(jsonData);
        if (string.IsNullOrEmpty(orderNumber))
        {
            return;
        }

        if (SceneManager.GetActiveScene().name == "Shop")
        {
            GameObject go = GameObject.Find("Canvas");
            if (go == null)
            {
                return;
            }
            Transform trans = go.transform.Find("Shop/ImageCharge").transform;
            trans.GetComponent<ChargeInfoDlg>().CreatePayOrderServiceSuccess(orderNumber);
        }
        else if (SceneManager.GetActiveScene().name == "Login")
        {
            Transform t = UIRootManager.Instance.transPopWindow.Find("ImageCharge");
            if (t != null)
            {
                t.GetComponent<ChargeInfoDlg>().CreatePayOrderServiceSuccess(orderNumber);
            }
        }
        else if (SceneManager.GetActiveScene().name == "Hall")
        {
            GameObject go = GameObject.Find("Canvas");
            if (go == null)
            {
                return;
            }
            Transform trans = go.transform.Find("Personal/ImageCharge").transform;
            trans.GetComponent<ChargeInfoDlg>().CreatePayOrderServiceSuccess(orderNumber);
        }
        else
        {
            CommonFunc.ShowMessage("获取订单信息失败", 2f, null);
        }
    }

    private void Recv_GetAllUserHonor(JsonData resultData)
    {
        JsonData jsonData = GetJsonData(resultData);
        if (jsonData == null || !jsonData.IsArray)
        {
            return;
        }
        List<TitleItemData> listTitle = NetManager.Instance().userData.titleItemDataList;
        listTitle.Clear();
        for (int i = 0; i < jsonData.Count; i++)
        {
            TitleItemData tmpData = new TitleItemData();
            tmpData.id = (int)jsonData[i]["honorid"];
            tmpData.title = (string)jsonData[i]["title"];
            listTitle.Add(tmpData);
        }
        //添加取消
        TitleItemData cancelTitle = new TitleItemData();
        cancelTitle.id = -1;
        cancelTitle.title = string.Empty;
        listTitle.Add(cancelTitle);
        string sceneName = SceneManager.GetActiveScene().name;
        if (sceneName == "Hall")
        {
            GameObject hallPanel = GameObject.Find("/Canvas/TitleOption");
            if (hallPanel != null)
            {
                TitleDlg tmp = hallPanel.GetComponent<TitleDlg>();
                if (tmp != null)
                {
                    tmp.Refresh();
                }
            }
        }
        else if (sceneName == "Login")
        {
            GameObject loginDlg = GameObject.Find("/Canvas/UIRoot/PopWindow/SetTitleDlg");
            if (loginDlg != null)
            {
                SetTitleDlg tmp = loginDlg.GetComponent<SetTitleDlg>();
                if (tmp != null)
                {
                    tmp.Refresh();
                }
            }
        }
    }

    private void Recv_ActiveUserHonor(JsonData resultData)
    {
        CommonFunc.ShowMessage("称号设置成功");
        string sceneName = SceneManager.GetActiveScene().name;
        if (sceneName == "Hall")
        {
            GameObject hallCanvas = GameObject.Find("Canvas");
            Transform optionTransform = hallCanvas.transform.Find("TitleOption");
            if (optionTransform != null)
            {
                TitleDlg tmpTitle = optionTransform.GetComponent<TitleDlg>();
                if (tmpTitle != null)
                {
                    NetManager.Instance().userData.title = tmpTitle.GetLocalActiveTitle();
                }
            }
            Transform personalTransform = hallCanvas.transform.Find("Personal");
            if (personalTransform != null)
            {
                PersonalDlg tmpPerson = personalTransform.GetComponent<PersonalDlg>();
                if (tmpPerson != null)
                {
                    tmpPerson.RefreshTitle();
                }
            }
        }
        else if (sceneName == "Login")
        {
            GameObject hallCanvas = GameObject.Find("/Canvas/UIRoot/MainPanel/UpPanel");
            if (hallCanvas != null)
            {
                Transform personalTransform = hallCanvas.transform.Find("Personal");
                if (personalTransform != null)
                {
                    MainUI_PersonalDlg tmpPerson = personalTransform.GetComponent<MainUI_PersonalDlg>();
                    if (tmpPerson != null)
                    {
                        tmpPerson.RefreshTitle();
                    }
                }

                Transform pkTransform = hallCanvas.transform.Find("PK");
                if (pkTransform != null)
                {
                    PKGameDlg tmpPerson = pkTransform.GetComponent<PKGameDlg>();
                    if (tmpPerson != null)
                    {
                        tmpPerson.RefreshTitle();
                    }
                }
            }
        }
    }

    private void Recv_GetAllUserAchievement(JsonData resultData)
    {
        JsonData jsonData = GetJsonData(resultData);
        if (jsonData == null || !jsonData.IsArray)
        {
            return;
        }

        List<AchievementItemData> listAchievement = NetManager.Instance().userData.achievementItemDataList;
        listAchievement.Clear();
        for (int i = 0; i < jsonData.Count; i++)
        {
            AchievementItemData tmpData = new AchievementItemData();
            tmpData.gameid = (int)jsonData[i]["gameid"];
            tmpData.achievementid = (int)jsonData[i]["achievementid"];
            tmpData.name = (string)jsonData[i]["name"];
            tmpData.description = (string)jsonData[i]["description"];
            tmpData.icon = (string)jsonData[i]["icon"];
            tmpData.gold = (int)jsonData[i]["gold"];
            tmpData.stone = (int)jsonData[i]["stone"];
            tmpData.meili = (int)jsonData[i]["meili"];
            tmpData.skin = (string)jsonData[i]["skin"];
            tmpData.asknum = (int)jsonData[i]["asknum"];
            tmpData.series = (int)jsonData[i]["series"];
            tmpData.nownum = (int)jsonData[i]["nownum"];
            tmpData.isaward = (int)jsonData[i]["isaward"] > 0;
            tmpData.isfinished = (int)jsonData[i]["isfinished"] > 0;
            if (jsonData[i]["honor"] == null)
            {
                tmpData.honor = string.Empty;
            }
            else
            {
                tmpData.honor = (string)jsonData[i]["honor"];
            }
            if (jsonData[i]["honorid"] == null)
            {
                tmpData.honorid = 0;
            }
            else
            {
                tmpData.honorid = (int)jsonData[i]["honorid"];
            }
            listAchievement.Add(tmpData);
        }

        GameObject dlg_Achievement = GameObject.Find("/Canvas/Achievement");
        if (dlg_Achievement != null)
        {
            AchievementDlg dlg = dlg_Achievement.GetComponent<AchievementDlg>();
            if (dlg != null)
            {
                dlg.Refresh();
            }
        }
    }

    private void Recv_ActiveAchievement(JsonData resultData)
    {
        CommonFunc.ShowMessage("成就奖励领取成功");
        WebSendMessage.Instance().SendGetAllUserAchievementService();
    }

    private void Recv_GetRecommendGameRecordService(JsonData resultData)
    {
        JsonData jsonData = GetJsonData(resultData);
        if (jsonData == null)
        {
            return;
        }

        if (!jsonData.IsArray)
        {
            return;
        }

        List<RecommendRecord> lstRecommendRecord = NetManager.Instance().userData.recommendRecordList;
        lstRecommendRecord.Clear();
        for (int i = 0; i < jsonData.Count; i++)
        {
            RecommendRecord tmpData = new RecommendRecord();
            tmpData.recordid = (int)jsonData[i]["recordid"];
            tmpData.gameid = (int)jsonData[i]["gameid"];
            tmpData.dateTime = (long)jsonData[i]["datetime"];
            tmpData.playCount = (int)jsonData[i]["playcount"];
            tmpData.supportCount = (int)jsonData[i]["supportcount"];
            tmpData.commentCount = (int)jsonData[i]["commentcount"];
            tmpData.strTitle = (string)jsonData[i]["comment"];

            JsonData players = jsonData[i]["players"];
            for (int j = 0; j < players.Count; ++j)
            {
                RecommendRecord.CommentPlayer player = new RecommendRecord.CommentPlayer();
                player.userid = (int)players[j]["userid"];
                player.nickname = (string)players[j]["nickname"];
                player.iconurl = (string)players[j]["iconurl"];
                player.sortnum = (int)players[j]["sortnum"];
                player.gold = (int)players[j]["gold"];
                player.exp = (int)players[j]["exp"];
                player.score = (int)players[j]["score"];
                player.standings = (int)players[j]["standings"];
                player.isescape = (bool)players[j]["isescape"];
                player.iswin = (bool)players[j]["iswin"];
                player.recordid = (int)players[j]["recordid"];
                player.gamereport = (string)players[j]["reprot"];
                tmpData.commentPlayerList.Add(player);
            }
            lstRecommendRecord.Add(tmpData);
        }

        GameObject dlg_recommendRecord = GameObject.Find("/Canvas/UIRoot/ReUseUI/RecommendRecord");
        if (dlg_recommendRecord != null)
        {
            RecommendRecordDlg dlg = dlg_recommendRecord.GetComponent<RecommendRecordDlg>();
            if (dlg != null)
            {
                dlg.Refresh();
            }
        }
    }

    private void Recv_GetGameRecordInfoService(JsonData resultData)
    {
        JsonData jsonData = GetJsonData(resultData);
        if (jsonData == null)
        {
            return;
        }

        RecommendRecordInfo tmpData = NetManager.Instance().userData.curRecommendRecordInfo;
        tmpData.userid = (int)jsonData["userid"];
        tmpData.gameid = (int)jsonData["gameid"];
        tmpData.recordid = (int)jsonData["recordid"];
        tmpData.gameReport = (string)jsonData["gamereport"];

        tmpData.commentList.Clear();
        JsonData jsonObjCommentList = jsonData["comments"];
        for (int i = 0; i < jsonObjCommentList.Count; i++)
        {
            RecommendRecordInfo.Comment comment = new RecommendRecordInfo.Comment();
            comment.id = (int)jsonObjCommentList[i]["id"];
            comment.bVIP = (bool)jsonObjCommentList[i]["isvip"];
            comment.userid = (int)jsonObjCommentList[i]["userid"];
            comment.recordid = (int)jsonObjCommentList[i]["recordid"];
            comment.step = (int)jsonObjCommentList[i]["step"];
            comment.comment = (string)jsonObjCommentList[i]["comment"];
            comment.createTime = (long)jsonObjCommentList[i]["createtime"];
            comment.nickname = (string)jsonObjCommentList[i]["nickname"];
            tmpData.commentList.Add(comment);
        }

        tmpData.supportList.Clear();
        JsonData jsonObjSupportList = jsonData["supports"];
        for (int i = 0; i < jsonObjSupportList.Count; i++)
        {
            RecommendRecordInfo.Support support = new RecommendRecordInfo.Support();
            support.id = (int)jsonObjSupportList[i]["id"];
            support.userid = (int)jsonObjSupportList[i]["userid"];
            support.recordid = (int)jsonObjSupportList[i]["recordid"];
            support.step = (int)jsonObjSupportList[i]["step"];
            support.createTime = (long)jsonObjSupportList[i]["createtime"];
            tmpData.supportList.Add(support);
        }

        //开始回放
        CommonFunc.StartLoadReplay(tmpData.gameReport, tmpData.gameid, true);
    }

    private void Recv_GetGameTipsService(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);
        if (jsData == null || jsData.Count == 0)
        {
            return;
        }

        GameTips tips = NetManager.Instance().userData.GetGameTipsByGameID(NetManager.Instance().userData.gameid);
        if (tips == null)
        {
            tips = new GameTips();
            NetManager.Instance().userData.GameTipsList.Add(tips);
        }
        tips.loadingTipsList.Clear();
        tips.tipsGameID = (int)jsData[0]["gameid"];

        for (int i = 0; i < jsData.Count; ++i)
        {
            tips.loadingTipsList.Add((string)jsData[i]["tips"]);
        }
    }

    private void Recv_GetBoardGamesInfo(JsonData jsonData, string panelName)
    {
        UserData ud = NetManager.Instance().userData;
        bool isPK = panelName == "PK";
        if ((int)jsonData["data"]["page"] == 1)
        {
            (isPK ? ud.fightList : ud.encyclopediaList).Clear();
        }
        JsonData jsData = jsonData["data"]["content"];
        for (int i = 0; i < jsData.Count; ++i)
        {
            GameItemData gameItem = JsonMapper.ToObject<GameItemData>(jsData[i].ToJson());
            if (isPK)
            {
                ud.UpdateFightGameItemData(gameItem);
            }
            else
            {
                ud.UpdateGameItemData(gameItem);
            }
        }

        Transform tran = UIRootManager.Instance != null ? UIRootManager.Instance.transMainPanel.Find("UpPanel/" + panelName) : null;
        if (tran == null)
        {
            return;
        }
        if (isPK)
        {
            tran.GetComponent<PKGameDlg>().ShowGameList();
        }
        else
        {
            tran.GetComponent<EncyclopediaDlg>().ShowGameList();
        }
    }

    private void Recv_FuzzySearchByName(JsonData jsData)
    {

        GameObject go = UIRootManager.Instance.transReUseUI.Find("SearchDlg").gameObject;
        if (go != null)
        {
            go.GetComponent<SearchDlg>().ShowList(jsData);
        }
    }

    private void Recv_GetAds(JsonData jsonData)
    {
        NetManager.Instance().userData.adList = JsonMapper.ToObject<List<AdItemData>>(jsonData["data"].ToJson());
        GameObject go = GameObject.Find("Canvas");
        Transform tran = go.transform.Find("UIRoot/MainPanel/UpPanel/Info/ScrollRect/Viewport/Content/Ads(Clone)");
        if (tran != null)
        {
            tran.gameObject.GetComponent<EnhanceScrollView>().ShowAds();
        }
    }

    private void Recv_GetInfomations(JsonData jsonData)
    {
        UserData ud = NetManager.Instance().userData;

        if ((int)jsonData["data"]["page"] == 1)
        {
            ud.infoList.Clear();
        }
        JsonData jsData = jsonData["data"]["content"];
        for (int i = 0; i < jsData.Count; ++i)
        {
            InfoItemData infoItem = JsonMapper.ToObject<InfoItemData>(jsData[i].ToJson());
            ud.UpdateInfoItemData(infoItem);
        }

        GameObject go = GameObject.Find("Canvas");
        Transform tran = go.transform.Find("UIRoot/MainPanel/UpPanel/Info");
        if (tran != null)
        {
            if (jsData.Count > 0)
            {
                ud.infoJsonData = jsonData;
            }
            tran.GetComponent<InfoDlg>().ShowList(jsonData);
        }
    }

    private void Recv_GetBoardGameInfo(JsonData jsonData)
    {
        NetManager.Instance().userData.DescribeData = JsonMapper.ToObject<GameItemData>(jsonData["data"].ToJson());

        UIRootManager.Instance.CreatGameDetailsDlg();
    }

    private void Recv_RecommendBoardGame(JsonData jsonData)
    {
        Transform tran = UIRootManager.Instance.transReUseUI.Find("GameDetailsDlg");
        if (tran != null)
        {
            tran.GetComponent<GameDetailsDlg>().RefreshRecommend(jsonData);
        }
    }

    private void Recv_FileUpload(JsonData jsonData)
    {
        if (UIRootManager.Instance != null)
        {
            Transform trans_PopWindow = UIRootManager.Instance.transPopWindow;
            if (trans_PopWindow != null)
            {
                Transform trans_ConfirmChangeAvatar = trans_PopWindow.transform.Find("ConfirmChangeAvatar");
                if (trans_ConfirmChangeAvatar != null)
                {
                    JsonData jsData = GetJsonData(jsonData);
                    if (jsData == null)
                    {
                        return;
                    }
                    trans_ConfirmChangeAvatar.GetComponent<AvatarChangeDlg>().UpLoadTextureSuccess(jsData);
                    return;
                }
            }
        }
        GameObject gameCanvas = GameObject.Find("Canvas");
        if (gameCanvas != null)
        {
            Transform trans_ChangeAvatar = gameCanvas.transform.Find("Personal/ChangeHead");
            if (trans_ChangeAvatar != null)
            {
                JsonData jsData = GetJsonData(jsonData);
                if (jsData == null)
                {
                    return;
                }
                trans_ChangeAvatar.GetComponent<AvatarChangeDlg>().UpLoadTextureSuccess(jsData);
            }
        }
    }

    private void Recv_ModifyIconService(JsonData jsonData)
    {
        if (UIRootManager.Instance != null)
        {
            Transform trans_PopWindow = UIRootManager.Instance.transPopWindow;
            if (trans_PopWindow != null)
            {
                Transform trans_ConfirmChangeAvatar = trans_PopWindow.transform.Find("ConfirmChangeAvatar");
                if (trans_ConfirmChangeAvatar != null)
                {
                    trans_ConfirmChangeAvatar.GetComponent<AvatarChangeDlg>().UpdateAvatarSuccess();
                    return;
                }
            }
        }
        GameObject gameCanvas = GameObject.Find("Canvas");
        if (gameCanvas != null)
        {
            Transform trans_ChangeAvatar = gameCanvas.transform.Find("Personal/ChangeHead");
            if (trans_ChangeAvatar != null)
            {
                trans_ChangeAvatar.GetComponent<AvatarChangeDlg>().HallUpdateAvatarSuccess();
            }
        }
    }

    private void Recv_ShareRewardService(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);
        if (jsData == null)
        {
            return;
        }
        bool isReward = (bool)jsData["isreward"];
        if (isReward)
        {
            CommonFunc.ShowMessage("获取奖励成功!");
        }
    }

    private void Recv_GetBoardGameInner(JsonData jsonData)
    {
        GameObject go = GameObject.Find("Canvas/Hall");
        if (go != null)
        {
            HallDlg hall = go.GetComponent<HallDlg>();
            hall.GetBoardGameInnerRequestSuccess(jsonData);
        }
    }

    private void Recv_GetUserRoomInfoService(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);
        GlobalListener.FollowAndGetUserRoomInfoSuccess(jsData);
    }

    private void Recv_QueryRecentOnlineUsers(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);
        GameObject go = GameObject.Find("Canvas/Room/Invite");
        if (go != null)
        {
            InviteSubDlg invite = go.GetComponent<InviteSubDlg>();
            invite.QueryRecentOnlineUsersSuccess(jsData);
        }
    }

    private void Recv_InviteUserService(JsonData jsonData)
    {
        GameObject go = GameObject.Find("Canvas/Room/Invite");
        if (go != null)
        {
            InviteSubDlg invite = go.GetComponent<InviteSubDlg>();
            invite.InviteUserSuccess();
        }
    }

    private void Recv_GetGameUnlockCost(JsonData jsonData)
    {
        GameUnlockCostData unlockData = JsonMapper.ToObject<GameUnlockCostData>(jsonData["data"].ToJson());
        GameObject go = GameObject.Find("Canvas");
        if (go != null)
        {
            CanvasController cc = go.GetComponent<CanvasController>();
            cc.CreatUnlockGameDlg(unlockData);
        }
    }

    private void Recv_CheckGameUnlocked(JsonData jsonData)
    {
        bool ret = (bool)jsonData["data"]["unLocked"];
        if (ret)
        {
            GameObject go = GameObject.Find("Canvas");
            if (go != null)
            {
                Transform trans_Canvas = GameObject.Find("Canvas").transform;
                Transform receiveInvite = trans_Canvas.Find("ReceiveInviteDlg");
                if (receiveInvite != null)
                {
                    receiveInvite.GetComponent<ReceiveInviteDlg>().CheckGameUnlockedSuccess();
                }
                else
                {
                    Transform trans_PopWindow = UIRootManager.Instance.transPopWindow.Find("ReceiveInviteDlg");
                    if (trans_PopWindow != null)
                    {
                        trans_PopWindow.GetComponent<ReceiveInviteDlg>().CheckGameUnlockedSuccess();
                    }
                    else
                    {
                        CommonFunc.ShowMessage("加入游戏失败，请稍后再试");
                    }
                }
            }
            else
            {
                CommonFunc.ShowMessage("加入游戏失败，请稍后再试");
            } 
        }
        else
        {
            CommonFunc.ShowMessage("你没有解锁该游戏，请解锁后加入");
        }
    }

    private void Recv_BuyGameService(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);
        if (jsData == null)
        {
            return;
        }

        GameObject go = GameObject.Find("/Canvas");
        if (go != null)
        {
            CanvasController cc = go.GetComponent<CanvasController>();
            cc.BuyGameSuccess(jsData);
        }
    }

    private void Recv_StoneToGoldExchangeService(JsonData jsonData)
    {
        UserData result = UpdateUserData(jsonData);
        GameObject go = GameObject.Find("/Canvas");
        if (go != null)
        {
            Transform trans_personal = go.transform.Find("Personal/StoneExchangeGoldDlg");
            if (trans_personal != null)
            {
                trans_personal.GetComponent<StoneExchangeGoldDlg>().HallStoneToGoldExchangeSuccess(result);
            }
            else
            {
                Transform trans_PopWindow = go.transform.Find("UIRoot/PopWindow/StoneExchangeGoldDlg");
                if (trans_PopWindow != null)
                {
                    StoneExchangeGoldDlg stoneExchange = trans_PopWindow.GetComponent<StoneExchangeGoldDlg>();
                    if (stoneExchange != null)
                    {
                        stoneExchange.LoginStoneToGoldExchangeSuccess(result);
                    }
                }
            }
        }
    }

    private void Recv_GetRaceListService(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);
        if (jsData == null)
        {
            return;
        }

        var lstComp = NetManager.Instance().userData.competitionInfoList;
        lstComp.Clear();
        for (int i = 0; i < jsData.Count; ++i)
        {
            CompetitionInfo comp = new CompetitionInfo();
            lstComp.Add(comp);
            UpdateOneRaceInfo(comp, jsData[i]);
        }
        if (SceneManager.GetActiveScene().name == "Login")
        {
            Transform trans_competition = UIRootManager.Instance.transReUseUI.Find("Competition");
            if (trans_competition != null)
            {
                trans_competition.GetComponent<CompetitionDlg>().Refresh();
            }
        }
        else
        {
            GameObject dlg_Competition = GameObject.Find("/Canvas/Competition");
            if (dlg_Competition != null)
            {
                dlg_Competition.GetComponent<CompetitionDlg>().Refresh();
            }
        }
    }

    private void UpdateOneRaceInfo(CompetitionInfo c, JsonData jsData)
    {
        JsonData jdRaceInfo = jsData["raceinfo"];
        if (jdRaceInfo != null)
        {
            c.raceInfo.createtime = (long)jdRaceInfo["createtime"];
            c.raceInfo.currentstepid = (int)jdRaceInfo["currentstepid"];
            c.raceInfo.factioncount = (int)jdRaceInfo["factioncount"];
            c.raceInfo.factionplayercount = (int)jdRaceInfo["factionplayercount"];
            c.raceInfo.gameid = (int)jdRaceInfo["gameid"];
            c.raceInfo.gamemode = (int)jdRaceInfo["gamemode"];
            c.raceInfo.maxplayercount = (int)jdRaceInfo["maxplayercount"];
            c.raceInfo.minplayercount = (int)jdRaceInfo["minplayercount"];
            c.raceInfo.raceid = (int)jdRaceInfo["raceid"];
            c.raceInfo.roomtimeout = (int)jdRaceInfo["roomtimeout"];
            c.raceInfo.rule = (string)jdRaceInfo["rule"];
            c.raceInfo.signcostgold = (int)jdRaceInfo["signcostgold"];
            c.raceInfo.signcoststone = (int)jdRaceInfo["signcoststone"];
            c.raceInfo.state = (int)jdRaceInfo["state"];
            c.raceInfo.title = (string)jdRaceInfo["title"];
        }

        JsonData jdRaceSteps = jsData["racesteps"];
        if (jdRaceSteps != null)
        {
            for (int i = 0; i < jdRaceSteps.Count; ++i)
            {
                CompetitionInfo.RaceStep s = new CompetitionInfo.RaceStep();
                s.starttime = (long)jdRaceSteps[i]["starttime"];
                s.endtime = (long)jdRaceSteps[i]["endtime"];
                if (jdRaceSteps[i]["lasttime"] != null)
                {
                    s.lasttime = (long)jdRaceSteps[i]["lasttime"];
                }
                s.racecount = (int)jdRaceSteps[i]["racecount"];
                s.raceid = (int)jdRaceSteps[i]["raceid"];
                s.stepid = (int)jdRaceSteps[i]["stepid"];
                s.steptype = (int)jdRaceSteps[i]["steptype"];
                s.title = (string)jdRaceSteps[i]["title"];
                c.raceStepList.Add(s);
            }
        }

        JsonData jdRaceRewardInfos = jsData["racerewardinfos"];
        if (jdRaceRewardInfos != null)
        {
            for (int i = 0; i < jdRaceRewardInfos.Count; ++i)
            {
                CompetitionInfo.RaceReward r = new CompetitionInfo.RaceReward();
                r.raceid = (int)jdRaceRewardInfos[i]["raceid"];
                r.rankid = (int)jdRaceRewardInfos[i]["rankid"];
                r.rankname = (string)jdRaceRewardInfos[i]["rankname"];
                r.ranking = (int)jdRaceRewardInfos[i]["ranking"];
                r.rewardid = (int)jdRaceRewardInfos[i]["rewardid"];
                r.rewardcash = (int)jdRaceRewardInfos[i]["rewardcash"];
                r.rewardgold = (int)jdRaceRewardInfos[i]["rewardgold"];
                r.rewardstone = (int)jdRaceRewardInfos[i]["rewardstone"];
                c.raceRewardList.Add(r);
            }
        }

        JsonData jdRaceRewardPlayerInfos = jsData["racerewardplayerinfos"];
        if (jdRaceRewardPlayerInfos != null)
        {
            for (int i = 0; i < jdRaceRewardPlayerInfos.Count; ++i)
            {
                CompetitionInfo.RewardPlayer p = new CompetitionInfo.RewardPlayer();
                p.rewardid = (int)jdRaceRewardPlayerInfos[i]["rewardid"];
                p.ranking = (int)jdRaceRewardPlayerInfos[i]["ranking"];
                p.rewardcash = (int)jdRaceRewardPlayerInfos[i]["rewardcash"];
                p.rewardgold = (int)jdRaceRewardPlayerInfos[i]["rewardgold"];
                p.rewardstone = (int)jdRaceRewardPlayerInfos[i]["rewardstone"];

                p.nickname = (string)jdRaceRewardPlayerInfos[i]["nickname"];
                p.iconurl = (string)jdRaceRewardPlayerInfos[i]["iconurl"];
                p.userid = (int)jdRaceRewardPlayerInfos[i]["userid"];
                p.raceid = (int)jdRaceRewardPlayerInfos[i]["raceid"];

                c.rewardPlayerList.Add(p);
            }
        }

        JsonData jdRacePlayerInfo = jsData["raceplayerinfo"];
        if (jdRacePlayerInfo != null)
        {
            c.racePlayer.raceid = (int)jdRacePlayerInfo["raceid"];
            c.racePlayer.status = (string)jdRacePlayerInfo["status"];
            c.racePlayer.userid = (int)jdRacePlayerInfo["userid"];

            if (jdRacePlayerInfo["isrise"] != null)
            {
                c.racePlayer.isrise = (int)jdRacePlayerInfo["isrise"];
            }
            if (jdRacePlayerInfo["groupid"] != null)
            {
                c.racePlayer.groupid = (int)jdRacePlayerInfo["groupid"];
            }
            if (jdRacePlayerInfo["groupname"] != null)
            {
                c.racePlayer.groupname = (string)jdRacePlayerInfo["groupname"];
            }
            c.racePlayer.nickname = (string)jdRacePlayerInfo["nickname"];
        }

        c.SortList();
    }

    private void Recv_SignUpRaceService(JsonData jsonData)
    {
        CommonFunc.ShowMessage("报名成功");

        JsonData jsData = GetJsonData(jsonData);
        if (jsData == null)
        {
            return;
        }

        CompetitionInfo comp = new CompetitionInfo();
        UpdateOneRaceInfo(comp, jsData);

        var lstComp = NetManager.Instance().userData.competitionInfoList;
        for (int i = 0; i < lstComp.Count; ++i)
        {
            if (comp.raceInfo.raceid == lstComp[i].raceInfo.raceid)
            {
                lstComp[i] = comp;
            }
        }
        if (SceneManager.GetActiveScene().name == "Login")
        {
            Transform trans_competition = UIRootManager.Instance.transReUseUI.Find("Competition");
            if (trans_competition != null)
            {
                trans_competition.GetComponent<CompetitionDlg>().Refresh();
            }
        }
        else
        {
            GameObject dlg_Competition = GameObject.Find("/Canvas/Competition");
            if (dlg_Competition != null)
            {
                dlg_Competition.GetComponent<CompetitionDlg>().Refresh();
            }
        }
    }

    private void Recv_StartRaceService(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);
        if (jsData == null)
        {
            return;
        }

        int roomid = (int)jsData["roomid"];

        NetManager.Instance().JumpIntoRoomForCompetition(NetManager.Instance().userData.competitionGameID, roomid, string.Empty);
    }

    private void Recv_GetRaceRoomListService(JsonData jsonData)
    {
        Recv_GetRoomList(jsonData);
    }

    private void UpdateRaceGroupInfo(JsonData jsonData, CompetitionGroupInfo c)
    {
        c.groupid = (int)jsonData["groupid"];
        c.groupname = (string)jsonData["groupname"];
        c.bOver = (bool)jsonData["isend"];
        JsonData raceTeams = jsonData["raceteams"];
        for (int i = 0; i < raceTeams.Count; ++i)
        {
            CompetitionGroupInfo.RaceTeam t = new CompetitionGroupInfo.RaceTeam();
            t.groupid = (int)raceTeams[i]["groupid"];
            t.teamid = (int)raceTeams[i]["teamid"];
            t.nRise = (int)raceTeams[i]["isrise"];
            t.winCount = (int)raceTeams[i]["wincount"];

            JsonData racePlayers = raceTeams[i]["raceplayers"];
            for (int j = 0; j < racePlayers.Count; ++j)
            {
                CompetitionInfo.RacePlayer p = new CompetitionInfo.RacePlayer();
                p.raceid = (int)racePlayers[j]["raceid"];
                p.status = (string)racePlayers[j]["status"];
                p.userid = (int)racePlayers[j]["userid"];
                p.groupid = (int)racePlayers[j]["groupid"];
                p.groupname = (string)racePlayers[j]["groupname"];
                p.nickname = (string)racePlayers[j]["nickname"];
                p.iconurl = (string)racePlayers[j]["iconurl"];

                t.playerList.Add(p);
            }

            c.teams.Add(t);
        }
    }

    private void Recv_GetRaceGroupService(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);
        if (jsData == null)
        {
            return;
        }

        var lstComp = NetManager.Instance().userData.competitionGroupInfoList;
        lstComp.Clear();

        if (jsData.Count == 0)
        {
            CommonFunc.ShowMessage("等待其他选手报名中，当前对阵未安排");
        }

        for (int i = 0; i < jsData.Count; ++i)
        {
            CompetitionGroupInfo comp = new CompetitionGroupInfo();
            UpdateRaceGroupInfo(jsData[i], comp);

            lstComp.Add(comp);
        }
        if (SceneManager.GetActiveScene().name == "Login")
        {
            Transform trans_competition_schedule = UIRootManager.Instance.transReUseUI.Find("Competition/Schedule");
            if (trans_competition_schedule != null)
            {
                trans_competition_schedule.GetComponent<CompetitionSubScheduleDlg>().Refresh();
            }
        }
        else
        {
            GameObject dlg_Competition_Schedule = GameObject.Find("/Canvas/Competition/Schedule");
            if (dlg_Competition_Schedule != null)
            {
                dlg_Competition_Schedule.GetComponent<CompetitionSubScheduleDlg>().Refresh();
            }
        }
    }

    private void Recv_GetRaceRewardService(JsonData jsonData)
    {
        CommonFunc.ShowMessage("成功领取奖励");
        WebSendMessage.Instance().SendQueryUserInfoService(NetManager.Instance().userData.userid);
    }

    private void Recv_AdGetCount(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);
        if (jsData == null)
        {
            return;
        }

        UserData ud = NetManager.Instance().userData;
        ud.adStonecountlimit = (int)jsData["stonecountlimit"];
        ud.adStonecount = (int)jsData["stonecount"];
        ud.adStandingscountlimit = (int)jsData["standingscountlimit"];
        ud.adStandingscount = (int)jsData["standingscount"];
    }

    private void Recv_AdGetStone(JsonData jsonData)
    {
        CommonFunc.ShowMessage("恭喜获得额外钻石奖励");

        JsonData jsData = GetJsonData(jsonData);
        if (jsData == null)
        {
            return;
        }

        int n = (int)jsData["stone"];
        CommonFunc.ShowAdRewardDlg(n);
    }

    private void Recv_AdGetStandings(JsonData jsonData)
    {
        CommonFunc.ShowMessage("本次战力减少被抵消");

        JsonData jsData = GetJsonData(jsonData);
        if (jsData == null)
        {
            return;
        }

        int n = (int)jsData["standings"];
        CommonFunc.ShowAdRewardDlg(n);
    }

    private void RecvFailed_GetBoardGamesInfo(string panelName)
    {
        if (panelName == "PK" && UIRootManager.Instance != null)
        {
            Transform tran = UIRootManager.Instance.transMainPanel.Find("UpPanel/PK");
            if (tran != null)
            {
                tran.GetComponent<PKGameDlg>().HandleFailedRequest();
            }
        }
    }

    private void RecvFailed_GetInfomations()
    {
        if (UIRootManager.Instance != null)
        {
            Transform tran = UIRootManager.Instance.transMainPanel.Find("UpPanel/Info");
            if (tran != null)
            {
                tran.GetComponent<InfoDlg>().HandleFailedRequest();
            }
        }
    }

    private void RecvFailed_SendCode()
    {
        if (UIRootManager.Instance != null)
        {
            Transform trans_ReUseUI = UIRootManager.Instance.transReUseUI;
            if (trans_ReUseUI != null)
            {
                Transform trans_Register = trans_ReUseUI.transform.Find("Register");
                if (trans_Register != null)
                {
                    trans_Register.GetComponent<RegisterDlg>().GetVerificationCodeFailed();
                }
            }
        }
    }

    private void RecvFailed_SendForgetCode()
    {
        if (UIRootManager.Instance != null)
        {
            Transform trans_PopWindow = UIRootManager.Instance.transPopWindow;
            if (trans_PopWindow != null)
            {
                Transform findPwd = trans_PopWindow.transform.Find("FindPwd");
                if (findPwd != null)
                {
                    findPwd.GetComponent<FindPwdDlg>().GetVerificationCodeFailed();
                }
            }
        }
    }

    private void RecvFailed_SendBindPhone()
    {
        if (UIRootManager.Instance != null)
        {
            Transform trans_PopWindow = UIRootManager.Instance.transPopWindow;
            if (trans_PopWindow != null)
            {
                Transform bindMobile = trans_PopWindow.transform.Find("BindMobileDlg");
                if (bindMobile != null)
                {
                    bindMobile.GetComponent<BindMobileDlg>().GetVerificationCodeFailed();
                }
            }
        }
    }

    private void RecvFailed_CheckCode()
    {
        if (codeType == CodeType.SendCode)
        {
            if (UIRootManager.Instance != null)
            {
                Transform trans_ReUseUI = UIRootManager.Instance.transReUseUI;
                if (trans_ReUseUI != null)
                {
                    Transform trans_Register = trans_ReUseUI.transform.Find("Register");
                    if (trans_Register != null)
                    {
                        trans_Register.GetComponent<RegisterDlg>().CommitVerificationCodeFailed();
                    }
                }
            }
        }
        else if (codeType == CodeType.SendForgetCode)
        {
            if (UIRootManager.Instance != null)
            {
                Transform trans_PopWindow = UIRootManager.Instance.transPopWindow;
                if (trans_PopWindow != null)
                {
                    Transform findPwd = trans_PopWindow.transform.Find("FindPwd");
                    if (findPwd != null)
                    {
                        findPwd.GetComponent<FindPwdDlg>().CommitVerificationCodeFailed();
                    }
                }
            }
        }
        else if (codeType == CodeType.SendBindPhone)
        {
            if (UIRootManager.Instance != null)
            {
                Transform trans_PopWindow = UIRootManager.Instance.transPopWindow;
                if (trans_PopWindow != null)
                {
                    Transform bindMobile = trans_PopWindow.transform.Find("BindMobileDlg");
                    if (bindMobile != null)
                    {
                        bindMobile.GetComponent<BindMobileDlg>().CommitVerificationCodeFailed();
                    }
                }
            }
        }
    }

    private void RecvFailed_FileUpload()
    {
        if (UIRootManager.Instance != null)
        {
            Transform trans_PopWindow = UIRootManager.Instance.transPopWindow;
            if (trans_PopWindow != null)
            {
                Transform trans_ConfirmChangeAvatar = trans_PopWindow.transform.Find("ConfirmChangeAvatar");
                if (trans_ConfirmChangeAvatar != null)
                {
                    trans_ConfirmChangeAvatar.GetComponent<AvatarChangeDlg>().UpLoadTextureFailure();
                    return;
                }
            }
        }
        GameObject gameCanvas = GameObject.Find("/Canvas");
        if (gameCanvas != null)
        {
            Transform trans_ChangeAvatar = gameCanvas.transform.Find("Personal/ChangeHead");
            if (trans_ChangeAvatar != null)
            {
                trans_ChangeAvatar.GetComponent<AvatarChangeDlg>().UpLoadTextureFailure();
            }
        }
    }

    private void RecvFailed_ModifyIconService()
    {
        if (UIRootManager.Instance != null)
        {
            Transform trans_PopWindow = UIRootManager.Instance.transPopWindow;
            if (trans_PopWindow != null)
            {
                Transform trans_ConfirmChangeAvatar = trans_PopWindow.transform.Find("ConfirmChangeAvatar");
                if (trans_ConfirmChangeAvatar != null)
                {
                    trans_ConfirmChangeAvatar.GetComponent<AvatarChangeDlg>().UpdateAvatarFailure();
                    return;
                }
            }
        }
        GameObject gameCanvas = GameObject.Find("Canvas");
        if (gameCanvas != null)
        {
            Transform trans_ChangeAvatar = gameCanvas.transform.Find("Personal/ChangeHead");
            if (trans_ChangeAvatar != null)
            {
                trans_ChangeAvatar.GetComponent<AvatarChangeDlg>().UpdateAvatarFailure();
            }
        }
    }

    private void RecvFailed_CreatePayOrderServiceFailure()
    {
        if (SceneManager.GetActiveScene().name == "Shop")
        {
            GameObject go = GameObject.Find("Canvas");
            if (go == null)
            {
                return;
            }
            CommonFunc.ShowMessage("获取订单信息失败", 0f, null);
        }
        else if (SceneManager.GetActiveScene().name == "Login")
        {
            CommonFunc.ShowMessage("获取订单信息失败", 0f, null);
        }
    }

    private void RecvFailed_CreateVipPayOrderServiceFailure()
    {
        CommonFunc.ShowMessage("获取订单信息失败");
    }

    private void RecvFailed_LoginService()
    {
        if (Instance().IsAutoLogin)
        {
            Instance().IsAutoLogin = false;
            GameObject go = GameObject.Find("/Canvas/Image");
            if (go != null)
            {
                SplashCtrl splash = go.GetComponent<SplashCtrl>();
                splash.AutoLoginFailure();
            }
        }
        var channelName = CommonFunc.GetChannel();
        Dictionary<string, object> value = new Dictionary<string, object>();
        value.Add("channel", channelName);
        Answers.LogLogin(instance.loginType, false, value);
    }

    private void RecvFailed_RegisterService()
    {
        var channelName = CommonFunc.GetChannel();
        Dictionary<string, object> value = new Dictionary<string, object>();
        value.Add("channel", channelName);
        Answers.LogSignUp(instance.registType, false, value);
    }

    private void RecvFailed_GetSysConfigService()
    {
        GameObject go = GameObject.Find("/Canvas");
        if (go != null)
        {
            Transform trans_Image = go.transform.Find("Image");
            if (trans_Image != null)
            {
                trans_Image.GetComponent<SplashCtrl>().GetCurrentSystemConfigFailure();
            }
        }
    }

    private void RecvFailed_JoinRoom()
    {
        if(NetManager.Instance().userData.competitionMode)
        {
            WebSendMessage.Instance().SendGetRaceListService();
        }
        else
        {
            WebSendMessage.Instance().SendGetRoomListService(1);
        }
    }

    private void RecvFailed_InviteUserService()
    {
        GameObject go = GameObject.Find("Canvas/Room/Invite");
        if (go != null)
        {
            InviteSubDlg invite = go.GetComponent<InviteSubDlg>();
            invite.InviteUserFailure();
        }
    }

    void RecvFailed_CheckGameUnlocked()
    {
        GameObject go = GameObject.Find("Canvas");
        if (go != null)
        {
            Transform trans_Canvas = GameObject.Find("Canvas").transform;
            Transform receiveInvite = trans_Canvas.Find("ReceiveInviteDlg");
            if (receiveInvite != null)
            {
                receiveInvite.GetComponent<ReceiveInviteDlg>().CheckGameUnlockedFailure();
            }
            else
            {
                Transform trans_PopWindow = UIRootManager.Instance.transPopWindow.Find("ReceiveInviteDlg");
                if (trans_PopWindow != null)
                {
                    trans_PopWindow.GetComponent<ReceiveInviteDlg>().CheckGameUnlockedFailure();
                }
                else
                {
                    CommonFunc.ShowMessage("加入游戏失败，请稍后再试");
                }
            }
        }
        else
        {
            CommonFunc.ShowMessage("加入游戏失败，请稍后再试");
        }
    }

    private void RecvFailed_GetRaceListService()
    {
        if (SceneManager.GetActiveScene().name == "Login")
        {
            Transform trans_competition = UIRootManager.Instance.transReUseUI.Find("Competition");
            if (trans_competition != null)
            {
                trans_competition.GetComponent<CompetitionDlg>().Refresh();
            }
        }
        else
        {
            GameObject dlg_Competition = GameObject.Find("/Canvas/Competition");
            if (dlg_Competition != null)
            {
                dlg_Competition.GetComponent<CompetitionDlg>().Refresh();
            }
        }
    }
}
