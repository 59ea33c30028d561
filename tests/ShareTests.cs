using System.Linq;
using cn.sharesdk.unity3d;
using UnityEngine;
using Xunit;
using static BoardGame.Tests.HallTests;
using static BoardGame.Tests.LoginTests;

namespace BoardGame.Tests
{
    // Sharing the download link.
    public class ShareTests
    {
        // With no share client installed the room's share does nothing; with WeChat it shares the official site's
        // link and says so; the PK page offers its share button only when both WeChat and QQ are installed.
        [Fact]
        public void ShareTheInviteLinkFromTheRoomAndThePKPage()
        {
            using var session = EnterHall();
            NetManager.Instance().systemConfigData.officialWebsite = "http://www.boardgame.example/";
            session.Answer("JoinRoomService", Room(2001));
            Tap("/Canvas/Hall/ScrollView/Content/RoomItem 0");
            AssertInRoom(session, 2001);
            // ShareSDK.Shared lasts across tests, so only growth from this baseline counts.
            int shared = ShareSDK.Shared.Count;
            Tap("/Canvas/Room/ImageTop/ButtonShare");
            session.RunFor(0.2f);
            Assert.Equal(shared, ShareSDK.Shared.Count);
            try
            {
                // Installed clients are static; the finally block clears them so other tests see
                // none installed.
                ShareSDK.StandInClients.Add(PlatformType.WeChat);
                Tap("/Canvas/Room/ImageTop/ButtonShare");
                Assert.True(session.Shows("分享成功~！"));
                Assert.Equal("http://www.boardgame.example/", ShareSDK.Shared.Last()["url"]);
                Assert.Null(ShareSDK.Shared.Last()["comment"]);

                // The PK page decides whether to show its share button when the scene loads, so
                // Login is reloaded after each change to the installed clients.
                UnityEngine.SceneManagement.SceneManager.LoadScene("Login");
                session.RunFor(0.5f);
                Assert.Null(GameObject.Find("/Canvas/UIRoot/MainPanel/UpPanel/PK/ButtonShare"));
                ShareSDK.StandInClients.Add(PlatformType.QQ);
                UnityEngine.SceneManagement.SceneManager.LoadScene("Login");
                session.RunFor(0.5f);
                Tap("/Canvas/UIRoot/MainPanel/UpPanel/PK/ButtonShare");
                // One share from the room plus one from the PK page.
                Assert.True(session.RunUntil(() => ShareSDK.Shared.Count == shared + 2));
            }
            finally
            {
                ShareSDK.StandInClients.Clear();
            }
        }
    }
}
