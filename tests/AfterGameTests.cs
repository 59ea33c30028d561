using System.IO;
using System.Linq;
using cn.sharesdk.unity3d;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using static BoardGame.Tests.CompetitionTests;
using static BoardGame.Tests.HallTests;
using static BoardGame.Tests.LoginTests;
using static BoardGame.Tests.StonesTests;

namespace BoardGame.Tests
{
    // An online game's extras: rewarded ads and sharing the result on the result screen, gifts in the game.
    public class AfterGameTests
    {
        // From the hall into room 2001, the game started (the day's ad counts asked for then), dealt and won by me.
        static Session WonGame(string adCounts)
        {
            Session session = EnterHall();
            session.Answer("AdGetCount", Ok + adCounts + "}");
            session.Answer("JoinRoomService", Room(2001));
            Tap("/Canvas/Hall/ScrollView/Content/RoomItem 0");
            AssertInRoom(session, 2001);
            // The room server posts to the room while the hall waits in it. The Stones scene has
            // to show its root before the dealing posts are of any use.
            XMPP.RoomServer.Post("2001", "{\"code\":105,\"fromserver\":true,\"timestamp\":1,\"body\":\"\"}");
            Assert.True(session.RunUntil(() => session.Scene == "Stones" && session.Find("/Canvas/Root") != null));
            // This proves the ad counts were requested during the start, so the tests' counts were
            // the ones read.
            Assert.True(session.RunUntil(() => session.Services.Contains("AdGetCount")));
            Post(6, "");
            Post(7, Deal);
            session.RunFor(3.5f);
            // This result uses single-quoted JSON. 1001 (me) has standings 15 and 1002 has -15,
            // which makes me the winner.
            Post(12, "{'playerlist':[{'userid':1001,'nickname':'Alice','iconurl':'','seatnum':0,'score':15,'exp':20,'gold':50,'standings':15},"
                + "{'userid':1002,'nickname':'Bob','iconurl':'','seatnum':1,'score':3,'exp':5,'gold':10,'standings':-15}],'gamecosttime':185,'countor':4}");
            // Allow up to 20 seconds for the result screen. The extra half second lets its buttons
            // settle before the tests tap them.
            Assert.True(session.RunUntil(() => session.Find("/Canvas/Root/GameOver/Panel/ButtonShare") != null, 20));
            session.RunFor(0.5f);
            return session;
        }

        // The winner is offered the diamond ad while the day's count lasts; a skipped ad gives nothing, a watched
        // one the server's reward, and the offer is spent.
        [Fact]
        public void WinnerWatchesAnAdForExtraDiamonds()
        {
            // stonecount reads as what is left today. Here 1 is left, so the diamond ad is
            // offered; with 0 it is not.
            using var session = WonGame("{\"stonecountlimit\":3,\"stonecount\":1,\"standingscountlimit\":3,\"standingscount\":0}");
            session.Answer("AdGetStone", Ok + "{\"stone\":5}}");
            const string Double = "/Canvas/Root/GameOver/Panel/ButtonDouble";
            Assert.NotNull(session.Find(Double));
            // The reverse ad is absent here. Both the win and standingscount 0 point that way, so
            // this check cannot tell which rule hides it.
            Assert.Null(session.Find("/Canvas/Root/GameOver/Panel/ButtonReverse"));
            // The ad result is static and shared by every test. The finally block restores
            // Finished even if an assertion in the try fails.
            Advertisement.StandInResult = ShowResult.Skipped;
            try
            {
                Tap(Double);
                Assert.True(session.Shows("检测到跳过播放广告，无法获得奖励"));
            }
            finally
            {
                Advertisement.StandInResult = ShowResult.Finished;
            }
            Assert.DoesNotContain("AdGetStone", session.Services);
            // The ad is shown with my user id as its gamer id.
            Assert.Equal("1001", Advertisement.StandInShown.gamerSid);
            // A skipped ad leaves the button tappable, so the same button can be tried again.
            Tap(Double);
            Assert.True(session.RunUntil(() => session.Find("/Canvas/Root/AdReward/Diamond/Text") != null));
            Assert.Equal("钻石：+5", session.Find("/Canvas/Root/AdReward/Diamond/Text").GetComponent<Text>().text);
            Assert.False(session.Find(Double).GetComponent<Button>().interactable);
        }

        // The day's limit spent: no ad offered. The result is shared as a picture of the screen; with no
        // client installed the share fails, with WeChat it succeeds and the server's reward is claimed.
        [Fact]
        public void ShareTheResultForAReward()
        {
            using var session = WonGame("{\"stonecountlimit\":3,\"stonecount\":0,\"standingscountlimit\":3,\"standingscount\":0}");
            Assert.Null(session.Find("/Canvas/Root/GameOver/Panel/ButtonDouble"));
            // The reward answer is set before the first share. The failed share must still not
            // claim it.
            session.Answer("ShareRewardService", Ok + "{\"isreward\":true}}");
            Tap("/Canvas/Root/GameOver/Panel/ButtonShare");
            Assert.True(session.Shows("分享失败~！"));
            Assert.DoesNotContain("ShareRewardService", session.Services);
            try
            {
                // The installed clients list is static too, and it is emptied afterwards for the
                // tests that follow.
                ShareSDK.StandInClients.Add(PlatformType.WeChat);
                Tap("/Canvas/Root/GameOver/Panel/ButtonShare");
                Assert.True(session.Shows("获取奖励成功!"));
            }
            finally
            {
                ShareSDK.StandInClients.Clear();
            }
            // The shared picture has to exist on disk, not just be named in the share.
            string image = (string)ShareSDK.Shared.Last()["imagePath"];
            Assert.EndsWith("/Share/1.jpg", image);
            Assert.True(File.Exists(image));
        }

        // In the game: a tap on Bob lists the server's gifts; the one chosen is sent to him and flies from the list
        // (my 107); Bob's gift to me flies too.
        [Fact]
        public void SendAGiftInTheGame()
        {
            using var session = Dealt();
            // Gift id 2 names its item GiftItem2 and the flying image ImageGift2. Its cost shows
            // as the gold price, 10.
            session.Answer("GetGiftListService", Ok + "[{\"id\":2,\"title\":\"鲜花\",\"info\":\"\",\"iconurl\":\"\",\"meili\":1,\"stone\":0,\"gold\":10}]}");
            session.Answer("SendGiftService", LaunchTests.Empty);
            Tap("/Canvas/Root/PlayersLayer/Player1");
            const string Gift = "/Canvas/Root/ImageGift/Panel/Content/GiftItem2";
            Assert.True(session.RunUntil(() => session.Find(Gift) != null));
            Assert.Equal("10金币", session.Find(Gift + "/TextCost").GetComponent<Text>().text);
            Tap(Gift);
            Assert.True(session.RunUntil(() => session.Services.Contains("SendGiftService")));
            // Player1 is Bob, 1002, the target of the tap.
            Assert.Equal("1002", session.Field("SendGiftService", "targetuserid"));
            foreach (var (from, to) in new[] { (1001, 1002), (1002, 1001) })
            {
                // The body is itself a JSON string, so its quotes are escaped twice.
                XMPP.RoomServer.Post("2001", "{\"code\":107,\"fromserver\":true,\"timestamp\":1,\"body\":\"{\\\"userid\\\":" + from
                    + ",\\\"targetuserid\\\":" + to + ",\\\"giftid\\\":2}\"}");
                Assert.True(session.RunUntil(() => session.Find("/Canvas/ImageGift2(Clone)") != null));
                // Each flying gift has to be gone before the next message is posted. Otherwise the
                // second one's clone could not be told from the first.
                Assert.True(session.RunUntil(() => session.Find("/Canvas/ImageGift2(Clone)") == null, 5));
            }
        }
    }
}
