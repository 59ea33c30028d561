/*
 * Drives two record lists, my own records from the hall's personal page and the menu's recommended
 * ones, and the replays they open in the Stones scene. Record, ReplayFile and the local Rec and
 * Info builders write the server's JSON by hand, keeping the server's spellings such as reprot and
 * recommondnewsort. OpenRecords primes every reply the record page needs before the tap that opens
 * it, so the tests afterwards only tap, read the screen and inspect session.Server.Requests. The
 * replay file reuses Members, Deal, Turn and Choice from the Stones tests, so a change there
 * changes what is replayed here.
 */
using System.Linq;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using static BoardGame.Tests.CompetitionTests;
using static BoardGame.Tests.HallTests;
using static BoardGame.Tests.LoginTests;
using static BoardGame.Tests.RankTests;
using static BoardGame.Tests.StonesTests;

namespace BoardGame.Tests
{
    // Records and replays: my records on the hall's personal page, collecting and recommending them, the
    // replay of a record file the server serves, and the menu's recommended records.
    public class RecordTests
    {
        /// <summary>
        /// The one record file; every saved record points to it, and the tests answer its host and
        /// path with ReplayFile.
        /// </summary>
        const string Url = "http://assets.gamehost.example/gamereport/1.json";
        const string Page = "/Canvas/RecordInfo/";
        const string Item = Page + "Scroll View/Viewport/Content/RecordInfoItem(Clone)";

        /// <summary>
        /// One record of two players, Alice (1001, score 13, winner) and Bob (1002, score 5). i
        /// sets the new-list place and recordid 9000+i, e.g. i=1 gives recordid 9001 and 新榜：1. fav
        /// marks it collected, and copy false leaves recordid and the file address null, which is
        /// the unsaved case.
        /// </summary>
        static string Record(int i, bool fav = false, bool copy = true)
        {
            string server = copy ? "\"recordid\":" + (9000 + i) + ",\"reprot\":\"" + Url + "\"" : "\"recordid\":null,\"reprot\":null";
            return "{\"datetime\":1764547200000,\"isfavourite\":" + (fav ? "true" : "false") + ",\"recommondnewsort\":" + i + ",\"players\":["
                + "{\"userid\":1002,\"nickname\":\"Bob\",\"sortnum\":1,\"gold\":1,\"exp\":1,\"score\":5,\"standings\":1,\"isescape\":false,\"iswin\":false," + server + "},"
                + "{\"userid\":1001,\"nickname\":\"Alice\",\"sortnum\":0,\"gold\":1,\"exp\":1,\"score\":13,\"standings\":1,\"isescape\":false,\"iswin\":true," + server + "}]}";
        }

        // A record file: the room, its members, then the server's messages (start, deal, my turn and move).
        static string ReplayFile()
        {
            long t = 1700000000000;
            // Each message takes the next timestamp, so the file's messages keep their order.
            // Single quotes in body become escaped double quotes, so the body sits inside the
            // message as a JSON string.
            string Msg(int code, string body) => "{\"code\":" + code + ",\"fromserver\":true,\"timestamp\":" + (++t) + ",\"body\":\"" + body.Replace("'", "\\\"") + "\"}";
            // The room comes first, then its members, then codes 6 to 9: start, deal, my turn, and
            // my pick of one white, one blue and one green.
            return "[{\"roomid\":2001,\"title\":\"欢乐场\",\"nownum\":2,\"maxnum\":2,\"timeout\":45,\"status\":1}," + Members + "," + Msg(6, "") + ","
                + Msg(7, Deal) + "," + Msg(8, Turn(1001)) + "," + Msg(9, Choice(1001, 2, white: 1, blue: 1, green: 1)) + "]";
        }

        // The hall's personal page opens my records: costs, then page 1 (ten records).
        static Session OpenRecords()
        {
            // Builds on the hall personal-page helper; every answer below must be primed before
            // the tap that opens the record page.
            Session session = HallProfileTests.OpenPersonal(LaunchTests.Login);
            session.Answer("GetGameCostItems", Ok + "[{\"cost\":5},{\"cost\":10}]}");
            // Three replies for the three page requests: ten records (record 2 collected, record 3
            // unsaved), then a page of one record, then an empty page.
            session.Answer("GetUserGameRecordService", "[" + Ok + "[" + string.Join(",", Enumerable.Range(1, 10).Select(i => Record(i, i == 2, i != 3)))
                + "]}," + Ok + "[" + Record(11) + "]}," + Ok + "[]}]");
            // Answered by host and path, so the replay's download of the record file finds it.
            session.Answer("static/assets.gamehost.example", "gamereport/1", ReplayFile());
            Tap("/Canvas/Personal/ButtonRecordInfo");
            // The first item's date showing means page 1 has been drawn.
            Assert.True(session.RunUntil(() => session.Find(Item + "/TextDate") != null));
            return session;
        }

        // The list shows my games (me marked, my place, the new list), a swipe loads page 2, the next one page 3; collecting asks for
        // its price and is sent, an owned or unsaved record is refused; recommending needs a title and is sent with it.
        [Fact]
        public void MyRecordsPageCollectAndRecommend()
        {
            using var session = OpenRecords();
            // Opening sends only these two Game services; sorting makes their order irrelevant.
            Assert.Equal(new[] { "GetGameCostItems", "GetUserGameRecordService" }, session.Services.Where(s => s.Contains("Game")).OrderBy(s => s).ToArray());
            Assert.Equal(10, session.Find(Page + "Scroll View/Viewport/Content").transform.childCount);
            // Row 0 is Alice although she is second in the record, because her sortnum is 0. The
            // hot-list text stays empty for a record with no hot place.
            Assert.Equal(new[] { "Alice", "13", "Bob", "5", "新榜：1", "" }, new[] { "Rows/Row0/TextName", "Rows/Row0/TextScore",
                "Rows/Row1/TextName", "Rows/Row1/TextScore", "TextNewList", "TextHotList" }.Select(p => Text(session, Item + "/" + p)).ToArray());
            Assert.NotNull(session.Find(Item + "/Rows/Row0/ImageMe"));
            // Record 1 is my win, so its status uses the win image.
            Assert.Equal("Prefabs/UI/Image/recordWin", session.Find(Item + "/ImageStatus").GetComponent<Image>().sprite.name);
            // A drag of 100 loads page 2, whose single record makes 11 items; the second drag asks
            // for page 3, which is empty.
            Assert.True(Person.Drag(session.Find(Page + "Scroll View"), 100));
            Assert.True(session.RunUntil(() => session.Find(Page + "Scroll View/Viewport/Content").transform.childCount == 11));
            Assert.True(Person.Drag(session.Find(Page + "Scroll View"), 100));
            Assert.True(session.RunUntil(() => session.Services.Count(s => s == "GetUserGameRecordService") == 3));
            Assert.Equal("3", session.Field("GetUserGameRecordService", "page"));

            var items = session.Find(Page + "Scroll View/Viewport/Content").transform;
            // Item 2 is record 3, not saved on the server, so it has no collect button and
            // watching it is refused.
            Assert.False(items.GetChild(2).Find("ButtonStore").gameObject.activeSelf);
            Assert.True(Person.Click(items.GetChild(2).Find("ButtonWatch").gameObject));
            Assert.True(session.Shows("服务器未保存此录像"));
            // Item 1 is record 2, already collected, so it is refused without opening the ask
            // dialog.
            Assert.True(Person.Click(items.GetChild(1).Find("ButtonStore").gameObject));
            Assert.True(session.Shows("此录像已收藏"));
            Assert.Null(session.Find(Page + "AskDlg"));

            // Item 0 is record 1; the price shown is 5, the first cost item.
            Assert.True(Person.Click(items.GetChild(0).Find("ButtonStore").gameObject));
            Assert.Equal("收藏此录像需要花费5钻石", Text(session, Page + "AskDlg/TextContent"));
            Tap(Page + "AskDlg/ButtonConfirm");
            Assert.True(session.RunUntil(() => session.Services.Contains("BuyGameReport")));
            var buy = session.Server.Requests.Single(r => r.Service == "BuyGameReport").Body;
            // The request carries record 1's id, 9001, which is 9000 + 1.
            Assert.Equal(new[] { 9001, 2 }, new[] { (int)buy["recordid"], (int)buy["costtype"] });

            Assert.True(Person.Click(items.GetChild(0).Find("ButtonOnList").gameObject));
            Assert.Equal("此操作每次花费10钻石", Text(session, Page + "OnListDlg/TextTip"));
            Tap(Page + "OnListDlg/ButtonConfirm");
            // An empty title is refused on the client before any request.
            Assert.True(session.Shows("录像标题不能为空"));
            Write(Page + "OnListDlg/InputField", "我的好局");
            Tap(Page + "OnListDlg/ButtonConfirm");
            Assert.True(session.RunUntil(() => session.Services.Contains("RecommendGameReport")));
            Assert.Equal("我的好局", (string)session.Server.Requests.Single(r => r.Service == "RecommendGameReport").Body["comment"]);
            // A successful recommend closes the dialog.
            Assert.Null(session.Find(Page + "OnListDlg"));
        }

        // Watching my record downloads its file, replays it in History mode message by message to its end; exit
        // returns to the hall. A record of mine has no likes or comments.
        [Fact]
        public void MyRecordReplaysToTheEndAndExitsToTheHall()
        {
            using var session = OpenRecords();
            // The first item is record 1, which points at the record file.
            Tap(Item + "/ButtonWatch");
            // Watching leaves the hall for the Stones scene; the replay root appears once the file
            // has been downloaded and loaded.
            Assert.True(session.RunUntil(() => session.Scene == "Stones" && session.Find("/Canvas/Root/Replay/ReplayRoot") != null));
            Assert.Contains("static/assets.gamehost.example/gamereport/1.json", session.Services);
            Assert.Equal(GameMode.History, Stones.GameRuleSetting.instance().mode);
            // My own record has no Recommend panel, so there are no likes or comments to show.
            Assert.Null(session.Find("/Canvas/Root/Replay/ReplayRoot/Recommend"));
            // Allows up to 60 for the run, since the replay plays its messages over time before
            // showing its end text.
            Assert.True(session.RunUntil(() => Text(session, "/Canvas/Root/Replay/ReplayRoot/TextProgress") == "回放结束", 60));
            // After the replayed pick, player 0's white counter reads 1, the single white taken in
            // the last message.
            Assert.Equal("1", Text(session, "/Canvas/Root/PlayersLayer/Player0/Info/Counters/White/Stones/Text"));
            Tap("/Canvas/Root/Replay/ReplayRoot/ButtonExit");
            // Exit from my own record goes to the Hall scene.
            Assert.True(session.RunUntil(() => session.Scene == "Hall" && session.Find("/Canvas/Hall") != null));
        }

        // The menu's recommended records, newest then hottest; watching asks for the record's
        // details (a bad address is refused, a fast second tap too), then replays it with its comments and likes; mine
        // are sent; exit goes back to the menu, not to a game's hall.
        [Fact]
        public void RecommendedRecordsAreListedAndWatchedWithLikesAndComments()
        {
            using var session = OpenMenu();
            // A recommended record of game 3; recordid 9101 appears in both lists.
            string Rec(int id, string title) => "{\"recordid\":" + id + ",\"gameid\":3,\"datetime\":1764547200000,\"playcount\":12,\"supportcount\":3,\"commentcount\":2,"
                + "\"comment\":\"" + title + "\",\"players\":[{\"userid\":1002,\"nickname\":\"Bob\",\"iconurl\":\"\",\"sortnum\":0,\"gold\":1,\"exp\":1,\"score\":15,"
                + "\"standings\":1600,\"isescape\":false,\"iswin\":true,\"recordid\":" + id + ",\"reprot\":\"\"}]}";
            // Two replies, the newest list then the hot list; the hot list starts with 9103.
            session.Answer("GetRecommendGameRecordService", "[" + Ok + "[" + Rec(9101, "新局") + "," + Rec(9102, "翻盘") + "]}," + Ok + "[" + Rec(9103, "热局") + "," + Rec(9101, "新局") + "]}]");
            string Info(string url) => Ok + "{\"userid\":1002,\"gameid\":3,\"recordid\":9103,\"gamereport\":\"" + url + "\",\"comments\":[{\"id\":1,\"isvip\":false,"
                + "\"userid\":1003,\"recordid\":9103,\"step\":1,\"comment\":\"开局拿三色\",\"createtime\":1764547200000,\"nickname\":\"Carol\"}],\"supports\":[{\"id\":1,\"userid\":1003,"
                + "\"recordid\":9103,\"step\":2,\"createtime\":1764547200000}]}}";
            // The first info has an empty gamereport address and the second has the real one, so
            // only the second watch can play.
            session.Answer("GetGameRecordInfoService", "[" + Info("") + "," + Info(Url) + "]");
            session.Answer("static/assets.gamehost.example", "gamereport/1", ReplayFile());
            // Play, support and comment requests all get an empty success reply.
            foreach (string s in new[] { "AddGameRecordPlay", "AddGameRecordSupport", "AddGameRecordComment" })
            {
                session.Answer(s, LaunchTests.Empty);
            }
            Tap("/Canvas/UIRoot/MainPanel/UpPanel/PK/ButtonRecommend");
            const string List = "/Canvas/UIRoot/ReUseUI/RecommendRecord/Loop Vertical Scroll Rect/Content/RecommendRecordItem ";
            Assert.True(session.RunUntil(() => session.Find(List + "1") != null));
            // Titles are numbered from 1 and followed by the game's name; the info line shows the
            // play, comment and like counts 12, 2 and 3.
            Assert.Equal(new[] { "1、新局 - 宝石商人", "2、翻盘 - 宝石商人", "12播放 2弹幕 3赞" }, new[] { Text(session, List + "0/TextTitle"), Text(session, List + "1/TextTitle"), Text(session, List + "0/TextInfo") });
            Tap("/Canvas/UIRoot/ReUseUI/RecommendRecord/Top/ButtonHot");
            Assert.True(session.RunUntil(() => Text(session, List + "0/TextTitle") == "1、热局 - 宝石商人"));

            Tap(List + "0/ButtonWatch");
            // The second tap right after the first is refused as too fast, and no second info
            // request is sent.
            Tap(List + "0/ButtonWatch");
            Assert.Contains("点击过快，请稍候", session.Screen());
            // The first info has an empty address and is refused.
            Assert.True(session.Shows("战报地址有误，无法播放"));
            Assert.Single(session.Services.Where(s => s == "GetGameRecordInfoService"));
            // RunFor(2) lets time pass before the next watch, which is then accepted.
            session.RunFor(2);
            Tap(List + "0/ButtonWatch");
            const string Replay = "/Canvas/Root/Replay/ReplayRoot/Recommend/";
            Assert.True(session.RunUntil(() => session.Scene == "Stones" && session.Find(Replay + "TextComment") != null));
            Assert.True(session.RunUntil(() => Text(session, Replay + "TextComment") == "Carol：开局拿三色"));
            // The info answer held one support, so the like button starts at 1.
            Assert.Equal("1赞", Text(session, Replay + "ButtonSupport/Text"));
            Tap(Replay + "ButtonSupport");
            Assert.Equal("2赞", Text(session, Replay + "ButtonSupport/Text"));
            // After one like the button no longer takes a click.
            Assert.False(Person.Click(session.Find(Replay + "ButtonSupport")));
            Write(Replay + "InputComment", "好棋");
            Tap(Replay + "ButtonComment");
            Assert.True(session.RunUntil(() => session.Services.Contains("AddGameRecordComment")));
            var requests = session.Server.Requests.Where(r => r.Service.StartsWith("AddGameRecord")).ToList();
            Assert.Equal(new[] { "AddGameRecordPlay", "AddGameRecordSupport", "AddGameRecordComment" }, requests.Select(r => r.Service).ToArray());
            // Support and comment both carry recordid 9103 and step 1; requests[0] is the play
            // count sent when the replay opens.
            Assert.Equal(new[] { 9103, 1, 9103, 1 }, new[] { (int)requests[1].Body["recordid"], (int)requests[1].Body["step"], (int)requests[2].Body["recordid"], (int)requests[2].Body["step"] });
            Assert.Equal("好棋", (string)requests[2].Body["comment"]);
            // My comment appears under my own name, Alice.
            Assert.Contains("Alice：好棋", Text(session, Replay + "TextComment"));
            Tap("/Canvas/Root/Replay/ReplayRoot/ButtonExit");
            // A recommended replay exits to the Login scene's menu.
            Assert.True(session.RunUntil(() => session.Scene == "Login" && session.Find("/Canvas/UIRoot/MainPanel/UpPanel/PK") != null));
        }
    }
}
