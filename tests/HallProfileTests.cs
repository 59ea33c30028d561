/*
 * Drives the Hall scene's personal page and another player's profile through a scripted Session.
 * OpenPersonal enters the hall, queues the user-info answer and opens the personal page, waiting
 * until that request has gone out and the page has settled. Each test then queues the services its
 * dialogs call, taps and types on fixed paths, and checks the shown text together with the values
 * written to NetManager's user data and PlayerPrefs. Several user answers are made by string
 * replacement on LaunchTests.Login, so they rely on exact fragments of that text being present.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static BoardGame.Tests.CompetitionTests;
using static BoardGame.Tests.HallTests;
using static BoardGame.Tests.LoginTests;
using static BoardGame.Tests.RankTests;

namespace BoardGame.Tests
{
    // The hall's own personal page (Canvas/Personal) and its dialogs.
    public class HallProfileTests
    {
        /// <summary>
        /// Ends with a slash so that child names can be appended directly.
        /// </summary>
        const string Info = "/Canvas/Personal/Info/";

        /// <summary>
        /// The user answer is queued before the tap because the tap sends QueryUserInfoService; the
        /// caller owns the returned session and disposes it.
        /// </summary>
        internal static Session OpenPersonal(string user)
        {
            Session session = EnterHall();
            session.Answer("QueryUserInfoService", user);
            Tap("/Canvas/HallBottom/ButtonPersonal");
            Assert.True(session.RunUntil(() => session.Services.Contains("QueryUserInfoService")));
            session.RunFor(0.5f);
            return session;
        }


        // The page shows my profile for this game; a new nickname is sent and shown; return goes back to
        // the room list.
        [Fact]
        public void HallPersonalPageShowsAndRenames()
        {
            // Replace only takes effect if LaunchTests.Login contains the empty gamedatas fragment
            // exactly; otherwise the user goes unchanged and the game-3 figures below would not
            // appear.
            string user = LaunchTests.Login.Replace("\"gamedatas\":[]", "\"gamedatas\":[{\"gameid\":3,\"userid\":1001,\"gamename\":\"宝石商人\",\"gameiconurl\":\"\","
                + "\"score\":20,\"exp\":35,\"level\":2,\"totalbout\":10,\"winbout\":4,\"losebout\":5,\"escapebout\":1,\"standings\":1600,\"unlocked\":true}]");
            using var session = OpenPersonal(user);
            Assert.Null(GameObject.Find("/Canvas/Hall"));
            // The figures come from the game entry: exp 35, standings 1600, 4 wins of 10 bouts,
            // and 1 escape in 10 bouts shown as 10%; with no title the title button reads 无.
            Assert.Equal(new[] { "Alice", "35", "1600", "4", "10", "10%", "Lv:2", "无" },
                new[] { "TextName", "TextExp", "TextStandings", "TextWin", "TextTotal", "TextEscape", "TextLevel", "ButtonTitle/Text" }.Select(t => Text(session, Info + t)).ToArray());

            session.Answer("ModifyNicknameService", LaunchTests.Empty);
            Tap(Info + "TextName/ButtonChangeName");
            Write("/Canvas/Personal/Nickname/ImageBG/InputField", "Dora");
            Tap("/Canvas/Personal/Nickname/ImageBG/ButtonOK");
            // The new name is shown only once the rename request has been answered, so the test
            // waits for it.
            Assert.True(session.RunUntil(() => Text(session, Info + "TextName") == "Dora"));
            Assert.Equal("Dora", session.Field("ModifyNicknameService", "nickname"));
            Assert.Null(GameObject.Find("/Canvas/Personal/Nickname"));

            // Returning from the personal page must hide it and show the hall's room list again.
            Tap("/Canvas/Personal/Top/ButtonReturn");
            Assert.Null(GameObject.Find("/Canvas/Personal"));
            Assert.NotNull(GameObject.Find("/Canvas/Hall"));
        }

        // In the hall: the titles list, a choice confirmed and shown on the page.
        [Fact]
        public void HallTitleIsChosenAndShown()
        {
            using var session = OpenPersonal(LaunchTests.Login);
            // Two titles are answered, and the list adds a third entry for no title after them,
            // which is why TitleItem 2 reads 无.
            session.Answer("GetAllUserHonor", Ok + "[{\"honorid\":1,\"title\":\"宝石新手\"},{\"honorid\":2,\"title\":\"宝石大亨\"}]}");
            session.Answer("ActiveUserHonor", LaunchTests.Empty);
            Tap(Info + "ButtonTitle");
            const string List = "/Canvas/TitleOption/Loop Vertical Scroll Rect/Content/";
            Assert.True(session.RunUntil(() => GameObject.Find(List + "TitleItem 2") != null));
            Assert.Equal("无", Text(session, List + "TitleItem 2/Text"));
            // TitleItem 0 is the first answered title, honorid 1.
            Tap(List + "TitleItem 0");
            Tap("/Canvas/TitleOption/ButtonConfirm");
            Assert.True(session.Shows("称号设置成功"));
            Assert.Equal("1", session.Field("ActiveUserHonor", "honorid"));
            Assert.Equal("宝石新手", Text(session, Info + "ButtonTitle/Text"));
        }

        // Music and effects switch off and on, are saved, and the buttons show the saved state when the hall is
        // entered again.
        [Fact]
        public void SoundSwitchesAreSavedAndRestored()
        {
            using var session = OpenPersonal(LaunchTests.Login);
            Assert.Contains("Music [Playing]", session.Screen());
            Tap("/Canvas/Personal/Setting/ButtonMusic");
            session.RunFor(0.1f);
            Assert.Contains("Music [Playing muted]", session.Screen());
            // Turning music off saves 0 under music in PlayerPrefs and clears the user data switch
            // and the toggle together.
            Assert.Equal(0, PlayerPrefs.GetInt("music"));
            Assert.False(NetManager.Instance().userData.musicSwitcher);
            Assert.False(GameObject.Find("/Canvas/Personal/Setting/ButtonMusic").GetComponent<ToggleButtonController>().isOn);
            Tap("/Canvas/Personal/Setting/ButtonAudio");
            // Two taps turn effects off and back on, so the saved value ends at 1.
            Tap("/Canvas/Personal/Setting/ButtonAudio");
            Assert.Equal(1, PlayerPrefs.GetInt("audio"));
            Assert.True(NetManager.Instance().userData.audioSwitcher);

            // Reloading the Hall scene checks that the switches are read back from what was saved,
            // not kept on the page.
            UnityEngine.SceneManagement.SceneManager.LoadScene("Hall");
            session.RunFor(0.5f);
            Assert.True(NetManager.Instance().userData.audioSwitcher);
            Assert.False(NetManager.Instance().userData.musicSwitcher);
            Assert.Contains("Music [Playing muted]", session.Screen());
            Tap("/Canvas/HallBottom/ButtonPersonal");
            session.RunFor(0.2f);
            Assert.False(GameObject.Find("/Canvas/Personal/Setting/ButtonMusic").GetComponent<ToggleButtonController>().isOn);
            Assert.True(GameObject.Find("/Canvas/Personal/Setting/ButtonAudio").GetComponent<ToggleButtonController>().isOn);
        }

        // In the hall: the avatar is confirmed in the page's own dialog; diamonds to gold with the
        // page refreshed.
        [Fact]
        public void HallAvatarAndExchange()
        {
            using var session = OpenPersonal(LaunchTests.Login);
            // A GUID in the temporary file name keeps runs from clashing over the same file.
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "hall-avatar-" + System.Guid.NewGuid().ToString("N") + ".png");
            session.Answer("FileUpload", Ok + "{\"url\":\"http://img.example/h.png\"}}");
            session.Answer("ModifyIconService", LaunchTests.Empty);
            try
            {
                // A 100 by 300 texture is written as PNG for the avatar picker to return.
                System.IO.File.WriteAllBytes(file, new Texture2D(100, 300).EncodeToPNG());
                // XLPhotos.StandInPhoto is set to the file before the head button is tapped, and
                // the finally block resets it and deletes the file even when an assertion fails.
                XLPhotos.StandInPhoto = file;
                Tap(Info + "ButtonHead");
                Assert.True(session.RunUntil(() => GameObject.Find("/Canvas/Personal/ChangeHead") != null));
                // The cost of 10 is shown wrapped in a red color tag.
                Assert.Contains("<color=#ff0000ff>10</color>", Text(session, "/Canvas/Personal/ChangeHead/TextCost"));
                Tap("/Canvas/Personal/ChangeHead/ButtonConfirm");
                Assert.True(session.Shows("头像修改成功"));
            }
            finally
            {
                XLPhotos.StandInPhoto = null;
                System.IO.File.Delete(file);
            }
            Assert.Null(GameObject.Find("/Canvas/Personal/ChangeHead"));
            Assert.Equal("http://img.example/h.png", NetManager.Instance().userData.iconurl);

            // The exchange answer raises gold from 100 to 130 and lowers stones from 10 to 7,
            // matching the 3 typed in.
            session.Answer("StoneToGoldExchangeService", LaunchTests.Login.Replace("\"gold\":100,\"stone\":10", "\"gold\":130,\"stone\":7"));
            Tap(Info + "TextGold/ButtonAddGold");
            Write("/Canvas/Personal/StoneExchangeGoldDlg/ImageBG/InputField", "3");
            Tap("/Canvas/Personal/StoneExchangeGoldDlg/ImageBG/ButtonGo");
            Assert.True(session.RunUntil(() => Text(session, Info + "TextGold") == "130"));
            Assert.Null(GameObject.Find("/Canvas/Personal/StoneExchangeGoldDlg"));
        }

        // A player's head in the rank list opens his profile with his unlocked games; adding him as a friend
        // goes through GangSDK; a profile without a user id is refused; return shows the rank list again; the reused
        // dialog shows a title once a player has one.
        [Fact]
        public void RankHeadOpensAnotherPlayersProfile()
        {
            using var session = EnterHall();
            session.Answer("GetGameSortedListService", RankTests.Ranks(3, 1002, 1001));
            string game = "{\"gameid\":3,\"userid\":1002,\"gamename\":\"宝石商人\",\"gameiconurl\":\"\",\"score\":5,\"exp\":0,\"level\":4,"
                + "\"totalbout\":3,\"winbout\":1,\"losebout\":2,\"escapebout\":0,\"standings\":1800,\"unlocked\":true}";
            // The other player's profile has three games: two unlocked and one locked copy, which
            // the profile must leave out of its list.
            string bob = LaunchTests.Login.Replace("\"userid\":1001,\"nickname\":\"Alice\"", "\"userid\":1002,\"nickname\":\"Bob\"")
                .Replace("\"gamedatas\":[]", "\"gamedatas\":[" + game + "," + game.Replace("宝石商人", "卡卡城") + "," + game.Replace("\"unlocked\":true", "\"unlocked\":false") + "]");
            session.Answer("QueryUserInfoService", bob);
            Tap("/Canvas/HallBottom/ButtonRank");
            Assert.True(session.RunUntil(() => session.Find("/Canvas/Rank/ScrollView/Content/RankItem 0") != null));
            Tap("/Canvas/Rank/ScrollView/Content/RankItem 0/ImageHead");
            const string Dlg = "/Canvas/OtherPlayer/ImageVBg";
            // The dialog is filled asynchronously, so the test waits until the other player's name
            // appears; the null-conditional keeps the wait going while the dialog is missing.
            Assert.True(session.RunUntil(() => GameObject.Find(Dlg + "/TextName")?.GetComponent<Text>().text == "Bob"));
            Assert.Equal("1002", session.Field("QueryUserInfoService", "targetuserid"));
            // Viewing someone else's profile must not overwrite the logged-in user's own data.
            Assert.Equal("Alice", NetManager.Instance().userData.nickname);
            var games = GameObject.Find(Dlg + "/ImageScrollView/Loop Vertical Scroll Rect/Content").GetComponentsInChildren<OtherPlayerItem>();
            Assert.Equal(new[] { "宝石商人", "卡卡城" }, games.Select(g => g.transform.Find("TextName").GetComponent<Text>().text).ToArray());
            // The other player's profile uses the vertical layout, ImageVBg, and ImageHBg stays
            // hidden.
            Assert.Null(GameObject.Find("/Canvas/OtherPlayer/ImageHBg"));

            Tap(Dlg + "/ButtonAddFriend");
            Assert.True(session.Shows("添加好友成功"));
            Tap(Dlg + "/ButtonReturn");
            Assert.Null(GameObject.Find("/Canvas/OtherPlayer"));
            Assert.NotNull(GameObject.Find("/Canvas/Rank"));

            // A profile whose userid is 0 opens as usual, but adding it as a friend shows the
            // error text.
            session.Answer("QueryUserInfoService", bob.Replace("\"userid\":1002", "\"userid\":0"));
            Tap("/Canvas/Rank/ScrollView/Content/RankItem 0/ImageHead");
            // This waits for the second user-info request, as the dialog is being reused.
            Assert.True(session.RunUntil(() => session.Services.Count(s => s == "QueryUserInfoService") == 2));
            session.RunFor(0.3f);
            Tap(Dlg + "/ButtonAddFriend");
            Assert.Contains("添加好友异常", session.Screen());

            Tap(Dlg + "/ButtonReturn");
            // The third opening reuses the same dialog; once the profile carries a title, both the
            // title text and its background appear.
            session.Answer("QueryUserInfoService", bob.Replace("\"nickname\":\"Bob\"", "\"nickname\":\"Bob\",\"title\":\"宝石大亨\""));
            Tap("/Canvas/Rank/ScrollView/Content/RankItem 0/ImageHead");
            Assert.True(session.RunUntil(() => GameObject.Find(Dlg + "/TextTitle")?.GetComponent<Text>().text == "宝石大亨"));
            Assert.NotNull(GameObject.Find(Dlg + "/ImageTitleBg"));
        }
    }
}
