/*
 * Drives the app's social screens end to end through a Session: each test queues canned server
 * answers with session.Answer, taps UI paths, then checks found GameObjects, screen text and the
 * fields of recorded requests. OpenFriends, OpenInvite, PushInvite and PostGift build the shared
 * starting points: the friends page after login, the invite panel in room 2001, a MiPush
 * invitation and a room gift event. An answer must be queued before the tap that sends its
 * request. The tests rely on an answer written as a JSON array being served one element per
 * successive request, which is how they reach a success and then a refusal from the same service.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static BoardGame.Tests.CompetitionTests;
using static BoardGame.Tests.LoginTests;
using static BoardGame.Tests.RankTests;

namespace BoardGame.Tests
{
    // Social: friends and chat over the GangSDK friend API, follow, invitations, push, gifts in the room.
    public class SocialTests
    {
        const string ReUseUI = UIRoot + "/ReUseUI";
        /// <summary>
        /// The "(Clone)" suffix is the name Unity gives an instantiated prefab copy, so these paths
        /// only resolve once the list or chat has been created at runtime.
        /// </summary>
        const string FriendList = ReUseUI + "/FriendList(Clone)";
        const string Chat = ReUseUI + "/FriendChat(Clone)";

        /// <summary>
        /// Builds the GangSDK reply envelope with data inserted raw, so callers pass JSON text such
        /// as "[]" or "null"; for example, Gang("null", 0, "x") gives
        /// {"status":0,"message":"x","data":null}, while the defaults give a status 1 success.
        /// </summary>
        static string Gang(string data, int status = 1, string message = "")
        {
            return "{\"status\":" + status + ",\"message\":\"" + message + "\",\"data\":" + data + "}";
        }

        // Logged in on the Login scene, the friends page opened from the PK page on a chat list of Bob and Carol.
        static Session OpenFriends()
        {
            Session session = OpenLogin();
            LogIn(session);
            // Registered before the tap because opening the page requests the chat list; the first
            // row has messagetype 1 with a message, and the second has messagetype 2 and no
            // message, for the unsupported label.
            session.Answer("gangsdk", "GetFriendChatListFromGameService", Gang("[{\"gameuserid\":\"1002\",\"nickname\":\"Bob\",\"message\":\"来一局？\","
                + "\"messagetype\":1,\"createtime\":1765000000000},{\"gameuserid\":\"1003\",\"nickname\":\"Carol\",\"messagetype\":2,\"createtime\":1765000000000}]"));
            Tap(UIRoot + "/MainPanel/UpPanel/PK/ButtonFriend");
            // Waits for the second row, "FriendItem 1", so both chat rows exist before the session
            // is handed back.
            Assert.True(session.RunUntil(() => GameObject.Find(ReUseUI + "/Friend/Loop Vertical Scroll Rect/Content/FriendItem 1") != null));
            return session;
        }


        // Recent chats (an unsupported message type named so), the friend list grouped by letter, its search.
        [Fact]
        public void FriendsShowRecentChatsAndTheGroupedListWithItsSearch()
        {
            using var session = OpenFriends();
            const string Items = ReUseUI + "/Friend/Loop Vertical Scroll Rect/Content/";
            // Rows are numbered in the order of the answer; the type 2 row shows the fixed
            // unsupported label instead of a message.
            Assert.Equal(new[] { "Bob", "来一局？", "Carol", "[暂不支持的消息]" },
                new[] { "0/TextName", "0/TextLastMessage", "1/TextName", "1/TextLastMessage" }.Select(p => Text(session, Items + "FriendItem " + p)));
            // The PK page is gone, so the friends page replaced it rather than opening over it.
            Assert.Null(GameObject.Find(UIRoot + "/MainPanel/UpPanel/PK"));

            // Two friends share pinyin "B" and one has "C", which gives two letter groups, the
            // first holding two entries.
            session.Answer("gangsdk", "GetFriendListFromGameService", Gang("[{\"gameuserid\":\"1004\",\"pinyin\":\"B\",\"nickname\":\"Ben\"},"
                + "{\"gameuserid\":\"1002\",\"pinyin\":\"B\",\"nickname\":\"Bob\"},{\"gameuserid\":\"1003\",\"pinyin\":\"C\",\"nickname\":\"Carol\"}]"));
            Tap(ReUseUI + "/Friend/ImageHeader/ButtonFriendList");
            const string Groups = FriendList + "/Loop Vertical Scroll Rect/Content/";
            // Waiting for the second tag item confirms both groups were built; the chat page is
            // destroyed when the list opens.
            Assert.True(session.RunUntil(() => GameObject.Find(Groups + "FriendTagItem 1") != null));
            Assert.Null(GameObject.Find(ReUseUI + "/Friend"));
            Assert.Equal("B", Text(session, Groups + "FriendTagItem 0/TiTle/Text"));
            // Counts the direct children named friendItem(Clone) under the B tag: the two B
            // friends make 2.
            Assert.Equal(2, GameObject.Find(Groups + "FriendTagItem 0").transform.Cast<Transform>().Count(t => t.name == "friendItem(Clone)"));

            Tap(FriendList + "/ImageHeader/ButtonSearch");
            // An empty search only shows a warning.
            Assert.Contains("搜索内容不能为空", session.Screen());
            Write(FriendList + "/ImageHeader/InputField", "Zed");
            Tap(FriendList + "/ImageHeader/ButtonSearch");
            Assert.Contains("没有符合条件的好友", session.Screen());
            // "Car" matches only the C friend, so the list falls to one group: the second tag
            // disappears and the first now reads "C".
            Write(FriendList + "/ImageHeader/InputField", "Car");
            Tap(FriendList + "/ImageHeader/ButtonSearch");
            Assert.True(session.RunUntil(() => GameObject.Find(Groups + "FriendTagItem 1") == null));
            Assert.Equal("C", Text(session, Groups + "FriendTagItem 0/TiTle/Text"));
        }

        // The bottom bar's 社群 tab holds the friends page (no return button), which a pull refreshes in place. Error paths: an empty chat list
        // says so; a refused request shows the server's message.
        [Fact]
        public void EmptyOrRefusedFriendListsSaySo()
        {
            using var session = OpenLogin();
            LogIn(session);
            const string GangFriend = UIRoot + "/MainPanel/UpPanel/Gang/Friend";
            // Three answers served in turn to the successive chat-list loads below: one chat, an
            // empty list, then a status 0 refusal carrying the server's message.
            session.Answer("gangsdk", "GetFriendChatListFromGameService", "[" + Gang("[{\"gameuserid\":\"1002\",\"nickname\":\"Bob\",\"message\":\"在\",\"messagetype\":1,\"createtime\":1}]")
                + "," + Gang("[]") + "," + Gang("null", 0, "好友服务维护中") + "]");
            Tap(UIRoot + "/MainPanel/BottomPanel/ButtonGang");
            Assert.NotNull(GameObject.Find(GangFriend + "/ImageHeader/ButtonFriendList"));
            // The copy hosted by the bottom bar has no return button, unlike the one opened from
            // the PK page.
            Assert.Null(GameObject.Find(GangFriend + "/ImageHeader/ButtonReturn"));
            session.RunFor(0.5f);
            // A drag of -100 on the scroll rect is the pull that reloads the list; Drag must
            // report that it reached the object.
            Assert.True(UnityStandIn.Person.Drag(GameObject.Find(GangFriend + "/Loop Vertical Scroll Rect"), -100));
            Assert.True(session.RunUntil(() => GameObject.Find(GangFriend + "/Loop Vertical Scroll Rect/Content/FriendItem 0") != null));
            // The reload fills the tab's own list and does not instantiate the shared ReUseUI
            // friends page.
            Assert.Null(GameObject.Find(ReUseUI + "/Friend"));
            Tap(UIRoot + "/MainPanel/BottomPanel/ButtonPK");
            Tap(UIRoot + "/MainPanel/UpPanel/PK/ButtonFriend");
            // The PK page's friends button now gets the empty answer, and its pull gets the
            // refusal.
            Assert.True(session.Shows("未检索到好友信息"));
            Assert.True(UnityStandIn.Person.Drag(GameObject.Find(ReUseUI + "/Friend/Loop Vertical Scroll Rect"), -100));
            Assert.True(session.Shows("好友服务维护中"));
        }

        // A recent chat opens the messages with that friend; a sent message is added once the server takes it,
        // an empty one is not sent, a refused one shows the server's message; return goes back to the chats.
        [Fact]
        public void ChatWithAFriendShowsAndSendsMessages()
        {
            using var session = OpenFriends();
            // One message comes from 1002 and one from 1001, the logged-in user, so the chat shows
            // both sides.
            session.Answer("gangsdk", "GetFriendMessageListFromGameService", Gang("[{\"messagetype\":1,\"fromgameuserid\":\"1002\",\"fromnickname\":\"Bob\",\"message\":\"来一局？\"},"
                + "{\"messagetype\":1,\"fromgameuserid\":\"1001\",\"fromnickname\":\"Alice\",\"message\":\"等我\"}]"));
            // The first send is accepted and the second refused with a message.
            session.Answer("gangsdk", "SendMessageFromGameService", "[" + Gang("null") + "," + Gang("null", 0, "对方已不是你的好友") + "]");
            // A click on the whole row, not on a button, opens the chat.
            Assert.True(UnityStandIn.Person.Click(GameObject.Find(ReUseUI + "/Friend/Loop Vertical Scroll Rect/Content/FriendItem 0")));
            Assert.True(session.RunUntil(() => GameObject.Find(Chat) != null && Text(session, Chat + "/ImageHeader/TextTitle") == "Bob"));
            Assert.Null(GameObject.Find(ReUseUI + "/Friend"));
            // The message-list request carries the clicked row's gameuserid as friendid.
            Assert.Equal("1002", session.Server.Requests.Last().Body["friendid"].ToString());
            // Joins the TextContent of the active children in order with "|", so the message order
            // and count are checked in one string.
            string Messages() => string.Join("|", GameObject.Find(Chat + "/ChatList/Viewport/Content").transform.Cast<Transform>()
                .Where(t => t.gameObject.activeSelf).Select(t => t.Find("ImageContent/TextContent").GetComponent<Text>().text));
            Assert.Equal("来一局？|等我", Messages());

            Tap(Chat + "/ButtonSend");
            Assert.Contains("发送内容不能为空", session.Screen());
            // An empty send never reaches the server.
            Assert.DoesNotContain("gangsdk/SendMessageFromGameService", session.Services);
            Write(Chat + "/InputField", "好啊");
            Tap(Chat + "/ButtonSend");
            // The sent text is appended only after the server accepts it, and the input is then
            // cleared.
            Assert.True(session.RunUntil(() => Messages() == "来一局？|等我|好啊"));
            Assert.Equal("", GameObject.Find(Chat + "/InputField").GetComponent<InputField>().text);
            Write(Chat + "/InputField", "在吗");
            Tap(Chat + "/ButtonSend");
            Assert.True(session.Shows("对方已不是你的好友"));
            // After the refusal the list keeps its three messages; the refused text is not added.
            Assert.Equal("来一局？|等我|好啊", Messages());

            Tap(Chat + "/ImageHeader/ButtonReturn");
            Assert.True(session.RunUntil(() => GameObject.Find(Chat) == null && GameObject.Find(ReUseUI + "/Friend") != null));
        }
    
        // A MiPush notification the person taps: an invitation of Bob (inviteid 7) into room 2001 of Stones.
        static void PushInvite()
        {
            // Posts to the object "XLMiPush" as a native plugin would; extra carries inviteid 7,
            // gameid 3, roomid 2001 and password pw, the values later tests expect to see in
            // requests.
            AndroidJavaObject.UnitySendMessage("XLMiPush", "onMessageReceived", "{\"cmd\":10,\"result\":0,\"data\":{\"description\":\"Bob\",\"extra\":"
                + "{\"pushtype\":\"1001\",\"inviteid\":\"7\",\"gameid\":\"3\",\"roomid\":\"2001\",\"password\":\"pw\"}}}");
        }

        // In the hall: the pushed invitation shows the inviter; go checks the unlock first: locked, it says so and
        // stays; unlocked, it accepts the invitation and joins the room.
        [Fact]
        public void InvitationInTheHallChecksTheUnlockThenJoinsTheRoom()
        {
            using var session = HallTests.EnterHall();
            // The first unlock check answers locked, the second unlocked.
            session.Answer("BoardGame", "encyclopaedia/CheckGameUnlocked", "[{\"status\":1,\"msg\":\"\",\"data\":{\"unLocked\":false}},"
                + Ok + "{\"unLocked\":true}}]");
            session.Answer("UpdateInviteStateService", LaunchTests.Empty);
            session.Answer("JoinRoomService", HallTests.Room(2001));
            PushInvite();
            Assert.True(session.RunUntil(() => GameObject.Find("/Canvas/ReceiveInviteDlg") != null));
            Assert.Equal("Bob", Text(session, "/Canvas/ReceiveInviteDlg/TextName"));

            Tap("/Canvas/ReceiveInviteDlg/ButtonGo");
            Assert.True(session.Shows("你没有解锁该游戏，请解锁后加入"));
            // The push's gameid 3 is sent as boardGameId, and no invite state is sent while the
            // game is locked.
            Assert.Equal("3", session.Field("encyclopaedia/CheckGameUnlocked", "boardGameId"));
            Assert.DoesNotContain("UpdateInviteStateService", session.Services);
            Assert.NotNull(GameObject.Find("/Canvas/ReceiveInviteDlg"));

            // The second go finds the game unlocked: it accepts the invitation (state 1) and joins
            // with the password from the push.
            Tap("/Canvas/ReceiveInviteDlg/ButtonGo");
            HallTests.AssertInRoom(session, 2001);
            Assert.Equal(new[] { "7", "1" }, new[] { "inviteid", "invitestate" }.Select(f => session.Field("UpdateInviteStateService", f)));
            Assert.Equal("pw", session.Field("JoinRoomService", "password"));
        }

        // On the Login scene: before the login an invitation shows nothing; after it, it is a pop-up; declined, the
        // server is told (state 2) and the pop-up closes.
        [Fact]
        public void InvitationOnTheLoginSceneWaitsForTheLoginAndCanBeDeclined()
        {
            using var session = OpenLogin();
            session.Answer("UpdateInviteStateService", LaunchTests.Empty);
            PushInvite();
            // Before login the push is only stored on NetManager's userData.pushData; no pop-up is
            // shown.
            session.RunFor(0.5f);
            Assert.Null(GameObject.Find(UIRoot + "/PopWindow/ReceiveInviteDlg"));
            Assert.Equal("7", NetManager.Instance().userData.pushData.inviteid);

            LogIn(session);
            PushInvite();
            // On this scene the pop-up opens under PopWindow of the UI root, not under /Canvas as
            // in the hall.
            Assert.True(session.RunUntil(() => GameObject.Find(UIRoot + "/PopWindow/ReceiveInviteDlg") != null));
            Tap(UIRoot + "/PopWindow/ReceiveInviteDlg/ButtonCancel");
            Assert.True(session.RunUntil(() => session.Services.Contains("UpdateInviteStateService")));
            // Declining sends state 2, where accepting sent 1.
            Assert.Equal("2", session.Field("UpdateInviteStateService", "invitestate"));
            Assert.True(session.RunUntil(() => GameObject.Find(UIRoot + "/PopWindow/ReceiveInviteDlg") == null));
        }

        // The push service registers at start (alias = the device), the previous account is unset, the logged-in
        // user's id becomes the account and is kept for the next start.
        [Fact]
        public void PushRegistrationSetsTheUserAsTheAccount()
        {
            // Cleared first so that the native calls checked below are those of this start only.
            AndroidJavaObject.Calls.Clear();
            using var session = HallTests.StartLoggedIn(LaunchTests.Empty);
            // An earlier account "999" is stored so that registration has one to unset.
            PlayerPrefs.SetString("XLMiPushAccount", "999");
            Assert.True(session.RunUntil(() => PlayerPrefs.GetString("XLMiPushAccount") == "1001"));
            // Keeps the MiPush calls and strips a fixed 23-character prefix so each entry compares
            // as method(args).
            string[] calls = AndroidJavaObject.Calls.Where(c => c.StartsWith("com.xl.mipush")).Select(c => c.Substring(23)).ToArray();
            // Initialisation must be the first MiPush call.
            Assert.Equal("initMiPush(YOUR_MIPUSH_APP_ID, YOUR_MIPUSH_APP_KEY)", calls[0]);
            Assert.Contains("setAlias(standin-device-0001)", calls);
            Assert.True(System.Array.IndexOf(calls, "unsetAccount(999)") < System.Array.IndexOf(calls, "setAccount(1001)"));
            // Needed beside the order check because IndexOf returns -1 for a missing call, and -1
            // would pass that check.
            Assert.True(System.Array.IndexOf(calls, "unsetAccount(999)") >= 0);
        }
    
        const string Invite = "/Canvas/Room/Invite";

        // In room 2001 of the hall, the invitation panel opened on the GangSDK friends the native library hands back.
        static Session OpenInvite(string gangFriends)
        {
            // Sets the GangSDK friend list the invite panel will receive; this must happen before
            // the hall is entered.
            GangSDKUnity.GangUnityStandIn.SetFriends(gangFriends);
            Session session = HallTests.EnterHall();
            session.Answer("JoinRoomService", HallTests.Room(2001));
            Tap("/Canvas/Hall/ScrollView/Content/RoomItem 0");
            HallTests.AssertInRoom(session, 2001);
            // InviteUserService is answered ahead of time for the tests that send an invitation.
            session.Answer("InviteUserService", LaunchTests.Empty);
            Tap("/Canvas/Room/ImageTop/ButtonInvite");
            // A tenth of a second lets the panel build its list before the caller inspects it.
            session.RunFor(0.1f);
            return session;
        }

        // Community friends: none picked is refused; a picked one is invited with the room's data and the panel closes.
        [Fact]
        public void InviteCommunityFriendsIntoMyRoom()
        {
            using var session = OpenInvite("[{\"friendid\":\"g1002\",\"gameuserid\":\"1002\",\"nickname\":\"Bob\"},{\"friendid\":\"g1003\",\"gameuserid\":\"1003\",\"nickname\":\"Carol\"}]");
            Assert.Equal("Carol", Text(session, Invite + "/Info/ScrollView/Content/InvitePlayerItem 1/Head/Nickname"));
            Tap(Invite + "/ButtonInvite");
            Assert.Contains("你还没有选择好友~！", session.Screen());
            Tap(Invite + "/Info/ScrollView/Content/InvitePlayerItem 1");
            Tap(Invite + "/ButtonInvite");
            Assert.True(session.Shows("邀请成功"));
            // targetuserids takes the gameuserid (1003), not the friendid, and the room id and
            // password come from the joined room; invitetype 1 marks friends, where recent players
            // use 2.
            Assert.Equal(new[] { "1003", "2001", "pw", "1" },
                new[] { "targetuserids", "roomid", "password", "invitetype" }.Select(f => session.Field("InviteUserService", f)));
            Assert.Null(GameObject.Find(Invite));
        }

        // Error paths and recent players: no community friends says so; no recent players says so; a picked recent
        // player is invited.
        [Fact]
        public void InviteRecentPlayersWhenThereAreNoFriends()
        {
            using var session = OpenInvite("[]");
            Assert.Contains("你还有没添加好友，请前往社群添加", session.Screen());
            // The first recent-players request gets an empty list and the second gets two players.
            session.Answer("QueryRecentOnlineUsers", "[" + LaunchTests.Empty + ",{\"status\":1,\"msg\":\"\",\"data\":[{\"userid\":1005,\"nickname\":\"Dave\"},"
                + "{\"userid\":1006,\"nickname\":\"Eve\"}]}]");
            Tap(Invite + "/Info/ToggleGroup/ToggleRecent");
            Assert.True(session.Shows("暂时没有符合的玩家"));
            // Switching tabs away and back sends the request again, which gets the second answer.
            Tap(Invite + "/Info/ToggleGroup/ToggleFriend");
            Tap(Invite + "/Info/ToggleGroup/ToggleRecent");
            Assert.True(session.RunUntil(() => GameObject.Find(Invite + "/Info/ScrollView/Content/InvitePlayerItem 1") != null));
            Assert.Equal("Eve", Text(session, Invite + "/Info/ScrollView/Content/InvitePlayerItem 1/Head/Nickname"));
            Tap(Invite + "/ButtonInvite");
            Assert.Contains("你还没有选择玩家~！", session.Screen());
            Tap(Invite + "/Info/ScrollView/Content/InvitePlayerItem 1");
            Tap(Invite + "/ButtonInvite");
            Assert.True(session.RunUntil(() => session.Services.Contains("InviteUserService")));
            // The second recent player (1006) is invited with invitetype 2.
            Assert.Equal(new[] { "1006", "2" }, new[] { "targetuserids", "invitetype" }.Select(f => session.Field("InviteUserService", f)));
        }

        // Calling the room's members: done, the button waits out the server's cool-down; a refusal shows the message.
        [Fact]
        public void CallRoomMembersCoolsDown()
        {
            using var session = OpenInvite("[]");
            Tap(Invite + "/ButtonClose");
            // The successful call returns a delay of "20" as a string; the second call is refused.
            session.Answer("InviteRecentService", "[{\"status\":1,\"msg\":\"\",\"data\":{\"delay\":\"20\"}},{\"status\":0,\"msg\":\"召集太频繁\",\"data\":null}]");
            const string Call = "/Canvas/Room/ImageTop/ButtonCall";
            Tap(Call);
            Assert.True(session.Shows("邀请成功"));
            Assert.Equal("2", session.Field("InviteRecentService", "invitetype"));
            Assert.False(GameObject.Find(Call).GetComponent<Button>().interactable);
            Assert.NotNull(GameObject.Find(Call + "/ImageCoolDown"));
            // Still locked after 10 s and free after 21 s, which brackets the 20-second delay.
            session.RunFor(10);
            Assert.False(GameObject.Find(Call).GetComponent<Button>().interactable);
            session.RunFor(11);
            Assert.True(GameObject.Find(Call).GetComponent<Button>().interactable);
            Assert.Null(GameObject.Find(Call + "/ImageCoolDown"));
            Tap(Call);
            Assert.True(session.Shows("召集太频繁"));
        }
    
        // Following a friend asks for his room: none, or a game this version lacks, says so; in a room, the hall
        // opens and joins it.
        [Fact]
        public void FollowAFriendIntoHisRoom()
        {
            using var session = OpenFriends();
            // Three room lookups in turn: not in a room, a room of gameid 20 that this build
            // lacks, and gameid 3 in room 2001 with a password.
            session.Answer("GetUserRoomInfoService", "[" + LaunchTests.Empty + ",{\"status\":1,\"msg\":\"\",\"data\":{\"gameid\":20,\"roomid\":2009,\"password\":\"\"}},"
                + Ok + "{\"gameid\":3,\"roomid\":2001,\"password\":\"pw\"}}]");
            // An empty room list is queued for the hall that opens when the follow succeeds.
            session.Answer("GetRoomListService", Ok + "{\"page\":1,\"total\":0,\"content\":[]}}");
            session.Answer("JoinRoomService", HallTests.Room(2001));
            const string Follow = ReUseUI + "/Friend/Loop Vertical Scroll Rect/Content/FriendItem 0/ButtonFollow";
            Tap(Follow);
            Assert.True(session.Shows("当前用户不在游戏房间"));
            Assert.Equal("1002", session.Field("GetUserRoomInfoService", "targetuserid"));
            Tap(Follow);
            Assert.True(session.Shows("当前版本不支持,请更新"));
            // The unsupported game leaves the person on the Login scene.
            Assert.Equal("Login", session.Scene);
            Tap(Follow);
            Assert.True(session.RunUntil(() => session.Scene == "Hall"));
            HallTests.AssertInRoom(session, 2001);
            Assert.Equal("pw", session.Field("JoinRoomService", "password"));
        }
    
        static void PostGift(int from, int to, int giftid)
        {
            // The body is a JSON string inside the JSON message, so its quotes are escaped twice;
            // PostGift(1001, 1002, 3) gives the body
            // {"userid":1001,"targetuserid":1002,"giftid":3}.
            XMPP.RoomServer.Post("2001", "{\"code\":107,\"fromserver\":true,\"timestamp\":1,\"body\":\"{\\\"userid\\\":" + from
                + ",\\\"targetuserid\\\":" + to + ",\\\"giftid\\\":" + giftid + "}\"}");
        }

        // In the room: a tap on a member lists the server's gifts with their prices; a tap on one sends it to him
        // and closes the list; the room's 107 plays the gift flying (mine and another's); a refused send shows the message.
        [Fact]
        public void SendAGiftInTheRoom()
        {
            using var session = OpenInvite("[]");
            Tap(Invite + "/ButtonClose");
            // Items are named GiftItem plus the id; the cost label shows the currency with the
            // nonzero price: 10 gold for gift 1 and 5 stones for gift 3.
            session.Answer("GetGiftListService", Ok + "[{\"id\":1,\"title\":\"鲜花\",\"info\":\"\",\"iconurl\":\"\",\"meili\":1,\"stone\":0,\"gold\":10},"
                + "{\"id\":3,\"title\":\"跑车\",\"info\":\"\",\"iconurl\":\"\",\"meili\":10,\"stone\":5,\"gold\":0}]}");
            // The first send succeeds and the second is refused for lack of stones.
            session.Answer("SendGiftService", "[" + LaunchTests.Empty + ",{\"status\":0,\"msg\":\"钻石不足\",\"data\":null}]");
            const string Gifts = "/Canvas/Room/ImageGift/ImageBg/Content/";
            Tap("/Canvas/Room/PlayerInfoRoot/Seat1/ButtonAvatar");
            Assert.True(session.RunUntil(() => GameObject.Find(Gifts + "GiftItem3") != null));
            Assert.Equal(new[] { "鲜花", "10金币", "跑车", "5钻石" },
                new[] { "GiftItem1/TextTitle", "GiftItem1/TextCost", "GiftItem3/TextTitle", "GiftItem3/TextCost" }.Select(p => Text(session, Gifts + p)));
            Tap(Gifts + "GiftItem3");
            Assert.True(session.RunUntil(() => session.Services.Contains("SendGiftService")));
            // Seat1 holds member 1002, who becomes the target.
            Assert.Equal(new[] { "3", "1002", "2001" }, new[] { "giftid", "targetuserid", "roomid" }.Select(f => session.Field("SendGiftService", f)));
            Assert.Null(GameObject.Find("/Canvas/Room/ImageGift/ImageBg"));

            PostGift(1001, 1002, 3);
            Assert.True(session.RunUntil(() => GameObject.Find("/Canvas/ImageGift3(Clone)") != null));
            // The flying gift is created on the Canvas and must be gone within 4 seconds.
            Assert.True(session.RunUntil(() => GameObject.Find("/Canvas/ImageGift3(Clone)") == null, 4));
            PostGift(1002, 1001, 1);
            Assert.True(session.RunUntil(() => GameObject.Find("/Canvas/ImageGift1(Clone)") != null));

            Tap("/Canvas/Room/PlayerInfoRoot/Seat1/ButtonAvatar");
            Assert.True(session.RunUntil(() => GameObject.Find(Gifts + "GiftItem3") != null));
            // Opening the list again must not add a second active copy of the same gift item.
            Assert.Single(GameObject.Find("/Canvas/Room/ImageGift/ImageBg/Content").transform.Cast<Transform>(), t => t.gameObject.activeSelf && t.name == "GiftItem3");
            Tap(Gifts + "GiftItem3");
            Assert.True(session.Shows("钻石不足"));
        }
    }
}
