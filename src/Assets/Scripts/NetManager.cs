/*
 * Manages the game's XMPP connections through a lazily created singleton: a game client for room
 * traffic and a loudspeaker client for broadcast messages. When both target the same host and
 * port, one connection object serves both, and code compares references to tell whether it is
 * shared. XMPPClientConnect and XMPPLoudspeakerClientConnect set up or reuse a connection, and
 * their connect callbacks install the long-lived handlers. Once the game client is connected,
 * XMPP_JoinRoom builds an XMPPRoom from userData.curRoomData, and the join callbacks either open
 * the hall room dialog or reload the game scene through the Switch scene. RequestLeaveRoom is the
 * shared teardown that resets room state in userData and detaches the room. Instance() must run
 * before any instance method, because it creates the data and message objects the other methods
 * use.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System;
using XMPP;
using XMPP.sasl;
using XMPP.tls;
using XMPP.dns;

using XMPP.protocol.stream;
using XMPP.protocol.client;
using XMPP.protocol.x.muc;

using LitJson;

public class NetManager
{

    /// <summary>
    /// Backing field for Instance(); it stays null until the first call.
    /// </summary>
    private static NetManager instance = null;

	// online바로 게임하기를 위한 옵션
	public bool watchModeWhenJoin = false;
	public UserData userData;
	public SystemConfigData systemConfigData;
	public float lastSendRealTime = 0.0f;
		
    /// <summary>
    /// Game room connection; it may be the same object as loudspeakerClient, which several methods
    /// check by reference.
    /// </summary>
    public XMPPClient client;
    public XMPPRoom room;
	public XMPPClient loudspeakerClient;
    /// <summary>
    /// Captured by roomWillJoinCallback and invoked once, then cleared, by HandleRoomJoinNative.
    /// </summary>
    private XMPPRoom.RoomJoinHandle roomJoinNativeHandle;


    public NetSendMessage netSendMsg;
    public NetRecvMessage netRecvMsg;

	public NetLoudspeaker netLoudspeaker;

	public bool jumpMode = false;

    /// <summary>
    /// Set to true by SendRecoverRequest and SendWatchRequest just before their callbacks run.
    /// </summary>
    public bool isInRecoverStatus = false;
    public bool enterRecordMode = false;
    public bool joinRoomMode = false;

    public delegate void SendRecoverRequestCallback();
    public delegate void SendWatchRequestCallback();

	/// <summary>
	/// The first call creates the singleton together with userData, systemConfigData and the send,
	/// receive and loudspeaker handlers; later calls return that same object.
	/// </summary>
	public static NetManager Instance()
	{
		if (NetManager.instance == null)
		{
			NetManager.instance = new NetManager();
			instance.userData = new UserData();
			instance.systemConfigData = new SystemConfigData();
			instance.netSendMsg = new NetSendMessage();
            instance.netRecvMsg = new NetRecvMessage();
            instance.netLoudspeaker = new NetLoudspeaker();
        }
        return NetManager.instance;
	}

    private SendRecoverRequestCallback _sendRecoverRequest = null;
    private SendWatchRequestCallback _sendWatchRequest = null;

    /// <summary>
    /// Goes through the static instance, so Instance() must already have been called.
    /// </summary>
    public void InitGameNetHandler()
	{
        instance.netSendMsg.Init();
        instance.netRecvMsg.Init();
    }

    /// <summary>
    /// Stores the callback that ResendRequest uses outside watch mode; a later call replaces it.
    /// </summary>
    public void InitRecoverRequest(SendRecoverRequestCallback func)
    {
        _sendRecoverRequest = func;
    }

    /// <summary>
    /// Stores the callback that ResendRequest uses in watch mode; a later call replaces it.
    /// </summary>
    public void InitWatchRequest(SendWatchRequestCallback func)
    {
        _sendWatchRequest = func;
    }

    /// <summary>
    /// Picks one of three paths. If the loudspeaker client already targets this host and port, it
    /// is reused. Otherwise a game client that is connected to the same host and port is reused.
    /// Failing both, any old game client is torn down and a fresh one is created. In every path the
    /// caller's callback eventually receives the connected client.
    /// </summary>
    public void XMPPClientConnect( string host, int port, XMPPClient.XMPPClientConnectCallback xmppClientConnectCallback)
    {
        if(string.IsNullOrEmpty(host))
        {
			CommonFunc.ShowMessage("游戏服务器地址错误，无法连接", 0f, null);
			return;
        }

		CommonFunc.ShowLoadingDlg(LoadingDlg.ShowType.eJoinRoom);

		// A connected shared client is handed over at once, and a separate game client is cleared
		// and dropped; an unconnected one is adopted as the game client and connected.
		if (loudspeakerClient!=null && loudspeakerClient.config.host == host && loudspeakerClient.config.port == port)
        {
			if (loudspeakerClient.connectType == XMPPClient.ConnectType.CONNECT)
			{
				// The old client is cleared only when it is a separate object, since clearing the
				// shared one would also strip the loudspeaker's handlers.
				if (loudspeakerClient != client && client != null)
				{
					ClearClientCallback(client);
					if (client.connectType == XMPPClient.ConnectType.CONNECT)
						client.disConnect();
					client = null;
				}
				xmppClientConnectCallback(loudspeakerClient);
			}
			else
			{
				client = loudspeakerClient;
				// Uses += rather than = so the handlers the loudspeaker already attached stay in
				// place.
				client.connectCallback += xmppClientConnectCallback;
				client.disConnectCallback += ClientConnectFailedCallback;
				loudspeakerClient.connect();
			}
		}
		else
		{
			if (client != null)
			{
				// Reuse path: the callback runs synchronously and no new connection is made.
				if (client.connectType == XMPPClient.ConnectType.CONNECT && client.config.host == host && client.config.port == port)
				{
					xmppClientConnectCallback(client);
					return;
				}
				else
				{
					ClearClientCallback(client);
					if (client.connectType == XMPPClient.ConnectType.CONNECT)
						client.disConnect();
					client = null;
				}
			}

			// Login name is built from the user id, so userid 42 gives "user_42".
			XMPPClient xmppClient = new XMPPClient(new XMPPClient.Config()
			{
				host = host,
				port = port,
				username = "user_" + userData.userid,
				password = "123456",
				resource = "unity"
			});
			xmppClient.debug = false;
			xmppClient.connectCallback = xmppClientConnectCallback;
			// The client is new, so plain assignment is enough here; this handler only closes the
			// join-room loading dialog.
			xmppClient.disConnectCallback = ClientConnectFailedCallback;
			xmppClient.connect();
		}
	}

	//喇叭服务器连接
	public void XMPPLoudspeakerClientConnect(string host, int port, XMPPClient.XMPPClientConnectCallback xmppClientConnectCallback)
	{
		if (string.IsNullOrEmpty(host))
		{
			CommonFunc.ShowMessage("喇叭服务器地址错误，无法连接", 0f, null);
			return;
		}

		// Reuses a loudspeaker client that is connected to the same host and port; otherwise
		// clears it, disconnects it if connected, and drops it.
		if (loudspeakerClient != null)
		{
			if (loudspeakerClient.connectType == XMPPClient.ConnectType.CONNECT && loudspeakerClient.config.host == host && loudspeakerClient.config.port == port)
			{
				xmppClientConnectCallback(loudspeakerClient);
				return;
			}
			else
			{
				ClearClientCallback(loudspeakerClient);
				if (loudspeakerClient.connectType == XMPPClient.ConnectType.CONNECT)
					loudspeakerClient.disConnect();
				loudspeakerClient = null;
			}
		}
		CommonFunc.ShowLoadingDlg(LoadingDlg.ShowType.eNone);
		XMPPClient xmppClient = new XMPPClient(new XMPPClient.Config()
		{
			host = host,
			port = port,
			username = "user_" + userData.userid,
			password = "123456",
			resource = "unity"
		});
		xmppClient.debug = false;
		xmppClient.connectCallback = xmppClientConnectCallback;
		// Loudspeaker-specific failure handler; LoudspeakerConnectCallback later removes it and
		// installs BoardGameDisConnectCallback instead.
		xmppClient.disConnectCallback = BoardGameClientConnectFailedCallback;
		xmppClient.connect();
	}

    void ClientConnectFailedCallback(XMPPClient c, XMPPClient.DisConnType type)
    {
		CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eJoinRoom);
		Debug.Log("ClientConnectFailedCallback");
	}

	public void XMPPConnect(string host, int port)
	{
		XMPPClientConnect(host, port, ClientConnectCallback);
	}

	/// <summary>
	/// Installs the long-lived handlers and then joins the stored room; a roomid of 0 or less means
	/// no room is pending, so the connection stays idle.
	/// </summary>
	void ClientConnectCallback(XMPPClient c)
	{
		InitClientCallback(c);

		RoomData roomData = userData.curRoomData;
		if (roomData.roomid <= 0)
        {
			return;
        }

		XMPP_JoinRoom(roomData.roomid);

		NetManager.Instance().userData.curRoomData.roomid = roomData.roomid;
	}

	/// <summary>
	/// Makes c the game client. A shared client gets each handler removed and re-added, so repeated
	/// calls never stack duplicates and the loudspeaker's handlers survive; the one-shot connect
	/// handlers added earlier are also dropped. A separate client has all four handlers replaced by
	/// assignment.
	/// </summary>
	public void InitClientCallback(XMPPClient c)
	{
		client = c;

		if (loudspeakerClient == client)
		{
			client.reConnectingCallback -= reConnectingCallback;
			client.receivedMessageCallback -= receivedMessageCallback;
			client.connectCallback -= ClientConnectAgainCallback;
			client.disConnectCallback -= disConnectCallback;
			client.connectCallback -= ClientConnectCallback;
			client.disConnectCallback -= ClientConnectFailedCallback;

			client.connectCallback += ClientConnectAgainCallback;
			client.receivedMessageCallback += receivedMessageCallback;
		}
		else
		{
			client.connectCallback = ClientConnectAgainCallback;
			client.disConnectCallback = disConnectCallback;
			client.reConnectingCallback = reConnectingCallback;
			client.receivedMessageCallback = receivedMessageCallback;
		}
	}

	/// <summary>
	/// Nulls all four delegates, which drops every subscriber, including any added by loudspeaker
	/// code.
	/// </summary>
	void ClearClientCallback(XMPPClient c)
	{
		c.disConnectCallback = null;
		c.reConnectingCallback = null;
		c.receivedMessageCallback = null;
		c.connectCallback = null;
	}

	/// <summary>
	/// Runs after a connect or reconnect. In the Hall scene with the room dialog open, it leaves
	/// the room and reloads Hall. In any scene other than Login and Hall, it marks the user as
	/// playing and rejoins the room, so the join callback then calls RecoverGame.
	/// </summary>
	void ClientConnectAgainCallback(XMPPClient pclient)
    {
		CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);
		InitClientCallback(pclient);

		string curSceneName = SceneManager.GetActiveScene().name;
		if (curSceneName == "Hall")
		{
			GameObject roomDlg = GameObject.Find("Canvas/Room");
			if (roomDlg != null)
			{
				RequestLeaveRoom();
				SceneManager.LoadScene("Hall");
			}
		}

		if (curSceneName != "Login" && curSceneName != "Hall")
		{
			RoomData roomData = userData.curRoomData;
			if(roomData.roomid <= 0)
            {
				Debug.LogWarning("查找不到当前进入的房间");
				return;
            }
			userData.bIsPlaying = true;
			userData.curRoomData.roomid = roomData.roomid;
			XMPP_JoinRoom(roomData.roomid);
		}
	}

	/// <summary>
	/// Always leaves the room first. While the application is playing, a resource conflict shows an
	/// OK-only dialog, entering the background shows nothing, and any other type shows the ensure
	/// dialog.
	/// </summary>
	void disConnectCallback(XMPPClient c, XMPPClient.DisConnType type)
    {
		NetManager.Instance().RequestLeaveRoom();

		if (Application.isPlaying)
		{
			if (type != XMPPClient.DisConnType.RESOURCECONFLICT)
			{
				if (type == XMPPClient.DisConnType.ENTERBACKGROUND)
				{
					return;
				}
				CommonFunc.ShowEnsureDlg();
			}
			else
            {
				CommonFunc.ShowOnlyEnsureDlg();
			}
		}
	}

	/// <summary>
	/// The loading dialog shown here is closed by ClientConnectAgainCallback once the reconnect
	/// succeeds.
	/// </summary>
	void reConnectingCallback(XMPPClient c)
    {
        CommonFunc.ShowMessage("连接断开, 正在重连...", 2f, null);
        CommonFunc.ShowLoadingDlg(LoadingDlg.ShowType.eNone);
	}


	void receivedMessageCallback(XMPPClient c, string message, string username, XMPPClient.MessageType type)
    {

	}

    /// <summary>
    /// With no game client, it connects using the host and port stored in curRoomData, and returns
    /// if either is missing. An existing client is reconnected only when it is separate from the
    /// loudspeaker client, not in a resource conflict, and not connected.
    /// </summary>
    public void CheckClient()
    {
		if (client == null)
        {
			RoomData roomData = NetManager.Instance().userData.curRoomData;
			if (string.IsNullOrEmpty(roomData.host) || roomData.port <= 0)
			{
				return;
			}

			XMPPClientConnect(roomData.host, roomData.port, ClientConnectAgainCallback);
		}
        else
        {
            if (loudspeakerClient == client)
			{
				return;
			}
			else if(client.connectType == XMPPClient.ConnectType.DISCONNECT4RESOURCECONFLICT)
            {
				return;
			}
			else if (client.connectType != XMPPClient.ConnectType.CONNECT)
            {
                client.connect();
            }
        }
    }

    /// <summary>
    /// Requires a connected client and a positive curRoomData.roomid. An existing room object is
    /// rejoined with whatever callbacks it already has, so watchModeWhenJoin only affects joins
    /// that create a new room.
    /// </summary>
    void XMPP_JoinRoom(int roomid)
    {
		if (client != null && client.connectType == XMPPClient.ConnectType.CONNECT)
		{
			RoomData roomData = NetManager.Instance().userData.curRoomData;
			if(roomData.roomid <= 0)
            {
				return;
            }
			if (room != null)
			{
				room.join(client);
				return;
			}

			// The room name is the numeric chatid rendered as text, addressed on chatService.
			string chatid = roomData.chatid.ToString();
			XMPPRoom xmppRoom = new XMPPRoom(new XMPPRoom.Config(chatid, roomData.chatService)
			{
				nickname = roomData.nickName,
				password = roomData.password
			});
            // Watch-mode joins get no kick handler.
            if (!watchModeWhenJoin)
            {
                xmppRoom.joinCallback = roomJoinCallback;
                xmppRoom.beKickCallback = roomBeKickCallback;
            }
            else
            {
                xmppRoom.joinCallback = WatchRoomJoinCallback;
            }
            
            // Before joining, the room hands a continuation to roomWillJoinCallback; the XMPP join
            // proceeds only when HandleRoomJoinNative invokes it.
            xmppRoom.roomWillJoinCallback = roomWillJoinCallback;
			xmppRoom.joinFailCallback = roomJoinFailCallback;
			xmppRoom.join(client);
		}
	}
    /// <summary>
    /// Does nothing when no callback is registered, so the recover flag is set only if a request is
    /// actually sent.
    /// </summary>
    private void SendRecoverRequest()
    {
        if (_sendRecoverRequest != null)
        {
            isInRecoverStatus = true;
            _sendRecoverRequest();
        }
    }

	/// <summary>
	/// First successful join: closes the loading dialog and switches to the long-lived room
	/// handlers, so later rejoins go to reRoomJoinCallback instead.
	/// </summary>
	void roomJoinCallback(XMPPRoom r, Affiliation affiliation, Role role)
    {
		CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eJoinRoom);
		InitRoomCallback(r);

        HandleRoomJoinGameProcedure();
	}

    /// <summary>
    /// If the hall dialog exists and PrepareOnlineAIGameData returns true, the method stops there
    /// and skips both voice and recovery. Otherwise it enters the room, joins the voice room, and
    /// recovers the game when a reconnect flagged the user as playing.
    /// </summary>
    private void HandleRoomJoinGameProcedure()
    {
        GameObject hallGo = GameObject.Find("/Canvas/Hall");
        if (hallGo != null)
        {
            HallDlg hallDlg = hallGo.GetComponent<HallDlg>();

            if (hallDlg.PrepareOnlineAIGameData())
                return;
            else
                hallDlg.EnterRoom();
        }

        if(null != GVoiceController.Instance())
        {
            string roomName = GetVoiceRoomName();
            GVoiceController.Instance().JoinRoom(roomName);
        }

        if(userData.bIsPlaying)
        {
            userData.bIsPlaying = false;
            RecoverGame();
        }
    }

    /// <summary>
    /// Gives "gameid_roomid", so gameid 3 and roomid 1024 give "3_1024"; it returns an empty string
    /// when either value is 0 or less.
    /// </summary>
    private string GetVoiceRoomName()
    {
        if (Instance().userData.gameid <= 0 || Instance().userData.curRoomData.roomid <= 0)
            return string.Empty;

        return string.Format("{0}_{1}", Instance().userData.gameid, Instance().userData.curRoomData.roomid);
    }

    /// <summary>
    /// The target scene is the GameType enum name for the current gameid. The static Switch hooks
    /// are set before the Switch scene loads: receive state is reset before the game scene loads,
    /// and CHECK_ROOM_STATUS is sent once it has loaded.
    /// </summary>
    public void RecoverGame()
	{
        GVoiceController.Instance().ResetCallback();

        SwitchScene.nextSceneName = ((GameType)Instance().userData.gameid).ToString();
        SwitchScene.beforeLoadAction = Instance().netRecvMsg.ResetBeforeLoadGameScene;
        SwitchScene.completeAction = Instance().netSendMsg.Send_CheckRoomStatus;
        SceneManager.LoadScene("Switch");
    }

	void roomBeKickCallback(XMPPRoom r, string reason)
	{
		RequestLeaveRoom();
		SceneManager.LoadScene("Hall");
	}

	/// <summary>
	/// Flags the join as driven by the native side, keeps the continuation, and asks the web
	/// service to join with the current room id and password.
	/// </summary>
	void roomWillJoinCallback(XMPPRoom r, XMPPRoom.RoomJoinHandle roomJoinHandle)
	{
        WebManager.Instance().reJoinRoomByNative = true;
		roomJoinNativeHandle = roomJoinHandle;
		WebSendMessage.Instance().SendJoinRoomService(NetManager.Instance().userData.curRoomData.roomid, NetManager.Instance().userData.curRoomData.password);
	}

	/// <summary>
	/// Clears the handle after invoking it, so each captured join continues at most once.
	/// </summary>
	public void HandleRoomJoinNative()
    {
		if (roomJoinNativeHandle != null)
		{
			roomJoinNativeHandle(room);
			roomJoinNativeHandle = null;
		}
	}

	/// <summary>
	/// A roomid of -1 makes XMPP_JoinRoom and the reconnect paths treat the user as having no room.
	/// </summary>
	void roomJoinFailCallback(XMPPRoom r, XMPP.protocol.client.ErrorType type, XMPP.protocol.client.ErrorCode code)
	{
		CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eJoinRoom);
		userData.curRoomData.roomid = -1;
		CommonFunc.ShowMessage("加入房间失败", 0f);
	}

    /// <summary>
    /// Same Hall reset as in ClientConnectAgainCallback: it acts only when the room dialog is open
    /// in the Hall scene.
    /// </summary>
    void RoomLeaveCallback(XMPPRoom r)
    {
		Debug.Log("RoomLeaveCallback");
		string curSceneName = SceneManager.GetActiveScene().name;
		if (curSceneName == "Hall")
		{
			GameObject roomDlg = GameObject.Find("Canvas/Room");
			if (roomDlg != null)
			{
				RequestLeaveRoom();
				SceneManager.LoadScene("Hall");
			}
		}
	}

	/// <summary>
	/// Rebinds the join callback to reRoomJoinCallback, so rejoins neither close the loading dialog
	/// nor rejoin voice; the fail and kick handlers stay as XMPP_JoinRoom set them.
	/// </summary>
	void InitRoomCallback(XMPPRoom r)
    {
		room = r;
		room.receivedMessageCallback = roomReceivedMessageCallback;
		room.joinCallback = reRoomJoinCallback;
		room.leaveCallback = RoomLeaveCallback;
	}

	/// <summary>
	/// Every group message goes to the game receive handler, whatever the sender's nickname.
	/// </summary>
	void roomReceivedMessageCallback(XMPPRoom r, String nickname, String message)
	{
		netRecvMsg.RecvMessageInGame(message);
	}

	/// <summary>
	/// Handles rejoining after a reconnect: it reopens the room dialog in Hall, and if the user was
	/// playing, clears the flag and recovers the game.
	/// </summary>
	void reRoomJoinCallback(XMPPRoom r, Affiliation affiliation, Role role)
	{
		if (SceneManager.GetActiveScene().name == "Hall")
		{
			GameObject hallGo = GameObject.Find("Canvas/Hall");
			if (hallGo != null)
			{
				HallDlg hallDlg = hallGo.GetComponent<HallDlg>();
				hallDlg.EnterRoom();
			}
		}

		if(userData.bIsPlaying)
        {
			userData.bIsPlaying = false;
            RecoverGame();
        }
	}

    /// <summary>
    /// Messages are dropped silently when there is no room; each send is followed by a suspension
    /// check.
    /// </summary>
    public void SendMsgByRoom(string strMsg)
    {
        if (room == null)
            return;

		room.sendMessage(strMsg);

		WebSendMessage.Instance().CheckUserSuspended();
	}

	/// <summary>
	/// Resets room id, modes and the member, chat and loudspeaker lists even when no room exists.
	/// </summary>
	public void RequestLeaveRoom()
	{

		if(null != GVoiceController.Instance())
        {
			GVoiceController.Instance().ResetCallback();
			GVoiceController.Instance().QuitRoom();
		}
		
		watchModeWhenJoin = false;
		userData.bIsPlaying = false;
		NetManager.Instance().userData.curRoomData.roomid = -1;
		NetManager.Instance().userData.curRoomData.gameMode = 0;
		NetManager.Instance().userData.curRoomData.teamMode = 0;
		NetManager.Instance().userData.roomMemberDataList.Clear();
		NetManager.Instance().userData.chatItemDataList.Clear();
		NetManager.Instance().userData.loudspeakerItemDataList.Clear();
		if (room == null)
			return;

		// Handlers are nulled before leave(), so RoomLeaveCallback, which itself calls this method
		// and reloads Hall, does not run for this leave.
		room.joinCallback = null;
		room.joinFailCallback = null;
		room.receivedMessageCallback = null;
		room.leaveCallback = null;
		room.leave();
		room = null;
	}

	/// <summary>
	/// Watch join: it always reloads the game scene, with no hall dialog check and no playing flag.
	/// </summary>
	void WatchRoomJoinCallback(XMPPRoom r, Affiliation affiliation, Role role)
    {
		CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eJoinRoom);
		InitWatchRoomCallback(r);

		if(null != GVoiceController.Instance())
        {
			string roomName = GetVoiceRoomName();
			GVoiceController.Instance().JoinRoom(roomName);
		}

		RecoverGame();
	}

	/// <summary>
	/// Counterpart of SendRecoverRequest for watch mode.
	/// </summary>
	void SendWatchRequest()
    {
		if (_sendWatchRequest != null)
        {
			isInRecoverStatus = true;
			_sendWatchRequest();
		}
    }

    /// <summary>
    /// Same as InitRoomCallback, except that rejoins reload the game scene and leaving runs an
    /// empty handler.
    /// </summary>
    public void InitWatchRoomCallback(XMPPRoom r)
	{
		room = r;
		room.receivedMessageCallback = roomReceivedMessageCallback;
		room.joinCallback = reWatchRoomJoinCallback;
		room.leaveCallback = WatchRoomLeaveCallback;
	}

	void WatchRoomLeaveCallback(XMPPRoom r)
    {

	}

	void reWatchRoomJoinCallback(XMPPRoom r, Affiliation affiliation, Role role)
	{
        RecoverGame();
	}

    /// <summary>
    /// Same dialog logic as disConnectCallback, but the room is left alone because this handler
    /// belongs to the loudspeaker connection.
    /// </summary>
    void BoardGameDisConnectCallback(XMPPClient c, XMPPClient.DisConnType type)
    {
        if (Application.isPlaying)
        {
			if (type != XMPPClient.DisConnType.RESOURCECONFLICT)
			{
				if (type == XMPPClient.DisConnType.ENTERBACKGROUND)
				{
					return;
				}
				CommonFunc.ShowEnsureDlg();
			}
			else
            {
				CommonFunc.ShowOnlyEnsureDlg();
			}
		}
    }

    void BoardReceivedMessageCallback(XMPPClient client1, String message, String username, XMPPClient.MessageType type)
    {
        netLoudspeaker.RecvMessage(message);
    }

    /// <summary>
    /// Failure before the first loudspeaker connect: closes the eNone loading dialog and shows a
    /// short toast.
    /// </summary>
    void BoardGameClientConnectFailedCallback(XMPPClient client1, XMPPClient.DisConnType disConnType)
    {
        CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);
        CommonFunc.ShowMessage("连接失败~！", 1.5f);
    }

    /// <summary>
    /// Adopts the connected client as the loudspeaker client. It swaps the one-shot connect handler
    /// for the reconnect handler and the failure handler for the disconnect handler.
    /// </summary>
    public void LoudspeakerConnectCallback(XMPPClient pclient)
    {
        loudspeakerClient = pclient;
		//保证不同页面不执行多次
        pclient.connectCallback -= LoudspeakerConnectCallback;
        pclient.connectCallback += LoudspeakerConnectAgainCallback;
        pclient.disConnectCallback -= BoardGameClientConnectFailedCallback;
        pclient.disConnectCallback -= BoardGameDisConnectCallback;
        pclient.disConnectCallback += BoardGameDisConnectCallback;
        pclient.reConnectingCallback -= reConnectingCallback;
		pclient.reConnectingCallback += reConnectingCallback;

		pclient.receivedMessageCallback -= BoardReceivedMessageCallback;
        pclient.receivedMessageCallback += BoardReceivedMessageCallback;

    }

    /// <summary>
    /// After a reconnect, it makes sure exactly one BoardGameDisConnectCallback is attached.
    /// </summary>
    void LoudspeakerConnectAgainCallback(XMPPClient pclient)
    {
		pclient.disConnectCallback -= BoardGameDisConnectCallback;
		pclient.disConnectCallback += BoardGameDisConnectCallback;
	}

	/// <summary>
	/// With no loudspeaker client, it connects using the server and port from systemConfigData. An
	/// existing one is reconnected only when it is disconnected, not in a resource conflict, and
	/// not shared with the game client.
	/// </summary>
	public void CheckLoudspeakerClient()
    {
		if (loudspeakerClient == null)
		{
			XMPPLoudspeakerClientConnect(systemConfigData.trumpetServer, systemConfigData.trumpetPort, LoudspeakerConnectCallback);
		}
		else
		{
			if (loudspeakerClient.connectType == XMPPClient.ConnectType.DISCONNECT4RESOURCECONFLICT)
			{
				return;
			}
			else if (loudspeakerClient.connectType != XMPPClient.ConnectType.CONNECT && client != loudspeakerClient)
			{
				loudspeakerClient.connect();
			}
		}
	}

	/// <summary>
	/// Picks the watch or recover callback from watchModeWhenJoin; if that callback is not
	/// registered, nothing is sent.
	/// </summary>
	public void ResendRequest()
    {
        if(watchModeWhenJoin)
        {
            SendWatchRequest();
        }
        else
        {
            SendRecoverRequest();
        }
        
    }

	/// <summary>
	/// Normal mode clears competition data, while JumpIntoRoomForCompetition sets the competition
	/// flag instead.
	/// </summary>
	public void JumpIntoRoomForNormalMode(int gameid, int roomid, string pwd)
    {
		NetManager.Instance().userData.ResetCompetitionData();
		JumpIntoRoom(gameid, roomid, pwd);
	}

	public void JumpIntoRoomForCompetition(int gameid, int roomid, string pwd)
    {
		NetManager.Instance().userData.competitionMode = true;
		JumpIntoRoom(gameid, roomid, pwd);
	}

	/// <summary>
	/// RequestLeaveRoom has to run first because it resets roomid to -1; the new room id and
	/// password are written afterwards, and Hall is reloaded with jumpMode on.
	/// </summary>
	void JumpIntoRoom(int gameid, int roomid, string pwd)
    {
		RequestLeaveRoom(); 
        NetManager.Instance().jumpMode = true;
		NetManager.Instance().userData.gameid = gameid;
		NetManager.Instance().userData.curRoomData.roomid = roomid;
		NetManager.Instance().userData.curRoomData.password = pwd;
		SceneManager.LoadScene("Hall");
	}

	/// <summary>
	/// When the connection is shared, the room is left and the game client reference is dropped
	/// together with the loudspeaker client, so the shared object is disconnected once. Both
	/// references end up null.
	/// </summary>
	public void ResetAllClient()
    {
        if (loudspeakerClient != null)
        {
			ClearClientCallback(loudspeakerClient);
			if (client == loudspeakerClient)
			{
				RequestLeaveRoom();
				ClearClientCallback(client);
				client = null;
			}
			loudspeakerClient.disConnect();
			loudspeakerClient = null;
        }
        if (client != null)
        {
			RequestLeaveRoom();
			ClearClientCallback(client);
			client.disConnect();
			client = null;
        }
    }

    /// <summary>
    /// Unlike ResetAllClient, it keeps both references so that CheckClient and
    /// CheckLoudspeakerClient can reconnect the same objects later.
    /// </summary>
    public void DisconnectFromPause()
    {
		if(loudspeakerClient != null)
        {
			ClearClientCallback(loudspeakerClient);
			loudspeakerClient.disConnect();
		}

		if (client != null)
        {
			int roomid = userData.curRoomData.roomid;
			RequestLeaveRoom();

			//GamePlayScene.RoomData会在RequestLeaveRoom重置为-1,导致切到后台回来重连的时候无法重发check_room_status协议，进而无法恢复对局
			//如果在对局界面关闭进程,切出去的时候如果断线了。需要恢复房间号，如果不是游戏界面，需将房间号置-1,否则切换clint服务器的连接时候，会跳转到未开始对局的界面
			if (CommonFunc.IsInGameScene())
			{
				userData.curRoomData.roomid = roomid;
			}
			
			ClearClientCallback(client);
			// A shared client was already disconnected in the loudspeaker branch above.
			if (loudspeakerClient != client)
				client.disConnect();
		}
    }

	public bool CheckIsSelf(int userid)
    {
		if (userid == NetManager.Instance().userData.userid)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns true for CONNECT and for any state not listed. A null client and the CONNECTING,
	/// DISCONNECT and resource-conflict states each show a toast and return false.
	/// </summary>
	public bool IsLoudspeakerClientConnected()
    {
		if (loudspeakerClient == null)
		{
			CommonFunc.ShowMessage("游戏服务器正在连接中，请稍候");
			return false;
		}

		if (loudspeakerClient.connectType == XMPPClient.ConnectType.CONNECT)
		{
			return true;
		}
		else if (loudspeakerClient.connectType == XMPPClient.ConnectType.CONNECTING)
		{
			CommonFunc.ShowMessage("游戏服务器正在连接中，请稍候");
			return false;
		}
		else if (loudspeakerClient.connectType == XMPPClient.ConnectType.DISCONNECT)
		{
			CommonFunc.ShowMessage("游戏服务器断开连接，无法开始游戏");
			return false;
		}
		else if (loudspeakerClient.connectType == XMPPClient.ConnectType.DISCONNECT4RESOURCECONFLICT)
		{
			CommonFunc.ShowMessage("游戏服务器重新连接中，无法开始游戏");
			return false;
		}

		return true;
	}
}
