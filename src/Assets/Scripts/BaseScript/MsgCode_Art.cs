/*
 * Defines integer message codes as constants in three groups: client-to-server values (100 and
 * 500, then 301 to 305), server-to-client notices (201 to 210), and client requests. Nothing
 * checks that the values are unique, so a new code must not reuse an existing number.
 */
using UnityEngine;

/// <summary>
/// 游戏消息类型
/// </summary>
public class MsgCode_Art
{
	/* client 2 server */
	/// <summary>
	/// data sync
	/// </summary>
	public const int CODE_DATA_SYN = 100;

	public const int CODE_ERROR = 500;

	/* server 2 client */
	public const int CODE_INIT_PLAYERINFO = 201;
	public const int CODE_SEASON_ADD_CARD = 202;
	public const int CODE_BID_LAND_START = 203;//所有玩家开始竞价
	public const int CODE_TURN_PLAYER_BID_PRICE = 204;
	public const int CODE_CONFIRM_BID_PRICE_PUBLICE = 205;
	public const int CODE_TURN_PLAYER_HIT_CARD_UNION_START = 206;//掷骰子开始
	public const int CODE_BID_LAND_COMPLETE = 207;//轮数结束,所有玩家获赠对应资源W
	public const int CODE_GAME_OVER = 208;
	public const int CODE_SEASON_END = 209;
	public const int CODE_CONFIRM_CARD = 210;

	/*客户端发送请求 client 2 server */
	public const int CODE_HIT_CARD = 301;
	public const int CODE_BID_PRICE = 302;
	public const int CODE_HIT_CARD_UNION = 304;
	public const int CODE_DATA_SYNC_START = 305;
}
