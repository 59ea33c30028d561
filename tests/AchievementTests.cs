/*
 * Drives the achievement page through a Session that enters the hall, queues canned server answers
 * by service name, taps the UI and runs frames until a condition holds. Achievement and List build
 * the JSON that GetAllUserAchievement returns, and OpenAchievements must queue that answer before
 * tapping the hall button, since the page asks for the list when it opens. Text, Tap, EnterHall
 * and ReturnToHall come in through the static usings.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static BoardGame.Tests.HallTests;
using static BoardGame.Tests.LoginTests;
using static BoardGame.Tests.RankTests;

namespace BoardGame.Tests
{
    // Achievements: the list with progress and rewards, claiming, the refusals.
    public class AchievementTests
    {
        /// <summary>
        /// A path prefix that takes the cell's index, so Cell + "1/TextName" is the name in the
        /// second row.
        /// </summary>
        const string Cell = "/Canvas/Achievement/ImageBg/Loop Vertical Scroll Rect/Content/AchievementItem ";

        // An achievement: series id, reward ("gold":50, "stone":5, "meili":0 or an honour), progress, finished and awarded flags.
        static string Achievement(int series, string reward, int now, int ask, bool finished, bool awarded)
        {
            // The achievementid is 300 + series, so series 1 gives 301, the id the claim request
            // is checked against. The reward fragment goes after the zeroed reward fields.
            return "{\"gameid\":3,\"achievementid\":" + (300 + series) + ",\"name\":\"成就" + series + "\",\"description\":\"说明" + series
                + "\",\"icon\":\"\",\"gold\":0,\"stone\":0,\"meili\":0,\"skin\":\"\",\"asknum\":" + ask + ",\"series\":" + series + ",\"nownum\":" + now
                + ",\"isaward\":" + (awarded ? 1 : 0) + ",\"isfinished\":" + (finished ? 1 : 0) + ",\"honor\":null,\"honorid\":null," + reward + "}";
        }

        static string List(params string[] achievements)
        {
            // Status 1 with an empty msg, and the achievements as the data array.
            return "{\"status\":1,\"msg\":\"\",\"data\":[" + string.Join(",", achievements) + "]}";
        }

        static string Sprite(Session session, string path)
        {
            // Gives the name of the Image's sprite, which the assertions compare with resource
            // paths.
            return session.Find(path).GetComponent<Image>().sprite.name;
        }

        static Session OpenAchievements(string answer)
        {
            Session session = EnterHall();
            session.Answer("GetAllUserAchievement", answer);
            Tap("/Canvas/HallBottom/ButtonAchievement");
            // Fails the test here, not on a later lookup, if the first row never appears.
            Assert.True(session.RunUntil(() => session.Find(Cell + "0") != null));
            return session;
        }

        // The achievement button shows the list (achieved count, progress, reward); a finished one is claimed,
        // the list reloads with it drawn; return goes back to the hall.
        [Fact]
        public void FinishedAchievementIsClaimed()
        {
            // Finished (1 of 1) but not yet claimed; the diamond one, at 3 of 10, is unfinished.
            string gold = Achievement(1, "\"gold\":50", 1, 1, true, false);
            string diamonds = Achievement(2, "\"stone\":5", 3, 10, false, false);
            // Two lists in an array: the first opens the page, the second, with the gold reward
            // claimed, answers the reload after claiming.
            using var session = OpenAchievements("[" + List(gold, diamonds) + "," + List(Achievement(1, "\"gold\":50", 1, 1, true, true), diamonds) + "]");
            Assert.Null(session.Find("/Canvas/Hall"));
            Assert.Null(session.Find("/Canvas/HallBottom"));
            // 1/2 counts the single finished entry out of two.
            Assert.Equal("达成的成就：<color=#00FF2AFF>1/2</color>", Text(session, "/Canvas/Achievement/Top/TextTotal"));
            Assert.Equal("成就2", Text(session, Cell + "1/TextName"));
            Assert.Equal("3/10", Text(session, Cell + "1/TextProgress"));
            Assert.Equal("5", Text(session, Cell + "1/TextReward"));
            Assert.Equal("Prefabs/UI/Image/iconDiamond", Sprite(session, Cell + "1/ImageReward"));
            Assert.Equal("Prefabs/UI/Image/btnAchievementUndone", Sprite(session, Cell + "1/ButtonGet"));
            // Finished but unclaimed shows Undraw, unfinished shows Undone, and claimed shows
            // Drawn.
            Assert.Equal("Prefabs/UI/Image/btnAchievementUndraw", Sprite(session, Cell + "0/ButtonGet"));

            session.Answer("ActiveAchievement", LaunchTests.Empty);
            Tap(Cell + "0/ButtonGet");
            Assert.True(session.Shows("成就奖励领取成功"));
            // Single also fails if more than one claim was sent.
            Assert.Equal(301, (int)session.Server.Requests.Single(r => r.Service == "ActiveAchievement").Body["achievementid"]);
            // Waits for the reloaded row to exist again with the Drawn sprite from the second
            // list.
            Assert.True(session.RunUntil(() => session.Find(Cell + "0") != null && Sprite(session, Cell + "0/ButtonGet") == "Prefabs/UI/Image/btnAchievementDrawn"));

            ReturnToHall(session, "/Canvas/Achievement", "/Top/ButtonReturn");
        }

        // An unfinished achievement is refused with a message, an awarded one is ignored; neither asks the server.
        // Rewards of charm and an honour show their icons; the bar is full at the goal and beyond.
        [Fact]
        public void UnfinishedIsRefusedAndAwardedIsIgnored()
        {
            // Replace drops the null honour fields so honor and honorid appear only once.
            using var session = OpenAchievements(List(Achievement(1, "\"meili\":20", 2, 5, false, false),
                Achievement(2, "\"honor\":\"万人迷\",\"honorid\":7", 120, 100, true, true).Replace("\"honor\":null,\"honorid\":null,", "")));
            Assert.Equal("Prefabs/UI/Image/iconMeili", Sprite(session, Cell + "0/ImageReward"));
            Assert.Equal("万人迷", Text(session, Cell + "1/TextReward"));
            Assert.Equal("Prefabs/UI/Image/iconHonor", Sprite(session, Cell + "1/ImageReward"));
            // 120 of 100 gives the full width of 296.
            Assert.Equal(296f, session.Find(Cell + "1/ImageProgress/ImageBar").GetComponent<RectTransform>().sizeDelta.x);

            Tap(Cell + "0/ButtonGet");
            Assert.True(session.Shows("请完成后再来领取"));
            // Lets the refusal message pass, so the check at the end sees that the claimed row's
            // tap shows nothing.
            session.RunFor(3);
            Tap(Cell + "1/ButtonGet");
            session.RunFor(1);
            // Neither tap sent a claim.
            Assert.DoesNotContain("ActiveAchievement", session.Services);
            Assert.DoesNotContain("请完成后再来领取", session.Screen());
        }
    }
}
