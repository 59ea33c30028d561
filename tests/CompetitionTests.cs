using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using static BoardGame.Tests.HallTests;
using static BoardGame.Tests.LoginTests;
using static BoardGame.Tests.RankTests;

namespace BoardGame.Tests
{
    // Competitions in the hall: list and details, sign up, schedule, my match, watching, the live score, rewards.
    public class CompetitionTests
    {
        const string Item = "/Canvas/Competition/Loop Vertical Scroll Rect/Content/CompetitionItem ";
        internal const string Ok = "{\"status\":1,\"msg\":\"\",\"data\":";
        /// <summary>
        /// Past is a whole day at midnight UTC in milliseconds. The details page shows it at 08:00,
        /// the client's eight-hour shift.
        /// </summary>
        const long Past = 1764547200000;

        // A time as the server sends it (milliseconds; the client shows it in UTC+8) that is `from` the device's now.
        static long In(TimeSpan from)
        {
            // Eight hours are taken off here, and the client adds them back for display. The time
            // then reads as the device's now plus `from`.
            return (long)(DateTime.Now.Add(from).AddHours(-8) - new DateTime(1970, 1, 1)).TotalMilliseconds;
        }

        // A race in step `step` (0 sign-up, 1 matches, 2 over; -1 a step the race does not list), that step ending at `end`;
        // its fees, my entry (status, or null: not entered) and the placed players (Bob first, then those named).
        static string Race(int raceid, int step, long end, int stone = 0, int gold = 0, string me = null, params int[] placed)
        {
            // Only the current step ends at `end`, and every other step ends at Past. stepid runs
            // from 1 to 3, so step -1 gives currentstepid 0, which matches no listed step.
            var steps = new[] { "报名", "淘汰赛", "颁奖" }.Select((t, i) => "{\"starttime\":" + Past + ",\"endtime\":" + (i == step ? end : Past)
                + ",\"lasttime\":null,\"racecount\":3,\"raceid\":" + raceid + ",\"stepid\":" + (i + 1) + ",\"steptype\":" + i + ",\"title\":\"" + t + "\"}");
            // Placed players get 100 diamonds for first place and 50 for second, in the order
            // passed. That is why the second player's diamonds read "50".
            var winners = placed.Select((u, i) => "{\"rewardid\":" + (i + 1) + ",\"ranking\":" + (i + 1) + ",\"rewardcash\":0,\"rewardgold\":0,\"rewardstone\":"
                + (100 - 50 * i) + ",\"nickname\":\"P" + u + "\",\"iconurl\":\"\",\"userid\":" + u + ",\"raceid\":" + raceid + "}");
            string entry = me == null ? "null" : "{\"raceid\":" + raceid + ",\"status\":\"" + me
                + "\",\"userid\":1001,\"isrise\":0,\"groupid\":1,\"groupname\":\"A组\",\"nickname\":\"Alice\"}";
            return "{\"raceinfo\":{\"createtime\":" + Past + ",\"currentstepid\":" + (step + 1) + ",\"factioncount\":2,\"factionplayercount\":1,\"gameid\":3,"
                + "\"gamemode\":0,\"maxplayercount\":16,\"minplayercount\":2,\"raceid\":" + raceid + ",\"roomtimeout\":45,\"rule\":\"三局两胜\",\"signcostgold\":"
                + gold + ",\"signcoststone\":" + stone + ",\"state\":1,\"title\":\"比赛" + raceid + "\"},\"racesteps\":[" + string.Join(",", steps) + "],"
                + "\"racerewardinfos\":[{\"raceid\":" + raceid + ",\"rankid\":1,\"rankname\":\"冠军\",\"ranking\":1,\"rewardid\":1,\"rewardcash\":0,\"rewardgold\":0,"
                + "\"rewardstone\":100},{\"raceid\":" + raceid + ",\"rankid\":2,\"rankname\":\"亚军\",\"ranking\":2,\"rewardid\":2,\"rewardcash\":0,\"rewardgold\":500,"
                + "\"rewardstone\":0}],\"racerewardplayerinfos\":[" + string.Join(",", winners) + "],\"raceplayerinfo\":" + entry + "}";
        }

        // The hall's competition page on the server's list of races.
        static Session OpenCompetitions(params string[] races)
        {
            Session session = EnterHall();
            session.Answer("GetRaceListService", Ok + "[" + string.Join(",", races) + "]}");
            Tap("/Canvas/HallBottom/ButtonCompetition");
            // This waits for the last item, so at least one race is needed. With none it would
            // wait for "CompetitionItem -1", which never appears.
            Assert.True(session.RunUntil(() => session.Find(Item + (races.Length - 1)) != null));
            return session;
        }

        // The competition page lists the races with progress, time left, my status and the action; a race's details show
        // its winners, rewards, steps and rule; return closes the details, then leaves for the hall.
        [Fact]
        public void CompetitionPageListsRacesAndTheirDetails()
        {
            // The first race ends 2 days, 3 hours and 30 minutes from now. The extra 30 minutes
            // keeps the shown hours at 3 while the test runs, and only the start of the text is
            // compared because the minutes and seconds move.
            using var session = OpenCompetitions(Race(501, 0, In(new TimeSpan(2, 3, 30, 0)), stone: 5),
                Race(502, 1, In(TimeSpan.FromDays(1)), me: "比赛中"), Race(503, 1, In(TimeSpan.FromDays(1))), Race(504, 2, Past, me: "亚军", placed: new[] { 1002, 1001 }));
            Assert.Null(session.Find("/Canvas/Hall"));
            Assert.Equal("比赛501", Text(session, Item + "0/TextTitle"));
            Assert.Equal("比赛进度：报名", Text(session, Item + "0/TextProcess"));
            Assert.StartsWith("本轮剩余时间：2天3小时", Text(session, Item + "0/TextTime"));
            Assert.Equal("我的状态：未参赛", Text(session, Item + "0/TextMyStatus"));
            Assert.Equal("报名参赛", Text(session, Item + "0/ButtonAction/Text"));
            Assert.Null(session.Find(Item + "0/ButtonSchedule"));
            Assert.Equal("我的分组：A组", Text(session, Item + "1/TextMyGroup"));
            Assert.Equal("开始比赛", Text(session, Item + "1/ButtonAction/Text"));
            Assert.Equal("赛场观战", Text(session, Item + "2/ButtonAction/Text"));
            Assert.Equal("本轮时间已截止", Text(session, Item + "3/TextTime"));
            Assert.Equal("领取奖励", Text(session, Item + "3/ButtonAction/Text"));

            Tap(Item + "3/ButtonDetail");
            const string Detail = "/Canvas/Competition/Detail Scroll View/Viewport/Content/";
            Assert.Equal("P1002", Text(session, Detail + "Result/ImageBg/Player1/TextName"));
            Assert.Equal("50", Text(session, Detail + "Result/ImageBg/Player2/TextDiamondNum"));
            Assert.Null(session.Find(Detail + "Result/ImageBg/Player3"));
            Assert.Equal("亚军奖励: 500金币", Text(session, Detail + "Reward/Text2"));
            // Every step starts at Past. The award step is checked because it is the last one
            // listed.
            Assert.Contains("[颁奖] 开始时间: 2025/12/01 08:00:00", Text(session, Detail + "Arrange/Text"));
            Assert.Equal("三局两胜", Text(session, Detail + "Rule/Text"));
            // The first return only closes the details and the page stays. A second return is
            // needed to reach the hall.
            Tap("/Canvas/Competition/ImageTitleBg/ButtonReturn");
            Assert.Null(session.Find("/Canvas/Competition/Detail Scroll View"));
            Assert.NotNull(session.Find("/Canvas/Competition"));

            Tap("/Canvas/Competition/ImageTitleBg/ButtonReturn");
            Assert.True(session.RunUntil(() => session.Find("/Canvas/Hall/ScrollView/Content/RoomItem 0") != null));
            Assert.Null(session.Find("/Canvas/Competition"));
        }

        // A race whose current step is not listed has not begun: its sign-up is disabled and a race in sign-up shows no
        // results; pulling the list down asks for it again.
        [Fact]
        public void RaceNotBegunCannotBeJoinedAndTheListRefreshes()
        {
            using var session = OpenCompetitions(Race(501, -1, Past));
            Assert.Equal("本轮时间还未开始", Text(session, Item + "0/TextTime"));
            Assert.Equal("比赛进度：赛事准备中", Text(session, Item + "0/TextProcess"));
            Assert.False(session.Find(Item + "0/ButtonAction").GetComponent<Button>().interactable);
            // A click on a button that is not interactable is refused and reports false.
            Assert.False(Person.Click(session.Find(Item + "0/ButtonAction")));
            Tap(Item + "0/ButtonDetail");
            Assert.Null(session.Find("/Canvas/Competition/Detail Scroll View/Viewport/Content/Result"));

            // A drag of -100 pulls the list down. It asks for the list a second time, after the
            // one made when the page opened.
            Assert.True(Person.Drag(session.Find("/Canvas/Competition/Loop Vertical Scroll Rect"), -100));
            Assert.True(session.RunUntil(() => session.Services.Count(s => s == "GetRaceListService") == 2));
        }

        // Signing up asks with the diamond fee; confirming signs up with the fee's currency and shows my new status.
        [Fact]
        public void SignUpAsksForTheFeeThenSignsUp()
        {
            using var session = OpenCompetitions(Race(501, 0, In(TimeSpan.FromDays(1)), stone: 5));
            Tap(Item + "0/ButtonAction");
            Assert.Equal("需要花费5钻石，确定报名？", Text(session, "/Canvas/Competition/AskSignUp/TextContent"));
            // The sign-up answer carries my new status. The list is redrawn from that answer, with
            // no second list request.
            session.Answer("SignUpRaceService", Ok + Race(501, 0, In(TimeSpan.FromDays(1)), stone: 5, me: "已报名") + "}");
            Tap("/Canvas/Competition/AskSignUp/ButtonConfirm");
            Assert.True(session.Shows("报名成功"));
            Assert.True(session.RunUntil(() => session.Find(Item + "0") != null && Text(session, Item + "0/TextMyStatus") == "我的状态：已报名"));
            var signUp = session.Server.Requests.Single(r => r.Service == "SignUpRaceService").Body;
            Assert.Equal(501, (int)signUp["raceid"]);
            // A diamond fee signs up with costtype 2. A gold fee uses 1, as the refusal test
            // checks.
            Assert.Equal(2, (int)signUp["costtype"]);
            Assert.Null(session.Find("/Canvas/Competition/AskSignUp"));
        }

        // A gold fee is paid in gold, a free race in nothing; cancel asks nothing; the server's refusal is shown and
        // leaves my status as it was.
        [Fact]
        public void SignUpFeeDecidesTheCurrencyAndARefusalIsShown()
        {
            using var session = OpenCompetitions(Race(501, 0, In(TimeSpan.FromDays(1)), gold: 100), Race(502, 0, In(TimeSpan.FromDays(1))));
            Tap(Item + "1/ButtonAction");
            Assert.Equal("不需要花费任何钻石、金币，确定报名？", Text(session, "/Canvas/Competition/AskSignUp/TextContent"));
            Tap("/Canvas/Competition/AskSignUp/ButtonCancel");
            Assert.Null(session.Find("/Canvas/Competition/AskSignUp"));

            Tap(Item + "0/ButtonAction");
            Assert.Equal("需要花费100金币，确定报名？", Text(session, "/Canvas/Competition/AskSignUp/TextContent"));
            // Status 0 is a refusal. Its msg is what gets shown.
            session.Answer("SignUpRaceService", "{\"status\":0,\"msg\":\"金币不足，报名失败\",\"data\":null}");
            Tap("/Canvas/Competition/AskSignUp/ButtonConfirm");
            Assert.True(session.Shows("金币不足，报名失败"));
            Assert.Equal(1, (int)session.Server.Requests.Single(r => r.Service == "SignUpRaceService").Body["costtype"]);
            Assert.Equal("我的状态：未参赛", Text(session, Item + "0/TextMyStatus"));
        }

        // The schedule lists the groups: a match under way with its score, a finished one with the winner marked, my
        // name in red; with no groups yet it says so; return closes it.
        [Fact]
        public void ScheduleShowsTheGroupsOrSaysTheyAreNotSet()
        {
            static string Player(int userid, string name) => "{\"raceid\":502,\"status\":\"\",\"userid\":" + userid + ",\"groupid\":1,\"groupname\":\"A组\",\"nickname\":\""
                + name + "\",\"iconurl\":\"\"}";
            // isrise and wincount are set per team. The score reads as the first team's wins, then
            // the second's.
            static string Team(int rise, int wins, string player) => "{\"groupid\":1,\"teamid\":1,\"isrise\":" + rise + ",\"wincount\":" + wins + ",\"raceplayers\":[" + player + "]}";
            using var session = OpenCompetitions(Race(502, 1, In(TimeSpan.FromDays(1)), me: "比赛中"));
            // Group A is still playing at 1:0 and shows no result marks. Group B has ended: Carol
            // has 1 win and Dave has 2, with isrise 1. Both the rise flag and the higher win count
            // point to Dave, so either rule would mark him the winner.
            session.Answer("GetRaceGroupService", Ok + "[{\"groupid\":1,\"groupname\":\"A组\",\"isend\":false,\"raceteams\":[" + Team(0, 1, Player(1001, "Alice")) + ","
                + Team(0, 0, Player(1002, "Bob")) + "]},{\"groupid\":2,\"groupname\":\"B组\",\"isend\":true,\"raceteams\":[" + Team(0, 1, Player(1003, "Carol")) + ","
                + Team(1, 2, Player(1004, "Dave")) + "]}]}");
            Tap(Item + "0/ButtonSchedule");
            const string Group = "/Canvas/Competition/Schedule/Loop Vertical Scroll Rect/Content/CompetitionSubScheduleItem ";
            Assert.True(session.RunUntil(() => session.Find(Group + "1") != null));
            Assert.Equal(502, (int)session.Server.Requests.Single(r => r.Service == "GetRaceGroupService").Body["raceid"]);
            Assert.Equal("1:0", Text(session, Group + "0/TextScore"));
            // Alice is 1001, the logged-in player, so her name is the one in red.
            Assert.Equal(Color.red, session.Find(Group + "0/TextName1").GetComponent<Text>().color);
            Assert.Null(session.Find(Group + "0/ImageResult1"));
            Assert.Equal("1:2", Text(session, Group + "1/TextScore"));
            Assert.Equal("Prefabs/UI/Image/competitionLose", session.Find(Group + "1/ImageResult1").GetComponent<Image>().sprite.name);
            Assert.Equal("Prefabs/UI/Image/competitionWin", session.Find(Group + "1/ImageResult2").GetComponent<Image>().sprite.name);
            Tap("/Canvas/Competition/ImageTitleBg/ButtonReturn");
            Assert.Null(session.Find("/Canvas/Competition/Schedule"));

            // The answer is replaced before the second tap. An empty group list gives the message
            // instead of the schedule.
            session.Answer("GetRaceGroupService", Ok + "[]}");
            Tap(Item + "0/ButtonSchedule");
            Assert.True(session.Shows("等待其他选手报名中，当前对阵未安排"));
        }

        // "开始比赛" asks the server for my match's room and joins it in the hall; the room asks for the score (119) and
        // shows the server's answer (118); a score for another player is not mine and is ignored.
        [Fact]
        public void StartingMyMatchJoinsItsRoomWithTheLiveScore()
        {
            using var session = OpenCompetitions(Race(502, 1, In(TimeSpan.FromDays(1)), me: "比赛中"));
            session.Answer("StartRaceService", Ok + "{\"roomid\":2101}}");
            session.Answer("JoinRoomService", Room(2101));
            Tap(Item + "0/ButtonAction");
            Assert.True(session.RunUntil(() => XMPP.RoomServer.JoinedRooms.Contains("2101") && session.Find("/Canvas/Room") != null));
            Assert.Equal(502, (int)session.Server.Requests.Single(r => r.Service == "StartRaceService").Body["raceid"]);
            Assert.Equal("2101", session.Field("JoinRoomService", "roomid"));
            // The trailing comma after 119 keeps longer codes that begin with 119 from matching.
            Assert.True(session.RunUntil(() => XMPP.RoomServer.Outbox("2101").Any(m => m.Contains("\"code\":119,"))));

            // The body's userid is the player the score is for. The results carry both players:
            // maxracecount 3 and needwincount 2 give "3局2胜制", and the win counts 1 and 0 give "1 :
            // 0".
            static string Score(int userid) => "{\"code\":118,\"fromserver\":true,\"timestamp\":1,\"body\":\"{\\\"userid\\\":" + userid + ",\\\"results\\\":["
                + "{\\\"userid\\\":1001,\\\"nickname\\\":\\\"Alice\\\",\\\"maxracecount\\\":3,\\\"needwincount\\\":2,\\\"wincount\\\":1,\\\"losscount\\\":0},"
                + "{\\\"userid\\\":1002,\\\"nickname\\\":\\\"Bob\\\",\\\"maxracecount\\\":3,\\\"needwincount\\\":2,\\\"wincount\\\":0,\\\"losscount\\\":1}]}\"}";
            XMPP.RoomServer.Post("2101", Score(1002));
            // Leave time for the score meant for 1002 to be handled, so that the absence check
            // means something.
            session.RunFor(1);
            Assert.Null(session.Find("/Canvas/Room/CompetitionInfo"));
            XMPP.RoomServer.Post("2101", Score(1001));
            Assert.True(session.RunUntil(() => session.Find("/Canvas/Room/CompetitionInfo") != null));
            Assert.Equal("赛制：<color=#00fcffFF>3局2胜制</color>\nAlice  <color=#00fcff>VS</color> Bob\n当前比分 <color=#00fcffFF>1 : 0</color>",
                Text(session, "/Canvas/Room/CompetitionInfo/Text"));
        }

        // "赛场观战" shows the competition's rooms in the hall; a room in play is joined to watch, which goes on through
        // Switch to the game scene (the test stops at the switch).
        [Fact]
        public void WatchingShowsTheRaceRoomsAndJoinsAGameInPlay()
        {
            using var session = OpenCompetitions(Race(503, 1, In(TimeSpan.FromDays(1))));
            session.Answer("GetRaceRoomListService", Ok + "{\"page\":1,\"total\":1,\"custom\":null,\"content\":[{\"roomid\":2102,\"title\":\"决赛\","
                + "\"nownum\":2,\"maxnum\":2,\"timeout\":45,\"status\":1,\"gamemode\":0,\"teammode\":0}]}}");
            Tap(Item + "0/ButtonAction");
            Assert.True(session.RunUntil(() => session.Find("/Canvas/Hall/ScrollView/Content/RoomItem 0") != null
                && Text(session, "/Canvas/Hall/ScrollView/Content/RoomItem 0/TextTitle") == "决赛"));
            // Watching asks for rooms with roomclassid 0.
            Assert.Equal(0, (int)session.Server.Requests.Single(r => r.Service == "GetRaceRoomListService").Body["roomclassid"]);

            // The room's status is switched from 0 to 1 so that it reads as in play. Room's text
            // must contain "status":0 exactly, or Replace changes nothing.
            session.Answer("JoinRoomService", Room(2102).Replace("\"status\":0", "\"status\":1"));
            Tap("/Canvas/Hall/ScrollView/Content/RoomItem 0");
            Assert.True(session.RunUntil(() => session.Scene == "Switch"));
            Assert.Contains("2102", XMPP.RoomServer.JoinedRooms);
            Assert.True(NetManager.Instance().userData.competitionMode);
        }

        // A placed player claims the reward of the race; then the profile is reloaded.
        [Fact]
        public void PlacedPlayerClaimsTheReward()
        {
            using var session = OpenCompetitions(Race(504, 2, Past, me: "亚军", placed: new[] { 1002, 1001 }));
            session.Answer("GetRaceRewardService", LaunchTests.Empty);
            Tap(Item + "0/ButtonAction");
            Assert.True(session.Shows("成功领取奖励"));
            var claim = session.Server.Requests.Single(r => r.Service == "GetRaceRewardService").Body;
            Assert.Equal(504, (int)claim["raceid"]);
            Assert.Equal(2, (int)claim["rewardid"]);
            Assert.True(session.RunUntil(() => session.Services.Contains("QueryUserInfoService")));
        }

        // A player in the race but not placed cannot claim, nor can one who did not take part; neither asks the server.
        [Fact]
        public void NoRewardWithoutAPlace()
        {
            // Race 504 lists me as entered but not placed, and still shows the claim label. Race
            // 505 has no entry for me at all.
            using var session = OpenCompetitions(Race(504, 2, Past, me: "淘汰", placed: 1002), Race(505, 2, Past, placed: 1002));
            Assert.Equal("领取奖励", Text(session, Item + "0/ButtonAction/Text"));
            Assert.Equal("比赛已结束", Text(session, Item + "1/ButtonAction/Text"));
            Assert.False(Person.Click(session.Find(Item + "0/ButtonAction")));
            Assert.False(Person.Click(session.Find(Item + "1/ButtonAction")));
            // Wait before checking that no reward was asked for, so that a late request would be
            // seen.
            session.RunFor(1);
            Assert.DoesNotContain("GetRaceRewardService", session.Services);
        }

        // From the hall, the back key and its confirm lead to the menu's PK page.
        internal static Session OpenMenu()
        {
            Session session = EnterHall();
            Device.PressKey(KeyCode.Escape);
            Assert.True(session.RunUntil(() => session.Find("/Canvas/ConfirmDlg") != null));
            Tap("/Canvas/ConfirmDlg/ButtonOK");
            Assert.True(session.RunUntil(() => session.Scene == "Login" && session.Find("/Canvas/UIRoot/MainPanel/UpPanel/PK") != null));
            return session;
        }

        // From the menu: the PK page's competition button checks that I am in no room, then shows the competitions
        // in the menu instead of entering a hall.
        [Fact]
        public void MenuCompetitionButtonShowsTheCompetitions()
        {
            using var session = OpenMenu();
            session.Answer("GetRaceListService", Ok + "[" + Race(501, 0, In(TimeSpan.FromDays(1)), stone: 5) + "]}");
            Tap("/Canvas/UIRoot/MainPanel/UpPanel/PK/ButtonCompetition");
            const string Page = "/Canvas/UIRoot/ReUseUI/Competition";
            Assert.True(session.RunUntil(() => session.Find(Page + "/Loop Vertical Scroll Rect/Content/CompetitionItem 0") != null));
            // Exactly two room checks are expected for one tap on the button.
            Assert.Equal(2, session.Services.Count(s => s == "CheckUserInRoomService"));
            Assert.Equal("Login", session.Scene);
            Assert.Null(session.Find("/Canvas/UIRoot/MainPanel/UpPanel/PK"));
            Assert.Equal("比赛501", Text(session, Page + "/Loop Vertical Scroll Rect/Content/CompetitionItem 0/TextTitle"));
        }
    }
}
