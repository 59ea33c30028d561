/*
 * Drives the Login scene's discovery pages end to end through a scripted Session: Open answers the
 * start-up services and an optional game list, starts the app and waits for the Login scene. Each
 * test then queues further server answers, taps UI paths and checks the rendered text, sprites,
 * request fields and user data. Game and Page build the JSON bodies those answers use, and Count
 * reads how many list items are currently active. A test must queue an answer with session.Answer
 * before the tap that sends the request; the request fields it checks come from what the UI sent.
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
    // The Login scene's discovery pages: the PK game list, the encyclopedia, the information feed, search, a game's
    // details and the loudspeaker.
    public class DiscoveryTests
    {
        /// <summary>
        /// Every path is absolute from the canvas root, and GameObject.Find only returns active
        /// objects, so an Assert.Null on one of these paths means the page is hidden or gone.
        /// </summary>
        const string UIRoot = "/Canvas/UIRoot";
        const string Up = UIRoot + "/MainPanel/UpPanel";
        const string Bottom = UIRoot + "/MainPanel/BottomPanel";
        const string PKList = Up + "/PK/Loop Vertical Scroll Rect";
        const string Search = UIRoot + "/ReUseUI/SearchDlg";
        const string Details = UIRoot + "/ReUseUI/GameDetailsDlg";
        const string WebView = UIRoot + "/ReUseUI/WebView";
        const string Notification = UIRoot + "/PopWindow/NotificationDlg";

        /// <summary>
        /// Builds one game record; the name is pasted in unescaped, so it must hold no quote or
        /// backslash. Several assertions depend on the fixed fields: gameOnlineNum equals id, the
        /// players are 2 to 4 with 3 recommended, and the recommend counts are 20 and 3.
        /// </summary>
        static string Game(int id, int launchId, string name, bool unlocked)
        {
            // The video and rule addresses end in the id, which lets the web view checks tell
            // which game's record was rendered; the video address carries landscape=1.
            return "{\"id\":" + id + ",\"gameLaunchId\":" + launchId + ",\"gameNameCh\":\"" + name + "\",\"gameNameEn\":\"\",\"gameIcon\":\"\","
                + "\"gameCover\":\"\",\"gameIntro\":\"\",\"gameDescription\":\"拿宝石 买卡\",\"gameVideoUrl\":\"http://v.example/" + id + ".html?landscape=1\","
                + "\"gameRuleUrl\":\"http://r.example/" + id + ".html\",\"gameMinPlayer\":2,\"gameOptimumPlayer\":3,\"gameMaxPlayer\":4,"
                + "\"gameMinDuration\":30,\"gameMaxDuration\":45,\"gameGrade\":8,\"gameDifficultyIndex\":2,\"commentNum\":0,\"gameOnlineNum\":" + id
                + ",\"gameBelongType\":1,\"unLocked\":" + (unlocked ? "true" : "false") + ",\"gameRanking\":1,\"recommendStatus\":0,\"recommendNum\":20,\"unRecommendNum\":3}";
        }

        /// <summary>
        /// Wraps items into a paged reply; the last of the two closing braces closes the envelope
        /// that the Ok prefix opens, so the prefix and this suffix must stay paired.
        /// </summary>
        static string Page(int page, params string[] items)
        {
            return Ok + "{\"page\":" + page + ",\"content\":[" + string.Join(",", items) + "]}}";
        }

        /// <summary>
        /// Two games: id 11 (launch 3, unlocked) first and id 12 (launch 1, locked) second, so the
        /// list's second item is the locked one.
        /// </summary>
        static readonly string Games = Page(1, Game(11, 3, "宝石商人", true), Game(12, 1, "卡卡颂", false));

        /// <summary>
        /// Builds a session that reaches the Login scene; the caller owns it and disposes it with
        /// using. Answers are queued before Start because the start-up requests go out as the app
        /// boots.
        /// </summary>
        static Session Open(string games)
        {
            var session = new Session();
            // Stored before Start so the value is already in PlayerPrefs when the scenes read it.
            PlayerPrefs.SetInt("StonesGuide", 1);
            session.Answer("GetSysConfigService", LaunchTests.SysConfig);
            session.Answer("ChangeActiveService", LaunchTests.Empty);
            session.Answer("GetRedPointService", LaunchTests.Empty);
            // Passing null leaves the game list unanswered, so that request gets no reply from
            // this session.
            if (games != null)
            {
                session.Answer("BoardGame", "encyclopaedia/GetBoardGamesInfo", games);
            }
            session.Start();
            Assert.True(session.RunUntil(() => session.Scene == "Login"));
            // The extra half second lets the Login scene's first requests be answered and its
            // lists be built before the test begins tapping.
            session.RunFor(0.5f);
            return session;
        }


        /// <summary>
        /// Counts the direct children of path that are active and whose name begins with name;
        /// pooled, inactive items are skipped. It throws if path is not found, so callers only
        /// count under a page that is open.
        /// </summary>
        static int Count(string path, string name)
        {
            return GameObject.Find(path).transform.Cast<Transform>().Count(t => t.gameObject.activeSelf && t.name.StartsWith(name));
        }

        // The bottom bar shows one page at a time and marks its tab; the encyclopedia lists the games, its
        // filter drop-down covers the page while open; the information page lists the news under the ads in their order.
        [Fact]
        public void BottomBarSwitchesToTheEncyclopediaAndTheInformationFeed()
        {
            // The information and ad answers are queued here, before the tab tap that triggers
            // those requests.
            using var session = Open(Games);
            session.Answer("BoardGame", "infomation/GetInfomations", Page(1,
                "{\"id\":21,\"infoTitle\":\"新手攻略\",\"infoUrl\":\"http://i.example/21.html\",\"infoOwner\":\"小编\",\"infoCreateDate\":\"12-01\",\"commentNum\":4}",
                "{\"id\":22,\"infoTitle\":\"本周排行\",\"infoUrl\":\"http://i.example/22.html\",\"infoOwner\":\"小编\",\"infoCreateDate\":\"12-05\",\"commentNum\":0}"));
            session.Answer("BoardGame", "advertising/GetAds", Ok + "[{\"id\":2,\"adContent\":\"礼包\",\"adOrder\":5},{\"id\":1,\"adContent\":\"上新\",\"adOrder\":3}]}");

            Tap(Bottom + "/ButtonEncyclopedia");
            Assert.True(session.RunUntil(() => Count(Up + "/Encyclopedia/ScrollRect", "GameItem") == 2));
            // Switching to the encyclopedia must hide the PK page, so only one upper page is
            // active at a time.
            Assert.Null(GameObject.Find(Up + "/PK"));
            Assert.Equal("宝石商人", Text(session, Up + "/Encyclopedia/ScrollRect/GameItem/TextName"));
            // The tab sprites show which page is current: the encyclopedia tab uses its On sprite
            // and the PK tab its Off sprite.
            Assert.Equal(new[] { "Textures/Main/baikeOn", "Textures/Main/pkOff" },
                new[] { "ButtonEncyclopedia", "ButtonPK" }.Select(b => GameObject.Find(Bottom + "/" + b).GetComponent<Image>().sprite.name).ToArray());
            // Opening the drop-down shows maskImage; the tap on /Canvas/Blocker, the overlay
            // Unity's Dropdown adds while open, closes the list and the mask goes with it.
            Tap(Up + "/Encyclopedia/FilterGroup/Dropdown");
            Assert.NotNull(GameObject.Find(UIRoot + "/MainPanel/maskImage"));
            Tap("/Canvas/Blocker");
            session.RunFor(0.1f);
            Assert.Null(GameObject.Find(UIRoot + "/MainPanel/maskImage"));

            Tap(Bottom + "/ButtonInfo");
            const string content = Up + "/Info/ScrollRect/Viewport/Content";
            Assert.True(session.RunUntil(() => GameObject.Find(content + "/Ads(Clone)/Ad2") != null));
            // Ad1 holds the order-3 ad and Ad2 the order-5 one, matching ascending adOrder.
            Assert.Equal(new[] { "上新", "礼包" }, new[] { "Ad1", "Ad2" }.Select(a => Text(session, content + "/Ads(Clone)/" + a + "/Text")).ToArray());
            Assert.Equal("新手攻略", Text(session, content + "/InfoItem0/TextTitle"));
            // commentNum 0 is still shown as a count, followed by the comment unit.
            Assert.Equal("0条评论", Text(session, content + "/InfoItem1/TextComment"));
            Assert.Null(GameObject.Find(Up + "/Encyclopedia"));
        }

        // Error path: a failed information request shows the empty page; a tap on it asks again. Paging: a swipe up
        // at the end asks for the encyclopedia's next page once a page is full.
        [Fact]
        public void FeedAndEncyclopediaRetryAndPage()
        {
            // Fifteen games fill the first encyclopedia page, which is what lets the later swipe
            // ask for page 2.
            using var session = Open(Page(1, Enumerable.Range(1, 15).Select(i => Game(100 + i, 0, "游戏" + i, true)).ToArray()));
            Tap(Bottom + "/ButtonInfo");
            // No information answer has been queued yet, so that request fails and the page shows
            // EmptyBg.
            Assert.True(session.RunUntil(() => GameObject.Find(Up + "/Info/EmptyBg") != null));
            session.Answer("BoardGame", "infomation/GetInfomations", Page(1, "{\"id\":21,\"infoTitle\":\"新手攻略\"}"));
            Tap(Up + "/Info/EmptyBg");
            Assert.True(session.RunUntil(() => GameObject.Find(Up + "/Info/ScrollRect/Viewport/Content/InfoItem0") != null));
            Assert.Null(GameObject.Find(Up + "/Info/EmptyBg"));

            Tap(Bottom + "/ButtonEncyclopedia");
            Assert.True(session.RunUntil(() => Count(Up + "/Encyclopedia/ScrollRect", "GameItem") == 15));
            // The page-2 answer must be queued before the drag, since the drag sends the request
            // at once.
            session.Answer("BoardGame", "encyclopaedia/GetBoardGamesInfo", Page(2, Game(200, 0, "游戏16", true)));
            // A positive drag of 100 is the swipe up at the end of the list.
            Assert.True(UnityStandIn.Person.Drag(GameObject.Find(Up + "/Encyclopedia/ScrollRect"), 100));
            Assert.True(session.RunUntil(() => Count(Up + "/Encyclopedia/ScrollRect", "GameItem") == 16));
            // The paging request carries page 2, one past the full first page.
            Assert.Equal("2", session.Field("encyclopaedia/GetBoardGamesInfo", "page"));
        }

        // The PK list shows the online games; a login asks for it again with the user (a game he owns is unlocked);
        // an unlocked one checks for a running game and enters the hall (a locked one: UnlockALockedGameThenEnterItsHall).
        [Fact]
        public void PKListUnlocksOrStartsAGame()
        {
            using var session = Open(Games);
            Assert.True(session.RunUntil(() => Count(PKList + "/Content", "PKGameItem") == 2));
            // PKGameItem 1 is the second game, id 12, whose gameOnlineNum is 12.
            Assert.Equal("12人在玩", Text(session, PKList + "/Content/PKGameItem 1/TextPlayerCount"));
            // The PK list asks for gameType 2.
            Assert.Equal("2", session.Field("encyclopaedia/GetBoardGamesInfo", "gameType"));
            // After login the list is asked for again; this answer marks game 12 as unlocked for
            // the logged-in user.
            session.Answer("BoardGame", "encyclopaedia/GetBoardGamesInfo", Page(1, Game(11, 3, "宝石商人", true), Game(12, 1, "卡卡颂", true)));
            LogIn(session);
            session.Answer("CheckUserInRoomService", LaunchTests.Empty);
            session.RunFor(0.5f);
            // The repeated request carries the logged-in user's id.
            Assert.Equal("1001", session.Field("encyclopaedia/GetBoardGamesInfo", "userId"));
            Tap(PKList + "/Content/PKGameItem 1");
            Assert.True(session.RunUntil(() => session.Scene == "Hall"));
            // The hall is entered with the tapped game's launch id, 1, not its record id, 12.
            Assert.Equal(1, NetManager.Instance().userData.DescribeData.gameLaunchId);
        }

        // A locked game is bought with diamonds (refused by the server: its message, nothing unlocked) or with
        // gold (unlocked, the money updated, then the game's hall).
        [Fact]
        public void UnlockALockedGameThenEnterItsHall()
        {
            using var session = Open(Games);
            Assert.True(session.RunUntil(() => Count(PKList + "/Content", "PKGameItem") == 2));
            LogIn(session);
            session.RunFor(0.5f);
            session.Answer("BoardGame", "encyclopaedia/GetGameUnlockCost", Ok + "{\"gameid\":1,\"goldprice\":500,"
                + "\"stoneprice\":50,\"golddiscount\":0.8,\"stonediscount\":1,\"discountcontent\":\"八折\"}}");
            // Status 0 is a refusal; its msg is what the player must see.
            session.Answer("BuyGameService", "{\"status\":0,\"msg\":\"钻石不足\",\"data\":null}");
            session.Answer("CheckUserInRoomService", LaunchTests.Empty);
            Tap(PKList + "/Content/PKGameItem 1");
            Assert.True(session.RunUntil(() => GameObject.Find(UIRoot + "/PopWindow/UnlockGameDlg") != null));
            // The cost request is keyed by the launch id (1) of the tapped game.
            Assert.Equal("1", session.Field("encyclopaedia/GetGameUnlockCost", "boardGameId"));
            Assert.Equal(new[] { "400", "50" }, new[] { "GoldButton/Price", "StoneOriginButton/Price" }.Select(p => Text(session, UIRoot + "/PopWindow/UnlockGameDlg/" + p)).ToArray());
            Tap(UIRoot + "/PopWindow/UnlockGameDlg/StoneOriginButton");
            Assert.True(session.Shows("钻石不足"));
            // The stone button buys with buytype 2 and the gold button with buytype 1.
            Assert.Equal("2", session.Field("BuyGameService", "buytype"));
            // A refused purchase must not go on to the room check or the hall.
            Assert.DoesNotContain("CheckUserInRoomService", session.Services);

            session.Answer("BuyGameService", Ok + "{\"gameid\":1,\"gamename\":\"卡卡颂\",\"butype\":1,\"gold\":0,\"stone\":10}}");
            Tap(PKList + "/Content/PKGameItem 1");
            Assert.True(session.RunUntil(() => GameObject.Find(UIRoot + "/PopWindow/UnlockGameDlg/GoldButton") != null));
            Tap(UIRoot + "/PopWindow/UnlockGameDlg/GoldButton");
            Assert.True(session.Shows("卡卡颂已解锁，快去体验吧"));
            var buy = session.Server.Requests.Last(r => r.Service == "BuyGameService").Body;
            // The gold purchase sends launch id 1 and buytype 1.
            Assert.Equal(new[] { 1, 1 }, new[] { (int)buy["gamelaunchid"], (int)buy["buytype"] });
            Assert.Equal(0, NetManager.Instance().userData.gold);
            Assert.True(session.RunUntil(() => session.Scene == "Hall"));
            Assert.Equal(1, NetManager.Instance().userData.gameid);
        }

        // The list's rules: a server refusal shows its message and the empty page, whose tap asks again; a full
        // page makes a swipe up ask for the next one; an empty answer says so.
        [Fact]
        public void PKListRetriesPagesAndReportsAnEmptyList()
        {
            // The very first list answer is a refusal, so the PK page opens on its empty state
            // with the server's message.
            using var session = Open("{\"status\":0,\"msg\":\"列表维护中\",\"data\":null}");
            Assert.True(session.RunUntil(() => GameObject.Find(Up + "/PK/EmptyBg") != null));
            Assert.Contains("列表维护中", session.Screen());

            string full = Page(1, Enumerable.Range(1, 15).Select(i => Game(100 + i, i, "游戏" + i, true)).ToArray());
            // An array queues three answers used by successive requests in turn: a full first
            // page, a one-game second page, then an empty first page.
            session.Answer("BoardGame", "encyclopaedia/GetBoardGamesInfo", "[" + full + "," + Page(2, Game(200, 3, "宝石商人", true)) + "," + Page(1) + "]");
            Tap(Up + "/PK/EmptyBg");
            Assert.True(session.RunUntil(() => Count(PKList + "/Content", "PKGameItem") == 15));
            // The upward swipe at the end of a full page takes the second answer and the list
            // grows from 15 to 16.
            Assert.True(UnityStandIn.Person.Drag(GameObject.Find(PKList), 100));
            Assert.True(session.RunUntil(() => Count(PKList + "/Content", "PKGameItem") == 16));
            Assert.Equal("2", session.Field("encyclopaedia/GetBoardGamesInfo", "page"));

            // The opposite drag sends the next request, which gets the empty first page and raises
            // the no-data message.
            Assert.True(UnityStandIn.Person.Drag(GameObject.Find(PKList), -100));
            Assert.True(session.Shows("FightDlg 未检索到数据"));
        }

        // A blank query is refused; the encyclopedia's search lists games, the information page's lists news,
        // whose tap opens its page; returning comes back to the results, then to the main menu.
        [Fact]
        public void SearchFindsGamesAndInformation()
        {
            using var session = Open(Games);
            // Two queued search answers: the first, type 1, holds two games and the second, type
            // 2, holds two news items.
            session.Answer("BoardGame", "encyclopaedia/FuzzySearchByName", "[{\"status\":1,\"msg\":\"\",\"data\":{\"type\":1,\"content\":["
                + Game(11, 3, "宝石商人", true) + "," + Game(13, 0, "璀璨宝石", true) + "]}},{\"status\":1,\"msg\":\"\",\"data\":{\"type\":2,\"content\":["
                + "{\"id\":21,\"infoTitle\":\"宝石攻略\",\"infoUrl\":\"http://i.example/21.html\"},{\"id\":22,\"infoTitle\":\"宝石排行\",\"infoUrl\":\"http://i.example/22.html\"}]}}]");
            Tap(Bottom + "/ButtonEncyclopedia");
            Tap(Up + "/Encyclopedia/NavigationBar/SearchImage");
            // Whitespace alone counts as blank: the search is refused and no request is sent.
            Write(Search + "/ImageTop/InputSearch", "  ");
            Tap(Search + "/ImageTop/ButtonSearch");
            Assert.Contains("搜索内容不能为空", session.Screen());
            Assert.DoesNotContain("encyclopaedia/FuzzySearchByName", session.Services);

            // Runs one search for the same query and expects two results of the given item kind
            // and a request of the given type: 1 from the encyclopedia, 2 from the information
            // page.
            void Find(string type, string item)
            {
                Write(Search + "/ImageTop/InputSearch", "宝石");
                Tap(Search + "/ImageTop/ButtonSearch");
                Assert.True(session.RunUntil(() => Count(Search + "/ScrollRect", item) == 2));
                Assert.Equal(type, session.Field("encyclopaedia/FuzzySearchByName", "type"));
            }
            Find("1", "GameItem");
            Tap(Search + "/ImageTop/ButtonReturn");
            session.RunFor(0.1f);

            Tap(Bottom + "/ButtonInfo");
            Tap(Up + "/Info/NavigationBar/SearchImage");
            Find("2", "InfoItem");
            Tap(Search + "/ScrollRect/InfoItem");
            session.RunFor(0.1f);
            Assert.Equal("http://i.example/21.html", GameObject.Find(WebView + "/WebView").GetComponent<WebViewObject>().Url);
            // The search dialog is hidden while the web view is open; returning from the web view
            // shows it again.
            Assert.Null(GameObject.Find(Search));
            Tap(WebView + "/NavBar/ButtonReturn");
            Tap(Search + "/ImageTop/ButtonReturn");
            session.RunFor(0.1f);
            Assert.NotNull(GameObject.Find(Up + "/Info"));
        }

        // A game's details, its rules and (landscape) video pages; recommending needs a login, then
        // recommend and not recommend move the counts between them.
        [Fact]
        public void GameDetailsOpenRulesVideoAndRecommend()
        {
            using var session = Open(Games);
            // The details request gets game 12's locked record whatever id is asked, so the title,
            // button and numbers below come from that record.
            session.Answer("BoardGame", "encyclopaedia/GetBoardGameInfo", Ok + Game(12, 1, "卡卡颂", false) + "}");
            session.Answer("BoardGame", "encyclopaedia/RecommendBoardGame", LaunchTests.Empty);
            Tap(Bottom + "/ButtonEncyclopedia");
            Assert.True(session.RunUntil(() => Count(Up + "/Encyclopedia/ScrollRect", "GameItem") == 2));
            Tap(Up + "/Encyclopedia/ScrollRect/GameItem");
            Assert.True(session.RunUntil(() => GameObject.Find(Details) != null));
            session.RunFor(0.1f);
            // The tapped first item is game 11, and its record id is what the details request
            // sends.
            Assert.Equal("11", session.Field("encyclopaedia/GetBoardGameInfo", "boardGameId"));
            // A locked game's start button reads as unlock, and the player range is built as
            // min-max with the optimum in brackets: 2, 4 and 3 give the expected text.
            Assert.Equal(new[] { "卡卡颂", "解锁", "2-4（推荐3人）" },
                new[] { "NavigationBar/TextTitle", "ButtonStart/Text", "TextNum" }.Select(p => Text(session, Details + "/" + p)).ToArray());

            Tap(Details + "/ButtonRule");
            session.RunFor(0.1f);
            Assert.Equal("规 则 说 明", Text(session, WebView + "/NavBar/TextTitle"));
            Assert.Equal("http://r.example/12.html", GameObject.Find(WebView + "/WebView").GetComponent<WebViewObject>().Url);
            Tap(WebView + "/NavBar/ButtonReturn");
            Tap(Details + "/ButtonVideo");
            session.RunFor(0.1f);
            // Opening the video sets the static isForceLandscape flag; returning must clear it, or
            // the flag would stay set beyond this page.
            Assert.True(WebViewDlg_New.isForceLandscape);
            Assert.Equal("http://v.example/12.html?landscape=1", GameObject.Find(WebView + "/WebView").GetComponent<WebViewObject>().Url);
            Tap(WebView + "/NavBar/ButtonReturn");
            session.RunFor(0.1f);
            Assert.False(WebViewDlg_New.isForceLandscape);

            // Recommending before login brings up the login; the tap after LogIn is the one that
            // is sent.
            Tap(Details + "/ButtonRecommend");
            LogIn(session);
            Tap(Details + "/ButtonRecommend");
            // Recommending raises the recommend count from 20 to 21.
            Assert.True(session.RunUntil(() => Text(session, Details + "/ButtonRecommend/Num") == "21"));
            Tap(Details + "/ButtonNotRecommend");
            // Switching to not recommend raises that count from 3 to 4 and takes the recommend
            // count back from 21 to 20.
            Assert.True(session.RunUntil(() => Text(session, Details + "/ButtonNotRecommend/Num") == "4"));
            Assert.Equal("20", Text(session, Details + "/ButtonRecommend/Num"));
            // The two requests send recommend 1 and then 2, in tap order.
            Assert.Equal(new[] { "1", "2" }, session.Server.Requests.Where(r => r.Service == "encyclopaedia/RecommendBoardGame")
                .Select(r => (string)r.Body["recommend"]).ToArray());
        }

        // The loudspeaker shows its price from the config; sending needs a login and refuses an empty text; a
        // broadcast shows in the dialog, in the banner and, when the PK page shows again, in its marquee.
        [Fact]
        public void LoudspeakerSendsAndShowsBroadcasts()
        {
            using var session = Open(Games);
            session.Answer("SendLouderService", LaunchTests.Empty);
            Tap(Up + "/PK/TopRoot/ButtonTrump");
            // The price shown, 2, comes from the system config answered in Open.
            Assert.Equal("2", Text(session, Notification + "/detail/DiamondCount"));
            // Sending before login brings up the login first, as on the details page.
            Tap(Notification + "/ButtonSend");
            LogIn(session);

            // With the input still empty the send is refused on screen.
            Tap(Notification + "/ButtonSend");
            Assert.Contains("发送内容不能为空！", session.Screen());
            Write(Notification + "/InputField", "有人一起玩吗");
            Tap(Notification + "/ButtonSend");
            Assert.True(session.RunUntil(() => session.Services.Contains("SendLouderService")));
            Assert.Equal("有人一起玩吗", session.Field("SendLouderService", "message"));

            // The broadcast's data field is itself a JSON string, hence the doubled escaping; its
            // nickname and msg are shown as "[nickname]msg".
            XMPP.RoomServer.Broadcast("{\"data\":\"{\\\"nickname\\\":\\\"Bob\\\",\\\"msg\\\":\\\"来一局\\\"}\"}");
            Assert.True(session.RunUntil(() => GameObject.Find(Notification + "/ScrollView/Viewport/Content/NotificationItem") != null));
            Assert.Equal("[Bob]来一局", Text(session, Notification + "/ScrollView/Viewport/Content/NotificationItem"));
            Assert.Equal("[Bob]来一局", Text(session, "/Canvas/LoudspeakerInGame/Text"));
            Tap(Bottom + "/ButtonInfo");
            Tap(Bottom + "/ButtonPK");
            // The PK marquee picks up the broadcast only after the PK page is shown again, so the
            // test leaves for the information tab and comes back.
            Assert.Equal("[Bob]来一局", Text(session, Up + "/PK/TopRoot/Notification/Text"));
        }
    }
}
