using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using static BoardGame.Tests.CompetitionTests;
using static BoardGame.Tests.LoginTests;

namespace BoardGame.Tests
{
    // The hall of a game: from Splash with a saved account, on the server stand-in's answers.
    public class HallTests
    {
        /// <summary>
        /// The body is a JSON string inside the message, so its quotes are escaped twice. Alice
        /// sits in seat 0 not ready, Bob in seat 1 ready.
        /// </summary>
        internal const string Members = "{\"code\":101,\"fromserver\":true,\"timestamp\":1,\"body\":\"{\\\"playerlist\\\":["
            + "{\\\"userid\\\":1001,\\\"nickname\\\":\\\"Alice\\\",\\\"iconurl\\\":\\\"\\\",\\\"seatnum\\\":0,\\\"isready\\\":false,\\\"isonline\\\":true},"
            + "{\\\"userid\\\":1002,\\\"nickname\\\":\\\"Bob\\\",\\\"iconurl\\\":\\\"\\\",\\\"seatnum\\\":1,\\\"isready\\\":true,\\\"isonline\\\":true}]}\"}";

        // A page of the room list: rooms first..first+count-1 of total; room 2002 has a password.
        static string Rooms(int page, int total, int first, int count)
        {
            // Room i has id 2000+i and the title 房间i. Odd i get status 1, and only room 2 has a
            // password. Rooms(1, 3, 1, 3) gives 2001–2003, with the locked one at RoomItem 1.
            var rooms = Enumerable.Range(first, count).Select(i => "{\"roomid\":" + (2000 + i) + ",\"title\":\"房间" + i
                + "\",\"nownum\":1,\"maxnum\":2,\"timeout\":45,\"status\":" + (i % 2) + ",\"gamemode\":0,\"teammode\":0"
                + (i == 2 ? ",\"password\":\"1\"}" : "}"));
            // lightAchievement is what lights the red dot on the achievement button.
            return Ok + "{\"page\":" + page + ",\"total\":" + total
                + ",\"custom\":{\"lightAchievement\":true},\"content\":[" + string.Join(",", rooms) + "]}}";
        }

        // The server's answer naming the room to join (create, join, quick join, check user in room).
        internal static string Room(int roomid, int gameid = 3)
        {
            // The title is derived from the id the same way as in Rooms, so Room(2004) is 房间4,
            // which AssertInRoom expects. chatid is the id as text and names the XMPP room.
            return Ok + "{\"roomid\":" + roomid + ",\"title\":\"房间" + (roomid - 2000)
                + "\",\"nownum\":1,\"maxnum\":2,\"timeout\":45,\"status\":0,\"gameid\":" + gameid + ",\"gamemode\":0,\"teammode\":0,\"chatid\":\""
                + roomid + "\",\"host\":\"localhost\",\"port\":5222,\"nickname\":\"Alice\",\"chatservice\":\"conference.localhost\",\"password\":\"pw\"}}";
        }

        // Starts from Splash with a saved account (the rank prompt seen); the server says whether the user is still in a room.
        internal static Session StartLoggedIn(string inRoom, string roomList = null, string sysConfig = null)
        {
            var session = new Session();
            // The saved account makes Splash log in by itself. The password is stored already
            // hashed.
            PlayerPrefs.SetString("account", "13800000000");
            PlayerPrefs.SetString("password", MD5Encrypt.Encrypt("secret"));
            PlayerPrefs.SetString("logintype", "1");
            PlayerPrefs.SetInt("StonesGuide", 1);
            PlayerPrefs.SetInt("isShowRankList", 1);
            session.Answer("GetSysConfigService", sysConfig ?? LaunchTests.SysConfig);
            session.Answer("LoginService", LaunchTests.Login);
            session.Answer("ChangeActiveService", LaunchTests.Empty);
            // One answer serves both services: a room answer makes the login re-join that room,
            // while Empty means the user is in none.
            session.Answer("CheckUserInRoomService", inRoom);
            session.Answer("JoinRoomService", inRoom);
            session.Answer("GetRoomListService", roomList ?? Rooms(1, 3, 1, 3));
            // All answers are queued before Start because Splash sends its requests at once.
            session.Start();
            return session;
        }

        // Waits in the hall until its room list is shown.
        internal static Session EnterHall()
        {
            Session session = StartLoggedIn(LaunchTests.Empty);
            // Besides the list, this waits past 2.5 s of game time. Clicks within 2.5 s of a join
            // attempt are refused, as the locked-room test shows.
            Assert.True(session.RunUntil(() => session.Find("/Canvas/Hall/ScrollView/Content/RoomItem 0") != null && Time.time > 2.5f));
            return session;
        }

        // The room panel is shown with the members the room server posts.
        internal static void AssertInRoom(Session session, int roomid)
        {
            Assert.True(session.RunUntil(() => session.Find("/Canvas/Room") != null));
            // Joined rooms are kept by their id as text.
            Assert.Contains(roomid.ToString(), XMPP.RoomServer.JoinedRooms);
            Assert.Null(session.Find("/Canvas/Hall"));
            // Members are posted only after the join. Bob is awaited, and Alice then has to be on
            // the same screen.
            XMPP.RoomServer.Post(roomid.ToString(), Members);
            Assert.True(session.Shows("TextName \"Bob\""));
            Assert.Contains("TextName \"Alice\"", session.Screen());
            Assert.Equal("房间" + (roomid - 2000), session.Find("/Canvas/Room/ImageTop/Title").GetComponent<Text>().text);
        }

        // The hall lists the first page; "next page" asks for page 2 and appends it; past the last page it says so.
        [Fact]
        public void RoomListShowsPagesUntilTheLast()
        {
            // Of 20 rooms, 18 come on page 1. Page 2 adds rooms 19–20 as items 18–19, and after
            // that every room is shown.
            using var session = StartLoggedIn(LaunchTests.Empty, Rooms(1, 20, 1, 18));
            Assert.True(session.RunUntil(() => session.Find("/Canvas/Hall/ScrollView/Content/RoomItem 17") != null));
            // Item 1 is room 2, the only one with a password.
            Assert.Equal("房间2", session.Find("/Canvas/Hall/ScrollView/Content/RoomItem 1/TextTitle").GetComponent<Text>().text);
            Assert.NotNull(session.Find("/Canvas/Hall/ScrollView/Content/RoomItem 1/ImageLock"));
            Assert.Null(session.Find("/Canvas/Hall/ScrollView/Content/RoomItem 0/ImageLock"));
            // Item 0 is room 1, whose odd number gives status 1.
            Assert.Contains("已开始", session.Find("/Canvas/Hall/ScrollView/Content/RoomItem 0/TextStatus").GetComponent<Text>().text);
            Assert.NotNull(session.Find("/Canvas/HallBottom/ButtonAchievement/ImageRedDot"));

            session.Answer("GetRoomListService", Rooms(2, 20, 19, 2));
            Tap("/Canvas/Hall/ButtonNextPage");
            Assert.True(session.RunUntil(() => session.Find("/Canvas/Hall/ScrollView/Content/RoomItem 19") != null));
            Assert.Equal("房间20", session.Find("/Canvas/Hall/ScrollView/Content/RoomItem 19/TextTitle").GetComponent<Text>().text);
            Assert.Equal("2", session.Field("GetRoomListService", "page"));

            Tap("/Canvas/Hall/ButtonNextPage");
            Assert.True(session.Shows("没有更多房间了"));
            // With all 20 rooms shown, the last tap must not send a third list request.
            Assert.Equal(2, session.Services.Count(s => s == "GetRoomListService"));
        }

        // A room without a password is joined at once: the server's answer names the XMPP room, the Room panel shows its members.
        [Fact]
        public void ClickingAnOpenRoomJoinsIt()
        {
            using var session = EnterHall();
            session.Answer("JoinRoomService", Room(2001));
            Tap("/Canvas/Hall/ScrollView/Content/RoomItem 0");

            AssertInRoom(session, 2001);
            var join = session.Server.Requests.Single(r => r.Service == "JoinRoomService").Body;
            Assert.Equal(2001, (int)join["roomid"]);
            // An open room is joined with an empty password, not a missing one.
            Assert.Equal("", (string)join["password"]);
        }

        // A locked room asks for its password; a wrong one shows the server's message and reloads the list;
        // a second click within 2.5 s is refused; the right one joins.
        [Fact]
        public void LockedRoomAsksForThePasswordAndShowsTheServersRefusal()
        {
            using var session = EnterHall();
            session.Answer("JoinRoomService", "{\"status\":0,\"msg\":\"房间密码错误\",\"data\":null}");
            Tap("/Canvas/Hall/ScrollView/Content/RoomItem 1");
            Assert.NotNull(session.Find("/Canvas/Hall/AskInputPwd"));
            // The join is sent only after the password is entered.
            Assert.DoesNotContain("JoinRoomService", session.Services);
            Write("/Canvas/Hall/AskInputPwd/InputField", "000");
            Tap("/Canvas/Hall/AskInputPwd/ButtonSure");

            Assert.True(session.Shows("房间密码错误"));
            // A refused join reloads the list, which is the second GetRoomListService.
            Assert.True(session.RunUntil(() => session.Services.Count(s => s == "GetRoomListService") == 2));
            Assert.Equal("000", (string)session.Server.Requests.Single(r => r.Service == "JoinRoomService").Body["password"]);
            Assert.Null(session.Find("/Canvas/Hall/AskInputPwd"));
            Assert.Empty(XMPP.RoomServer.JoinedRooms);

            // This click comes within 2.5 s of the refused join, so it is refused without asking
            // for the password.
            Tap("/Canvas/Hall/ScrollView/Content/RoomItem 1");
            Assert.True(session.Shows("进出房间速度过快，请稍等再进"));
            Assert.Null(session.Find("/Canvas/Hall/AskInputPwd"));

            // After the hold-off has passed, the same room can be tried again.
            session.RunFor(2.5f);
            session.Answer("JoinRoomService", Room(2002));
            Tap("/Canvas/Hall/ScrollView/Content/RoomItem 1");
            Write("/Canvas/Hall/AskInputPwd/InputField", "1");
            Tap("/Canvas/Hall/AskInputPwd/ButtonSure");
            AssertInRoom(session, 2002);
            Assert.Equal("1", session.Field("JoinRoomService", "password"));
        }

        // The create dialog shows the prices of the system config and checks the name; a good name creates and joins the room.
        [Fact]
        public void CreateRoomChecksTheNameThenCreatesAndJoins()
        {
            using var session = EnterHall();
            Tap("/Canvas/Hall/ButtonCreateRoom");
            Assert.True(session.RunUntil(() => session.Find("/Canvas/CreateRoom") != null));
            Assert.Equal("创建房间需消耗  <color=#0098d7ff>0</color>", session.Find("/Canvas/CreateRoom/ImageBG/subRoot/TextCost").GetComponent<Text>().text);
            Assert.Equal("5", session.Find("/Canvas/CreateRoom/ImageBG/subRoot/ImageDiamond/Text").GetComponent<Text>().text);

            Tap("/Canvas/CreateRoom/ImageBG/ButtonCreate");
            Assert.True(session.Shows("房间名字不可为空"));
            // Eight characters are one over the limit of 7, so neither attempt may reach the
            // server.
            Write("/Canvas/CreateRoom/ImageBG/subRoot/InputFieldRoomName", "一二三四五六七八");
            Tap("/Canvas/CreateRoom/ImageBG/ButtonCreate");
            Assert.True(session.Shows("房间名字不得大于7个字"));
            Assert.DoesNotContain("CreateRoomService", session.Services);

            session.Answer("CreateRoomService", Room(2004));
            Write("/Canvas/CreateRoom/ImageBG/subRoot/InputFieldRoomName", "房间4");
            Write("/Canvas/CreateRoom/ImageBG/subRoot/InputFieldRoomPwd", "pw");
            Assert.Null(session.Find("/Canvas/CreateRoom/ImageBG/subRoot/NumList"));
            Tap("/Canvas/CreateRoom/ImageBG/subRoot/Button2V2");
            Tap("/Canvas/CreateRoom/ImageBG/subRoot/ButtonTime");
            Tap("/Canvas/CreateRoom/ImageBG/subRoot/TimeList/Button60");
            Assert.Equal("60s", RankTests.Text(session, "/Canvas/CreateRoom/ImageBG/subRoot/ButtonTime/Text"));
            Tap("/Canvas/CreateRoom/ImageBG/ButtonCreate");
            AssertInRoom(session, 2004);
            Assert.Null(session.Find("/Canvas/CreateRoom"));
            var create = session.Server.Requests.Single(r => r.Service == "CreateRoomService").Body;
            Assert.Equal("房间4", (string)create["title"]);
            Assert.Equal("pw", (string)create["password"]);
            // 2V2 gives 4 players with teammode 1, and the chosen 60 s is sent as timeout.
            Assert.Equal(new[] { 4, 1, 60 }, new[] { "maxnum", "teammode", "timeout" }.Select(f => (int)create[f]));
        }

        // Quick join asks the server for a room and joins the one it names.
        [Fact]
        public void QuickJoinJoinsTheRoomTheServerNames()
        {
            using var session = EnterHall();
            session.Answer("FastJoinRoomService", Room(2007));
            Tap("/Canvas/Hall/ButtonFastJoin");
            AssertInRoom(session, 2007);
            Assert.Contains("FastJoinRoomService", session.Services);
        }

        // A user still in a room of this game re-joins it from the hall (then the game is recovered via Switch).
        [Fact]
        public void UserStillInARoomOfThisGameRejoinsIt()
        {
            // Both the check and the join answer room 2005 of game 3, so the login re-joins it and
            // goes on to Switch.
            using var session = StartLoggedIn(Room(2005));
            Assert.True(session.RunUntil(() => XMPP.RoomServer.JoinedRooms.Contains("2005")));
            var join = session.Server.Requests.Single(r => r.Service == "JoinRoomService").Body;
            Assert.Equal(2005, (int)join["roomid"]);
            Assert.Equal("pw", (string)join["password"]);
            Assert.True(session.RunUntil(() => session.Scene == "Switch"));
            Assert.Equal("Stones", SwitchScene.nextSceneName);
        }

        // Another game (and in the hall: the back key asks, then leaves the hall for the menu); there the user turns out to be in a room of
        // another game (the menu's start button is not in a view yet, so the test sends its request); the dialog
        // offers that room and "进入" re-joins it in that game's hall.
        [Fact]
        public void UserInARoomOfAnotherGameIsOfferedToJoinIt()
        {
            using var session = EnterHall();
            Device.PressKey(KeyCode.Escape);
            Assert.True(session.Shows("确定要退出游戏吗？"));
            Tap("/Canvas/ConfirmDlg/ButtonOK");
            Assert.True(session.RunUntil(() => session.Scene == "Login"));
            // gameid 1 makes this a room of another game. The dialog then names that game, and
            // userData switches to it after the join.
            session.Answer("CheckUserInRoomService", Room(2008, 1));
            session.Answer("JoinRoomService", Room(2008, 1));
            WebSendMessage.Instance().SendCheckUserInRoomService();

            Assert.True(session.RunUntil(() => session.Find("/Canvas/UIRoot/PopWindow/CheckInOtherGameDlg") != null));
            Assert.Contains("卡卡城", session.Screen());
            Tap("/Canvas/UIRoot/PopWindow/CheckInOtherGameDlg/ButtonEnter");
            Assert.True(session.RunUntil(() => XMPP.RoomServer.JoinedRooms.Contains("2008")));
            Assert.Equal(2008, (int)session.Server.Requests.Single(r => r.Service == "JoinRoomService").Body["roomid"]);
            Assert.Equal(1, NetManager.Instance().userData.gameid);
        }

        // At auto-login: a saved account in a room of another game leaves the splash for the menu, which offers that room.
        [Fact]
        public void SavedAccountInARoomOfAnotherGameIsOfferedItInTheMenu()
        {
            // The same in-room answer at auto-login leaves Splash for Login instead of entering a
            // hall.
            using var session = StartLoggedIn(Room(2008, 1));
            Assert.True(session.RunUntil(() => session.Find("/Canvas/UIRoot/PopWindow/CheckInOtherGameDlg") != null));
            Assert.Equal("Login", session.Scene);
            Assert.Contains("卡卡城", session.Screen());
        }
    }
}
