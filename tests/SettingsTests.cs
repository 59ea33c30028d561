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
        const string Setup = UIRoot + "/ReUseUI/SetupDlg/Setting";

        // J10: push flips each time and is saved; clear cache says so; a confirmed log-out forgets the account,
        // so the next start stays in the Login scene.
        [Fact]
        public void SettingsTogglePushClearCacheAndLogOut()
        {
            using var session = OpenLogin();
            OpenSetup(session);
            Tap(Setup + "/ButtonPush");
            Assert.Equal(0, PlayerPrefs.GetInt("push"));
            Assert.False(NetManager.Instance().userData.pushSetting);
            Tap(Setup + "/ButtonPush");
            Assert.Equal(1, PlayerPrefs.GetInt("push"));
            Assert.True(NetManager.Instance().userData.pushSetting);
            Tap(Setup + "/ButtonClearCache");
            Assert.Contains("缓存已清理", session.Screen());

            Tap(Setup + "/ButtonQuit");
            Assert.Contains("确定要退出账号么？", session.Screen());
            Tap(UIRoot + "/PopWindow/ConfirmDlg/ButtonCancel");
            Assert.True(PlayerPrefs.HasKey("account"));
            Tap(Setup + "/ButtonQuit");
            Tap(UIRoot + "/PopWindow/ConfirmDlg/ButtonOK");
            session.RunFor(0.5f);
            Assert.False(PlayerPrefs.HasKey("account"));
            Assert.Equal(-1, NetManager.Instance().userData.userid);
            Assert.NotNull(GameObject.Find(UIRoot + "/MainPanel/UpPanel/PK"));

            session.Start();
            session.RunFor(3);
            Assert.Equal("Login", session.Scene);
            Assert.Equal(1, session.Services.Count(s => s == "LoginService"));
        }

        static string Config(int ismust, string url)
        {
            return LaunchTests.SysConfig.Replace("\"welcome_pic_delay\"", "\"update_info\":{\"version\":\"1.0.1\",\"updateinfo\":\"新版本\",\"downloadurl\":\""
                + url + "\",\"ismust\":" + ismust + "},\"welcome_pic_delay\"");
        }

        // J13: a newer version is offered in the Login scene; without an address the code's message, with one the
        // address is opened; later closes it.
        [Fact]
        public void NewerVersionIsOfferedInTheLoginScene()
        {
            using var session = new Session();
            session.Answer("GetSysConfigService", Config(0, ""));
            session.Start();
            Assert.True(session.RunUntil(() => GameObject.Find(UIRoot + "/UpdateDlg") != null));
            session.RunFor(0.1f);
            Assert.Contains("\"新版本\"", session.Screen());
            Tap(UIRoot + "/UpdateDlg/ImageBG/Btn/ButtonNow");
            Assert.Contains("未获取到应用下载地址", session.Screen());
            NetManager.Instance().systemConfigData.updateInfo.downloadurl = "http://download.example/app.apk";
            Tap(UIRoot + "/UpdateDlg/ImageBG/Btn/ButtonNow");
            Assert.Equal("http://download.example/app.apk", Device.OpenedUrls.Last());
            Tap(UIRoot + "/UpdateDlg/ImageBG/Btn/ButtonLater");
            Assert.Null(GameObject.Find(UIRoot + "/UpdateDlg"));
        }

        // J13, forced: a saved account does not log in past it, and the dialog offers no way to put it off.
        [Fact]
        public void ForcedUpdateStopsTheAutoLogin()
        {
            using var session = new Session();
            PlayerPrefs.SetString("account", "13800000000");
            PlayerPrefs.SetString("password", "secret");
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
    }
}
