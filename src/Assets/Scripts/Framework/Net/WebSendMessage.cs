/*
 * Builds JSON request bodies for the game's web services and starts WebManager coroutines to send
 * them, from one MonoBehaviour that stays alive across scene loads. Most Send methods fill a new
 * JsonData with their own fields and pass it to GenBaseRequestData, which adds the shared fields
 * and serializes it. The resulting string and a service name then go to
 * WebManager.Instance().SendWebRequest. A few methods post a WWWForm through SendBoardWebRequest
 * instead, and the SDK chat methods use their own base builder and SendGangsdkWebRequest. The
 * class also restores a saved login from PlayerPrefs and runs a 180-second timer that shows a
 * dialog on the Canvas while the user sits in a room.
 */
using UnityEngine;
using LitJson;
using System;

public class WebSendMessage : MonoBehaviour {

	/// <summary>
	/// Singleton reference, set only in Awake; Instance() returns null until some instance has run
	/// Awake.
	/// </summary>
	static WebSendMessage instance = null;
    public static WebSendMessage Instance()
	{
		return instance;
	}

	/// <summary>
	/// The first instance to wake becomes the singleton and is kept across scene loads. A later
	/// copy, such as one in a reloaded scene, destroys its whole GameObject, so any other
	/// components on that object go with it.
	/// </summary>
	void Awake()
	{
		if(instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if(instance != this)
		{
			UnityEngine.Object.Destroy(this.gameObject);
			return ;
		}
	}

	/// <summary>
	/// Reads the saved account, password and login type; the "defaultValue" fallback marks a
	/// missing key, and if any of the three is missing nothing is sent.
	/// </summary>
	public void SendLoginInBackground()
	{
		string username = PlayerPrefs.GetString("account", "defaultValue");
		string password = PlayerPrefs.GetString("password", "defaultValue");
		string strLogintype = PlayerPrefs.GetString("logintype","defaultValue");
		if(username == "defaultValue" || password == "defaultValue" || strLogintype == "defaultValue")
		{
			return ;
		}
		// The pattern matches exactly 32 lowercase hex characters, the shape of an MD5 hex digest;
		// any other saved value is treated as plain text.
		if(!System.Text.RegularExpressions.Regex.IsMatch(password, "^[0-9a-f]{32}$"))
		{
			//旧版本保存的是原密码：改存md5
			password = MD5Encrypt.Encrypt(password);
			// Writing the hash back means later calls pass the regex and skip this step.
			PlayerPrefs.SetString("password", password);
		}
		// int.Parse throws a FormatException if the saved login type is not an integer string, so
		// nothing is sent in that case.
		int logintype = int.Parse(strLogintype);
		int sex = 0;
		// The last argument true tells SendLoginService the password is already hashed, so it is
		// not hashed twice; sex is always sent as 0 on this path.
		Instance().SendLoginService(username,password,logintype,sex,true);
		
	}

	//取消检查踢人状态
	public void StopCheckUserSuspended()
	{
		// CancelInvoke by method name affects only invokes scheduled on this component.
		CancelInvoke("ShowSuspendedDlg");
	}

	//启动检查踢人状态
	public void CheckUserSuspended()
	{
		// The timer is armed only while the user has a positive room id, is in a game scene and
		// has member data in the current room; otherwise any pending timer is left as it is.
		if (NetManager.Instance().userData.curRoomData.roomid > 0 && CommonFunc.IsInGameScene() && NetManager.Instance().userData.GetCurRoomMemberData()!= null)
		{
			// Cancelling first means repeated calls restart the 180-second countdown instead of
			// scheduling several dialogs.
			CancelInvoke("ShowSuspendedDlg");
			Invoke("ShowSuspendedDlg", 180);
		}
			
	}

	/// <summary>
	/// Runs 180 seconds after CheckUserSuspended and checks the room conditions again, because the
	/// user may have left the room during the wait.
	/// </summary>
	void ShowSuspendedDlg()
	{
		if (NetManager.Instance().userData.curRoomData.roomid > 0 && CommonFunc.IsInGameScene() && NetManager.Instance().userData.GetCurRoomMemberData() != null)
		{
			// Requires an active GameObject named "Canvas" in the loaded scene, since the dialog
			// is parented under its transform.
			var rootCanvas = GameObject.Find("Canvas").transform;

			if (rootCanvas.Find("CheckUserSuspend") != null)
				return;

			var go = Resources.Load<GameObject>("Prefabs/UI/CheckUserSuspend");
			// This local named instance hides the static singleton field inside this block; the
			// field itself is not changed here.
			var instance = GameObject.Instantiate(go);
			// Passing false to SetParent keeps the prefab's local position, rotation and scale
			// relative to the canvas, not its world placement.
			instance.transform.SetParent(rootCanvas, false);
		}
			
	}

	/// <summary>
	/// Adds the common fields to the caller's JsonData in place and returns it as a JSON string.
	/// Any key of the same name the caller already set is overwritten. For example,
	/// SendGetGiftListService passes an empty object and gets back only these shared fields.
	/// </summary>
	public string GenBaseRequestData(JsonData jsonData)
    {
    	jsonData["version"] = NetManager.Instance().systemConfigData.version;
		jsonData["clienttype"] = NetDefine.GetClientType();   
		// userid is added only once it is positive, so requests sent before login, such as
		// LoginService or RegisterService, carry no userid field.
		if(NetManager.Instance().userData.userid > 0)
		{
			jsonData["userid"] = NetManager.Instance().userData.userid;
		}
		jsonData["gameid"] = NetManager.Instance().userData.gameid;
		// Unity's per-device identifier is sent with every request built here.
		jsonData["udid"] = SystemInfo.deviceUniqueIdentifier;
        jsonData["channel"] = CommonFunc.GetChannel();
		string postData = LitJson.JsonMapper.ToJson(jsonData);
		return postData;
    }

	//--------------------------用户登录-----------------------
	public void SendLoginService(string userAccount,string userPassword,int logintype,int sex,bool isMD5Password = false)
	{
		// Sends the login request. isMD5Password chooses whether the password is hashed here; the
		// background login passes true because its stored value is already a digest.
		JsonData jsonData = new JsonData();
		jsonData["username"] = userAccount;
		jsonData["sex"] = sex;
		jsonData["password"] = isMD5Password ? userPassword : MD5Encrypt.Encrypt(userPassword);//md5加密（自动登录保存的已是md5） 
		jsonData["fromtype"] = NetDefine.GetClientType(); 
		jsonData["logintype"] = logintype; 
		string postData = GenBaseRequestData(jsonData);
		// Only starts the coroutine on this component and returns before the server answers; the
		// request stops if this GameObject is destroyed.
		StartCoroutine(WebManager.Instance().SendWebRequest(postData,"LoginService"));		
	}


	//-------------------------获取房间列表---------------------
	public void SendGetRoomListService(int page)
	{
		
		// The page index is sent as given, with the page size taken from WebManager.CountInPage;
		// roomclassid is always 0.
		JsonData jsonData = new JsonData();
		// The 0L literal stores the value as a long in the JsonData, not an int.
		jsonData["roomclassid"] = 0L;
		jsonData["page"] = page;
   		jsonData["limit"] = WebManager.CountInPage;
		string postData = GenBaseRequestData(jsonData);
		StartCoroutine(WebManager.Instance().SendWebRequest(postData,"GetRoomListService"));		
	}
	
	//-------------------------------自动进入房间-------------------
	public void SendFastJoinRoomService()
	{
		JsonData jsonData = new JsonData();
   		string  postData = GenBaseRequestData(jsonData);
   		StartCoroutine(WebManager.Instance().SendWebRequest(postData,"FastJoinRoomService"));
		
	}

	//---------------------------加入指定房号的房间-----------------
	public void SendJoinRoomService(long roomid , string pwd)
	{
		// The room password is sent as given, not hashed, unlike account passwords elsewhere in
		// this class.
		JsonData jsonData = new JsonData();
		// roomid is a long here, while the other room methods take an int.
		jsonData["roomid"] = roomid;
		jsonData["password"]  = pwd;
   		string  postData = GenBaseRequestData(jsonData);
   		StartCoroutine(WebManager.Instance().SendWebRequest(postData,"JoinRoomService"));
		
	}

	//---------------------------分享奖励服务-----------------
	public void SendShareRewardService()
	{
		JsonData jsonData = new JsonData();
   		string postData = GenBaseRequestData(jsonData);
   		StartCoroutine(WebManager.Instance().SendWebRequest(postData, "ShareRewardService"));
	}


	//-------------------------------获取指定用户的房间信息--------------------------
	public void SendGetUserRoomInfoService(int targetUserid)
	{
		JsonData jsonData = new JsonData();
		jsonData["targetuserid"] = targetUserid;
   		string postData = GenBaseRequestData(jsonData);
   		StartCoroutine(WebManager.Instance().SendWebRequest(postData,"GetUserRoomInfoService"));
		
	}

	//-------------------------------获取礼物列表--------------------------
	public void SendGetGiftListService()
	{
		JsonData jsonData = new JsonData();
		string postData = GenBaseRequestData(jsonData);
		StartCoroutine(WebManager.Instance().SendWebRequest(postData,"GetGiftListService"));
	}

	//-------------------------------查查用户信息--------------------------
	public void SendQueryUserInfoService(int targetUserid)
	{
		JsonData jsonData = new JsonData();
		jsonData["targetuserid"] = targetUserid;
		string postData = GenBaseRequestData(jsonData);
		StartCoroutine(WebManager.Instance().SendWebRequest(postData,"QueryUserInfoService"));
		
	}

	//-------------------------------修改用户装备--------------------------
	public void SendUpdateGoodsUseService(int id , bool isused)
	{
		JsonData jsonData = new JsonData();
		jsonData["goodsid"] = id;
		// LitJson writes a bool as JSON true or false, not as 0 or 1.
		jsonData["isused"] = isused;
   		string postData = GenBaseRequestData(jsonData);
   		StartCoroutine(WebManager.Instance().SendWebRequest(postData,"UpdateGoodsUseService"));
	}
	

	//-------------------------------购买道具--------------------------
	public void SendBuyGoodsService(int goodsid , int goodsnum)
	{
		JsonData jsonData = new JsonData();
		jsonData["goodsid"] = goodsid;
		jsonData["goodsnum"] = goodsnum;
		string postData = GenBaseRequestData(jsonData);
		StartCoroutine(WebManager.Instance().SendWebRequest(postData,"BuyGoodsService"));
		
	}

	//-------------------------------获取个人道具--------------------------
	public void SendGetMyGoodsListService()
	{
		JsonData jsonData = new JsonData();
		jsonData["goodsclassid"] = 0;
		string postData = GenBaseRequestData(jsonData);
		StartCoroutine(WebManager.Instance().SendWebRequest(postData,"GetMyGoodsListService"));
		
	}

	//-------------------------------获取充值信息--------------------------
	public void SendGetChargeInfoService()
	{
		JsonData jsonData = new JsonData();
		string postData = GenBaseRequestData(jsonData);
		StartCoroutine(WebManager.Instance().SendWebRequest(postData,"GetChargeInfoService"));
		
	}

	//-------------------------------获取VIP列表--------------------------
	public void SendGetVIPInfoService()
	{
		JsonData jsonData = new JsonData();
		string postData = GenBaseRequestData(jsonData);
		StartCoroutine(WebManager.Instance().SendWebRequest(postData,"GetVipInfoService"));
		
	}

	//-------------------------------创建VIP订单--------------------------
	public void SendCreateVipPayOrderService(int paytype,int VIPid,int paymoney)
	{
		JsonData jsonData = new JsonData();
		jsonData["paytype"] = paytype;
		jsonData["vipid"] = VIPid;
		jsonData["paymoney"] = paymoney;
		string postData = GenBaseRequestData(jsonData);
		StartCoroutine(WebManager.Instance().SendWebRequest(postData,"CreateVipPayOrderService"));
		
	}

	//-------------------------------获取商城信息--------------------------
	public void SendGetGoodsListService()
	{
		JsonData jsonData = new JsonData();
		jsonData["goodsclassid"] = 0;
		string postData = GenBaseRequestData(jsonData);
		StartCoroutine(WebManager.Instance().SendWebRequest(postData,"GetGoodsListService"));
	}

	
	/// <summary>
	/// Registration always hashes the password with MD5Encrypt, because there is no already-hashed
	/// option as there is for login.
	/// </summary>
	public void SendRegisterService(string username,string password,string nickname,int logintype,int sex,string InvitorCode = null)
	{
		JsonData jsonData = new JsonData();
		jsonData["username"] = username;
		jsonData["password"] = MD5Encrypt.Encrypt(password);//md5加密
		jsonData["nickname"] = nickname;
		jsonData["sex"] = sex;
		jsonData["logintype"] = logintype;
		// The invitation code is left out only when null; an empty string is still sent as an
		// empty field.
		if(InvitorCode != null)
		{
			jsonData["invitationcode"] = InvitorCode;
		}
		string postData = GenBaseRequestData(jsonData);
		StartCoroutine(WebManager.Instance().SendWebRequest(postData,"RegisterService"));
	}

	//修改位置
	public void SendSeatService(int roomid, bool isSeat)
	{
		// Sends only the seat/unseat flag for the room; the seat choice itself goes through
		// SendSeatChoiceService.
		JsonData jsonData = new JsonData();
		jsonData["roomid"] = roomid;
		jsonData["isseat"] = isSeat;
		string postData = GenBaseRequestData(jsonData);
		StartCoroutine(WebManager.Instance().SendWebRequest(postData, "SeatService"));
	}

	//------------------------------游戏准备服务-----------------------
	public void SendReadyService(int roomid , bool isReady)
	{
		JsonData jsonData = new JsonData();
		jsonData["roomid"] = roomid;
		jsonData["isready"] = isReady;
		string postData = GenBaseRequestData(jsonData);
		StartCoroutine(WebManager.Instance().SendWebRequest(postData,"ReadyService"));
		
	}

	/// <summary>
	/// This overload posts to the same ReadyService as the two-argument form but always sends
	/// isready true and adds isbot true.
	/// </summary>
	public void SendReadyService(int roomid)
   {
	    JsonData jsonData = new JsonData();
        jsonData["isready"] = true;
        jsonData["roomid"] = roomid;
        jsonData["isbot"] = true;
        string postData = GenBaseRequestData(jsonData);
        StartCoroutine(WebManager.Instance().SendWebRequest(postData,"ReadyService"));
   }

	/// <summary>
	/// isseat is always true here, and the requested seat number is sent with it to
	/// SeatChoiceService.
	/// </summary>
	public void SendSeatChoiceService(int roomid,int seatnum)
   {
	    JsonData jsonData = new JsonData();
	    jsonData["roomid"] = roomid;
        jsonData["isseat"] = true;
        jsonData["seatnum"] = seatnum;
        string postData = GenBaseRequestData(jsonData);
        StartCoroutine(WebManager.Instance().SendWebRequest(postData,"SeatChoiceService"));
   }
   

   public void SendGetLookerListService(int roomid)
   {
		JsonData jsonData = new JsonData();
		jsonData["roomid"] = roomid;
		string postData = GenBaseRequestData(jsonData);
		StartCoroutine(WebManager.Instance().SendWebRequest(postData,"GetLookerListService"));
   }

   /// <summary>
   /// Game records are fetched with a fixed page size of 10, unlike the room list, which uses
   /// WebManager.CountInPage.
   /// </summary>
   public void SendGetUserGameRecordService(int page)
   {
	   JsonData jsonData = new JsonData();
	   jsonData["page"] = page;
   	   jsonData["limit"] = 10;
	   string postData = GenBaseRequestData(jsonData);
	   StartCoroutine(WebManager.Instance().SendWebRequest(postData,"GetUserGameRecordService"));
   }


   public void SendBindInvitationCodeService(string invitationcode)
   {
	   JsonData jsonData = new JsonData();
	   jsonData["invitationcode"] = invitationcode;
	   string postData = GenBaseRequestData(jsonData);
	   StartCoroutine(WebManager.Instance().SendWebRequest(postData,"BindInvitationCodeService"));
   }

   public void SendqueryInvitationCodeService()
   {
	   JsonData jsonData = new JsonData();
	   string postData = GenBaseRequestData(jsonData);
	   StartCoroutine(WebManager.Instance().SendWebRequest(postData,"queryInvitationCodeService"));
   }

   public void SendBuyGameReport(int recordID)
   {
	   JsonData jsonData = new JsonData();
	   jsonData["recordid"] = recordID;
	   jsonData["costtype"] = 2; //试玩券类型
	   string postData = GenBaseRequestData(jsonData);
	   StartCoroutine(WebManager.Instance().SendWebRequest(postData,"BuyGameReport"));
   }

   public void SendGetGameCostItems()
   {
	   JsonData jsonData = new JsonData();
	   string postData = GenBaseRequestData(jsonData);
	   StartCoroutine(WebManager.Instance().SendWebRequest(postData,"GetGameCostItems"));
   }

   //游戏排行榜
   public void SendGetGameSortedListService(int rankType)
   {
       JsonData jsonData = new JsonData();
       jsonData["sorttype"] = rankType; // 1:财务排行版 2:经验值排行版 3:连胜次数排行版
       string postData = GenBaseRequestData(jsonData);
       StartCoroutine(WebManager.Instance().SendWebRequest(postData, "GetGameSortedListService"));
   }

   //修改昵称
   public void SendModifyNicknameService(string strNickname)
   {
       JsonData jsonData = new JsonData();
       jsonData["nickname"] = strNickname;
       string postData = GenBaseRequestData(jsonData);
       StartCoroutine(WebManager.Instance().SendWebRequest(postData, "ModifyNicknameService"));
   }
   
   //发送小喇叭广播
   public void SendLouderService(string message)
   {
	   JsonData jsonData = new JsonData();
	   jsonData["message"] = message;
	   string postData = GenBaseRequestData(jsonData);
	   StartCoroutine(WebManager.Instance().SendWebRequest(postData,"SendLouderService"));
   }
   
   //发送礼物广播
   public void SendSendGiftService(int giftid , int targetUserid)
   {
	   // The room id is read from the current room data, not passed in, so the gift is sent for
	   // whatever room userData holds at call time.
	   JsonData jsonData = new JsonData();
	   jsonData["giftid"] = giftid;
	   jsonData["targetuserid"] = targetUserid;
	   jsonData["roomid"] = NetManager.Instance().userData.curRoomData.roomid;
	   string postData = GenBaseRequestData(jsonData);
	   StartCoroutine(WebManager.Instance().SendWebRequest(postData ,"SendGiftService"));
   }

	//群主可以移除用户，实现是离开房间 
	public void SendKickUserService(int kickuserid)
	{
		JsonData jsonData = new JsonData();
		// The room id comes from the current room data, so the caller chooses only the user to
		// remove.
		jsonData["roomid"] = NetManager.Instance().userData.curRoomData.roomid;
		jsonData["kickuserid"] = kickuserid;
		string postData = GenBaseRequestData(jsonData);
		StartCoroutine(WebManager.Instance().
			SendWebRequest(postData,"KickUserService"));
	}

	//检查用户是否仍在房间
	public void SendCheckUserInRoomService()
	{
		// When the loudspeaker client is not connected this returns without sending anything and
		// without any callback.
		if (!NetManager.Instance().IsLoudspeakerClientConnected())
			return;

		JsonData jsonData = new JsonData();
		string postData = GenBaseRequestData(jsonData);
		StartCoroutine(WebManager.Instance().
			SendWebRequest(postData, "CheckUserInRoomService"));
	}

   /// <summary>
   /// The new password is hashed before sending; the phone number and check code are sent as given.
   /// </summary>
   public void SendForgetPwdService(string strMobileNum , string strPwd , string checkcode)
   {
	   
	   JsonData jsonData = new JsonData();
	   jsonData["phonenum"] = strMobileNum;
	   jsonData["newpwd"] = MD5Encrypt.Encrypt(strPwd);
	   jsonData["checkcode"] = checkcode;
	   string postData = GenBaseRequestData(jsonData);
	   StartCoroutine(WebManager.Instance().SendWebRequest(postData,"ForgetPwdService"));
   }

   public void SendGetSysConfigService()
   {
	   JsonData jsonData = new JsonData();
	   string postData = GenBaseRequestData(jsonData);
	   StartCoroutine(WebManager.Instance().SendWebRequest(postData,"GetSysConfigService"));
   }

   public void SendUpdateLocationService(float latitude, float longitude, float altitude)
   {
        JsonData jsonData = new JsonData();
        jsonData["latitude"] = latitude;
        jsonData["longitude"] = longitude;
        jsonData["altitude"] = altitude;
        string postData = GenBaseRequestData(jsonData);
        StartCoroutine(WebManager.Instance().SendWebRequest(postData,"UpdateLocationService"));
   }

   /// <summary>
   /// roomclassid is always sent as a long 0, and the room password goes out as plain text, the
   /// same as in SendJoinRoomService.
   /// </summary>
   public void SendCreateRoomService(string strRoomName,int gameMode,int teammode,int maxMemberCount,int roundTime,string strRoomPwd)
   {
	   JsonData jsonData = new JsonData();
	   jsonData["title"] = strRoomName;
	   jsonData["roomclassid"] = 0L;
	   jsonData["maxnum"] = maxMemberCount;
	   jsonData["timeout"] = roundTime;
	   jsonData["gamemode"] = gameMode;
	   jsonData["teammode"] = teammode;
	   jsonData["password"] = strRoomPwd;
	   string postData = GenBaseRequestData(jsonData);
	   StartCoroutine(WebManager.Instance().SendWebRequest(postData,"CreateRoomService"));
   }
   
   //创建钻石支付订单
   public void SendCreatePayOrderService(int paytype,int chargeid,int paymoney)
   {
	   JsonData jsonData = new JsonData();
	   jsonData["paytype"] = paytype;
	   jsonData["chargeid"] = chargeid;
	   jsonData["paymoney"] = paymoney;
	   string postData = GenBaseRequestData(jsonData);
	   StartCoroutine(WebManager.Instance().SendWebRequest(postData,"CreatePayOrderService"));
   }

   public void SendModifyPwdService(string strOld , string strNew)
   {
	    JsonData jsonData = new JsonData();
	    // Both values are hashed the same way, so callers pass the old and new passwords as plain
	    // text.
	    jsonData["oldpwd"] = MD5Encrypt.Encrypt(strOld);
	    jsonData["newpwd"] = MD5Encrypt.Encrypt(strNew);
	    string postData = GenBaseRequestData(jsonData);
	    StartCoroutine(WebManager.Instance().SendWebRequest(postData,"ModifyPwdService"));
   }

   public void SendBindPhonenumService(string phoneNum, string checkcode)
   {
        JsonData jsonData = new JsonData();
        jsonData["phonenum"] =  phoneNum;
	    jsonData["checkcode"] = checkcode;
	    string postData = GenBaseRequestData(jsonData);
	    StartCoroutine(WebManager.Instance().SendWebRequest(postData,"BindPhonenumService"));
   }

   public void SendModifyIconService(string url)
   {
       JsonData jsonData = new JsonData();
       jsonData["iconurl"] = url;
       string postData = GenBaseRequestData(jsonData);
       StartCoroutine(WebManager.Instance().SendWebRequest(postData,"ModifyIconService"));
   }

   public void SendQueryRecentOnlineUsers()
   {
       JsonData jsonData = new JsonData();
       string postData = GenBaseRequestData(jsonData);
       StartCoroutine(WebManager.Instance().SendWebRequest(postData,"QueryRecentOnlineUsers"));
   }

   /// <summary>
   /// targetUserids is one string sent unchanged, so the caller builds the list format the server
   /// expects.
   /// </summary>
   public void SendInviteUsers(string targetUserids, string nickname, string gamename, int roomid, string password, string roomname, int invitetype)
   {
       JsonData jsonData = new JsonData();
       jsonData["targetuserids"] = targetUserids;
       jsonData["nickname"] = nickname;
       jsonData["gamename"] = gamename;
       jsonData["roomid"] = roomid;
       jsonData["password"] = password;
       jsonData["roomname"] = roomname;
       jsonData["invitetype"] = invitetype; //0房间类邀请、1棋谱类
       string postData = GenBaseRequestData(jsonData);
       StartCoroutine(WebManager.Instance().SendWebRequest(postData, "InviteUserService"));
   }

   //最近用户的邀请
   public void SendInviteRecentService(string nickname, string gamename, int roomid, string password, string roomname, int invitetype)
   {
        JsonData jsonData = new JsonData();
       jsonData["nickname"] = nickname;
       jsonData["gamename"] = gamename;
       jsonData["roomid"] = roomid;
       jsonData["password"] = password;
       jsonData["roomname"] = roomname;
       jsonData["invitetype"] = invitetype; //0房间类邀请、1棋谱类
       string postData = GenBaseRequestData(jsonData);
       StartCoroutine(WebManager.Instance().SendWebRequest(postData, "InviteRecentService"));
   }

   //更新邀约状态
   public void SendUpdateInviteStateService(int inviteid, int invitestate)
    {
        JsonData jsonData = new JsonData();
       jsonData["inviteid"] = inviteid;
       jsonData["invitestate"] = invitestate;
       string postData = GenBaseRequestData(jsonData);
       StartCoroutine(WebManager.Instance().SendWebRequest(postData,"UpdateInviteStateService"));
    }
   
    public void SendChangeActiveService(bool bPause)
    {
        // Sent only for a logged-in user with a positive userid; otherwise the call does nothing.
        if (NetManager.Instance().userData.userid > 0)
        {
            JsonData jsonData = new JsonData();
            // true maps to 1 and false to 0 in the actived field.
            jsonData["actived"] = bPause ? 1 : 0;
            string postData = GenBaseRequestData(jsonData);
            StartCoroutine(WebManager.Instance().SendWebRequest(postData, "ChangeActiveService"));
        }
    }

    /// <summary>
    /// Posts a WWWForm to a path-style service through SendBoardWebRequest, so none of the JSON
    /// base fields from GenBaseRequestData are included.
    /// </summary>
    public void SendGetGameUnlockCost(int boardGameId)
    {
        var form = new WWWForm();
        form.AddField("boardGameId", boardGameId);
        Instance().SendBoardWebRequest(form, "encyclopaedia/GetGameUnlockCost");
    }

    public void SendCheckGameUnlocked(int boardGameId)
    {
        var form = new WWWForm();
        form.AddField("boardGameId", boardGameId);
        // userId is added by hand because this form path does not go through GenBaseRequestData.
        form.AddField("userId", NetManager.Instance().userData.userid);
        Instance().SendBoardWebRequest(form, "encyclopaedia/CheckGameUnlocked");
    }

    //发送石头兑换金币的请求
    public void SendStoneToGoldExchangeService(int stonenum)
    {
        JsonData jsonData = new JsonData();
        jsonData["stonenum"] = stonenum;
        string postData = GenBaseRequestData(jsonData);
        StartCoroutine(WebManager.Instance().SendWebRequest(postData, "StoneToGoldExchangeService"));
    }

    public void SendBuyGameService(int gameid, int buytype)
    {
        JsonData jsonData = new JsonData();
        jsonData["gamelaunchid"] = gameid;
        jsonData["buytype"] = buytype;
        string postData = GenBaseRequestData(jsonData);
        StartCoroutine(WebManager.Instance().SendWebRequest(postData, "BuyGameService"));
    }

    public void SendGetRedPointService()
    {
        JsonData jsonData = new JsonData();
        string postData = GenBaseRequestData(jsonData);
        StartCoroutine(WebManager.Instance().SendWebRequest(postData, "GetRedPointService"));
    }

    //获取所有称号
    public void SendGetAllUserHonorService()
    {
        JsonData jsonData = new JsonData();
        string postData = GenBaseRequestData(jsonData);
        StartCoroutine(WebManager.Instance().SendWebRequest(postData,"GetAllUserHonor"));
    }

    //激活称号
    public void SendActiveUserHonorService(int honorid)
    {

        JsonData jsonData = new JsonData();
        jsonData["honorid"] = honorid;
        string postData = GenBaseRequestData(jsonData);
        StartCoroutine(WebManager.Instance().SendWebRequest(postData,"ActiveUserHonor"));
    }

    //获取所有成就
    public void SendGetAllUserAchievementService()
    {
        JsonData jsonData = new JsonData();
        string postData = GenBaseRequestData(jsonData);
        StartCoroutine(WebManager.Instance().SendWebRequest(postData,"GetAllUserAchievement"));
    }

    //激活成就
    public void SendActiveAchievementService(int achievementid)
    {
        
        JsonData jsonData = new JsonData();
        jsonData["achievementid"] = achievementid;
        string postData = GenBaseRequestData(jsonData);
        StartCoroutine(WebManager.Instance().SendWebRequest(postData,"ActiveAchievement"));
    }

    public void SendGetRecommendGameRecordService(int pageType)
    {
        JsonData jsonData = new JsonData();
        jsonData["type"] = pageType;
        string postData = GenBaseRequestData(jsonData);
        StartCoroutine(WebManager.Instance().SendWebRequest(postData,"GetRecommendGameRecordService"));
    }

    public void SendRecommendGameReport(int recordid, string strTitle)
    {
        JsonData jsonData = new JsonData();
        jsonData["recordid"] = recordid;
        jsonData["costtype"] = 2; //试玩券类型
        jsonData["comment"] = strTitle;
        string postData = GenBaseRequestData(jsonData);
        StartCoroutine(WebManager.Instance().SendWebRequest(postData, "RecommendGameReport"));
    }

    public void SendAddGameRecordSupport(int recordid , int step)
    {
        JsonData jsonData = new JsonData();
        jsonData["recordid"] = recordid;
        jsonData["step"] = step;
        string postData = GenBaseRequestData(jsonData);
        StartCoroutine(WebManager.Instance().SendWebRequest(postData, "AddGameRecordSupport"));
    }

    public void SendAddGameRecordComment(int recordid , int step , string comment)
    {
        JsonData jsonData = new JsonData();
        jsonData["recordid"] = recordid;
        jsonData["step"] = step;
        jsonData["comment"] = comment;
        string postData = GenBaseRequestData(jsonData);
        StartCoroutine(WebManager.Instance().SendWebRequest(postData, "AddGameRecordComment"));
    }

    public void SendAddGameRecordPlay(int recordid)
    {
        JsonData jsonData = new JsonData();
        jsonData["recordid"] = recordid;
        string postData = GenBaseRequestData(jsonData);
        StartCoroutine(WebManager.Instance().SendWebRequest(postData, "AddGameRecordPlay"));
    }

    //查看指定的游戏记录
    public void SendGetGameRecordInfoService(int recordid)
    {
        JsonData jsonData = new JsonData();
        jsonData["recordid"] = recordid;
        string postData = GenBaseRequestData(jsonData);
        StartCoroutine(WebManager.Instance().SendWebRequest(postData,"GetGameRecordInfoService"));
    }

    //获取一条TIPS
    public void SendGetGameTipsService()
    {
        JsonData jsonData = new JsonData();
        string postData = GenBaseRequestData(jsonData);
        StartCoroutine(WebManager.Instance().SendWebRequest(postData,"GetGameTipsService"));
    }


    public void SendGetRaceListService()
    {
           JsonData jsonData = new JsonData();
           string postData = GenBaseRequestData(jsonData);  
           StartCoroutine(WebManager.Instance().SendWebRequest(postData,"GetRaceListService"));
    }


    /// <summary>
    /// The cost type here comes from the caller, while SendBuyGameReport and
    /// SendRecommendGameReport always send 2.
    /// </summary>
    public void SendSignUpRaceService(int raceid,int costType)
    {
           JsonData jsonData = new JsonData();
           jsonData["raceid"] = raceid;
           jsonData["costtype"] = costType;
           string postData = GenBaseRequestData(jsonData);  
           StartCoroutine(WebManager.Instance().SendWebRequest(postData,"SignUpRaceService"));
    }

    public void SendStartRaceService(int raceid)
    {
        JsonData jsonData = new JsonData();
        jsonData["raceid"] = raceid;
        string postData = GenBaseRequestData(jsonData);  
        StartCoroutine(WebManager.Instance().SendWebRequest(postData,"StartRaceService"));
    }

    /// <summary>
    /// With no argument, roomclassid is sent as 0.
    /// </summary>
    public void SendGetRaceRoomListService(int roomclassid = 0)
    {
         JsonData jsonData = new JsonData();
         jsonData["roomclassid"] = roomclassid;
         string postData = GenBaseRequestData(jsonData);  
         StartCoroutine(WebManager.Instance().SendWebRequest(postData,"GetRaceRoomListService"));
    }

    public void SendGetRaceGroupService(int raceid)
    {
        JsonData jsonData = new JsonData();
        jsonData["raceid"] = raceid;
        string postData = GenBaseRequestData(jsonData);  
        StartCoroutine(WebManager.Instance().SendWebRequest(postData,"GetRaceGroupService"));
    }

    public void SendGetRaceRewardService(int raceid, int rewardid)
    {
        JsonData jsonData = new JsonData();
        jsonData["raceid"] = raceid;
        jsonData["rewardid"] = rewardid;
        string postData = GenBaseRequestData(jsonData);  
        StartCoroutine(WebManager.Instance().SendWebRequest(postData,"GetRaceRewardService"));
    }

    //领取广告奖励
    public void SendAdGetStone()
    {
        JsonData jsonData = new JsonData();
        string postData = GenBaseRequestData(jsonData);
        StartCoroutine(WebManager.Instance().SendWebRequest(postData, "AdGetStone"));
    }

    public void SendAdGetStandings()
    {
        JsonData jsonData = new JsonData();
        string postData = GenBaseRequestData(jsonData);
        StartCoroutine(WebManager.Instance().SendWebRequest(postData, "AdGetStandings"));
    }

    public void SendAdGetCount()
    {
        JsonData jsonData = new JsonData();
        string postData = GenBaseRequestData(jsonData);
        StartCoroutine(WebManager.Instance().SendWebRequest(postData, "AdGetCount"));
    }

    /// <summary>
    /// Thin wrapper that runs WebManager's upload coroutine on this component, so the upload lasts
    /// only as long as this object.
    /// </summary>
    public void SendUpLoadTextureRequest(WWWForm form, string service)
    {
        StartCoroutine(WebManager.Instance().SendUpLoadTextureRequest(form, service));
    }

    /// <summary>
    /// panelName is optional and is passed on unchanged, null included.
    /// </summary>
    public void SendBoardWebRequest(WWWForm form, string service,string panelName = null)
    {
        StartCoroutine(WebManager.Instance().SendBoardWebRequest(form, service,panelName));
    }

    //-------------------------------棋牌SDK相关--------------------------

    public string GenGangsdkBaseRequestData(JsonData jsonData)
    {
        // Unlike GenBaseRequestData, this sets a fixed gameid literal rather than userData.gameid,
        // and it overwrites any caller key of the same name.
        jsonData["gameid"] = 68;
        jsonData["platform"] = "android";  //固定值
        jsonData["packagename"] = Application.identifier;
        jsonData["version"] = "1.3.0";  //固定值
        // userid is always written here, even when it is 0 before login.
        jsonData["userid"] = NetManager.Instance().userData.userid;
        string postData = LitJson.JsonMapper.ToJson(jsonData);
        return postData;
    }

    //获得棋牌SDK好友列表
    public void SendGangsdkGetFriendListRequest()
    {
        JsonData jsonData = new JsonData();
        string postData = GenGangsdkBaseRequestData(jsonData);
        // SDK requests go through SendGangsdkWebRequest, not SendWebRequest, with the body built
        // by GenGangsdkBaseRequestData.
        StartCoroutine(WebManager.Instance().SendGangsdkWebRequest(postData,"GetFriendListFromGameService"));
    }

    //获得棋牌SDK聊聊列表
    public void SendGangsdkGetChatListRequest()
    {
        JsonData jsonData = new JsonData();
        string postData = GenGangsdkBaseRequestData(jsonData);
        StartCoroutine(WebManager.Instance().SendGangsdkWebRequest(postData, "GetFriendChatListFromGameService"));
    }

    //获得棋牌SDK好友消息列表
    public void SendGangsdkGetFriendMessageRequest(int friendid)
    {
        JsonData jsonData = new JsonData();
        jsonData["friendid"] = friendid;
        string postData = GenGangsdkBaseRequestData(jsonData);
        StartCoroutine(WebManager.Instance().SendGangsdkWebRequest(postData, "GetFriendMessageListFromGameService"));
    }

    //发送SDK聊聊请求
    public void SendGangsdkMessageRequest(int friendid , int messagetype, string message = null , int voicetime = 0)
    {
        // Optional parts are left out of the body, not sent empty: message when null and voicetime
        // when 0.
        JsonData jsonData = new JsonData();
        jsonData["friendid"] = friendid;
        jsonData["messagetype"] = messagetype;
        if (message != null)
        {
            jsonData["message"] = message;
        }

        // Because 0 means "omit", a voice time of exactly 0 cannot be sent.
        if(voicetime != 0)
        {
            jsonData["voicetime"] = voicetime;
        }
        string postData = GenGangsdkBaseRequestData(jsonData);
        StartCoroutine(WebManager.Instance().SendGangsdkWebRequest(postData, "SendMessageFromGameService"));
    }
}
