/*
 * Holds the chat module's shared state in one lazily created instance. That state is the
 * recent-chat friend list, the messages of the open conversation, the full friend list and that
 * list grouped by tag, and the friend whose messages were last requested. Assigning
 * FriendDefaultList also rebuilds the grouped list, so the two stay in step only when set through
 * the property. TimeStampTranslate turns stored timestamps into the relative texts shown on friend
 * rows.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;


public class FriendData 
{
	private static FriendData instance = null;

	public List<FriendBean> friendList;
	public List<ChatMsgBean> chatMsgList;

	private List<FriendBean> friendDefaultList;

	public List<FriendBean> FriendDefaultList
	{
		get
		{
			return friendDefaultList;
		}
		set
		{
			friendDefaultList = value;
			// How the friends are grouped depends on the order of the assigned list, as
			// GroupBeanList explains.
			friendCreaterList = GroupBeanList(friendDefaultList);
		}
	}

	/// <summary>
	/// Holds one inner list per run of equal pinyin tags, and FriendListDlg cells read it.
	/// </summary>
	public List<List<FriendBean>> friendCreaterList;
	/// <summary>
	/// Set when a friend row is clicked, just before that friend's messages are requested.
	/// </summary>
	public FriendBean msgFriend;
	public enum MsgTypeEnum
	{
		Str = 1,
		voice=2,
		other=3,
	}

    public class ChatMsgBean
    {
		public int messagetype;
        public string fromgameuserid;
		public string togameuserid;
		public string fromnickname;
		public string tonickname;
		public string message;
		public string fromiconurl;
		public string toiconurl;
		public long createtime;

		public ChatMsgBean() { }
		
		public ChatMsgBean(int messagetype, string fromgameuserid, string fromnickname, string fromiconurl, string message)
		{
			this.messagetype = messagetype;
			this.fromgameuserid = fromgameuserid;
			this.fromnickname = fromnickname;
			this.fromiconurl = fromiconurl;
			this.message = message;
		}
	}

	public class FriendBean
	{
		public bool isOnline;
		public int userid;
		public int friendid;
		public string gameuserid;
		public string pinyin;
		public string nickname;
		public string notename;
		public string iconurl;
		public string message;
		public int messagetype;
		public long createtime;

		public FriendBean() { }

		/// <summary>
		/// The two constructors fill different fields: this one fills the recent-message fields,
		/// and the next one fills the tag used for grouping. Both store the id as text.
		/// </summary>
		public FriendBean(int userid, bool isOnline, string nickName, string avatarUrl, string recentMessage, long time)
		{
			gameuserid = userid.ToString();
			this.isOnline = isOnline;
			nickname = nickName;
			iconurl = avatarUrl;
			message = recentMessage;
			createtime = time;
		}

		public FriendBean(int userid,string tag,string nickName, string avatarUrl)
		{
			this.gameuserid = userid.ToString();
			pinyin = tag;
			nickname = nickName;
			iconurl = avatarUrl;
		}
	}

	/// <summary>
	/// Creates all four lists on the first call, so callers can use them without null checks.
	/// ResetFriendData clears the lists rather than replacing them, so references held elsewhere,
	/// such as FriendDlg.list, still point at the live lists.
	/// </summary>
	public static FriendData Instance()
	{
		if (instance == null)
		{
			instance = new FriendData();
			instance.friendList = new List<FriendBean>();
			instance.chatMsgList = new List<ChatMsgBean>();
			instance.friendDefaultList = new List<FriendBean>();
			instance.friendCreaterList = new List<List<FriendBean>>();
		}
		return instance;
	}

	public void ResetFriendData()
	{
		instance.friendList.Clear();
		instance.chatMsgList.Clear();
		instance.friendDefaultList.Clear();
		instance.friendCreaterList.Clear();
	}

	/// <summary>
	/// Splits the list into runs of adjacent items with equal pinyin, so the input must already be
	/// ordered by tag for each tag to form one group. For example, tags A, A, B, A give [[A, A],
	/// [B], [A]], and an empty list gives no groups.
	/// </summary>
	public List<List<FriendBean>> GroupBeanList(List<FriendBean> defaultList)
	{
		List<List<FriendBean>> defaultCreaterList = new List<List<FriendBean>>();
		for (int i=0;i< defaultList.Count;i++)
		{
			if(i>0)
			{
				FriendBean currItem = defaultList[i];
				List<FriendBean> preRowList = defaultCreaterList[defaultCreaterList.Count-1];
				FriendBean prItem = preRowList[preRowList.Count-1];
				if(currItem.pinyin==prItem.pinyin)
				{
					preRowList.Add(currItem);
				}
				else
				{
					defaultCreaterList.Add(new List<FriendBean>());
					defaultCreaterList[defaultCreaterList.Count - 1].Add(currItem);
				}
			}
			else
			{
				defaultCreaterList.Add(new List<FriendBean>());
				defaultCreaterList[defaultCreaterList.Count - 1].Add(defaultList[i]);
			}
		}
		return defaultCreaterList;
	}

	public string TimeStampTranslate(long createtime,bool isBeforeTime=false)
	{
		var startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
		// Appending four zeros multiplies the value by 10,000, which turns a millisecond count
		// into TimeSpan ticks of 100 ns. For example, 1500 becomes 15000000 ticks, or 1.5 seconds,
		// which is then added to the Unix epoch in local time.
		long stmp = long.Parse(createtime+ "0000");
		var timeSpan = new System.TimeSpan(stmp);
		DateTime time = startTime.Add(timeSpan);
		// With isBeforeTime set, the absolute time is returned in the current culture's default
		// format.
		if (isBeforeTime)
		{
			return time.ToString();
		}
		DateTime now = DateTime.Now;
		// Compares calendar fields from the largest down, and the first positive difference picks
		// the text. For example, now in March with a stamp from November of the previous year
		// gives 3 + 12 - 11 = 4 months.
		if (now.Year - time.Year > 0)
		{
			if(now.Year - time.Year > 1)
				return string.Format("{0}年前", now.Year - time.Year);
			return string.Format("{0}个月前", now.Month + 12 - time.Month);			
		}
		if (now.Month - time.Month > 0)
		{
			if(now.Month - time.Month>1)
				return string.Format("{0}个月前", now.Month - time.Month);
			// A one-month gap counts days as if every month had 30 days: now the 5th with a stamp
			// on the 28th gives 7 days.
			return string.Format("{0}天前", now.Day + 30 - time.Day);
		}
		if (now.Day - time.Day > 0)
			return string.Format("{0}天前", now.Day - time.Day);
		if (now.Hour - time.Hour > 0)
			return string.Format("{0}小时前", now.Hour - time.Hour);
		if (now.Minute - time.Minute > 0)
			return string.Format("{0}分钟前", now.Minute - time.Minute);
		// Reached when no field from year down to minute is ahead of the stamp.
		return "刚刚";
	}
}
