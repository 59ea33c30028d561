using System.Linq;
using UnityEngine;
using Xunit;
using static BoardGame.Tests.CompetitionTests;

namespace BoardGame.Tests
{
    public class LaunchTests
    {
        /// <summary>
        /// Ok is followed by the data value and one more closing brace, as in Empty below, so every
        /// body built on it ends in an extra brace. Every config value is sent as a string, the
        /// numbers included.
        /// </summary>
        internal const string SysConfig = Ok + "{\"louder_server\":\"127.0.0.1\",\"louder_port\":\"15222\","
            + "\"modify_nickname_cost\":\"10\",\"modify_icon_cost\":\"10\",\"create_room_nopwd_cost\":\"0\",\"create_room_pwd_cost\":\"5\","
            + "\"speak_louder_cost\":\"2\",\"kick_user_cost\":\"1\",\"stone_ex_gold_rate\":\"12\",\"share_reward_gold\":\"20\",\"is_game_open\":true,"
            + "\"louder_default_message\":\"\",\"official_website\":\"\",\"welcome_pic_url\":\"\",\"welcome_pic_delay\":\"2\"}}";
        internal const string Login = Ok + "{\"userid\":1001,\"nickname\":\"Alice\",\"isplayer\":false,\"iconurl\":\"\","
            + "\"gold\":100,\"stone\":10,\"isgameopen\":true,\"isvip\":false,\"gamedatas\":[]}}";
        internal const string Empty = Ok + "null}";

        // The splash asks for the system config, then shows the login scene after welcome_pic_delay.
        [Fact]
        public void LaunchLoadsTheConfigThenTheLoginScene()
        {
            using var session = new Session();
            session.Answer("GetSysConfigService", SysConfig);
            session.Start();

            Assert.True(session.RunUntil(() => session.Services.Contains("GetSysConfigService")));
            // The config is parsed once welcome_pic_delay holds the sent "2". The splash timing
            // checked below counts from this delay.
            Assert.True(session.RunUntil(() => NetManager.Instance().systemConfigData.welcome_pic_delay == "2"));
            Assert.NotNull(GameObject.Find("/GlobalListener"));
            // The reload button only appears when the config fails, so it must be absent when the
            // answer came.
            Assert.Null(GameObject.Find("/Canvas/Image/ReloadButton"));
            // At 1.5 s the 2 s delay has not run out, so the splash must still be up. The login
            // scene must then follow within 2 more seconds.
            session.RunFor(1.5f);
            Assert.Equal("Splash", session.Scene);
            Assert.True(session.RunUntil(() => session.Scene == "Login", 2));
            // The "5" sent as a string has to come out as the number 5.
            Assert.Equal(5, NetManager.Instance().systemConfigData.createRoomPwdCost);
        }

        // Error path: without the server's answer the splash shows its reload button; a click asks again.
        [Fact]
        public void LaunchWithoutConfigShowsReloadAndRetries()
        {
            using var session = new Session();
            session.Start();

            Assert.True(session.RunUntil(() => GameObject.Find("/Canvas/Image/ReloadButton") != null));
            Assert.Contains("访问服务器超时", session.Screen());
            session.Answer("GetSysConfigService", SysConfig);
            Assert.True(UnityStandIn.Person.Click(GameObject.Find("/Canvas/Image/ReloadButton")));
            Assert.True(session.RunUntil(() => session.Scene == "Login"));
            // Two requests: the first went unanswered, and the click sent the second.
            Assert.Equal(2, session.Services.Count(s => s == "GetSysConfigService"));
        }

        // A welcome picture that the server fails to send is not kept in the image cache, so a later start asks again.
        [Fact]
        public void FailedWelcomePictureIsNotCached()
        {
            const string Url = "http://assets.gamehost.example/welcome.png";
            using var session = new Session();
            session.Answer("GetSysConfigService", SysConfig.Replace("\"welcome_pic_url\":\"\"", "\"welcome_pic_url\":\"" + Url + "\""));
            session.Start();

            Assert.True(session.RunUntil(() => session.Scene == "Login"));
            // The name is formed the same way the cache forms its file names. String hash codes
            // can differ between runs of the process, so this only holds within one run.
            Assert.False(System.IO.File.Exists(MemoryCacheManager.Instance().path + Url.GetHashCode()));
        }

        // A saved account logs in in the background and the app arrives in the hall; a password that an earlier
        // version saved as it was typed is kept as its MD5 from then on.
        [Fact]
        public void SavedAccountLogsInAndEntersTheHall()
        {
            using var session = new Session();
            PlayerPrefs.SetString("account", "13800000000");
            // Saved as typed, not as an MD5, so the launch has to hash it before sending it.
            PlayerPrefs.SetString("password", "secret");
            PlayerPrefs.SetString("logintype", "1");
            PlayerPrefs.SetInt("StonesGuide", 1);
            session.Answer("GetSysConfigService", SysConfig);
            session.Answer("LoginService", Login);
            session.Answer("ChangeActiveService", Empty);
            session.Answer("CheckUserInRoomService", Empty);
            session.Start();

            Assert.True(session.RunUntil(() => session.Scene == "Hall"));
            var login = session.Server.Requests.First(r => r.Service == "LoginService").Body;
            Assert.Equal("13800000000", (string)login["username"]);
            Assert.Equal(MD5Encrypt.Encrypt("secret"), (string)login["password"]);
            Assert.Equal(MD5Encrypt.Encrypt("secret"), PlayerPrefs.GetString("password"));
            // UpdateLocationService is left out, so only these four launch calls are compared, and
            // in this order.
            Assert.Equal(new[] { "GetSysConfigService", "LoginService", "ChangeActiveService", "CheckUserInRoomService" },
                session.Services.Where(s => s != "UpdateLocationService").Take(4).ToArray());
            Assert.Equal(1001, NetManager.Instance().userData.userid);
            Assert.Equal(3, NetManager.Instance().userData.gameid);
        }

        // Error path: an unreachable loudspeaker server closes the loading mask and says so.
        [Fact]
        public void UnreachableLoudspeakerServerSaysSo()
        {
            // A .invalid host name never resolves, so connecting to the loudspeaker server is
            // bound to fail.
            using var session = HallTests.StartLoggedIn(Empty, sysConfig: SysConfig.Replace("127.0.0.1", "louder.invalid"));

            Assert.True(session.Shows("连接失败~！"));
            Assert.Null(GameObject.Find("/Canvas/LoadingDlg"));
        }

        // Error path: a refused login shows the server's message and goes to the login scene.
        [Fact]
        public void RefusedSavedLoginGoesToTheLoginScene()
        {
            using var session = new Session();
            PlayerPrefs.SetString("account", "13800000000");
            PlayerPrefs.SetString("password", MD5Encrypt.Encrypt("wrong"));
            PlayerPrefs.SetString("logintype", "1");
            session.Answer("GetSysConfigService", SysConfig);
            // Status 0 is a refusal. Its msg is the text the test expects on screen.
            session.Answer("LoginService", "{\"status\":0,\"msg\":\"密码错误\",\"data\":null}");
            session.Start();

            Assert.True(session.Shows("密码错误"));
            Assert.True(session.RunUntil(() => session.Scene == "Login"));
            // After a refused login the room check must never be asked.
            Assert.DoesNotContain("CheckUserInRoomService", session.Services);
        }
    }
}
