using System.Collections.Generic;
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
    // The Stones game online: from Splash with a saved account through the hall and room 2001 into the game;
    // the game's server is played by posting its messages (Alice 1001 = me on seat 0, Bob 1002 on seat 1).
    public class StonesTests
    {
        /// <summary>
        /// Each Post raises this by one, so every message it posts carries a later timestamp than
        /// the one before. The 105 in InGame bypasses Post and is sent with timestamp 1.
        /// </summary>
        static long stamp = 1700000000000;

        // A game message of the server: body is JSON written with single quotes (or a plain value).
        internal static void Post(int code, string body)
        {
            // The body travels as a JSON string inside the message, so each single quote becomes
            // an escaped double quote. For example, {'id':1} is sent as "body":"{\"id\":1}". A
            // plain value such as 1001 has no quotes and goes through unchanged.
            string escaped = body.Replace("'", "\\\"");
            XMPP.RoomServer.Post("2001", "{\"code\":" + code + ",\"fromserver\":true,\"timestamp\":" + (++stamp) + ",\"body\":\"" + escaped + "\"}");
        }

        /// <summary>
        /// The cost parameters run white, blue, green, red, brown, and fcolor counts in the same
        /// order from 1. Noble 1 (white 1, blue 1) is reached by 301 (fcolor 1) and 302 (fcolor 2).
        /// </summary>
        static string Card(int id, int level, int score, int fcolor, int white = 0, int blue = 0, int green = 0, int red = 0, int brown = 0)
        {
            return "{'id':" + id + ",'level':" + level + ",'score':" + score + ",'fcolor':" + fcolor + ",'white':" + white + ",'blue':" + blue
                + ",'green':" + green + ",'red':" + red + ",'brown':" + brown + ",'isspecial':false}";
        }

        // The deal: slots 0-3 = 301-304, 4-7 = 201-204, 8-11 = 101-104; decks left L3 [307, 306, 305], L2 [205].
        internal static readonly string Deal = "{'cardList':{'levelThree':[" + string.Join(",", Card(307, 3, 3, 2, 3, 0, 3, 3, 5), Card(306, 3, 4, 1, brown: 7),
            Card(305, 3, 4, 4, green: 7), Card(304, 3, 3, 5, 3, 3, 5, 3), Card(303, 3, 5, 3, green: 1), Card(302, 3, 5, 2, blue: 1), Card(301, 3, 5, 1, white: 1))
            + "],'levelTwo':[" + string.Join(",", Card(205, 2, 2, 3, blue: 5), Card(204, 2, 2, 1, red: 5), Card(203, 2, 1, 5, 2, 3, brown: 2),
            Card(202, 2, 1, 2, blue: 2, green: 2, red: 3), Card(201, 2, 2, 4, brown: 5))
            + "],'levelOne':[" + string.Join(",", Card(104, 1, 0, 1, blue: 1, green: 1, red: 1, brown: 1), Card(103, 1, 0, 2, white: 1, green: 1, red: 1, brown: 1),
            Card(102, 1, 0, 3, white: 2, red: 1), Card(101, 1, 0, 4, white: 3)) + "]},"
            + "'nobleList':[{'id':1,'score':3,'white':1,'blue':1,'green':0,'red':0,'brown':0},{'id':2,'score':3,'white':0,'blue':0,'green':0,'red':3,'brown':3},"
            + "{'id':3,'score':3,'white':0,'blue':0,'green':3,'red':3,'brown':0}],"
            + "'chips':{'white':4,'blue':4,'green':4,'red':4,'brown':4,'gold':5}}";

        internal static string Turn(int userid)
        {
            // The seat is derived from the id: 1001 is seat 0 and 1002 is seat 1. This only holds
            // for ids seated in that order.
            return "{'userid':" + userid + ",'seatnum':" + (userid - 1001) + "}";
        }

        /// <summary>
        /// cardid carries the showcase slot, or the deck level for action 7. id carries the card's
        /// id.
        /// </summary>
        internal static string Choice(int userid, int action, int cardid = 0, int id = 0, int white = 0, int blue = 0, int green = 0, int red = 0, int brown = 0, int gold = 0)
        {
            return "{'userid':" + userid + ",'action':" + action + ",'cardid':" + cardid + ",'id':" + id + ",'white':" + white + ",'blue':" + blue
                + ",'green':" + green + ",'red':" + red + ",'brown':" + brown + ",'gold':" + gold + ",'isrobot':false}";
        }

        // The room's members when I only watch: Carol (1003) on seat 0, Bob on seat 1.
        internal static readonly string Watched = Members.Replace("1001,\\\"nickname\\\":\\\"Alice", "1003,\\\"nickname\\\":\\\"Carol");

        // In room 2001 (of maxnum seats) with Bob, the game started (105) and the Stones scene loaded.
        internal static Session InGame(string members = Members, int maxnum = 2)
        {
            Session session = EnterHall();
            // The room answer says two seats; four-player tests widen it before the room is
            // joined.
            session.Answer("JoinRoomService", Room(2001).Replace("\"maxnum\":2", "\"maxnum\":" + maxnum));
            Tap("/Canvas/Hall/ScrollView/Content/RoomItem 0");
            AssertInRoom(session, 2001);
            // Every member is posted as ready before the server's 105 starts the game.
            XMPP.RoomServer.Post("2001", members.Replace("\\\"isready\\\":false", "\\\"isready\\\":true"));
            session.RunFor(0.5f);
            XMPP.RoomServer.Post("2001", "{\"code\":105,\"fromserver\":true,\"timestamp\":1,\"body\":\"\"}");
            // The scene name alone is not enough; the tests need the game's root object to exist
            // as well.
            Assert.True(session.RunUntil(() => session.Scene == "Stones" && session.Find("/Canvas/Root") != null));
            session.RunFor(1);
            return session;
        }

        // Then the server's start and deal.
        internal static Session Dealt()
        {
            Session session = InGame();
            Post(6, "");
            // The deal is posted only after the start message is on screen.
            Assert.True(session.Shows("游戏开始！"));
            Post(7, Deal);
            session.RunFor(3.5f);
            return session;
        }

        internal static GameObject Game(Session session)
        {
            return session.Find("/Canvas/Root");
        }

        // The top stone of a pile (15 white … 20 gold) that is still on the board.
        internal static GameObject PileStone(Session session, int index)
        {
            // A later sibling is drawn on top, so Last picks the top stone. Stones already chosen,
            // or moved under another parent, are skipped.
            return session.Find("/Canvas/Root/StonesLayer").GetComponentsInChildren<Stones.Stone>()
                .Last(s => s.index == index && !s.choosed && s.transform.parent.name == "StonesLayer").gameObject;
        }

        internal static GameObject Showcase(Session session, int slot)
        {
            // Single throws unless exactly one showing card sits in the slot. Deck tops are named
            // cards(Clone) and never match here.
            return session.Find("/Canvas/Root/ShowCardsLayer").GetComponentsInChildren<Stones.Card>().Single(c => c.name == "card(Clone)" && c.index == slot && c.state == Stones.CardState.IsShowing).gameObject;
        }

        internal static List<string> Sent9()
        {
            // The trailing comma keeps codes such as 90-99 out. Each body is returned as the JSON
            // text the game sent.
            return XMPP.RoomServer.Outbox("2001").Where(m => m.Contains("\"code\":9,")).Select(m => (string)LitJson.JsonMapper.ToObject(m)["body"]).ToList();
        }

        // A whole short game: the deal, my turn (stones, then showcase cards, a noble, the final round
        // at 15), the server's game over shows the results, exit goes back to the hall.
        [Fact]
        public void WholeGameFromTheDealToTheHall()
        {
            using var session = Dealt();
            // Twelve showcase cards are dealt: four per level.
            Assert.Equal(12, session.Find("/Canvas/Root/ShowCardsLayer").GetComponentsInChildren<Stones.Card>().Count(c => c.name == "card(Clone)"));
            Post(8, Turn(1001));
            Assert.True(session.Shows("该你选了!"));
            foreach (int pile in new[] { 15, 16, 17 })
            {
                Assert.True(Person.Click(PileStone(session, pile)));
                session.RunFor(0.5f);
            }
            Tap("/Canvas/Root/ButtonSubmit");
            Assert.True(session.RunUntil(() => Sent9().Count == 1));
            // The game sends real JSON, so the expected body has its single quotes turned into
            // double quotes.
            Assert.Equal(Choice(1001, 2, white: 1, blue: 1, green: 1).Replace("'", "\""), Sent9()[0]);
            Assert.Equal("3/10", Text(session, "/Canvas/Root/CardGroup/MyPanel/StonesNum"));
            // The server echoes my own choice back. The later 2/10 (three stones minus the white
            // paid for 301) shows the echo does not add the stones a second time.
            Post(9, Choice(1001, 2, white: 1, blue: 1, green: 1));
            session.RunFor(0.5f);
            Post(8, Turn(1002));
            Assert.True(session.Shows("等待2号玩家选!"));
            session.RunFor(1);
            Post(9, Choice(1002, 2, white: 1, red: 1, brown: 1));
            session.RunFor(3);
            Assert.DoesNotContain("等待2号玩家选!", session.Screen());

            // My turn: 301 (one white) is affordable; bought, it pays the white stone back, scores 5, and 305 takes its slot.
            Post(8, Turn(1001));
            Assert.True(session.Shows("该你选了!"));
            Assert.True(Showcase(session, 0).transform.GetChild(5).gameObject.activeSelf);
            Assert.False(Showcase(session, 3).transform.GetChild(5).gameObject.activeSelf);
            Assert.True(Person.Click(Showcase(session, 0)));
            session.RunFor(0.5f);
            Tap("/Canvas/Root/ButtonSubmit");
            Assert.True(session.RunUntil(() => Sent9().Count == 2));
            // Action 1 buys from the showcase, here slot 0. It sends no stones.
            Assert.Equal(Choice(1001, 1, 0, 301).Replace("'", "\""), Sent9()[1]);
            session.RunFor(2);
            Assert.Equal("得分:5", Text(session, "/Canvas/Root/PlayersLayer/Player0/Info/Score/Text"));
            // The level-3 deck is used from the end of its list, so after 301 is bought, 305 is
            // the next card.
            Assert.Equal(305, Showcase(session, 0).GetComponent<Stones.Card>().bean.id);
            Assert.Equal("2/10", Text(session, "/Canvas/Root/CardGroup/MyPanel/StonesNum"));

            // Bob reserves 201 with a gold stone; then my 302 (one blue) brings noble 1 (a white and a blue card) by itself: 5 + 5 + 3.
            Post(8, Turn(1002));
            session.RunFor(1.5f);
            // Action 3 reserves from the showcase: slot 4 (201), with one gold.
            Post(9, Choice(1002, 3, 4, 201, gold: 1));
            session.RunFor(3);
            // 205 is the only level-2 card left to fill slot 4.
            Assert.Equal(205, Showcase(session, 4).GetComponent<Stones.Card>().bean.id);
            MyTurn(session);
            // Slot 1 holds 302, which costs one blue.
            Choose(session, Showcase(session, 1), 3);
            session.RunFor(3);
            // Noble 1 is the only noble my cards reach, so it is given without a choice: 5 + 5 + 3
            // = 13.
            Assert.Equal("得分:13", Text(session, "/Canvas/Root/PlayersLayer/Player0/Info/Score/Text"));
            // Of the three nobles dealt, two remain on the board.
            Assert.Equal(2, session.Find("/Canvas/Root/StonesLayer").GetComponentsInChildren<Stones.Noble>().Length);

            // 303 (one green) brings me to 18: the final round, my seat covered; Bob's last move covers his.
            Post(8, Turn(1002));
            session.RunFor(1.5f);
            Post(9, Choice(1002, 2, green: 1, red: 1, brown: 1));
            session.RunFor(3);
            MyTurn(session);
            // Slot 2 holds 303, which costs one green: 13 + 5 = 18.
            Choose(session, Showcase(session, 2), 4);
            Assert.Equal("得分:18", Text(session, "/Canvas/Root/PlayersLayer/Player0/Info/Score/Text"));
            // Passing 15 starts the final round. My seat is covered at once; Bob's is covered only
            // after his last move.
            Assert.NotNull(session.Find("/Canvas/Root/PlayersLayer/Player0/Cover"));
            Assert.Null(session.Find("/Canvas/Root/PlayersLayer/Player1/Cover"));
            Post(8, Turn(1002));
            session.RunFor(1.5f);
            Post(9, Choice(1002, 2, white: 1, blue: 1, green: 1));
            Assert.True(session.RunUntil(() => session.Find("/Canvas/Root/PlayersLayer/Player1/Cover") != null, 4));

            // The server's game over: the result screen with its time, rounds and my gains; exit asks for my data and goes to the hall.
            Post(12, "{'surrenderPlayerId':0,'playerlist':[{'userid':1001,'nickname':'Alice','iconurl':'','isvip':false,'seatnum':0,'isonline':true,'isready':true,'score':18,'exp':20,'gold':50,'standings':15},"
                + "{'userid':1002,'nickname':'Bob','iconurl':'','isvip':false,'seatnum':1,'isonline':true,'isready':true,'score':0,'exp':5,'gold':10,'standings':-15}],'gamecosttime':185,'countor':4}");
            Assert.True(session.RunUntil(() => session.Find("/Canvas/Root/GameOver") != null));
            const string over = "/Canvas/Root/GameOver/Panel/";
            // 185 s is shown as 3 minutes 5 seconds, and countor 4 as 4 rounds.
            Assert.Equal("本局游戏历时3分钟5秒   4轮次", Text(session, over + "Time"));
            Assert.Equal("20", Text(session, over + "Gains/Exp"));
            Assert.Equal("50", Text(session, over + "Gains/Gold"));
            // Positive standings are shown with a plus sign.
            Assert.Equal("+15", Text(session, over + "Gains/Rank"));
            Assert.Equal("Alice", Text(session, over + "Results/Row0/Name"));
            Assert.Equal("18分", Text(session, over + "Results/Row0/Score"));
            Assert.Equal("Bob", Text(session, over + "Results/Row1/Name"));
            // Only as many rows exist as there are players in the list.
            Assert.Null(session.Find(over + "Results/Row2"));
            // Exit asks for my data, so its answer must be written before the tap.
            session.Answer("QueryUserInfoService", LaunchTests.Login);
            Tap(over + "ButtonExit");
            Assert.True(session.RunUntil(() => session.Scene == "Hall"));
            Assert.Equal("1001", session.Field("QueryUserInfoService", "targetuserid"));
        }
    

        // A game of four: the server's game over fills the four result rows in its order.
        [Fact]
        public void GameOverOfFourShowsFourRows()
        {
            // This entry goes into Members, which is already inside a message body, hence the
            // escaped quotes.
            string Seat(int id, string name) => ",{\\\"userid\\\":" + id + ",\\\"nickname\\\":\\\"" + name + "\\\",\\\"iconurl\\\":\\\"\\\",\\\"seatnum\\\":" + (id - 1001) + ",\\\"isready\\\":true,\\\"isonline\\\":true}";
            // This entry is for Post, which does its own quote escaping.
            string Result(int id, string name) => "{'userid':" + id + ",'nickname':'" + name + "','iconurl':'','seatnum':" + (id - 1001) + ",'score':0,'exp':1,'gold':0,'standings':0}";
            // Carol and Dave are inserted before the closing "}]}" of Members, in a four-seat
            // room.
            using var session = InGame(Members.Replace("}]}", "}" + Seat(1003, "Carol") + Seat(1004, "Dave") + "]}"), 4);
            Post(12, "{'surrenderPlayerId':0,'playerlist':[" + string.Join(",", Result(1002, "Bob"), Result(1001, "Alice"), Result(1004, "Dave"), Result(1003, "Carol"))
                + "],'gamecosttime':185,'countor':4}");
            Assert.True(session.RunUntil(() => session.Find("/Canvas/Root/GameOver") != null));
            // The rows follow the order of playerlist, not the seat numbers.
            Assert.Equal(new[] { "Bob", "Alice", "Dave", "Carol" }, Enumerable.Range(0, 4).Select(i => Text(session, "/Canvas/Root/GameOver/Panel/Results/Row" + i + "/Name")));
        }

        static int Chosen(Session session, int index)
        {
            return session.Find("/Canvas/Root").GetComponentsInChildren<Stones.Stone>().Count(s => s.index == index && s.choosed);
        }

        // Rules (JudgeStone): two of one colour only from a pile of four, then no third stone; from a pile of two, one.
        [Fact]
        public void APairOnlyFromAPileOfFour()
        {
            using var session = Dealt();
            Post(8, Turn(1001));
            Assert.True(session.Shows("该你选了!"));
            // The white pile holds four stones, so two whites may be taken. After that the blue
            // tap is not taken.
            foreach (int pile in new[] { 15, 15, 16 })
            {
                Person.Click(PileStone(session, pile));
                session.RunFor(0.5f);
            }
            Assert.Equal(2, Chosen(session, 15));
            Assert.Equal(0, Chosen(session, 16));
            Tap("/Canvas/Root/ButtonSubmit");
            Assert.True(session.RunUntil(() => Sent9().Count == 1));
            Assert.Equal(Choice(1001, 2, white: 2).Replace("'", "\""), Sent9()[0]);
            session.RunFor(2);

            Post(8, Turn(1001));
            // My earlier choices were never echoed, so the test waits until the board has put back
            // the chosen stones of the last turn.
            Assert.True(session.RunUntil(() => Time.time > 0 && Chosen(session, 15) == 0));
            session.RunFor(1.5f);
            // Taking two whites left two on the pile, so only one white is taken now, plus a blue
            // and a green.
            foreach (int pile in new[] { 15, 15, 16, 17 })
            {
                Person.Click(PileStone(session, pile));
                session.RunFor(0.5f);
            }
            Assert.Equal(1, Chosen(session, 15));
            Tap("/Canvas/Root/ButtonSubmit");
            Assert.True(session.RunUntil(() => Sent9().Count == 2));
            Assert.Equal(Choice(1001, 2, white: 1, blue: 1, green: 1).Replace("'", "\""), Sent9()[1]);
        }
    

        // The face-down top card of a deck.
        static GameObject DeckTop(Session session, int id)
        {
            // Deck tops are the only cards named cards(Clone). A deck has one such card,
            // identified by its id.
            return session.Find("/Canvas/Root/ShowCardsLayer").GetComponentsInChildren<Stones.Card>().Single(c => c.name == "cards(Clone)" && c.bean.id == id).gameObject;
        }

        static void MyTurn(Session session)
        {
            Post(8, Turn(1001));
            // The 1.5 s lets the turn message reach the screen before anyone taps.
            session.RunFor(1.5f);
        }

        static void Choose(Session session, GameObject card, int sent)
        {
            Assert.True(Person.Click(card));
            session.RunFor(1);
            // sent counts every code 9 in the room's outbox since the session began, not just this
            // turn's.
            Submit(session, sent);
        }

        // Submits my choice: it is the room's sent-th code 9.
        static void Submit(Session session, int sent)
        {
            Tap("/Canvas/Root/ButtonSubmit");
            Assert.True(session.RunUntil(() => Sent9().Count == sent));
            session.RunFor(2.5f);
        }

        // Rules: an unaffordable showcase card and a deck's top card are reserved, each with a gold stone; a fourth
        // reservation is refused; gold covers what an affordable card lacks and goes back to its pile.
        [Fact]
        public void ReservationsTakeGoldAndGoldPaysAShortfall()
        {
            using var session = Dealt();
            MyTurn(session);
            Choose(session, Showcase(session, 4), 1);
            Assert.Equal(Choice(1001, 3, 4, 201, gold: 1).Replace("'", "\""), Sent9()[0]);
            Assert.Equal("1", Text(session, "/Canvas/Root/CardGroup/MyPanel/Gold/Stones"));
            MyTurn(session);
            Choose(session, DeckTop(session, 305), 2);
            // Action 7 reserves a deck's top card. cardid 3 is the level, and 305 is at the end of
            // the level-3 list.
            Assert.Equal(Choice(1001, 7, 3, 305, gold: 1).Replace("'", "\""), Sent9()[1]);
            MyTurn(session);
            Choose(session, Showcase(session, 3), 3);
            Assert.Equal(Choice(1001, 3, 3, 304, gold: 1).Replace("'", "\""), Sent9()[2]);
            Assert.Equal("3", Text(session, "/Canvas/Root/CardGroup/MyPanel/Gold/Stones"));

            MyTurn(session);
            // A fourth reservation is refused, and the submit button does not appear.
            Assert.True(Person.Click(Showcase(session, 5)));
            session.RunFor(0.5f);
            Assert.Null(session.Find("/Canvas/Root/ButtonSubmit"));
            Choose(session, Showcase(session, 1), 4);
            Assert.Equal(Choice(1001, 1, 1, 302).Replace("'", "\""), Sent9()[3]);
            Assert.Equal("2", Text(session, "/Canvas/Root/CardGroup/MyPanel/Gold/Stones"));
            // Noble 1 also needs a white card, so only 302's 5 is scored.
            Assert.Equal("得分:5", Text(session, "/Canvas/Root/PlayersLayer/Player0/Info/Score/Text"));
        }
    

        static void TakeStones(Session session, int sent, params int[] piles)
        {
            MyTurn(session);
            foreach (int pile in piles)
            {
                Person.Click(PileStone(session, pile));
                session.RunFor(0.5f);
            }
            Submit(session, sent);
        }

        // With twelve stones the server asks me to return two: taps on a pile I hold none of do nothing, two taps on
        // my piles bring me to ten, a third is not taken, and the submit sends the returned stones (action 6).
        [Fact]
        public void StonesAboveTenAreReturned()
        {
            using var session = Dealt();
            // Across the four takes: white 3, blue 3, green 2, red 2, brown 2. That makes 12, and
            // the white pile is down to one.
            TakeStones(session, 1, 15, 16, 17);
            TakeStones(session, 2, 18, 19, 15);
            TakeStones(session, 3, 16, 17, 18);
            TakeStones(session, 4, 19, 15, 16);
            Assert.Equal("12/10", Text(session, "/Canvas/Root/CardGroup/MyPanel/StonesNum"));

            // The body is the plain user id, not JSON.
            Post(11, "1001");
            Assert.True(session.Shows("请退还多余的宝石"));
            Assert.NotNull(session.Find("/Canvas/Root/CardGroup/PileWhite/Arrow"));
            Assert.Null(session.Find("/Canvas/Root/CardGroup/PileGold/Arrow"));
            Tap("/Canvas/Root/CardGroup/PileGold");
            Tap("/Canvas/Root/CardGroup/PileWhite");
            session.RunFor(0.5f);
            // At 11 the submit button is still not shown.
            Assert.Null(session.Find("/Canvas/Root/ButtonSubmit"));
            Tap("/Canvas/Root/CardGroup/PileBlue");
            session.RunFor(0.5f);
            // At ten, this third return is not taken, and only one blue goes back.
            Tap("/Canvas/Root/CardGroup/PileBlue");
            Tap("/Canvas/Root/ButtonSubmit");
            Assert.True(session.RunUntil(() => Sent9().Count == 5));
            Assert.Equal(Choice(1001, 6, white: 1, blue: 1).Replace("'", "\""), Sent9()[4]);
            Assert.Equal("10/10", Text(session, "/Canvas/Root/CardGroup/MyPanel/StonesNum"));
        }
    

        static string Player(int userid, int seat, string cards, string chips, string book = "")
        {
            // Seat 0 gets score 10, matching 301 and 302 at 5 each.
            return "{'userid':" + userid + ",'seatnum':" + seat + ",'score':" + (seat == 0 ? 10 : 0) + "," + cards
                + ",'nobleList':[],'chips':{" + chips + "},'book':[" + book + "]}";
        }

        // The server's data sync (100) for me (1001): the board of the deal with seat 0 (`first`) holding 301, 302, three red and three brown
        // cards (score 10) and seat 1 (`second`) Bob's stones and reservation; `action` 8 pick, 10 noble, 11 return stones for seat 0.
        internal static string Sync(int action, int first = 1001, int second = 1002)
        {
            // These cards have fcolor 4 (red), and the brown ones below have fcolor 5. Three red
            // plus three brown reach noble 2, while noble 3 needs green cards.
            string red = string.Join(",", Enumerable.Range(1, 3).Select(i => Card(110 + i, 1, 0, 4, white: 1)));
            string brown = string.Join(",", Enumerable.Range(1, 3).Select(i => Card(120 + i, 1, 0, 5, blue: 1)));
            string mine = "'white':[" + Card(301, 3, 5, 1, white: 1) + "],'blue':[" + Card(302, 3, 5, 2, blue: 1) + "],'green':[],'red':[" + red + "],'brown':[" + brown + "]";
            // This showcase order is the board after 301 and 302 have been bought and 201
            // reserved.
            string front = string.Join(",", Card(305, 3, 4, 4, green: 7), Card(306, 3, 4, 1, brown: 7), Card(303, 3, 5, 3, green: 1), Card(304, 3, 3, 5, 3, 3, 5, 3),
                Card(205, 2, 2, 3, blue: 5), Card(202, 2, 1, 2, blue: 2, green: 2, red: 3), Card(203, 2, 1, 5, 2, 3, brown: 2), Card(204, 2, 2, 1, red: 5),
                Card(101, 1, 0, 4, white: 3), Card(102, 1, 0, 3, white: 2, red: 1), Card(103, 1, 0, 2, white: 1, green: 1, red: 1, brown: 1), Card(104, 1, 0, 1, blue: 1, green: 1, red: 1, brown: 1));
            // The first 14 characters are "'levelThree':[", so only 307 is left in the decks.
            // TrimEnd strips the "}}" ending Deal, and one "}" is added back to close the chips.
            // Bob holds a white, so the white pile is down to 3.
            string game = Deal.Substring(0, Deal.IndexOf("'levelThree':[") + 14) + Card(307, 3, 3, 2, 3, 0, 3, 3, 5) + "],'levelTwo':[],'levelOne':[]},"
                + Deal.Substring(Deal.IndexOf("'nobleList'")).TrimEnd('}').Replace("'white':4,'blue':4", "'white':3,'blue':4") + "},'frontCard':[" + front + "]}";
            return "{'game':" + game + ",'players':[" + Player(first, 0, mine, "'white':0,'blue':1,'green':1,'red':0,'brown':0,'gold':0") + ","
                + Player(second, 1, "'white':[],'blue':[],'green':[],'red':[],'brown':[]", "'white':1,'blue':0,'green':0,'red':1,'brown':1,'gold':1", Card(201, 2, 2, 4, brown: 5))
                + "],'player':{'userid':" + first + ",'seatnum':0},'timeout':40,'action':" + action + ",'firstseat':0,'userid':1001}";
        }

        // A resync, then a noble by choice: after the scene loads, the server's data sync (100) rebuilds the board and both panels;
        // its action 10 asks me to choose between the two nobles my cards reach; the one I tap is mine (action 5).
        [Fact]
        public void DataSyncRebuildsTheBoardAndAsksForANoble()
        {
            using var session = InGame();
            Post(100, Sync(10));
            Assert.True(session.RunUntil(() => session.Find("/Canvas/Root/ChooseNoble") != null));
            Assert.Equal("得分:10", Text(session, "/Canvas/Root/PlayersLayer/Player0/Info/Score/Text"));
            Assert.Equal("3", Text(session, "/Canvas/Root/PlayersLayer/Player0/Info/Counters/Red/Cards/Text"));
            Assert.NotNull(session.Find("/Canvas/Root/PlayersLayer/Player1/Info/Counters/Gold/Reserved0"));
            Assert.Equal(12, session.Find("/Canvas/Root/ShowCardsLayer").GetComponentsInChildren<Stones.Card>().Count(c => c.name == "card(Clone)"));
            var nobles = session.Find("/Canvas/Root/ChooseNoble").GetComponentsInChildren<Stones.Noble>();
            // Noble 3 needs green cards, so only nobles 1 and 2 are offered.
            Assert.Equal(new[] { 1, 2 }, nobles.Select(n => n.bean.id));

            Assert.True(Person.Click(nobles[1].gameObject));
            Assert.True(session.RunUntil(() => Sent9().Count == 1));
            // The second noble offered (id 2) is sent as cardid 1 with action 5.
            Assert.Equal(Choice(1001, 5, 1).Replace("'", "\""), Sent9()[0]);
            Assert.Null(session.Find("/Canvas/Root/ChooseNoble"));
            // 10 + 3 for the noble.
            Assert.True(session.RunUntil(() => Text(session, "/Canvas/Root/PlayersLayer/Player0/Info/Score/Text") == "得分:13"));
        }
    

        // The turn ring runs down the room's 45 s; 5 s before the end a warning; at the end my chosen stone goes back
        // and nothing is sent. The cancel button puts a chosen card back.
        [Fact]
        public void TurnTimerWarnsThenCancelsMyChoice()
        {
            using var session = Dealt();
            MyTurn(session);
            Assert.True(Person.Click(Showcase(session, 0)));
            session.RunFor(1);
            Assert.NotNull(session.Find("/Canvas/Root/ButtonSubmit"));
            Tap("/Canvas/Root/ButtonCancel");
            session.RunFor(1);
            Assert.Null(session.Find("/Canvas/Root/ButtonSubmit"));

            Person.Click(PileStone(session, 15));
            session.RunFor(0.5f);
            Assert.Equal(1, Chosen(session, 15));
            Image ring = session.Find("/Canvas/Root/PlayersLayer/Player0/Turn").GetComponent<Image>();
            // About 4 s into a 45 s turn, the ring is at roughly 41/45 ≈ 0.91.
            Assert.InRange(ring.fillAmount, 0.8f, 0.99f);
            session.RunFor(36);
            // About 40 s have passed here, and the warning is not shown yet. It must appear within
            // the next 3 s.
            Assert.DoesNotContain("只剩5秒执行时间了!", session.Screen());
            Assert.True(session.RunUntil(() => session.Screen().Contains("只剩5秒执行时间了!"), 3));
            Assert.True(session.RunUntil(() => Chosen(session, 15) == 0, 6));
            Assert.Equal(0, ring.fillAmount);
            // A timeout sends nothing; it only puts the choice back.
            Assert.Empty(Sent9());
        }

        // In a two-player game the surrender button shows (the exit button does not); it sends 13; the server's refusal
        // says how long to wait; its game over with my surrender says so on the result screen.
        [Fact]
        public void SurrenderIsSentAndItsAnswersShown()
        {
            using var session = Dealt();
            Assert.Null(session.Find("/Canvas/Root/ButtonExit"));
            Tap("/Canvas/Root/ButtonSurrender");
            Assert.True(session.RunUntil(() => XMPP.RoomServer.Outbox("2001").Any(m => m.Contains("\"code\":13,"))));
            // The surrender body is the plain user id.
            Assert.Equal("1001", (string)LitJson.JsonMapper.ToObject(XMPP.RoomServer.Outbox("2001").Single(m => m.Contains("\"code\":13,")))["body"]);
            Post(13, "{'playerId':1001,'leftTime':3725}");
            // 3725 s is 1 hour, 2 minutes and 5 seconds.
            Assert.True(session.Shows("1小时2分5秒才允许认输"));
            Post(12, "{'surrenderPlayerId':1001,'playerlist':[{'userid':1002,'nickname':'Bob','iconurl':'','seatnum':1,'score':0,'exp':5,'gold':10,'standings':15},"
                + "{'userid':1001,'nickname':'Alice','iconurl':'','seatnum':0,'score':0,'exp':1,'gold':0,'standings':-15}],'gamecosttime':30,'countor':1}");
            Assert.True(session.Shows("你认输了"));
            Assert.NotNull(session.Find("/Canvas/Root/GameOver"));
            Assert.Equal("-15", Text(session, "/Canvas/Root/GameOver/Panel/Gains/Rank"));
            Assert.Equal("Bob", Text(session, "/Canvas/Root/GameOver/Panel/Results/Row0/Name"));
        }
    

        // Another player's moves update his model, not only the animation: Bob takes stones (2), buys a
        // showcase card (1), reserves one with gold (3), buys it (4) and reserves a deck's top card (7); offline (31), his
        // seat is marked.
        [Fact]
        public void BobsMovesUpdateHisPanelAndTheBoard()
        {
            using var session = Dealt();
            // In order, Bob takes w/g/r, buys 301 (slot 0), reserves 303 (slot 2), buys it from
            // his reservations, and reserves 307 from the level-3 deck.
            foreach (string move in new[] { Choice(1002, 2, white: 1, green: 1, red: 1), Choice(1002, 1, 0, 301), Choice(1002, 3, 2, 303, gold: 1),
                Choice(1002, 4, 0, 303), Choice(1002, 7, 3, 307, gold: 1) })
            {
                Post(9, move);
                session.RunFor(4);
            }
            const string bob = "/Canvas/Root/PlayersLayer/Player1/Info/";
            // 301 and 303 score 5 each.
            Assert.Equal("得分:10", Text(session, bob + "Score/Text"));
            Assert.Equal("1", Text(session, bob + "Counters/White/Cards/Text"));
            Assert.Equal("1", Text(session, bob + "Counters/Green/Cards/Text"));
            // 303 cost his only green, and a colour with no stones shows no counter.
            Assert.Null(session.Find(bob + "Counters/Green/Stones"));
            Assert.Equal("1", Text(session, bob + "Counters/Red/Stones/Text"));
            // He gets one gold per reservation.
            Assert.Equal("2", Text(session, bob + "Counters/Gold/Stones/Text"));
            Assert.NotNull(session.Find(bob + "Counters/Gold/Reserved0"));
            // 303 left his reservations when bought, so only 307 remains.
            Assert.Null(session.Find(bob + "Counters/Gold/Reserved1"));
            Assert.Equal(305, Showcase(session, 0).GetComponent<Stones.Card>().bean.id);
            // 305 and 306 refilled the slots emptied by 301 and 303, which leaves 307 on top of
            // the deck.
            Assert.Equal(306, Showcase(session, 2).GetComponent<Stones.Card>().bean.id);

            Assert.Null(session.Find("/Canvas/Root/PlayersLayer/Player1/Offline"));
            Post(31, "{'userid':1002,'nickname':'Bob','iconurl':'','isvip':false,'seatnum':1,'isonline':false,'isready':true}");
            Assert.True(session.RunUntil(() => session.Find("/Canvas/Root/PlayersLayer/Player1/Offline") != null));
            // Going offline keeps his name on the panel.
            Assert.Equal("Bob", Text(session, bob + "Head/Name/Text"));
        }
    

        // A watcher (not seated) has the exit button; its question can be cancelled; confirmed, he leaves the room and
        // is back in the hall with his data asked for again.
        [Fact]
        public void WatcherExitsTheGameToTheHall()
        {
            using var session = InGame(Watched);
            Assert.Null(session.Find("/Canvas/Root/ButtonSurrender"));
            Tap("/Canvas/Root/ButtonExit");
            // Cancel closes the question without leaving.
            Tap("/Canvas/Root/SureExit/ButtonCancel");
            Assert.Null(session.Find("/Canvas/Root/SureExit"));
            Tap("/Canvas/Root/ButtonExit");
            // The answer must be written before the confirm, because leaving asks for the user's
            // data.
            session.Answer("QueryUserInfoService", LaunchTests.Login);
            Tap("/Canvas/Root/SureExit/ButtonSure");
            Assert.True(session.RunUntil(() => session.Scene == "Hall"));
            Assert.Empty(XMPP.RoomServer.JoinedRooms);
            Assert.Contains("QueryUserInfoService", session.Services);
        }
    }
}
