/*
 * Builds and sends room messages. Each Send_ method wraps a small body holding an empty action and
 * the local user's id or name. The body is serialised to a JSON string and nested as the body
 * field of an envelope carrying the code, then sent through NetManager's room channel. Init
 * registers the Stones recover callback with NetManager for both recover and watch requests,
 * chosen by the current gameid.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class NetSendMessage
{
	public NetSendMessage()
	{
	}

	public void Init()
	{
		// Must run after userData.gameid is set, because both registrations switch on it. Game
		// types other than Stones register nothing.
		ResetAllSend ();
		InitSendRequestRecoverData ();
        InitSendRequestWatchData();
    }

	private void ResetAllSend()
	{
	}
	/// <summary>
	/// Inits the send request recover data.
	/// </summary>
	private void InitSendRequestRecoverData()
	{
		GameType gameType = (GameType)NetManager.Instance().userData.gameid;
		switch (gameType) {

		case GameType.Stones:
			NetManager.Instance().InitRecoverRequest(new NetManager.SendRecoverRequestCallback(Stones_Send_RequestRecover));
			break;
		}
	}

	private void InitSendRequestWatchData()
	{
		GameType gameType = (GameType)NetManager.Instance().userData.gameid;
		switch (gameType) {

		case GameType.Stones:
			// Watching reuses the recover sender, so both requests send the same code-99 message.
			NetManager.Instance().InitWatchRequest (new NetManager.SendWatchRequestCallback (Stones_Send_RequestRecover));
			break;
		}
	}

	private void Stones_Send_RequestRecover()
	{
		var jsonMessage = new Dictionary<string, object> ();
		jsonMessage.Add ("code", 99);
		// Unlike the other senders, this body is the user id as plain text, such as "42", not a
		// JSON object.
		jsonMessage.Add ("body", NetManager.Instance ().userData.userid + string.Empty);
		NetManager.Instance ().SendMsgByRoom (JsonMapper.ToJson (jsonMessage));
	}

	public void Send_AlreadyInGame()
	{
		var body = new JsonData ();
		body ["action"] = string.Empty;
		body ["userid"] = NetManager.Instance ().userData.userid;
		var jsonMessage = new JsonData ();
		jsonMessage ["code"] = MsgCode.ALREADY_IN_GAME;
		// The body is nested as a JSON string, not an object, which matches how NetRecvMessage
		// reads msgReceive.body and parses it again.
		jsonMessage ["body"] = JsonMapper.ToJson(body);
		string json = JsonMapper.ToJson (jsonMessage);
		NetManager.Instance().SendMsgByRoom(json);
	}

	public void Send_CheckRoomStatus()
	{
		var body = new JsonData ();
		body ["action"] = string.Empty;
		body ["playerid"] = NetManager.Instance ().userData.userid;
		var jsonMessage = new JsonData ();
		// The reply is read in Recv_CheckRoomStatus under CHECK_ROOM_STATUS_SERVER, using the same
		// playerid key.
		jsonMessage ["code"] = MsgCode.CHECK_ROOM_STATUS_CLIENT;
		jsonMessage ["body"] = JsonMapper.ToJson(body);
		string json = JsonMapper.ToJson (jsonMessage);
		NetManager.Instance().SendMsgByRoom(json);
	}

	public void Send_ChatMsg(string strChat)
	{
		var body = new JsonData ();
		body ["action"] = string.Empty;
		// Receivers drop chat whose username or content is empty, so an empty strChat is sent but
		// never shown.
		body ["username"] = NetManager.Instance().userData.nickname;
		body ["content"] = strChat;
		var jsonMessage = new JsonData ();
		jsonMessage ["code"] = MsgCode.CHAT_IN_ROOM;
		jsonMessage ["body"] = JsonMapper.ToJson (body);
		string json = JsonMapper.ToJson (jsonMessage);
		NetManager.Instance ().SendMsgByRoom (json);
	}

	/// <summary>
	/// voice service may change
	/// </summary>
	/// <param name="memberid">Memberid.</param>
	public void Send_VoiceMemberIDChange(int memberid)
	{
		var body = new JsonData ();
		body ["action"] = string.Empty;
		body ["userid"] = NetManager.Instance ().userData.userid;
		// Receivers use userid to find the room member whose voiceMemberID to replace.
		body ["memberid"] = memberid;
		var jsonMessage = new JsonData ();
		jsonMessage ["code"] = MsgCode.VOICE_MEMBERID_CHANGED;
		jsonMessage ["body"] = JsonMapper.ToJson (body);
		string json = JsonMapper.ToJson (jsonMessage);
		NetManager.Instance ().SendMsgByRoom (json);
	}

	public void Send_CompetitionScore()
	{
		var body = new JsonData ();
		body ["action"] = string.Empty;
		body ["userid"] = NetManager.Instance ().userData.userid;
		var jsonMessage = new JsonData ();
		// Replies are read in Recv_CompetitionScore, which accepts only those carrying this same
		// userid.
		jsonMessage ["code"] = MsgCode.COMPETITION_SCORE_CLIENT;
		jsonMessage ["body"] = JsonMapper.ToJson (body);
		string json = JsonMapper.ToJson (jsonMessage);
		NetManager.Instance ().SendMsgByRoom (json);
	}
}
