using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;
using static BoardGame.Tests.LoginTests;

namespace BoardGame.Tests
{
    // Settings (SetupDlg from the Login scene's personal page) and the update prompt.
    public class SettingsTests
    {
        /// <summary>
        /// Root of the settings page inside SetupDlg; its buttons are tapped by name below.
        /// </summary>
        const string Setup = UIRoot + "/ReUseUI/SetupDlg/Setting";

        // Push flips each time and is saved; clear cache says so; a confirmed log-out forgets the account,
        // so the next start stays in the Login scene.
        [Fact]
        public void SettingsTogglePushClearCacheAndLogOut()
        {
            using var session = OpenLogin();
            OpenSetup(session);
            Tap(Setup + "/ButtonPush");
            // The first tap turns push off, so it starts on; after each tap the saved "push" int
            // and the in-memory flag must agree.
            Assert.Equal(0, PlayerPrefs.GetInt("push"));
            Assert.False(NetManager.Instance().userData.pushSetting);
            Tap(Setup + "/ButtonPush");
            Assert.Equal(1, PlayerPrefs.GetInt("push"));
            Assert.True(NetManager.Instance().userData.pushSetting);
            Tap(Setup + "/ButtonClearCache");
            Assert.Contains("缓存已清理", session.Screen());

            Tap(Setup + "/ButtonQuit");
            Assert.Contains("确定要退出账号么？", session.Screen());
            // Cancelling the log-out must leave the saved account in place.
            Tap(UIRoot + "/PopWindow/ConfirmDlg/ButtonCancel");
            Assert.True(PlayerPrefs.HasKey("account"));
            Tap(Setup + "/ButtonQuit");
            Tap(UIRoot + "/PopWindow/ConfirmDlg/ButtonOK");
            // The log-out takes effect over the next frames, so the checks below wait half a
            // second.
            session.RunFor(0.5f);
            Assert.False(PlayerPrefs.HasKey("account"));
            // A userid of -1 means no user is logged in.
            Assert.Equal(-1, NetManager.Instance().userData.userid);
            // Logging out keeps the Login scene on the PK page rather than moving to another
            // scene.
            Assert.NotNull(GameObject.Find(UIRoot + "/MainPanel/UpPanel/PK"));

            // With the account forgotten, a fresh start must stay in Login and send no new
            // LoginService request, so the count stays at one.
            session.Start();
            session.RunFor(3);
            Assert.Equal("Login", session.Scene);
            Assert.Equal(1, session.Services.Count(s => s == "LoginService"));
        }

        /// <summary>
        /// Puts an "update_info" object just before the "welcome_pic_delay" key of the launch
        /// config, so that key must be in SysConfig or nothing is added. Config(1, "u") gives
        /// "update_info":{"version":"1.0.1","updateinfo":"新版本","downloadurl":"u","ismust":1},"welcome_pic_delay".
        /// An ismust of 0 makes the update optional and 1 forces it.
        /// </summary>
        static string Config(int ismust, string url)
        {
            return LaunchTests.SysConfig.Replace("\"welcome_pic_delay\"", "\"update_info\":{\"version\":\"1.0.1\",\"updateinfo\":\"新版本\",\"downloadurl\":\""
                + url + "\",\"ismust\":" + ismust + "},\"welcome_pic_delay\"");
        }

        // A newer version is offered in the Login scene; without an address the code's message, with one the
        // address is opened; later closes it.
        [Fact]
        public void NewerVersionIsOfferedInTheLoginScene()
        {
            using var session = new Session();
            session.Answer("GetSysConfigService", Config(0, ""));
            session.Start();
            Assert.True(session.RunUntil(() => GameObject.Find(UIRoot + "/UpdateDlg") != null));
            // The dialog fills in its text a moment after it appears.
            session.RunFor(0.1f);
            Assert.Contains("\"新版本\"", session.Screen());
            Tap(UIRoot + "/UpdateDlg/ImageBG/Btn/ButtonNow");
            Assert.Contains("未获取到应用下载地址", session.Screen());
            // The download address is read from the live config on each tap, so changing it
            // between taps is enough.
            NetManager.Instance().systemConfigData.updateInfo.downloadurl = "http://download.example/app.apk";
            Tap(UIRoot + "/UpdateDlg/ImageBG/Btn/ButtonNow");
            Assert.Equal("http://download.example/app.apk", Device.OpenedUrls.Last());
            Tap(UIRoot + "/UpdateDlg/ImageBG/Btn/ButtonLater");
            Assert.Null(GameObject.Find(UIRoot + "/UpdateDlg"));
        }

        // Forced: a saved account does not log in past it, and the dialog offers no way to put it off.
        [Fact]
        public void ForcedUpdateStopsTheAutoLogin()
        {
            using var session = new Session();
            // A saved account, password hash and login type would normally log in by themselves at
            // launch.
            PlayerPrefs.SetString("account", "13800000000");
            PlayerPrefs.SetString("password", MD5Encrypt.Encrypt("secret"));
            PlayerPrefs.SetString("logintype", "1");
            session.Answer("GetSysConfigService", Config(1, "http://download.example/app.apk"));
            session.Answer("LoginService", LaunchTests.Login);
            session.Start();
            Assert.True(session.RunUntil(() => GameObject.Find(UIRoot + "/UpdateDlg") != null));
            session.RunFor(0.1f);
            Assert.DoesNotContain("LoginService", session.Services);
            Assert.Null(GameObject.Find(UIRoot + "/UpdateDlg/ImageBG/Btn/ButtonLater"));
            Assert.Null(GameObject.Find(UIRoot + "/UpdateDlg/BtnClose"));
        }

        // In Login and Shop: the back key closes the top pop-up, then the top page, then the shop; on the main
        // menu it asks before quitting, and a confirmed quit marks the user away.
        [Fact]
        public void BackKeyClosesTheTopPanelThenAsksBeforeQuitting()
        {
            using var session = OpenLogin();
            OpenSetup(session);
            Tap(Setup + "/ButtonChangePassword");
            Back(session);
            Assert.Null(GameObject.Find(UIRoot + "/PopWindow/ChangePasswordDlg"));
            Assert.NotNull(GameObject.Find(UIRoot + "/ReUseUI/SetupDlg"));
            Back(session);
            Assert.Null(GameObject.Find(UIRoot + "/ReUseUI/SetupDlg"));

            session.Answer("GetGoodsListService", "{\"status\":1,\"msg\":\"\",\"data\":[]}");
            Tap(UIRoot + "/MainPanel/UpPanel/Personal/NavigationBar/PersonalData/ImageBG/UserInfo/ButtonStore");
            Assert.True(session.RunUntil(() => session.Scene == "Shop"));
            // AskBuy starts inactive, and GameObject.Find skips inactive objects, so it is reached
            // through its parent's transform and shown to give the back key a pop-up to close.
            GameObject.Find("/Canvas").transform.Find("AskBuy").gameObject.SetActive(true);
            Back(session);
            Assert.Null(GameObject.Find("/Canvas/AskBuy"));
            Assert.Equal("Shop", session.Scene);
            Back(session);
            Assert.True(session.RunUntil(() => session.Scene == "Login"));
            // Lets the rebuilt Login scene settle before the next back press.
            session.RunFor(0.2f);

            Back(session);
            Assert.Contains("确定要退出应用吗？", session.Screen());
            Tap(UIRoot + "/PopWindow/ConfirmDlg/ButtonOK");
            Assert.True(session.RunUntil(() => UnityStandIn.Loop.QuitRequested));
            Assert.True(session.RunUntil(() => session.Server.Requests.Any(r => r.Service == "ChangeActiveService" && (int)r.Body["actived"] == 0)));
        }

        static void Back(Session session)
        {
            // In Unity the Android back key arrives as Escape.
            Device.PressKey(KeyCode.Escape);
            session.RunFor(0.1f);
        }

        // The position is reported after the auto-login; the app tells the server when it leaves and comes back;
        // a dropped connection shows its dialog and is made again after a long pause (the splash's connect callback then
        // checks the room again), but not when the account logged in elsewhere.
        [Fact]
        public void BackgroundServicesReportPresenceLocationAndReconnect()
        {
            // A fixed position is used only until it has been reported. It is cleared before the
            // assert so that a failed wait cannot leave it set for other tests.
            LocationService.StandIn = new[] { 39.9f, 116.4f, 50f };
            using var session = HallTests.StartLoggedIn(LaunchTests.Empty);
            session.Answer("UpdateLocationService", LaunchTests.Empty);
            bool located = session.RunUntil(() => session.Services.Contains("UpdateLocationService"));
            LocationService.StandIn = null;
            Assert.True(located);
            var location = session.Server.Requests.Single(r => r.Service == "UpdateLocationService").Body;
            Assert.Equal(39.9, (double)location["latitude"], 3);
            Assert.True(session.RunUntil(() => session.Scene == "Hall" && NetManager.Instance().IsLoudspeakerClientConnected()));

            // Earlier steps may already have sent ChangeActiveService, so counts are taken from
            // this baseline.
            int active = session.Services.Count(s => s == "ChangeActiveService");
            Device.Focus(false);
            Device.Pause(true);
            Assert.True(session.RunUntil(() => session.Services.Count(s => s == "ChangeActiveService") == active + 1));
            Assert.Equal("0", session.Field("ChangeActiveService", "actived"));
            Device.Pause(false);
            Device.Focus(true);
            Assert.True(session.RunUntil(() => session.Services.Count(s => s == "ChangeActiveService") == active + 2));
            Assert.Equal("1", session.Field("ChangeActiveService", "actived"));

            XMPP.RoomServer.Drop(XMPP.XMPPClient.DisConnType.SERVERCLOSE);
            Assert.True(session.RunUntil(() => GameObject.Find("/Canvas/EnsureDlg") != null));
            Tap("/Canvas/EnsureDlg/ButtonOK");
            Assert.Null(GameObject.Find("/Canvas/EnsureDlg"));
            // A three-second pause is too short to reconnect; the eleven-second pause below is
            // long enough.
            Device.Pause(true);
            session.RunFor(3);
            Device.Pause(false);
            session.RunFor(0.5f);
            Assert.False(NetManager.Instance().IsLoudspeakerClientConnected());
            Device.Pause(true);
            session.RunFor(11);
            Device.Pause(false);
            Assert.True(session.RunUntil(() => NetManager.Instance().IsLoudspeakerClientConnected(), 2));
            // One room check comes from the first connect and one from the reconnect's callback.
            Assert.True(session.RunUntil(() => session.Services.Count(s => s == "CheckUserInRoomService") == 2));
            session.RunFor(1);

            // A drop caused by a login elsewhere shows its own dialog and must not reconnect, even
            // after the same long pause.
            XMPP.RoomServer.Drop(XMPP.XMPPClient.DisConnType.RESOURCECONFLICT);
            Assert.True(session.RunUntil(() => GameObject.Find("/Canvas/OnlyEnsureDlg") != null));
            Device.Pause(true);
            session.RunFor(11);
            Device.Pause(false);
            session.RunFor(1);
            Assert.False(NetManager.Instance().IsLoudspeakerClientConnected());
        }
    }
}
