/*
 * Drives the Login scene's personal page with taps and typing, then checks both what the screen
 * shows and which services the session sent. Each test opens its own disposable session and primes
 * answers with session.Answer before the tap that triggers the request. session.Services and
 * session.Field prove whether a request was sent and what it carried. Tap, Write, UIRoot and
 * OpenPersonal come in through the static imports. ShareSDK's client list and XLPhotos' picked
 * file are reset in finally blocks so later tests start without them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using cn.sharesdk.unity3d;
using static BoardGame.Tests.CompetitionTests;
using static BoardGame.Tests.LoginTests;
using static BoardGame.Tests.MoneyTests;

namespace BoardGame.Tests
{
    // Profile changes from the Login scene's personal page.
    public class ProfileTests
    {
        /// <summary>
        /// Prefix of the user-info block on the personal page; the name button, title button and
        /// avatar all sit under it.
        /// </summary>
        const string UserInfo = UIRoot + "/MainPanel/UpPanel/Personal/NavigationBar/PersonalData/ImageBG/UserInfo";

        // The price comes from the system config and is checked against my diamonds; an empty name is refused;
        // a changed name is shown on the page.
        [Fact]
        public void NicknameChangeChecksNameAndPrice()
        {
            // The login reply's stone value drops from 10 to 5, so the first named confirm is
            // refused for too few gems.
            using var session = OpenPersonal(LaunchTests.Login.Replace("\"stone\":10", "\"stone\":5"));
            // Primed early, yet the asserts before the balance change prove the request is never
            // sent while a check fails.
            session.Answer("ModifyNicknameService", LaunchTests.Empty);
            const string Dlg = UIRoot + "/PopWindow/NicknameChange";
            Tap(UserInfo + "/TextName/Button");
            Assert.Equal("10", GameObject.Find(Dlg + "/DiamondCost/Text").GetComponent<Text>().text);
            // Confirming with the field still empty hits the empty-name check before any price
            // check.
            Tap(Dlg + "/ButtonGo");
            Assert.Contains("昵称不能为空", session.Screen());
            Write(Dlg + "/InputField", "Carol");
            Tap(Dlg + "/ButtonGo");
            Assert.Contains("宝石不足", session.Screen());
            // Neither refusal reaches the server; both are decided on the client.
            Assert.DoesNotContain("ModifyNicknameService", session.Services);

            // Raising the in-memory balance to the price of 10 lets the same open dialog go
            // through, so the check compares against userData.diamond.
            NetManager.Instance().userData.diamond = 10;
            Tap(Dlg + "/ButtonGo");
            Assert.True(session.Shows("修改成功！"));
            Assert.Equal("Carol", session.Field("ModifyNicknameService", "nickname"));
            Assert.Equal("Carol", GameObject.Find(UserInfo + "/TextName").GetComponent<Text>().text);
            // On success the dialog is no longer found in the scene.
            Assert.Null(GameObject.Find(Dlg));
        }

        // My titles and "none"; closing sends nothing; a chosen title is set and shown on both pages.
        [Fact]
        public void ChooseATitle()
        {
            using var session = OpenPersonal(LaunchTests.Login);
            // Two titles are answered; the list adds its own row for none, so three rows are
            // expected.
            session.Answer("GetAllUserHonor", Ok + "[{\"honorid\":1,\"title\":\"宝石新手\"},{\"honorid\":2,\"title\":\"宝石大亨\"}]}");
            session.Answer("ActiveUserHonor", LaunchTests.Empty);
            const string List = UIRoot + "/PopWindow/SetTitleDlg/ImageBG/Loop Vertical Scroll Rect/Content/";
            Tap(UserInfo + "/ButtonTitle");
            // Waits for the third row, index 2, before reading all three texts.
            Assert.True(session.RunUntil(() => GameObject.Find(List + "TitleItemInPK 2") != null));
            Assert.Equal(new[] { "宝石新手", "宝石大亨", "无" }, Enumerable.Range(0, 3)
                .Select(i => GameObject.Find(List + "TitleItemInPK " + i + "/Text").GetComponent<Text>().text).ToArray());
            // Closing without a choice must not send ActiveUserHonor; the short run gives a stray
            // request time to show up.
            Tap(UIRoot + "/PopWindow/SetTitleDlg/ImageBG/ButtonClose");
            session.RunFor(0.2f);
            Assert.DoesNotContain("ActiveUserHonor", session.Services);

            Tap(UserInfo + "/ButtonTitle");
            Assert.True(session.RunUntil(() => GameObject.Find(List + "TitleItemInPK 1") != null));
            // Row 1 is the second title, whose honorid 2 the request must carry; Field reads it
            // back as the string "2".
            Tap(List + "TitleItemInPK 1");
            Tap(UIRoot + "/PopWindow/SetTitleDlg/ImageBG/ButtonGo");
            Assert.True(session.Shows("称号设置成功"));
            Assert.Equal("2", session.Field("ActiveUserHonor", "honorid"));
            // The title button on the personal page now shows the chosen title.
            Assert.Equal("宝石大亨", GameObject.Find(UserInfo + "/ButtonTitle/Text").GetComponent<Text>().text);
        }

        // My invitation code is copied to the clipboard, and shared with the download link when a client is
        // installed; without one nothing is shared.
        [Fact]
        public void CopyAndShareMyInvitationCode()
        {
            // Starts at login rather than on the personal page so QueryUserInfoService can be
            // answered first, with a promotion code added to the reply.
            using var session = OpenLogin();
            session.Answer("QueryUserInfoService", LaunchTests.Login.Replace("\"isplayer\":false", "\"isplayer\":false,\"promotioncode\":\"AL1001\""));
            // The share link is read from the system config, so it is set before login.
            NetManager.Instance().systemConfigData.officialWebsite = "http://www.boardgame.example/";
            LogIn(session);
            Tap(UIRoot + "/MainPanel/BottomPanel/ButtonPersonal");
            Assert.True(session.Shows("邀请码：AL1001"));
            Tap(UIRoot + "/MainPanel/UpPanel/Personal/NavigationBar/PersonalData/ButtonCopy");
            Assert.Contains("复制成功", session.Screen());
            // The copy is read back from AndroidJavaObject's clipboard.
            Assert.Equal("AL1001", AndroidJavaObject.Clipboard);

            // Count taken before the tap so the next assert can show that no share was added.
            int shared = ShareSDK.Shared.Count;
            Tap(UIRoot + "/MainPanel/UpPanel/Personal/NavigationBar/PersonalData/ButtonShare");
            session.RunFor(0.2f);
            Assert.Equal(shared, ShareSDK.Shared.Count);
            // With a client registered the share goes through; the finally empties the list again
            // even if the assert fails.
            ShareSDK.StandInClients.Add(PlatformType.WeChat);
            try
            {
                Tap(UIRoot + "/MainPanel/UpPanel/Personal/NavigationBar/PersonalData/ButtonShare");
                Assert.True(session.Shows("分享成功~！"));
            }
            finally
            {
                ShareSDK.StandInClients.Clear();
            }
            // The last share carries the config's website as url and the invitation code inside
            // its comment.
            Assert.Equal("http://www.boardgame.example/", ShareSDK.Shared.Last()["url"]);
            Assert.Contains("AL1001", (string)ShareSDK.Shared.Last()["comment"]);
        }

        // The picked image is scaled and offered with the price; confirmed, it is uploaded and becomes my avatar;
        // an image the picker cannot read, or a failed upload, leaves the avatar alone.
        [Fact]
        public void ChangeMyAvatar()
        {
            using var session = OpenPersonal(LaunchTests.Login);
            // A GUID in the name keeps runs from reusing the same file; the finally deletes it.
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "avatar-" + System.Guid.NewGuid().ToString("N") + ".png");
            const string Dlg = UIRoot + "/PopWindow/ConfirmChangeAvatar";
            try
            {
                // This 8x8 PNG gets the cannot-read message and no confirm dialog.
                System.IO.File.WriteAllBytes(file, new Texture2D(8, 8).EncodeToPNG());
                XLPhotos.StandInPhoto = file;
                Tap(UserInfo + "/Avatar");
                Assert.True(session.Shows("很抱歉图片识别不了"));
                Assert.Null(GameObject.Find(Dlg));

                // The same path is overwritten with a 400x300 image; the dialog's texture is 200
                // wide, so 400 is scaled down to 200.
                System.IO.File.WriteAllBytes(file, new Texture2D(400, 300).EncodeToPNG());
                Tap(UserInfo + "/Avatar");
                Assert.True(session.RunUntil(() => GameObject.Find(Dlg) != null));
                // The price 10 is wrapped in a red color tag.
                Assert.Contains("<color=#ff0000ff>10</color>", GameObject.Find(Dlg + "/TextCost").GetComponent<Text>().text);
                Assert.Equal(200, GameObject.Find(Dlg).GetComponent<AvatarChangeDlg>().texture2D.width);
                // No FileUpload answer is primed yet, so the upload times out, the dialog closes
                // and ModifyIconService is never sent.
                Tap(Dlg + "/ButtonConfirm");
                Assert.True(session.RunUntil(() => GameObject.Find(Dlg) == null));
                Assert.Contains("访问服务器超时", session.Screen());
                Assert.DoesNotContain("ModifyIconService", session.Services);

                // Now the upload returns a url and ModifyIconService is answered, so the whole
                // chain completes.
                session.Answer("FileUpload", Ok + "{\"url\":\"http://img.example/a.png\"}}");
                session.Answer("ModifyIconService", LaunchTests.Empty);
                Tap(UserInfo + "/Avatar");
                Assert.True(session.RunUntil(() => GameObject.Find(Dlg) != null));
                Tap(Dlg + "/ButtonConfirm");
                Assert.True(session.Shows("头像修改成功"));
            }
            finally
            {
                XLPhotos.StandInPhoto = null;
                System.IO.File.Delete(file);
            }
            // The last FileUpload body holds the image as base64 PNG; decoding it gives width 200,
            // the scaled size rather than the picked 400.
            var upload = session.Server.Requests.Last(r => r.Service == "FileUpload").Body;
            Assert.Equal(200, new Texture2D(1, 1) is var t && t.LoadImage(System.Convert.FromBase64String((string)upload["file"])) ? t.width : 0);
            // The uploaded url is passed on to ModifyIconService and kept in userData.
            Assert.Equal("http://img.example/a.png", session.Field("ModifyIconService", "iconurl"));
            Assert.Equal("http://img.example/a.png", NetManager.Instance().userData.iconurl);
        }
    }
}
