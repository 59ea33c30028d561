public class MsgCode_Duel
{
	#region 服务器发给客户端信息
	/// <summary>
	/// Server-to-client codes use the 200s; 203 and 204 also appear in MsgCode_CCS with other
	/// meanings.
	/// </summary>
	public const int CODE_INIT_GAME_DATA = 201;//初始化游戏大局数据，发牌，选择奇迹牌
	public const int CODE_SELECT_WONDERCARD_COMPLETE = 202;//选择奇迹牌完毕
	public const int CODE_GAME_START = 203;//游戏开始(进入第一纪元选择牌阶段)
	public const int CODE_NEWERA_GAME_START = 204;//新一纪元开始
	public const int CODE_CONFIRM_DEVELOP_SELECTED = 205;//发展卡选择确认
	public const int CODE_CONFIRM_NEWERA_PLAYER_COMPLETE = 206;//确认完成进入下一个纪元
	public const int CODE_BUILD_ABANDON_ERACARD_COMPLETE = 208;// 已建设（弃用纪元卡后）
	public const int CODE_ABANDON_OPPO_ERACARD_COMPLETE = 209;// 弃置对手纪元卡完成
	public const int CODE_SELECT_CARD_COMPLETE = 210;//选择纪元牌完成
	public const int CODE_TURN_PLAYER_ACTION = 211;//轮换玩家行动
	public const int CODE_GAME_OVER = 213; //(客户端)大局结束
	/// <summary>
	/// Same value as MsgCode.DATA_SYNC, but defined separately.
	/// </summary>
	public const int CODE_DATA_SYN = 100;
	public const int CODE_UNABLE_DEFEAT = 516; //你是新手，暂时不能认输哦，需要完成第一个纪元后才可以认输

	#endregion

	#region 客户端发给服务器信息	
	/// <summary>
	/// Client-to-server codes use 301–308.
	/// </summary>
	public const int CODE_SELECT_WONDERCARD_START = 301;//开始选择奇迹牌（tips 1:角色牌在客户端，需唤醒服务器)
	public const int CODE_SELECT_ERACARD_START = 302;//开始选择纪元牌
	public const int CODE_SELECT_DEVELOPSIGN_START = 303;//开始选择发展卡（科技）
	public const int CODE_SELECT_ABANDON_OPPO_ERACARD_START = 304;//选择弃置对手发展标记的纪元牌
	public const int CODE_SELECT_ABANDON_ERACARD_BUILD_START = 305;//开始选择弃置军事牌建设
	public const int CODE_CONFIRM_NEWERA_PLAYER_START = 306;//点击确认开始新纪元（玩家点击)
	public const int CODE_CONNECTED_DATA_SYN_START = 307;//游戏中中断开始信息
	public const int CODE_ADMIT_GAME_DEFEAT = 308;//认输
	public const int CODE_ERROR_MSG = 500;

	/// <summary>
	/// Action types are the single bits 1, 2 and 4; 3 is not defined.
	/// </summary>
	public const int ACTION_TYPE_ABANDON_OPPO_CARD = 1;//弃置对手发展标记的纪元牌
	public const int ACTION_TYPE_SELECTED_DEVELOP_CARD = 2;//(客户端)选择科技发展标记牌动作
	public const int ACTION_TYPE_BUILD_ABANDON_CARD = 4;//(客户端)纪元卡建设动作

	//发送动作错误码
//	       1：非该角色的回合。
//		   2:选择动作错误状态0000 到 1111 的索引值，0无动作，1选择建造建筑，2选择弃置建筑标记所在的纪元牌，3选择科技发展标记，4选择弃置纪元牌进行建设
//		   3：玩家没有可用的纪元牌
//		   4：玩家没有可用的建筑标记牌
//		   5：在本纪元已经选择过建造建筑这个行动，一个纪元只能选择一次，或者这个行动是虚无
//		   6：建筑是本纪元外的建筑（检索所有的纪元牌）
//		   7：玩家资源不足
//		   8：在牌区中目标建筑不存在
//		   9：在本纪元中，弃置对方纪元牌这个动作已经完成
//		   10 : 发展卡已经获取完毕
//		   11：科技数量已经动作
//		   12：满足科技获取条件的科技沙漏牌已经在弃牌区（Manila数据结构）
//		   13: 在对方的纪元牌中没有对应的建筑
//		   14：不该弃置对方纪元牌
//		   15：玩家手中没有军事纪元牌
//		   16：发展卡领取超时

	#endregion
}
