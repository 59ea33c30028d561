/*
 * Plays the offline Stones game through the same Session: one test walks the first-start guide
 * with fixed taps on piles and showcase cards, and the other plays a seeded game against the AI
 * with a greedy loop until the result screen. TapAndWait and Submit pair each action with a fixed
 * wait so the board settles before the next step. PlayToTheEnd decides its moves by reading the
 * state of the player's own Stones components.
 */
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;
using static BoardGame.Tests.HallTests;
using static BoardGame.Tests.LoginTests;
using static BoardGame.Tests.StonesTests;

namespace BoardGame.Tests
{
    // Stones offline: the guide on a new user's first start and a single game against the AI from the Login scene.
    public class StonesOfflineTests
    {
        const string Guide = "/Canvas/Root/GuideView/";

        /// <summary>
        /// Asserts that the click reached the object, then runs one second for the move's
        /// animation.
        /// </summary>
        static void TapAndWait(Session session, GameObject go)
        {
            Assert.True(Person.Click(go));
            session.RunFor(1);
        }

        /// <summary>
        /// Taps submit and runs three seconds, enough for the turn to pass before the next step.
        /// </summary>
        static void Submit(Session session)
        {
            Tap("/Canvas/Root/ButtonSubmit");
            session.RunFor(3);
        }

        // The first start runs the guide page by page, a tap outside the step is ignored; it ends with the result screen (no sharing) and the hall.
        [Fact]
        public void TheFirstStartRunsTheGuideToTheResultAndTheHall()
        {
            using var session = StartLoggedIn(LaunchTests.Empty);
            PlayerPrefs.SetInt("StonesGuide", 0); // a new user: the login answer has not come yet
            Assert.True(session.RunUntil(() => session.Find(Guide + "Page0") != null));
            // The guide sets StonesGuide to 1 once it shows, so it only runs on a first start.
            Assert.Equal(1, PlayerPrefs.GetInt("StonesGuide"));
            Tap(Guide + "Page0");
            TapAndWait(session, PileStone(session, 16));
            Assert.NotNull(session.Find(Guide + "Page1/Step1"));
            // After the first pile tap the guide shows Step1 and has not moved on to Step2.
            Assert.Null(session.Find(Guide + "Page1/Step2"));
            foreach (int pile in new[] { 15, 16, 17 })
            {
                // Three more piles lead the guide to its submit step, Step4.
                TapAndWait(session, PileStone(session, pile));
            }
            Assert.NotNull(session.Find(Guide + "Page1/Step4"));
            Submit(session);
            Tap(Guide + "Page1/Step5");
            TapAndWait(session, Showcase(session, 8));
            Submit(session);
            TapAndWait(session, Showcase(session, 9));
            Submit(session);
            Tap(Guide + "Page2/Step4");
            session.RunFor(1);
            // The guided moves bring the score to 11 by this point.
            Assert.Equal("得分:11", session.Find("/Canvas/Root/PlayersLayer/Player0/Info/Score/Text").GetComponent<UnityEngine.UI.Text>().text);
            TapAndWait(session, Showcase(session, 4));
            Submit(session);
            Tap(Guide + "Page3/Step1");
            TapAndWait(session, Showcase(session, 9));
            Submit(session);
            Assert.True(session.RunUntil(() => session.Find("/Canvas/Root/GameOver") != null, 5));
            Assert.Null(session.Find("/Canvas/Root/GuideView"));
            Assert.Equal("Alice", session.Find("/Canvas/Root/GameOver/Panel/Results/Row0/Name").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("15分", session.Find("/Canvas/Root/GameOver/Panel/Results/Row0/Score").GetComponent<UnityEngine.UI.Text>().text);
            Tap("/Canvas/Root/GameOver/Panel/ButtonShare");
            // The guide's result screen refuses sharing with a message.
            Assert.Contains("此模式不支持分享", session.Screen());
            Tap("/Canvas/Root/GameOver/Panel/ButtonExit");
            Assert.True(session.RunUntil(() => session.Scene == "Hall"));
        }

        // My moves against the AI until the result screen: a highlighted (affordable) showcase card, else a stone of each
        // colour left; above ten stones, the piles take them back.
        static void PlayToTheEnd(Session session)
        {
            // Finds the player with userid 1001 by its bean, since seats are random.
            GameObject me = Players(session).Single(p => p.bean.userid == 1001).gameObject;
            // Bounded to 400 one-second rounds so that a stuck game fails the test instead of
            // hanging it.
            for (int i = 0; i < 400 && session.Find("/Canvas/Root/GameOver") == null; i++)
            {
                session.RunFor(1);
                if (session.Find("/Canvas/Root/ButtonSubmit") != null)
                {
                    Submit(session);
                }
                else if (me.transform.GetChild(0).gameObject.activeSelf && me.GetComponent<Stones.Player>().bean.stones.allStoneNum() > 10)
                {
                    foreach (string pile in new[] { "White", "Blue", "Green", "Red", "Brown", "Gold" })
                    {
                        Person.Click(session.Find("/Canvas/Root/CardGroup/Pile" + pile));
                    }
                }
                else if (me.transform.GetChild(0).gameObject.activeSelf)
                {
                    Stones.Card card = session.Find("/Canvas/Root/ShowCardsLayer").GetComponentsInChildren<Stones.Card>()
                        .FirstOrDefault(c => c.state == Stones.CardState.IsShowing && c.transform.GetChild(5).gameObject.activeSelf);
                    if (card != null)
                    {
                        Person.Click(card.gameObject);
                        // After a purchase the round ends without picking stones.
                        continue;
                    }
                    // Piles 15 to 19 in turn; from each it takes the last unchosen stone still on
                    // StonesLayer, and stops once a submit button appears.
                    foreach (int pile in Enumerable.Range(15, 5))
                    {
                        Stones.Stone stone = session.Find("/Canvas/Root/StonesLayer").GetComponentsInChildren<Stones.Stone>()
                            .LastOrDefault(s => s.index == pile && !s.choosed && s.transform.parent.name == "StonesLayer");
                        if (stone != null && session.Find("/Canvas/Root/ButtonSubmit") == null)
                        {
                            Person.Click(stone.gameObject);
                        }
                    }
                }
            }
        }

        static Stones.Player[] Players(Session session)
        {
            return session.Find("/Canvas/Root/PlayersLayer").GetComponentsInChildren<Stones.Player>();
        }

        static string Score(Session session, int row)
        {
            return session.Find("/Canvas/Root/GameOver/Panel/Results/Row" + row + "/Score").GetComponent<UnityEngine.UI.Text>().text;
        }

        // The offline entry needs a login; logged in, a game against the AI runs to its result, again starts a new one, exit returns.
        // The deal and the seats are random: a fixed seed gives a game that this simple player finishes.
        [Fact]
        public void ASingleGameAgainstTheAIRunsToItsEndAgainAndExit()
        {
            using var session = LoginTests.OpenLogin();
            // Fixed seed 7 makes the random deal and seating repeatable.
            UnityEngine.Random.InitState(7);
            const string entry = LoginTests.UIRoot + "/MainPanel/UpPanel/PK/iOSTempList/ButtonStones";
            LoginTests.Tap(entry);
            // Before login the entry only opens the login panel.
            Assert.NotNull(session.Find(LoginTests.UIRoot + "/ReUseUI/Login/LoginPanel"));
            LoginTests.LogIn(session);
            LoginTests.Tap(entry);
            Assert.True(session.RunUntil(() => session.Scene == "Stones" && session.Screen().Contains("该你选了!")));
            // TrimEnd drops any trailing mix of '1', '2' and '号', so seat numbers vanish; ordering
            // by length gives the shorter name first.
            Assert.Equal(new[] { "机器人", "Alice" }, Players(session).Select(p => p.bean.nickname.TrimEnd('1', '2', '号')).OrderBy(n => n.Length));
            PlayToTheEnd(session);
            Assert.NotNull(session.Find("/Canvas/Root/GameOver"));
            // The winner in row 0 has at least 15 points, and there is no third row.
            Assert.True(int.Parse(Score(session, 0).TrimEnd('分')) >= 15);
            Assert.Null(session.Find("/Canvas/Root/GameOver/Panel/Results/Row2"));

            Tap("/Canvas/Root/GameOver/Panel/ButtonAgain");
            Assert.True(session.Shows("该你选了!"));
            Assert.Null(session.Find("/Canvas/Root/GameOver"));
            // Playing again resets my score to 0.
            Assert.Equal(0, Players(session).Single(p => p.bean.userid == 1001).bean.score);
            Tap("/Canvas/Root/ButtonExit");
            // Leaving needs the confirmation dialog before the hall loads.
            Tap("/Canvas/Root/SureExit/ButtonSure");
            Assert.True(session.RunUntil(() => session.Scene == "Hall"));
        }
    }
}
