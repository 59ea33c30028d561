using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static BoardGame.Tests.CompetitionTests;
using static BoardGame.Tests.HallTests;
using static BoardGame.Tests.LoginTests;

namespace BoardGame.Tests
{
    // The hall's rank lists and its notices: the first-visit rank prompt, the achievement red dot, the system loudspeaker text.
    public class RankTests
    {
        // The server's rank list of a sort type: the users in order, values falling from 2000.
        internal static string Ranks(int sorttype, params int[] userids)
        {
            // Values fall by 100 per place: 2000, 1900, 1800, 1700 for the first four users.
            var items = userids.Select((id, i) => "{\"userid\":" + id + ",\"nickname\":\"P" + id + "\",\"iconurl\":\"\",\"value\":" + (2000 - 100 * i) + "}");
            // The answer carries its own sorttype, which decides which list it fills.
            return Ok + "{\"sorttype\":" + sorttype + ",\"sortedlist\":[" + string.Join(",", items) + "]}}";
        }

        internal static string Text(Session session, string path)
        {
            return session.Find(path).GetComponent<Text>().text;
        }

        // A first visit to the hall: the rank prompt not seen yet.
        static Session FirstVisit(string inRoom)
        {
            Session session = StartLoggedIn(inRoom);
            // A missing key reads as 0 from PlayerPrefs.GetInt, which the cancel test relies on.
            PlayerPrefs.DeleteKey("isShowRankList");
            return session;
        }

        // The page's return button leaves it for the hall with its bottom bar.
        internal static void ReturnToHall(Session session, string page, string button)
        {
            Tap(page + button);
            Assert.Null(session.Find(page));
            Assert.NotNull(session.Find("/Canvas/Hall"));
            Assert.NotNull(session.Find("/Canvas/HallBottom"));
        }

        static int Asked(Session session, int sorttype)
        {
            // Counts by the sorttype in the body, since every tab uses the same service.
            return session.Server.Requests.Count(r => r.Service == "GetGameSortedListService" && (int)r.Body["sorttype"] == sorttype);
        }

        // The bottom bar's rank button shows the power list over the hall, cups for the top three, then numbers, and my place;
        // the return button goes back to the hall.
        [Fact]
        public void RankButtonShowsThePowerListWithMyPlace()
        {
            using var session = EnterHall();
            // I (1001) am second, hence "自己的排名: 2"; third place gets 1800.
            session.Answer("GetGameSortedListService", Ranks(3, 1002, 1001, 1003, 1004));
            Tap("/Canvas/HallBottom/ButtonRank");
            Assert.True(session.RunUntil(() => session.Find("/Canvas/Rank/ScrollView/Content/RankItem 3") != null));
            Assert.Equal(1, Asked(session, 3));
            Assert.Null(session.Find("/Canvas/Hall"));
            Assert.Null(session.Find("/Canvas/HallBottom"));
            Assert.Equal("自己的排名: 2", Text(session, "/Canvas/Rank/ImageBg/TextInfo"));
            Assert.Equal("P1002", Text(session, "/Canvas/Rank/ScrollView/Content/RankItem 0/TextName"));
            Assert.Equal("战力:1800", Text(session, "/Canvas/Rank/ScrollView/Content/RankItem 2/TextScore"));
            // The top three show a cup and no number; the fourth shows a number and no cup.
            Assert.Equal("Prefabs/UI/Image/cup3", session.Find("/Canvas/Rank/ScrollView/Content/RankItem 2/ImageCup").GetComponent<Image>().sprite.name);
            Assert.Null(session.Find("/Canvas/Rank/ScrollView/Content/RankItem 2/TextNum"));
            Assert.Null(session.Find("/Canvas/Rank/ScrollView/Content/RankItem 3/ImageCup"));
            Assert.Equal("4", Text(session, "/Canvas/Rank/ScrollView/Content/RankItem 3/TextNum"));

            ReturnToHall(session, "/Canvas/Rank", "/ImageTop/ButtonReturn");
        }

        // The tabs: each asks for its sort type and shows the list the answer names; not on a list says "未上榜";
        // the charm list, once loaded, is shown again without asking.
        [Fact]
        public void TabsAskForTheirListAndCharmIsAskedOnce()
        {
            using var session = EnterHall();
            session.Answer("GetGameSortedListService", Ranks(3, 1001));
            Tap("/Canvas/HallBottom/ButtonRank");
            Assert.True(session.RunUntil(() => session.Find("/Canvas/Rank/ScrollView/Content/RankItem 0") != null));

            session.Answer("GetGameSortedListService", Ranks(1, 1003, 1002));
            Tap("/Canvas/Rank/ImageTop/ButtonMeili");
            Assert.True(session.RunUntil(() => Text(session, "/Canvas/Rank/ImageBg/TextInfo") == "自己的排名: 未上榜"));
            Assert.Equal("魅力:1900", Text(session, "/Canvas/Rank/ScrollView/Content/RankItem 1/TextScore"));

            session.Answer("GetGameSortedListService", Ranks(2, 1004, 1003, 1001));
            Tap("/Canvas/Rank/ImageTop/ButtonScore");
            Assert.True(session.RunUntil(() => Text(session, "/Canvas/Rank/ImageBg/TextInfo") == "自己的排名: 3"));
            Assert.Equal("积分:2000", Text(session, "/Canvas/Rank/ScrollView/Content/RankItem 0/TextScore"));

            // No new answer is queued: the cached charm list shows at once, and RunFor then proves
            // no second request for type 1 went out.
            Tap("/Canvas/Rank/ImageTop/ButtonMeili");
            Assert.Equal("P1003", Text(session, "/Canvas/Rank/ScrollView/Content/RankItem 0/TextName"));
            Assert.Equal("自己的排名: 未上榜", Text(session, "/Canvas/Rank/ImageBg/TextInfo"));
            session.RunFor(1);
            Assert.Equal(1, Asked(session, 1));
            Assert.Equal(1, Asked(session, 2));
        }

        // The first visit to the hall asks to see the rank list; confirming shows the power list and is remembered.
        [Fact]
        public void FirstVisitAsksToShowTheRankList()
        {
            using var session = FirstVisit(LaunchTests.Empty);
            // Waiting for the room list gives the prompt its chance to appear before checking it.
            Assert.True(session.RunUntil(() => session.Find("/Canvas/Hall/ScrollView/Content/RoomItem 0") != null));
            Assert.NotNull(session.Find("/Canvas/ConfirmShowRankList"));
            session.Answer("GetGameSortedListService", Ranks(3, 1002, 1001));
            Tap("/Canvas/ConfirmShowRankList/ButtonConfirm");
            Assert.True(session.RunUntil(() => session.Find("/Canvas/Rank/ScrollView/Content/RankItem 1") != null));
            Assert.Null(session.Find("/Canvas/ConfirmShowRankList"));
            Assert.Null(session.Find("/Canvas/Hall"));
            Assert.Equal(1, Asked(session, 3));
            // Confirming stores 1, so the next visit is not asked.
            Assert.Equal(1, PlayerPrefs.GetInt("isShowRankList"));
        }

        // Cancel closes the prompt and asks nothing; a user who confirmed before is not asked; a user who is
        // re-joining a room is not asked either.
        [Fact]
        public void PromptIsCancelledOrNotShown()
        {
            using (var session = FirstVisit(LaunchTests.Empty))
            {
                Assert.True(session.RunUntil(() => session.Find("/Canvas/ConfirmShowRankList") != null));
                Tap("/Canvas/ConfirmShowRankList/ButtonCancel");
                Assert.Null(session.Find("/Canvas/ConfirmShowRankList"));
                Assert.NotNull(session.Find("/Canvas/Hall"));
                session.RunFor(1);
                Assert.DoesNotContain("GetGameSortedListService", session.Services);
                // Cancelling stores nothing; the key still reads 0.
                Assert.Equal(0, PlayerPrefs.GetInt("isShowRankList"));
            }
            // Without FirstVisit the key is not deleted, standing for a user who confirmed before.
            using (var session = StartLoggedIn(LaunchTests.Empty))
            {
                Assert.True(session.RunUntil(() => session.Find("/Canvas/Hall/ScrollView/Content/RoomItem 0") != null));
                Assert.Null(session.Find("/Canvas/ConfirmShowRankList"));
            }
            using (var session = FirstVisit(Room(2005)))
            {
                // Waits until the re-join has started, so the prompt's absence is checked after
                // the hall has run.
                Assert.True(session.RunUntil(() => session.Services.Contains("JoinRoomService")));
                Assert.Null(session.Find("/Canvas/ConfirmShowRankList"));
            }
        }

        // The hall shows the system loudspeaker text of the config (its trumpet opens the loudspeaker dialog) and the
        // achievement red dot as the room list says.
        [Fact]
        public void HallShowsTheSystemLoudspeakerTextAndTheAchievementRedDot()
        {
            // LIGHT is replaced per use: false for the first room list, true for the one asked
            // after leaving the achievements.
            string rooms = Ok + "{\"page\":1,\"total\":1,\"custom\":{\"lightAchievement\":LIGHT},\"content\":["
                + "{\"roomid\":2001,\"title\":\"房间1\",\"nownum\":1,\"maxnum\":2,\"timeout\":45,\"status\":0,\"gamemode\":0,\"teammode\":0}]}}";
            using var session = StartLoggedIn(LaunchTests.Empty, rooms.Replace("LIGHT", "false"),
                LaunchTests.SysConfig.Replace("\"louder_default_message\":\"\"", "\"louder_default_message\":\"今晚八点比赛开始\""));
            Assert.True(session.RunUntil(() => session.Find("/Canvas/Hall/ScrollView/Content/RoomItem 0") != null));
            Assert.True(session.RunUntil(() => Text(session, "/Canvas/Hall/Top/ImageBG/ImageTrump/NotificationHall/Text").Contains("[系统]今晚八点比赛开始")));
            Assert.Null(session.Find("/Canvas/HallBottom/ButtonAchievement/ImageRedDot"));
            Tap("/Canvas/Hall/Top/ImageBG/ImageTrump");
            Assert.NotNull(session.Find("/Canvas/NotificationDlg/ButtonSend"));
            Tap("/Canvas/NotificationDlg/ButtonClose");

            // The hall asks for its list again on the return from Achievement; this answer lights
            // the red dot.
            session.Answer("GetRoomListService", rooms.Replace("LIGHT", "true"));
            session.Answer("GetAllUserAchievement", Ok + "[]}");
            Tap("/Canvas/HallBottom/ButtonAchievement");
            Tap("/Canvas/Achievement/Top/ButtonReturn");
            Assert.True(session.RunUntil(() => session.Find("/Canvas/HallBottom/ButtonAchievement/ImageRedDot") != null));
        }
    }
}
