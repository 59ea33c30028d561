/*
 * Stones handler. It finds the StonesGame component on the Root object and passes it raw messages,
 * player refreshes and gifts. Its static reset copies the current room data into the Stones rule
 * settings before the scene loads. Every lookup method returns quietly when the object or
 * component is not found.
 */
using UnityEngine;
using LitJson;

public class NetRecvMsgStones : NetRecvMsgBase
{
	public NetRecvMsgStones()
	{
	}

	public override void RecvMessageInGame(string message, MessageBaseBean msg)
	{
		// The object is looked up on each call, so messages that arrive before the game scene
		// exists are dropped.
		GameObject gameobject = GameObject.Find ("Canvas/Root");
		if (gameobject == null) {
			return;
		}
		Stones.StonesGame stonesGame = gameobject.GetComponent<Stones.StonesGame> ();
		if (stonesGame == null) {
			return;
		}
		stonesGame.ReceiveMessage (message);
	}

	public void RecvFlushPlayersStatus()
	{
		GameObject gameobject = GameObject.Find ("Root");
		if (gameobject == null) {
			return;
		}
		Stones.StonesGame stonesGame = gameobject.GetComponent<Stones.StonesGame> ();
		if (stonesGame == null) {
			return;
		}
		stonesGame.RefreshOnlineGamePlayers ();
	}

	public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData)
	{
		// A data sync is handled as an ordinary game message. The parsed envelope and body are not
		// passed on, so StonesGame works from the raw string.
		RecvMessageInGame (message, null);
	}

	public override void RefreshMembersInRoom()
	{
		RecvFlushPlayersStatus ();
	}

	public override void ReceiveGift(ReceiveGiftData receiveGiftData)
	{
		if (receiveGiftData == null) {
			return;
		}
		GameObject gameobject = GameObject.Find ("Canvas/Root");
		if (gameobject != null) {
			Stones.StonesGame stonesGame = gameobject.GetComponent<Stones.StonesGame> ();
			if (stonesGame != null) {
				// A gift sent by the local player plays the sender path; gifts from anyone else
				// play the receiving animation.
				if (receiveGiftData.userid == NetManager.Instance ().userData.userid) {
					stonesGame.PlaySendGift (receiveGiftData);
				} else {
					// play gift animation
					stonesGame.PlayStonesGiftAnim(receiveGiftData);
				}
			}
		}
	}

	public override void GameSceneLoadComplete ()
	{
	}

	// Usage: Reset some parameter that before load game scene.
	public static void ResetBeforeLoadStones (GameMode mode)
	{
		Stones.GameRuleSetting.instance ().mode = mode;
		// A fresh RoomBean is created each time, so no field from a previous room survives. This
		// requires userData.curRoomData to be set.
		Stones.GameRuleSetting.instance ().room = new Stones.RoomBean ();
		Stones.GameRuleSetting.instance ().room.roomid = NetManager.Instance ().userData.curRoomData.roomid;
		Stones.GameRuleSetting.instance ().room.title = NetManager.Instance ().userData.curRoomData.title;
		Stones.GameRuleSetting.instance ().room.nownum = NetManager.Instance ().userData.curRoomData.nowNum;
		Stones.GameRuleSetting.instance ().room.maxnum = NetManager.Instance ().userData.curRoomData.maxNum;
		Stones.GameRuleSetting.instance ().room.timeout = NetManager.Instance ().userData.curRoomData.timeOut;

	}
}
