/*
 * Contract for the per-game handlers that NetRecvMessage keeps in gameRecvMsg and calls for game
 * messages, syncs, member refreshes, gifts and load completion.
 */
using UnityEngine;
using LitJson;

public abstract class NetRecvMsgBase
{
	public abstract void DataSync(string message, MessageBaseBean msg, JsonData jsonData);
	public abstract void RefreshMembersInRoom();
	public abstract void ReceiveGift(ReceiveGiftData receiveGiftData);
	public abstract void GameSceneLoadComplete();

	public abstract void RecvMessageInGame (string message, MessageBaseBean msg);
}
