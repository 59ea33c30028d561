/*
 * Holds the client-side state for the signed-in user: profile numbers, the current game and room,
 * and many lists that other code fills from server data. The constructor creates every list and
 * nested object once and then calls ResetData. Because of that, a reset clears the existing
 * collections in place instead of replacing them, so code that kept a reference to a list sees it
 * become empty. The Update methods insert or replace entries by a key field. The Get methods scan
 * a list in order and return null, an empty string or -1 when nothing matches. Member removal on
 * leave depends on the name of the active Unity scene.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

// 全局系统信息数据结构
public class UserData
{
	// personal info
	// 昵称
	public string nickname;
	// 用户ID
	public int userid;
	// 头衔
	public string title;
	// 头像Url
	public string iconurl;
	// 手机号码
	public string phonenum;
	// 金币
	public int gold;
	// 钻石
	public int diamond;
	// 美丽值
	public int meili;
	// 等级
	public int level;
	// 经验
	public int exp;
	// 总局数
	public int total_game_number;
	// 胜利局数
	public int win_game_num;
	// 失败局数
	public int lose_game_num;
	// 逃跑局数
	public int leave_game_num;
	// 购买战绩记录消耗钻石数
	public int buyRecordDiamondCost;
	// 持久化战绩展示消耗钻石数
	public int onListRecordDiamondCost;

	// vip
	// 是否是vip
	public bool isvip;
	// vip结束时间
	public long vipoverdate;

	// 积分
	public int integral;
	// 推广码
	public string promotioncode;
	// 被谁邀请下载游戏的邀请码
	public string invitationcode;

	// 当前游戏id
	public int gameid;
	public string gameIcon;

	// 是否正在游戏
	public bool bIsPlaying;
	public bool bIsGameEnd;
	// 游戏是否已经开局
	public bool bIsGameOpen;

	// 游戏规则网页列表
	public List<string> gameRuleUrlList;
	// 游戏小贴士列表
	public List<GameTips> GameTipsList;

	// 当前战绩推荐
	public RecommendRecordInfo curRecommendRecordInfo;

	// 装备url列表
	public List<string> wearedUrlList;
	// 战绩数据列表
	public List<UserGameData> gamedataList;
	// 商品列表
	public List<GoodsData> shopGoods;
	// 个人拥有商品列表
	public List<GoodsData> myGoodsDataList;

	// 当前房间
	public RoomData curRoomData;

	// 特殊聊天：恢复语音聊天用户ID
	public int recoverSpeakUserID;
	// 房间人员状态请求逻辑
	public float callRoomMemberRealTime;
	/// <summary>
	/// ResetData sets this to 0, while callRoomMemberRealTime is set to -1.
	/// </summary>
	public float callRoomMemberCoolDownTime;

	/// <summary>
	/// Existing entries are patched field by field in UpdateRoomItemDataInRoomList rather than
	/// replaced, so references to an entry stay current.
	/// </summary>
	public List<RoomItemData> roomItemDataList;

	/// <summary>
	/// Entries are keyed by userid. A leaving member is either removed or kept with offLine set,
	/// depending on the active scene.
	/// </summary>
	public List<RoomMemberData> roomMemberDataList;

	public List<GiftItemData> giftItemDataList;
	public List<ChargeInfoData> chargeInfoDataList;
	public List<VIPInfoData> vipInfoDataList;

	/// <summary>
	/// These three rank lists share UpdateRankItemData, which takes the target list as an argument
	/// and inserts or replaces by userid.
	/// </summary>
	public List<RankItemData> meiliRankItemDataList;
	public List<RankItemData> scoreRankItemDataList;
	public List<RankItemData> battleInfoRankItemDataList;

	public List<RecordItemData> recordItemDataList;

	// 比赛回放消息组
	public List<string> replayNetMsgList;

	// gobal message list, for game send message
	public List<ChatItemData> chatItemDataList;
	public List<ChatItemData> loudspeakerItemDataList;
	public List<AchievementItemData> achievementItemDataList;

	// 称号
	public List<TitleItemData> titleItemDataList;
	public List<RecommendRecord> recommendRecordList;

	// 比赛模式
	public bool competitionMode;
	public int competitionGameID;
	public List<CompetitionInfo> competitionInfoList;
	public List<CompetitionGroupInfo> competitionGroupInfoList;
	public CompetitionScores competitionScores;

	// 每日视频最多观看次数
	public int adStonecountlimit;
	public int adStonecount;
	public int adStandingscountlimit;
	public int adStandingscount;

	// 设置数据
	// 推送设置
	public bool pushSetting;
	// 关闭声音
	public bool audioSwitcher;
	// 关闭游戏音乐
	public bool musicSwitcher;

	// 是否正在RTMP语音
	public bool rtmpSpeaking;

	// 通知中心消息记录提示
	public int recommendRecordValue;
	public int friendMsgValue;

	public List<GameItemData> encyclopediaList;
	/// <summary>
	/// Created in the constructor and never reset by ResetData, like encyclopediaList, fightList
	/// and infoList.
	/// </summary>
	public JsonData encyclopediaJsonData;
	public List<InfoItemData> infoList;
	public JsonData infoJsonData;
	public List<GameItemData> fightList;
	private List<AdItemData> mAdList;
	/// <summary>
	/// The setter sorts the incoming list by adOrder and renumbers it 1..n, then stores that same
	/// list. The caller's list is therefore reordered and its items changed. Example: orders 5, 2,
	/// 9 become 2, 5, 9 and are then rewritten as 1, 2, 3. List.Sort is not stable, so ads with
	/// equal adOrder may swap.
	/// </summary>
	public List<AdItemData> adList {
		get { return mAdList; }
		set {
			value.Sort(SortAds);
			for (int i = 0; i < value.Count; i++) {
				value[i].adOrder = i + 1;
			}
			mAdList = value;
		}
	}

	/// <summary>
	/// Comparison for ascending adOrder, used by the adList setter.
	/// </summary>
	public static int SortAds(AdItemData a, AdItemData b)
	{
		return a.adOrder.CompareTo(b.adOrder);
	}

	public List<GameItemData> searchGameList;
	public List<InfoItemData> searchInfoList;

	public bool isGangSDKInit;

	public GameItemData DescribeData;

	public List<XPGangFriendBean> gangFriendList;

	public List<XPRecentOnlineUserBean> recentOnlineUsersList;

	// 离线推送
	public PushData pushData;

	public bool isFromBaike;
	public bool isGangToFriend;

	/// <summary>
	/// Every collection and nested object must exist before ResetData runs, because ResetData calls
	/// Clear on them and writes curRoomData.roomid. Calling it earlier would throw. pushData is
	/// left null.
	/// </summary>
	public UserData()
	{
		curRoomData = new RoomData();
		// 当前战绩推荐
		curRecommendRecordInfo = new RecommendRecordInfo();
		// 游戏规则网页列表
		gameRuleUrlList = new List<string>();

		GameTipsList = new List<GameTips>();

		// 装备url列表
		wearedUrlList = new List<string>();
		// 战绩数据列表
		gamedataList = new List<UserGameData>();

		// 商品列表
		shopGoods = new List<GoodsData>();
		// 个人拥有商品列表
		myGoodsDataList = new List<GoodsData>();

		roomItemDataList = new List<RoomItemData>();

		roomMemberDataList = new List<RoomMemberData>();

		giftItemDataList = new List<GiftItemData>();
		chargeInfoDataList = new List<ChargeInfoData>();
		vipInfoDataList = new List<VIPInfoData>();

		meiliRankItemDataList = new List<RankItemData>();
		scoreRankItemDataList = new List<RankItemData>();
		battleInfoRankItemDataList = new List<RankItemData>();

		recordItemDataList = new List<RecordItemData>();

		// 比赛回放消息组
		replayNetMsgList = new List<string>();

		// gobal message list, for game send message
		chatItemDataList = new List<ChatItemData>();
		loudspeakerItemDataList = new List<ChatItemData>();
		achievementItemDataList = new List<AchievementItemData>();

		// 称号
		titleItemDataList = new List<TitleItemData>();
		recommendRecordList = new List<RecommendRecord>();

		// 比赛模式
		competitionInfoList = new List<CompetitionInfo>();
		competitionGroupInfoList = new List<CompetitionGroupInfo>();
		competitionScores = new CompetitionScores();

		encyclopediaList = new List<GameItemData>();
		fightList = new List<GameItemData>();
		infoList = new List<InfoItemData>();
		encyclopediaJsonData = new JsonData ();
		infoJsonData = new JsonData ();
		mAdList = new List<AdItemData>();
		searchGameList = new List<GameItemData>();
		searchInfoList = new List<InfoItemData>();

		DescribeData = new GameItemData();

		gangFriendList = new List<XPGangFriendBean>();
		recentOnlineUsersList = new List<XPRecentOnlineUserBean>();

		ResetData();
	}

	// reset user data
	public void ResetData()
	{
		// personal info
		userid = -1;
		nickname = string.Empty;
		iconurl = string.Empty;
		phonenum = string.Empty;
		title = string.Empty;
		gold = 0;
		diamond = 0;
		meili = 0;
		level = 0;
		exp = 0;
		isvip = false;
		total_game_number = 0;
		win_game_num = 0;
		lose_game_num = 0;
		leave_game_num = 0;
		buyRecordDiamondCost = 0;
		onListRecordDiamondCost = 0;

		recommendRecordValue = 0;
		friendMsgValue = 0;

		// personal game data list
		// GameData list
		gamedataList.Clear ();
		// wear icon url list
		wearedUrlList.Clear ();
		// shop good list
		shopGoods.Clear();
		// my good list
		myGoodsDataList.Clear();

		// Flags that are cleared on every reset, not only at construction.
		isGangSDKInit = false;
		isFromBaike = false;
		isGangToFriend = false;

		// 当前游戏
		gameid = 0;
		gameIcon = string.Empty;
		bIsPlaying = false;
		bIsGameEnd = false;
		bIsGameOpen = false;

		// 当前房间
		curRoomData.roomid = -1;

		// Only curRoomData.roomid is reset, to -1 just above. The other fields of the current
		// RoomData keep their values. If UpdateRoomData has stored a caller's object, this mutates
		// that object.
		recoverSpeakUserID = -1;
		// -1 and 0 are the reset values for the room-member request timing pair.
		callRoomMemberRealTime = -1;
		callRoomMemberCoolDownTime = 0;

		// 广告次数
		adStonecountlimit = 0;
		adStonecount = 0;
		adStandingscountlimit = 0;
		adStandingscount = 0;

		// 清理数据列表
		wearedUrlList.Clear();
		// Clear keeps each list instance, so components holding these lists see them empty rather
		// than stale.
		gamedataList.Clear();
		shopGoods.Clear();
		myGoodsDataList.Clear();
		roomItemDataList.Clear();
		roomMemberDataList.Clear();
		giftItemDataList.Clear();
		chargeInfoDataList.Clear();
		vipInfoDataList.Clear();
		meiliRankItemDataList.Clear();
		scoreRankItemDataList.Clear();
		battleInfoRankItemDataList.Clear();
		recordItemDataList.Clear();

		// 比赛回放消息组
		replayNetMsgList.Clear();

		chatItemDataList.Clear();
		loudspeakerItemDataList.Clear();
		achievementItemDataList.Clear();
		// 称号
		titleItemDataList.Clear();
		recommendRecordList.Clear();

		// 比赛场
		ResetCompetitionData();

		gameRuleUrlList.Clear();
		// Refills the rule list with 14 empty strings, so indexes 0 to 13 are valid after every
		// reset and reads there never throw.
		for(int i = 0; i < 14; i++)
		{
			gameRuleUrlList.Add(string.Empty);
		}
	}

	/// <summary>
	/// Clears the competition lists and only the score list inside competitionScores. The
	/// CompetitionScores object itself is kept.
	/// </summary>
	public void ResetCompetitionData()
	{
		competitionMode = false;
		competitionGameID = 0;
		competitionInfoList.Clear();
		competitionGroupInfoList.Clear();
		competitionScores.raceScoreList.Clear();
	}

	/// <summary>
	/// When the roomid is already present, only title, nowNum, maxNum, timeOut and status are
	/// copied onto the existing entry. gameMode, teamMode and password keep their old values. An
	/// unknown room is added by reference. Example: an entry for room 7 with nowNum 2 becomes
	/// nowNum 3 when an update for room 7 with nowNum 3 arrives.
	/// </summary>
	public void UpdateRoomItemDataInRoomList(RoomItemData roomItemData)
	{
		for(int i = 0; i < roomItemDataList.Count; i++)
		{
			if(roomItemDataList[i].roomid == roomItemData.roomid)
			{
				roomItemDataList[i].title = roomItemData.title;
				roomItemDataList[i].nowNum = roomItemData.nowNum;
				roomItemDataList[i].maxNum = roomItemData.maxNum;
				roomItemDataList[i].timeOut = roomItemData.timeOut;
				roomItemDataList[i].status = roomItemData.status;
				return;
			}
		}

		roomItemDataList.Add(roomItemData);
	}

	// update room data
	public void UpdateRoomData(RoomData roomData)
	{
		// Stores the given object itself, so later edits through either reference affect both.
		curRoomData = roomData;
	}

	/// <summary>
	/// Returns the first entry with that roomid, or null if the room is not in the list.
	/// </summary>
	public RoomItemData GetRoomItemDataByID(int roomID)
	{
		for(int i = 0; i < roomItemDataList.Count; i++)
		{
			if(roomItemDataList[i].roomid == roomID)
			{
				return roomItemDataList[i];
			}
		}

		return null;
	}

	// update current room member
	public void UpdateRoomMemberData(RoomMemberData roomMemberData)
	{
		// Replaces the whole entry with the same userid, dropping any flags set on the old object
		// such as offLine or readyStatus. A new userid is appended.
		for(int i = 0; i < roomMemberDataList.Count; i++)
		{
			if(roomMemberDataList[i].userid == roomMemberData.userid)
			{
				roomMemberDataList[i] = roomMemberData;
				return;
			}
		}

		roomMemberDataList.Add(roomMemberData);
	}

	// update current room leave
	public void UpdateRoomMemberLeave(int userID)
	{
		// In the "Carcassonne" scene the member stays in the list with offLine set, so the seat
		// and user data remain available. In any other scene the member is removed at once. An
		// unknown userID does nothing.
		for(int i = 0; i < roomMemberDataList.Count; i++)
		{
			if(roomMemberDataList[i].userid == userID)
			{
				// 若果 游戏场景
				if(SceneManager.GetActiveScene().name == "Carcassonne")
				{
					roomMemberDataList[i].offLine = true;
				}
				else
				{
					roomMemberDataList.RemoveAt (i);
				}
				return;
			}
		}
	}

	public void ClearOffLineRoomMember()
	{
		// Walks backwards so that RemoveAt does not shift an unvisited element into the current
		// index. With [A offline, B offline], a forward loop would remove A, move B to index 0 and
		// skip it.
		for(int i = roomMemberDataList.Count - 1; i >= 0; i--)
		{
			if(roomMemberDataList[i].offLine)
			{
				roomMemberDataList.RemoveAt(i);
			}
		}
	}

	// reset room member ready flag
	public void ResetRoomMemberReadyStatus()
	{
		// Clears readyStatus on every member present.
		for(int i = 0; i < roomMemberDataList.Count; i++)
		{
			roomMemberDataList [i].readyStatus = false;
		}
	}

	// find room member nickName by user ID
	public string GetNickNameByUserid(int userID)
	{
		// Returns an empty string when the user is not in roomMemberDataList.
		for(int i = 0; i < roomMemberDataList.Count; i++)
		{
			if(roomMemberDataList [i].userid == userID)
			{
				return roomMemberDataList [i].nickName;
			}
		}

		return string.Empty;
	}

	// find room member icon image url by user ID
	public string GetAvatarUrlByUserid(int userID)
	{
		for(int i = 0; i < roomMemberDataList.Count; i++)
		{
			if(roomMemberDataList [i].userid == userID)
			{
				return roomMemberDataList [i].iconUrl;
			}
		}

		return string.Empty;
	}

	// find index of room member data by user ID
	public int GetIndexOfRoomMemberDataByUserID(int userID)
	{
		// -1 means not found. Check for it before using the result as an index.
		for(int i = 0; i < roomMemberDataList.Count; i++)
		{
			if(roomMemberDataList [i].userid == userID)
			{
				return i;
			}
		}

		return -1;
	}

	public RoomMemberData GetRoomMemberDataByUserID(int userID)
	{
		for(int i = 0; i < roomMemberDataList.Count; i++)
		{
			if(roomMemberDataList[i].userid == userID)
			{
				return roomMemberDataList[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Looks up this user's own entry by the userid field. After ResetData that field is -1, so the
	/// result is normally null until login data is set.
	/// </summary>
	public RoomMemberData GetCurRoomMemberData()
	{
		return GetRoomMemberDataByUserID(userid);
	}

	// update rank item data
	public void UpdateRankItemData(RankItemData rankItemData, List<RankItemData> rankItemDataList)
	{
		// Inserts or replaces in whichever rank list the caller passes, keyed by userid.
		for(int i = 0; i < rankItemDataList.Count; i++)
		{
			if(rankItemDataList[i].userid == rankItemData.userid)
			{
				rankItemDataList [i] = rankItemData;
				return;
			}
		}

		rankItemDataList.Add(rankItemData);
	}

	// get data by the same kind as current game
	public UserGameData GetCurUserGameData()
	{
		// Matches on the current gameid, which ResetData sets to 0. Returns null if no entry for
		// that game exists.
		for(int i = 0; i < gamedataList.Count; i++)
		{
			if(gamedataList[i].gameid == gameid)
			{
				return gamedataList[i];
			}
		}

		return null;
	}

	// update good data by good id
	public void UpdateGoodsData(GoodsData newGoodsData)
	{
		// Upserts into shopGoods by id, replacing the whole object when the id already exists.
		for(int i = 0; i < shopGoods.Count; i++)
		{
			if(shopGoods[i].id == newGoodsData.id)
			{
				shopGoods [i] = newGoodsData;
				return;
			}
		}

		shopGoods.Add(newGoodsData);
	}

	/// <summary>
	/// Same upsert as UpdateGoodsData, but for the owned-goods list.
	/// </summary>
	public void UpdateMyGoodsData(GoodsData newGoodsData)
	{
		for(int i = 0; i < myGoodsDataList.Count; i++)
		{
			if(myGoodsDataList[i].id == newGoodsData.id)
			{
				myGoodsDataList [i] = newGoodsData;
				return;
			}
		}

		myGoodsDataList.Add(newGoodsData);
	}

	public GoodsData GetMyGoodsDataByid(int id)
	{
		for(int i = 0; i < myGoodsDataList.Count; i++)
		{
			if(myGoodsDataList[i].id == id)
			{
				return myGoodsDataList[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Sets isweared to false on each owned item, in place on the stored objects.
	/// </summary>
	public void ResetAllMyGoodsDataWearedStatus()
	{
		for(int i = 0; i < myGoodsDataList.Count; i++)
		{
			myGoodsDataList[i].isweared = false;
		}
	}

	/// <summary>
	/// Upserts by id. ResetData never clears encyclopediaList, so entries survive a reset.
	/// </summary>
	public void UpdateGameItemData(GameItemData gameItemData)
	{
		for(int i = 0; i < encyclopediaList.Count; i++)
		{
			if(encyclopediaList[i].id == gameItemData.id)
			{
				encyclopediaList [i] = gameItemData;
				return;
			}
		}

		encyclopediaList.Add(gameItemData);
	}

	/// <summary>
	/// Upserts into fightList by id. This list is also not cleared by ResetData.
	/// </summary>
	public void UpdateFightGameItemData(GameItemData gameItemData)
	{
		for(int i = 0; i < fightList.Count; i++)
		{
			if(fightList[i].id == gameItemData.id)
			{
				fightList [i] = gameItemData;
				return;
			}
		}

		fightList.Add(gameItemData);
	}

	/// <summary>
	/// Upserts into infoList by id. This list is also not cleared by ResetData.
	/// </summary>
	public void UpdateInfoItemData(InfoItemData infoItemData)
	{
		for(int i = 0; i < infoList.Count; i++)
		{
			if(infoList[i].id == infoItemData.id)
			{
				infoList [i] = infoItemData;
				return;
			}
		}

		infoList.Add(infoItemData);
	}

	/// <summary>
	/// Upserts gifts by id. ResetData clears this list.
	/// </summary>
	public void UpdateGiftItemData(GiftItemData giftItemData)
	{
		for(int i = 0; i < giftItemDataList.Count; i++)
		{
			if(giftItemDataList[i].id == giftItemData.id)
			{
				giftItemDataList [i] = giftItemData;
				return;
			}
		}

		giftItemDataList.Add(giftItemData);
	}

	/// <summary>
	/// Upserts charge entries by id. ResetData clears this list.
	/// </summary>
	public void UpdateChargeInfoData(ChargeInfoData chargeInfoData)
	{
		for(int i = 0; i < chargeInfoDataList.Count; i++)
		{
			if(chargeInfoDataList[i].id == chargeInfoData.id)
			{
				chargeInfoDataList [i] = chargeInfoData;
				return;
			}
		}

		chargeInfoDataList.Add(chargeInfoData);
	}

	/// <summary>
	/// Upserts VIP entries by id. ResetData clears this list.
	/// </summary>
	public void UpdateVipInfoData(VIPInfoData vipInfoData)
	{
		for(int i = 0; i < vipInfoDataList.Count; i++)
		{
			if(vipInfoDataList[i].id == vipInfoData.id)
			{
				vipInfoDataList [i] = vipInfoData;
				return;
			}
		}

		vipInfoDataList.Add(vipInfoData);
	}

	/// <summary>
	/// The key is the friendid inside each entry's bean, not a field on the entry itself.
	/// </summary>
	public void UpdateGangFriendData(XPGangFriendBean gangFriendBean)
	{
		for (int i = 0; i < gangFriendList.Count; i++) {
			if (gangFriendList [i].bean.friendid == gangFriendBean.bean.friendid) {
				gangFriendList [i] = gangFriendBean;
				return;
			}
		}

		gangFriendList.Add (gangFriendBean);
	}
	
	/// <summary>
	/// The key is the userid inside each entry's bean. Matching entries are replaced and others are
	/// appended.
	/// </summary>
	public void UpdateRecentOnlineUsersData(XPRecentOnlineUserBean recentOnlineUserBean)
	{
		for (int i = 0; i < recentOnlineUsersList.Count; i++) {
			if (recentOnlineUsersList [i].bean.userid == recentOnlineUserBean.bean.userid) {
				recentOnlineUsersList [i] = recentOnlineUserBean;
				return;
			}
		}

		recentOnlineUsersList.Add (recentOnlineUserBean);
	}

	/// <summary>
	/// Compares the argument with series, not achievementid, so it returns the first achievement in
	/// that series, or null.
	/// </summary>
	public AchievementItemData GetAchievementItemDataByid(int id)
	{
		for(int i = 0; i < achievementItemDataList.Count; i++)
		{
			if(achievementItemDataList[i].series == id)
			{
				return achievementItemDataList[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the first tips entry for the game id, or null.
	/// </summary>
	public GameTips GetGameTipsByGameID(int id)
	{
		for (int i = 0; i < GameTipsList.Count; i++) {
			if (GameTipsList [i].tipsGameID == id) {
				return GameTipsList[i];
			}
		}

		return null;
	}

}
