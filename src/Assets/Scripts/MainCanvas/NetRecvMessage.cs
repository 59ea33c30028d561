/*
 * Routes each incoming room message by its JSON envelope. It drops client-originated messages
 * except chat and voice-ID changes, and lets every message through when the game is CatanIsland.
 * It handles quit and cancel codes, sends room-level codes that carry a JSON body to private
 * handlers, and starts the game scene on GAME_START. Everything else goes to the game-specific
 * handler in gameRecvMsg. Init picks that handler from userData.gameid and, if messages arrived
 * while no handler existed, asks the server for room status. Recv_GameStart hands
 * ResetBeforeLoadGameScene and PrepareAfterLoadComplete to SwitchScene before loading the Switch
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using LitJson;

public class NetRecvMessage
{
	/// <summary>
	/// Game-specific handler. It is null until Init finds a matching game type, and ResetAllRecv
	/// sets it back to null.
	/// </summary>
	public NetRecvMsgBase gameRecvMsg;
	/// <summary>
	/// Set when a message reaches the end of RecvMessageInGame with no handler. The message itself
	/// is not kept; Init only uses the flag to trigger a room-status resync.
	/// </summary>
	private bool bMessageCache = false;

	public void RecvMessageInGame(string message)
	{
		// Parses only the envelope. The body stays a string, and the handlers parse it a second
		// time.
		MessageBaseBean msgReceive = JsonMapper.ToObject<MessageBaseBean>(message);

		// Messages not flagged as from the server stop here unless they are chat or voice-ID
		// changes, or the current game is CatanIsland, in which case every one passes.
		if (!msgReceive.fromserver)
		{
			// 从客户端发出的消息
			if (msgReceive.code != MsgCode.CHAT_IN_ROOM && msgReceive.code != MsgCode.VOICE_MEMBERID_CHANGED && NetManager.Instance().userData.gameid != (int)GameType.CatanIsland) {
				return;
			}
		}

		// DESTROY and CANCEL_GAME are checked before the body, so they work even when the body is
		// empty.
		if (msgReceive.code == MsgCode.DESTROY) {
			Recv_Destroy ();
			return;
		}

        if(msgReceive.code == MsgCode.CANCEL_GAME)
        {
            Recv_CancelGame();
            return;
        }

		if (!string.IsNullOrEmpty(msgReceive.body))
        {
			// A body containing ':' or '[' is treated as a JSON object or array. A plain body such
			// as "12345" skips this switch and falls through to the GAME_START and game-handler
			// checks.
			if (msgReceive.body.IndexOf(':') >= 0 || msgReceive.body.IndexOf('[') >= 0)
            {
				JsonData jsonData = JsonMapper.ToObject(msgReceive.body);
				switch (msgReceive.code)
                {
					case MsgCode.DATA_SYNC:
						Recv_DataSync(message, msgReceive, jsonData);
						return;
					case MsgCode.FLUSH_PLAYER: // 刷新房间内玩家
						Recv_FlushRoomPlayers(jsonData);
						return;
					case MsgCode.READY: // 准备
						Recv_ReadyService(jsonData);
						return;
					case MsgCode.KICK: // 踢出房间
						Recv_Kick(jsonData);
						return;
					case MsgCode.SEND_GIFT: // 发送礼物
						Recv_SendGift (jsonData);
						return;
					case MsgCode.SHOW_SERVERMSG: // 服务器公告
						Recv_ShowServerMsg (jsonData);
						return;
					// Consumed with no action, so this code never reaches the game handler.
					case MsgCode.ALREADY_IN_GAME: // 恢复游戏
						return;
					case MsgCode.CHECK_ROOM_STATUS_SERVER:
						Recv_CheckRoomStatus (jsonData);
						return;
					case MsgCode.VOICE_MEMBERID_CHANGED: // 通知语音服务器成员ID变更
						Recv_VoiceMemberIDChange(jsonData);
						return;
					case MsgCode.CHAT_IN_ROOM:
						Recv_ChatInRoom (jsonData);
						return;
					case MsgCode.COMPETITION_SCORE_SERVER:
						Recv_CompetitionScore (jsonData);
						return;
				}
			}
		}

		// GAME_START is handled whatever its body contains, since it is checked after the body
		// switch.
		if (msgReceive.code == MsgCode.GAME_START)
        {
			Recv_GameStart ();
			return;
		}

		// 以下消息只传给游戏进程处理
		if (NetManager.Instance().userData.gameid != (int)GameType.Carcassonne) {
			// 如果在游戏恢复中，之前的消息都不处理，但更新状态的消息除外
			if (NetManager.Instance ().isInRecoverStatus) {
				// For every game except Carcassonne, game messages arriving during recovery are
				// dropped. Recv_DataSync clears isInRecoverStatus, which lets later messages
				// through again.
				return;
			}
		}

		// With no handler (before Init, or after ResetAllRecv), the message is discarded and only
		// the cache flag is set.
		if (gameRecvMsg != null) {
			gameRecvMsg.RecvMessageInGame (message, msgReceive);
		} else {
			SetMessageCache (true);
		}
	}

	// 是否进入缓存状态
	public void SetMessageCache(bool b)
	{
		bMessageCache = b;
	}

	public void Init()
	{
		// Clears the old handler first, so a game type with no case below leaves gameRecvMsg null
		// instead of keeping the previous game's handler.
		ResetAllRecv ();

		GameType gameType = (GameType)NetManager.Instance().userData.gameid;
		switch (gameType) {

		case GameType.Stones:
			gameRecvMsg = new NetRecvMsgStones ();
			break;
		}

		// Recovery path for dropped messages. It resets game-scene state, then asks the server
		// whether the room still exists (the reply is handled in Recv_CheckRoomStatus). It also
		// drops the load-complete callback that Recv_GameStart stored.
		if (bMessageCache) {
			UnityEngine.Debug.Log ("Deal message Cache ");
			bMessageCache = false;
			ResetBeforeLoadGameScene ();
			NetManager.Instance().netSendMsg.Send_CheckRoomStatus ();
			// Usage of same SwitchScene should be one time.
			SwitchScene.completeAction = null;
		}
	}

	public void ResetAllRecv()
	{
		gameRecvMsg = null;
	}

	private void Recv_GameStart()
	{
		UnityEngine.Handheld.Vibrate ();
		WebSendMessage.Instance ().SendAdGetCount ();

		// The scene name is the GameType member name; for example, GameType.Stones loads a scene
		// called Stones. Each game's scene must therefore be named exactly like its enum member.
		string sceneName = ((GameType)NetManager.Instance ().userData.gameid).ToString ();
		SwitchScene.nextSceneName = sceneName;
		// SwitchScene receives two callbacks: the reset runs before the game scene loads, and the
		// handler and server are notified after it has loaded.
		SwitchScene.beforeLoadAction = new System.Action(ResetBeforeLoadGameScene);
		SwitchScene.completeAction = new System.Action(PrepareAfterLoadComplete);
		SceneManager.LoadScene ("Switch");
	}

	// Request recover of game.
	private void Recv_DataSync(string message, MessageBaseBean msg, JsonData jsonData)
	{
		// A userid in the body limits the sync to that player. It may arrive as the string "42" or
		// the number 42, and Int32.Parse throws on a non-numeric string. A body without userid
		// applies to every client.
		if (jsonData.Keys.Contains ("userid")) {
			int userid = -1;
			if (jsonData ["userid"].GetJsonType () == JsonType.String) {
				userid = System.Int32.Parse ((string)jsonData ["userid"]);
			} else {
				userid = (int)jsonData ["userid"];
			}
			if (userid != NetManager.Instance ().userData.userid) {
				return;
			}
		}

		// Precondition: Init must already have created gameRecvMsg.
		gameRecvMsg.DataSync (message, msg, jsonData);

		// Clearing the flag only after the sync reopens the game-message path that
		// RecvMessageInGame blocks during recovery.
		NetManager.Instance ().isInRecoverStatus = false;
	}

	/// <summary>
	/// Recvs the flush room players.
	/// </summary>
	/// <param name="jsonData">Json data.</param>
	private void Recv_FlushRoomPlayers(JsonData jsonData)
    {
		// The shared member list is rebuilt in place from playerlist. The old count is kept so a
		// join can be detected afterwards.
		List<RoomMemberData> memberList = NetManager.Instance ().userData.roomMemberDataList;
		int nOldMemberCount = memberList.Count;
		memberList.Clear ();

		JsonData jMember = jsonData ["playerlist"];
		for (int i = 0; i < jMember.Count; ++i) {
			RoomMemberData roomMemberData = new RoomMemberData ();
			roomMemberData.userid = (int)jMember [i] ["userid"];
			roomMemberData.nickName = (string)jMember [i] ["nickname"];
			roomMemberData.iconUrl = (string)jMember [i] ["iconurl"];
			roomMemberData.seatNum = (int)jMember [i] ["seatnum"];
			roomMemberData.readyStatus = (bool)jMember [i] ["isready"];
			// Check if network offline.
			roomMemberData.offLine = !(bool)jMember [i] ["isonline"];
            // Optional keys are read only when present and non-null. The cast to IDictionary is
            // how LitJson's JsonData exposes key lookup.
            if (((IDictionary)jMember[i]).Contains("memberid") && jMember[i]["memberid"] != null)
            {
                roomMemberData.voiceMemberID = (int)jMember[i]["memberid"];
            }
            if (((IDictionary)jMember[i]).Contains("title") && jMember[i]["title"] != null)
            {
                roomMemberData.title = (string)jMember[i]["title"];
            }
            if (((IDictionary)jMember[i]).Contains("isvip") && jMember[i]["isvip"] != null)
            {
                roomMemberData.isvip = (bool)jMember[i]["isvip"];
            }
            if (((IDictionary)jMember[i]).Contains("skinurl") && jMember[i]["skinurl"] != null)
            {
                JsonData jsonSkinUrlList = jMember[i]["skinurl"];
                // Skin URLs are de-duplicated, so ["a","a","b"] yields two entries.
                for (int skinIdx = 0; skinIdx < jsonSkinUrlList.Count; ++skinIdx)
                {
                    string strSkinUrl = (string)jsonSkinUrlList[skinIdx];
                    if (!roomMemberData.skinUrlList.Contains(strSkinUrl))
                    {
                        roomMemberData.skinUrlList.Add(strSkinUrl);
                    }
                }
            }
            // Other players get a fresh UserGameData. The local player reuses the stored record
            // for the current game, creating one and adding it to gamedataList if none exists, so
            // the level, exp and standings below update that persistent record.
            if (roomMemberData.userid != NetManager.Instance().userData.userid) {
				roomMemberData.userGameData = new UserGameData ();
			} else {
				roomMemberData.userGameData = NetManager.Instance ().userData.GetCurUserGameData ();
				if (roomMemberData.userGameData == null) {
					UserGameData data = new UserGameData ();
					data.gameid = NetManager.Instance ().userData.gameid;
					data.gamename = CommonFunc.GetCurGameChineseName ();
					roomMemberData.userGameData = data;

					NetManager.Instance ().userData.gamedataList.Add (data);
				}
			}
			if (((IDictionary)jMember [i]).Contains ("level") && jMember [i] ["level"] != null) {
				roomMemberData.userGameData.level = (int)jMember [i] ["level"];
			}
			if (((IDictionary)jMember [i]).Contains ("exp") && jMember [i] ["exp"] != null) {
				roomMemberData.userGameData.exp = (int)jMember [i] ["exp"];
			}
			if (((IDictionary)jMember [i]).Contains ("standings") && jMember [i] ["standings"] != null) {
				roomMemberData.userGameData.standings = (int)jMember [i] ["standings"];
			}

			NetManager.Instance ().userData.UpdateRoomMemberData (roomMemberData);
		}

		// In a game scene, only the game handler refreshes; the room dialog and the join sound are
		// skipped.
		if (CommonFunc.IsInGameScene ()) {
			gameRecvMsg.RefreshMembersInRoom();
			return;
		}

		// If game destroy, there is no currently game. 
		GameObject roomObj = GameObject.Find ("/Canvas/Room");
		if (roomObj != null) {
			RoomDlg roomDlg = roomObj.GetComponent<RoomDlg> ();
			roomDlg.RefreshRoom ();
		}

		// Member join room, play audio
		if (nOldMemberCount > 0 && nOldMemberCount < memberList.Count) {
			if (roomObj != null) {
				RoomDlg roomDlg = roomObj.GetComponent<RoomDlg> ();
				roomDlg.PlayJoinRoomAudio ();
			}
		}
	}

	/// <summary>
	/// Recvs the ready service.
	/// </summary>
	/// <param name="jsonData">Json data.</param>
	private void Recv_ReadyService(JsonData jsonData)
    {
		// An unknown userid only skips the ready-flag update; the room dialog still refreshes.
		CommonFunc.CloseLoadingDlg (LoadingDlg.ShowType.eNone);
		int userId = (int)jsonData ["userid"];
		bool bReady = (bool)jsonData ["isready"];
		RoomMemberData roomMemberData = NetManager.Instance ().userData.GetRoomMemberDataByUserID (userId);
		if (roomMemberData != null) {
			roomMemberData.readyStatus = bReady;
		}

		// If game destroy, there is no currently game. 
		GameObject roomObj = GameObject.Find ("Canvas/Room");
		if (roomObj != null) {
			RoomDlg roomDlg = roomObj.GetComponent<RoomDlg> ();
			roomDlg.RefreshRoom ();
		}
	}

	/// <summary>
	/// Recvs the kick.
	/// </summary>
	/// <param name="jsonData">Json data.</param>
	private void Recv_Kick(JsonData jsonData)
    {
		int kickUserId = (int)jsonData ["userid"];
		// Kicks aimed at other players are ignored. For the local player, if the room dialog
		// exists, a kick notice is shown and the dialog's return handler runs. Otherwise an
		// idle-timeout notice appears, and dismissing it leaves the room and loads Hall.
		if (kickUserId == NetManager.Instance ().userData.userid) {
			GameObject roomObj = GameObject.Find ("Canvas/Room");
			if (roomObj != null) {
				RoomDlg roomDlg = roomObj.GetComponent<RoomDlg> ();
				if (roomDlg != null) {
					CommonFunc.ShowMessage ("您已经被踢出房间", 0, null);
					roomDlg.OnClick_Return ();
					return;
				}
			}
			CommonFunc.ShowMessage ("系统检测到你长时间未操作，将你踢出了房间", 0, () => {
                NetManager.Instance().RequestLeaveRoom();
                SceneManager.LoadScene("Hall");
            });
		}
	}

	/// <summary>
	/// Recvs the send gift.
	/// </summary>
	/// <param name="jsonData">Json data.</param>
	private void Recv_SendGift(JsonData jsonData)
    {
		if (jsonData != null)
        {
			// The body is round-tripped through JSON text to map it onto ReceiveGiftData. The game
			// handler plays it in a game scene, the room dialog plays it in Hall, and any other
			// scene drops it.
			ReceiveGiftData data = JsonMapper.ToObject<ReceiveGiftData> (jsonData.ToJson ());
			if (CommonFunc.IsInGameScene ())
            {
				gameRecvMsg.ReceiveGift (data);
			} else if (SceneManager.GetActiveScene ().name == "Hall")
            {
				ReceiveGift_Hall (data);
			}
		}
	}

	/// <summary>
	/// Recvs the show server message.
	/// </summary>
	/// <param name="jsonData">Json data.</param>
	private void Recv_ShowServerMsg(JsonData jsonData)
    {
		string msgContent = (string)jsonData ["content"];
		// A missing or empty content field shows nothing.
		if (string.IsNullOrEmpty (msgContent)) {
			return;
		}
		CommonFunc.ShowMessage (msgContent, 0, null);
	}

	/// <summary>
	/// Recvs the check room status.
	/// Server response: Room already End or Room still exist.
	/// player disconnect with server, then try to connect, server send this response.
	/// </summary>
	/// <param name="jsonData">Json data.</param>
	private void Recv_CheckRoomStatus(JsonData jsonData)
    {
		int playerid = (int)jsonData ["playerid"];
		// Only replies addressed to this player count: the id must be positive and equal to the
		// local userid.
		if (!(playerid > 0 && playerid == NetManager.Instance ().userData.userid)) {
			return;
		}
		int nRoomStatus = (int)jsonData ["roomstatus"];
		if (nRoomStatus == 1) { // Game not End, RoomPlayer still exist on ther server, and we are the member of the room.
			NetManager.Instance ().ResendRequest ();
			return;
		}

		// Room is gone, nRoomStatus = 0, game end and room previous already destroy. On the other hand, nRoomStatus = 2.
		if (nRoomStatus == 2) {
			// Tell server, let server update this game record
			NetManager.Instance ().userData.bIsGameEnd = true;
			// Status 2 also marks the game as ended and leaves the room. Every status other than 1
			// (0, 2 or anything else) ends with the notice and a return to Hall.
			NetManager.Instance ().RequestLeaveRoom ();
		}

		CommonFunc.ShowMessage ("游戏已结束", 0, () => {
			SceneManager.LoadScene ("Hall");
		});
	}

	private void Recv_VoiceMemberIDChange(JsonData jsonData)
    {
		int userid = (int)jsonData ["userid"];
		int memberid = (int)jsonData ["memberid"];
		// Ids of 0 or below are ignored. Only the first member with a matching userid is updated,
		// and an unknown id changes nothing.
		if (userid <= 0) {
			return;
		}
		List<RoomMemberData> memberList = NetManager.Instance ().userData.roomMemberDataList;
		for (int i = 0; i < memberList.Count; ++i)
        {
			if (memberList [i].userid == userid) {
				memberList [i].voiceMemberID = memberid;
				break;
			}
		}
	}

	private void Recv_ChatInRoom(JsonData jsonData)
    {
		string userName = (string)jsonData ["username"];
		// Chat with an empty sender or empty content is dropped before it reaches the history.
		if (string.IsNullOrEmpty (userName)) {
			return;
		}
		string content = (string)jsonData ["content"];
		if (string.IsNullOrEmpty (content)) {
			return;
		}

		ChatItemData chatItemData = new ChatItemData ();
		chatItemData.userName = userName;
		chatItemData.content = content;
		NetManager.Instance ().userData.chatItemDataList.Add (chatItemData);
		// History is capped at 20 items by removing the oldest after each add, so the 21st message
		// evicts the first.
		if (NetManager.Instance ().userData.chatItemDataList.Count > 20) {
			NetManager.Instance ().userData.chatItemDataList.RemoveAt (0);
		}

		string chatPath = CommonFunc.GetChatFullPathInScene();
		GameObject chatObj = GameObject.Find (chatPath);
		// Add new item to chat.
		if (chatObj != null && chatObj.activeSelf) {
			chatObj.GetComponent<ChatDlg> ().AddNewChatItem (chatItemData);
		} else {
			// Show chat alert image.
			CommonFunc.SetChatAlertVisible(true);
		}
	}

	private void Recv_CompetitionScore(JsonData jsonData)
	{
		int userid = (int)jsonData ["userid"];
		// Only the local player's copy is used, and the score list is replaced wholesale rather
		// than merged.
		if (userid != NetManager.Instance ().userData.userid) {
			return;
		}

		CompetitionScores competitionScores = NetManager.Instance ().userData.competitionScores;
		competitionScores.raceScoreList.Clear ();
		JsonData jsonArrayResults = jsonData ["results"];
		for (int i = 0; i < jsonArrayResults.Count; ++i) {
			CompetitionScores.RaceScore raceScore = new CompetitionScores.RaceScore ();
			raceScore.userid = (int)jsonArrayResults [i] ["userid"];
			raceScore.nickName = (string)jsonArrayResults[i]["nickname"];
			raceScore.maxracecount = (int)jsonArrayResults[i]["maxracecount"];
			raceScore.needwincount = (int)jsonArrayResults[i]["needwincount"];
			raceScore.wincount = (int)jsonArrayResults[i]["wincount"];
			raceScore.losscount = (int)jsonArrayResults[i]["losscount"];

			competitionScores.raceScoreList.Add (raceScore);
		}

		// The room dialog refreshes only in Hall. In other scenes, the new scores just wait in
		// userData.
		if (SceneManager.GetActiveScene ().name == "Hall") {
			GameObject roomObj = GameObject.Find ("/Canvas/Room");
			if (roomObj != null) {
				RoomDlg roomDlg = roomObj.GetComponent<RoomDlg> ();
				if (roomDlg != null) {
					roomDlg.RefreshCompetitionScores ();
				}
			}
		}
	}

	/// <summary>
	/// Recvs the cancel game.
	/// </summary>
	private void Recv_CancelGame()
    {
        Debug.LogFormat("Recv_CancelGame: name[{0}], isloaded[{1}]", SceneManager.GetActiveScene().name, SceneManager.GetActiveScene().isLoaded);
        // While the Switch scene is loaded, the cancel returns to Hall through its controller with
        // no notice, and nothing happens if the camera or controller is missing. In any other
        // scene, a notice is shown and Hall loads once it is dismissed.
        if (SceneManager.GetActiveScene().isLoaded && SceneManager.GetActiveScene().name == "Switch")
        {
            GameObject camera = GameObject.Find("Main Camera");
            if (camera != null)
            {
                SwitchCanvasController switchCanvas = camera.GetComponent<SwitchCanvasController>();
                if (switchCanvas != null)
                {
                    switchCanvas.ReturnHall();
                }
            }
        }
        else
        {
            CommonFunc.ShowMessage("游戏异常，已终止", 1, () =>
            {
                SceneManager.LoadScene("Hall");
            });
        }
    }

	/// <summary>
	/// Hall receives the gift.
	/// </summary>
	/// <param name="receiveGiftData">Receive gift data.</param>
	private void ReceiveGift_Hall(ReceiveGiftData receiveGiftData)
	{
		if (receiveGiftData == null) {
			return;
		}
		GameObject roomObj = GameObject.Find ("Canvas/Room");
		if (roomObj != null) {
			RoomDlg roomDlg = roomObj.GetComponent<RoomDlg> ();
			if (roomDlg != null) {
				roomDlg.PlayGiftAnim (receiveGiftData);
			}
		}
	}

	/// <summary>
	/// Recvs the destroy.
	/// </summary>
	private void Recv_Destroy()
	{
		// Quits the application outright. Unity ignores Application.Quit in the editor.
		UnityEngine.Application.Quit ();
	}

	/// <summary>
	/// Resets the before load game scene. Before load game scene, we have to save some parameter.
	/// To prevent EventCenter's state is bExecute, 
	/// currently, Reset In before scene Load
	/// </summary>
	public void ResetBeforeLoadGameScene ()
	{
		// Only Stones has a reset here; other game types load with no preparation.
		// ResetBeforeLoadReplay does the same reset in History mode.
		GameType gameType = (GameType)NetManager.Instance ().userData.gameid;
		switch (gameType) {
		case GameType.Stones:
			NetRecvMsgStones.ResetBeforeLoadStones (GameMode.Online);
			break;
		}
	}

	public void ResetBeforeLoadReplay ()
	{
		GameType gameType = (GameType)NetManager.Instance ().userData.gameid;
		switch (gameType) {
		case GameType.Stones:
			NetRecvMsgStones.ResetBeforeLoadStones (GameMode.History);
			break;
		}
	}

	/// <summary>
	/// Raises the load complete event.
	/// Work like Assets/Scripts/Common/SwitchCanvasController.cs : OnLoadComplete
	/// </summary>
	private void PrepareAfterLoadComplete ()
	{
		// Precondition: gameRecvMsg must be set. The server is told the client is in the game only
		// if the local player appears in the room member list.
		gameRecvMsg.GameSceneLoadComplete ();

        RoomMemberData roomMemberData = NetManager.Instance().userData.GetRoomMemberDataByUserID(NetManager.Instance().userData.userid);
        if (roomMemberData != null)
        {
        NetManager.Instance().netSendMsg.Send_AlreadyInGame();
        }
	}
}
