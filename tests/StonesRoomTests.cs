using System.Linq;
using UnityStandIn;
using Xunit;
using static BoardGame.Tests.HallTests;
using static BoardGame.Tests.LoginTests;
using static BoardGame.Tests.StonesTests;
using static BoardGame.Tests.RankTests;

namespace BoardGame.Tests
{
    // Stones online beside the plain game: with the server's bots, watching a running game, recovering a game.
    public class StonesRoomTests
    {
        /// <summary>
        /// Each prefix includes the code, so the count is per message code in room 2001.
        /// </summary>
        static int Sent(string message)
        {
            return XMPP.RoomServer.Outbox("2001").Count(m => m.StartsWith(message));
        }

        // The n-th time the game scene asks the room's status (112); 113 status 1 has it ask for the data (99), whose sync (100)
        // rebuilds the board.
        static void Resync(Session session, int n, string sync)
        {
            // n counts cumulatively, so a second resync in the same test passes 2.
            Assert.True(session.RunUntil(() => session.Scene == "Stones" && Sent("{\"code\":112,") == n));
            Post(113, "{'playerid':1001,'roomstatus':1}");
            Assert.True(session.RunUntil(() => Sent("{\"code\":99,\"body\":\"1001\"}") == n));
            Post(100, sync);
            // The sync passed in must give Player0 10 points, or this wait never ends.
            Assert.True(session.RunUntil(() => Text(session, "/Canvas/Root/PlayersLayer/Player0/Info/Score/Text") == "得分:10"));
        }

        // The hall's 人机对战 quick-joins a room and asks the server for bots (ReadyService with isbot) behind the loading
        // mask instead of showing the room; the server seats a bot and starts the game, and the bot has the turn.
        [Fact]
        public void AIGameAsksForBotsAndRuns()
        {
            using var session = EnterHall();
            session.Answer("FastJoinRoomService", Room(2001));
            session.Answer("ReadyService", LaunchTests.Empty);
            Tap("/Canvas/Hall/RightSide/ButtonAIGame");
            // The loading mask stays up while the bots are asked for, and the room is not shown.
            Assert.True(session.RunUntil(() => session.Services.Contains("ReadyService") && session.Find("/Canvas/LoadingDlg") != null));
            var ready = session.Server.Requests.Single(r => r.Service == "ReadyService").Body;
            Assert.Equal(2001, (int)ready["roomid"]);
            Assert.True((bool)ready["isbot"]);
            Assert.Null(session.Find("/Canvas/Room"));
            // The room's roster with Bob renamed to a bot and marked ready.
            XMPP.RoomServer.Post("2001", Members.Replace("Bob", "机器人1号").Replace("\\\"isready\\\":false", "\\\"isready\\\":true"));
            session.RunFor(0.5f);
            // 105 starts the game.
            XMPP.RoomServer.Post("2001", "{\"code\":105,\"fromserver\":true,\"timestamp\":1,\"body\":\"\"}");
            Assert.True(session.RunUntil(() => session.Scene == "Stones" && session.Find("/Canvas/Root") != null));
            Assert.Null(session.Find("/Canvas/LoadingDlg"));
            session.RunFor(1);
            Post(6, "");
            Post(7, Deal);
            // Waits out the deal before the turn arrives.
            session.RunFor(4.5f);
            Post(8, Turn(1002));
            Assert.True(session.Shows("等待2号玩家选!"));
        }

        // A robot game whose quick join finds no room leaves the next join a plain one: the room shows, no bots asked.
        [Fact]
        public void AIGameWithoutARoomLeavesTheNextJoinPlain()
        {
            using var session = EnterHall();
            session.Answer("FastJoinRoomService", "{\"status\":0,\"msg\":\"暂无空闲房间\",\"data\":null}");
            Tap("/Canvas/Hall/RightSide/ButtonAIGame");
            Assert.True(session.Shows("暂无空闲房间"));
            session.Answer("JoinRoomService", Room(2001));
            Tap("/Canvas/Hall/ScrollView/Content/RoomItem 0");
            AssertInRoom(session, 2001);
            // No bots asked means the failed robot join left the flag clear.
            Assert.DoesNotContain("ReadyService", session.Services);
        }

        // A room whose game runs (status 1) is watched: the game scene loads at once and asks for the data; the board and
        // both players come from the sync, nothing is offered to me (no surrender, no move sent on a tap).
        [Fact]
        public void WatchARunningGame()
        {
            using var session = EnterHall();
            // Room status 1 makes the join a watch.
            session.Answer("JoinRoomService", Room(2001).Replace("\"status\":0", "\"status\":1"));
            Tap("/Canvas/Hall/ScrollView/Content/RoomItem 0");
            // The sync seats Carol and Bob, not me.
            Resync(session, 1, Sync(8, 1003, 1002));
            XMPP.RoomServer.Post("2001", Watched);
            Assert.True(session.RunUntil(() => Text(session, "/Canvas/Root/PlayersLayer/Player0/Info/Head/Name/Text") == "Carol"));
            Post(8, Turn(1002));
            Assert.True(session.Shows("等待2号玩家选!"));
            Assert.Null(session.Find("/Canvas/Root/ButtonSurrender"));
            Assert.True(Person.Click(Showcase(session, 2)));
            session.RunFor(1);
            Assert.Null(session.Find("/Canvas/Root/ButtonSubmit"));
            Assert.Empty(Sent9());
        }

        // The room's game has ended meanwhile (113 status 2): "游戏已结束", the room is left, back to the hall.
        [Fact]
        public void EndedGameGoesBackToTheHall()
        {
            using var session = EnterHall();
            session.Answer("JoinRoomService", Room(2001).Replace("\"status\":0", "\"status\":1"));
            Tap("/Canvas/Hall/ScrollView/Content/RoomItem 0");
            Assert.True(session.RunUntil(() => session.Scene == "Stones" && Sent("{\"code\":112,") == 1));
            Post(113, "{'playerid':1001,'roomstatus':2}");
            Assert.True(session.Shows("游戏已结束"));
            Assert.True(session.RunUntil(() => session.Scene == "Hall"));
            // Leaving means no room is joined any more.
            Assert.Empty(XMPP.RoomServer.JoinedRooms);
        }

        // More than two game messages waiting reload the game and ask the server for its data, whose sync rebuilds the
        // board and gives me my turn; a lost connection that the library restores recovers the game the same way.
        [Fact]
        public void BacklogAndReconnectRecoverTheGame()
        {
            using var session = Dealt();
            Post(8, Turn(1002));
            Post(9, Choice(1002, 2, white: 1, red: 1, brown: 1));
            Post(8, Turn(1001));
            // Four game messages are now waiting, more than two, so the game reloads and Resync
            // expects its first 112.
            Post(8, Turn(1002));
            Resync(session, 1, Sync(8));
            Assert.True(session.Shows("该你选了"));
            // The reconnect checks the room, so this answer has to be in place before the drop.
            session.Answer("CheckUserInRoomService", Room(2001));
            XMPP.RoomServer.Drop(XMPP.XMPPClient.DisConnType.NONE);
            Assert.True(session.Shows("连接断开, 正在重连..."));
            // This is the second 112 of the test.
            Resync(session, 2, Sync(8));
            Assert.True(session.Shows("该你选了"));
        }
    }
}
