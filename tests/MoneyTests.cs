/*
 * Opens the personal page as a logged-in user whose diamonds, gold and two game records come from
 * User, then exercises the profile view, buying diamonds, exchanging diamonds for gold and buying
 * VIP. Each flow checks the fields sent in its request bodies and what the page shows after the
 * answer. Pay.StandInResult is set to Success only inside try, and finally puts it back to Cancel.
 * Each test's first payment attempt runs with that value and takes the cancelled path, and later
 * tests start from it too. A refresh after a purchase reads whatever QueryUserInfoService answer
 * is registered at that moment, so the tests swap it in before paying.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using XLPay;
using static BoardGame.Tests.CompetitionTests;
using static BoardGame.Tests.LoginTests;
using static BoardGame.Tests.RankTests;

namespace BoardGame.Tests
{
    // The profile and the money dialogs of the Login scene's personal page.
    public class MoneyTests
    {
        const string Personal = UIRoot + "/MainPanel/UpPanel/Personal";
        const string UserInfo = Personal + "/NavigationBar/PersonalData/ImageBG/UserInfo";
        /// <summary>
        /// One game record. User adds it twice, the copy renamed and given gameid 1, so the page
        /// lists two games.
        /// </summary>
        const string Game = "{\"gameid\":3,\"userid\":1001,\"gamename\":\"宝石商人\",\"gameiconurl\":\"\",\"score\":20,\"exp\":0,\"level\":2,"
            + "\"totalbout\":9,\"winbout\":4,\"losebout\":5,\"escapebout\":0,\"standings\":1600,\"unlocked\":true}";

        /// <summary>
        /// Diamonds are the stone field. For example, User(310, 100) yields "gold":100,"stone":310.
        /// Replace matches the exact text of LaunchTests.Login, so if that text changes, the values
        /// silently stay unchanged.
        /// </summary>
        static string User(int diamonds, int gold)
        {
            return LaunchTests.Login.Replace("\"gold\":100,\"stone\":10", "\"gold\":" + gold + ",\"stone\":" + diamonds)
                .Replace("\"gamedatas\":[]", "\"gamedatas\":[" + Game + "," + Game.Replace("宝石商人", "卡卡城").Replace("\"gameid\":3", "\"gameid\":1") + "]");
        }


        /// <summary>
        /// The profile answer is registered before login so the page's request finds it. The method
        /// waits for that request, then runs briefly so the view is filled.
        /// </summary>
        internal static Session OpenPersonal(string user)
        {
            var session = OpenLogin();
            session.Answer("QueryUserInfoService", user);
            LogIn(session);
            Tap(UIRoot + "/MainPanel/BottomPanel/ButtonPersonal");
            Assert.True(session.RunUntil(() => session.Services.Contains("QueryUserInfoService")));
            session.RunFor(0.3f);
            return session;
        }

        // The personal page asks for my profile and shows it with my games.
        [Fact]
        public void PersonalPageShowsMyProfileAndGames()
        {
            using var session = OpenPersonal(User(10, 100).Replace("\"nickname\":\"Alice\"", "\"nickname\":\"Alice2\""));
            // The page asks for the logged-in user's own id, sent as text.
            Assert.Equal("1001", session.Field("QueryUserInfoService", "targetuserid"));
            Assert.Equal("Alice2", Text(session, UserInfo + "/TextName"));
            Assert.Equal("未获得称号", Text(session, UserInfo + "/ButtonTitle/Text"));
            var games = GameObject.Find(Personal + "/Info/ScrollRect/Viewport/Content").GetComponentsInChildren<GameItem>();
            Assert.Equal(new[] { "宝石商人", "卡卡城" }, games.Select(g => g.transform.Find("TextName").GetComponent<Text>().text).ToArray());
            // The record's standings of 1600 fill the first game's label.
            Assert.Equal("战力：1600", games[0].transform.Find("TextStandings").GetComponent<Text>().text);
        }

        // The packages come from the server; a payment the payer cancels changes nothing, a paid one (set by
        // this test alone) closes the dialog and refreshes the diamonds.
        [Fact]
        public void BuyDiamondsOnlyWhenThePaymentSucceeds()
        {
            using var session = OpenPersonal(User(10, 100));
            session.Answer("GetChargeInfoService", Ok + "[{\"id\":1,\"title\":\"\",\"iconurl\":\"\",\"costmoney\":6,\"stonenum\":60},"
                + "{\"id\":2,\"title\":\"\",\"iconurl\":\"\",\"costmoney\":30,\"stonenum\":300}]}");
            session.Answer("CreatePayOrderService", Ok + "\"ORDER-7\"}");
            Tap(UserInfo + "/ButtonDiamond");
            const string Items = UIRoot + "/PopWindow/ImageCharge/Image/ChargeItems/";
            // The second package (30 yuan, 300 diamonds) sits at Item1 and there is no Item2.
            Assert.True(session.RunUntil(() => GameObject.Find(Items + "Item1/TextDiamond")?.GetComponent<Text>().text == "300钻石"));
            Assert.Equal("¥30元", Text(session, Items + "Item1/Button/Text"));
            Assert.Null(GameObject.Find(Items + "Item2"));

            Tap(Items + "Item1/Button");
            Tap(UIRoot + "/PopWindow/ImageTip/ButtonZhifubao");
            Assert.True(session.Shows("用户取消支付"));
            var order = session.Server.Requests.Last(r => r.Service == "CreatePayOrderService").Body;
            // paytype is 1 for the button tapped, chargeid is the package id 2, and paymoney its
            // price, 30.
            Assert.Equal(new[] { 1, 2, 30 }, new[] { "paytype", "chargeid", "paymoney" }.Select(k => (int)order[k]).ToArray());
            // Pay.Orders records the order id that the create-order answer returned.
            Assert.Equal("ORDER-7", Pay.Orders.Last().order);
            // A cancelled payment leaves the charge dialog open.
            Assert.NotNull(GameObject.Find(UIRoot + "/PopWindow/ImageCharge"));

            // The profile that the refresh after a successful payment reads, now with 310
            // diamonds.
            session.Answer("QueryUserInfoService", User(310, 100));
            Pay.StandInResult = Pay.PayResult.Success;
            try
            {
                Tap(Items + "Item1/Button");
                Tap(UIRoot + "/PopWindow/ImageTip/ButtonZhifubao");
                Assert.True(session.Shows("支付成功"));
            }
            finally
            {
                Pay.StandInResult = Pay.PayResult.Cancel;
            }
            Assert.Null(GameObject.Find(UIRoot + "/PopWindow/ImageCharge"));
            // The shown count is the refreshed answer's stone value.
            Assert.True(session.RunUntil(() => Text(session, UserInfo + "/TextDiamond") == "310"));
        }

        // The exchange's checks, then an exchange that refreshes the page and the PK page.
        [Fact]
        public void ExchangeDiamondsForGold()
        {
            using var session = OpenPersonal(User(10, 100));
            // The exchange answers with a whole user record holding 5 diamonds and 150 gold, which
            // the page then shows.
            session.Answer("StoneToGoldExchangeService", User(5, 150));
            const string Dlg = UIRoot + "/PopWindow/StoneExchangeGoldDlg";
            Tap(UserInfo + "/ButtonGold");
            // An empty amount gives one message, and 0 and 100001 both fail the range check. None
            // of them sends a request.
            foreach (var (input, message) in new[] { ("", "请输入需要兑换的钻石数量"), ("0", "请输入正确的钻石数量"), ("100001", "请输入正确的钻石数量") })
            {
                Write(Dlg + "/ImageBG/InputField", input);
                Tap(Dlg + "/ImageBG/ButtonGo");
                Assert.Contains(message, session.Screen());
            }
            Assert.DoesNotContain("StoneToGoldExchangeService", session.Services);
            Write(Dlg + "/ImageBG/InputField", "5");
            // The preview multiplies by stone_ex_gold_rate from the config: 5 × 12 = 60.
            Assert.Equal("可兑换的金币数：60", Text(session, Dlg + "/ImageBG/TextNum"));
            Tap(Dlg + "/ImageBG/ButtonGo");
            Assert.True(session.Shows("金币兑换成功"));
            Assert.Equal("5", session.Field("StoneToGoldExchangeService", "stonenum"));
            Assert.Null(GameObject.Find(Dlg));
            Assert.Equal("150", Text(session, UserInfo + "/TextGold"));
            Assert.Equal(150, NetManager.Instance().userData.gold);
        }

        // The VIP packages from the server; cancelled, nothing changes; paid (set by this test alone), the
        // profile is asked again and the PK page shows the VIP mark.
        [Fact]
        public void BuyVipOnlyWhenThePaymentSucceeds()
        {
            using var session = OpenLogin();
            session.Answer("GetVipInfoService", Ok + "[{\"id\":1,\"title\":\"VIP 30天\",\"iconurl\":\"\",\"costmoney\":18,\"vipdays\":30},"
                + "{\"id\":2,\"title\":\"VIP 365天\",\"iconurl\":\"\",\"costmoney\":168,\"vipdays\":365}]}");
            session.Answer("CreateVipPayOrderService", Ok + "\"VIP-9\"}");
            // Registered before payment: only a successful payment asks for the profile, which
            // then reports VIP.
            session.Answer("QueryUserInfoService", User(10, 100).Replace("\"isvip\":false", "\"isvip\":true"));
            LogIn(session);
            Tap(UIRoot + "/MainPanel/UpPanel/PK/ButtonSupport");
            const string Support = UIRoot + "/ReUseUI/Support";
            Assert.True(session.RunUntil(() => GameObject.Find(Support + "/Scroll View/Viewport/Content/Item2") != null));
            Assert.Equal("¥168元", Text(session, Support + "/Scroll View/Viewport/Content/Item2/Button/Text"));
            Tap(Support + "/Scroll View/Viewport/Content/Item2/ImageBg");
            Tap(Support + "/ImageTipPrefab(Clone)/ImageTip/ButtonZhifubao");
            Assert.True(session.Shows("用户取消支付"));
            var order = session.Server.Requests.Last(r => r.Service == "CreateVipPayOrderService").Body;
            // vipid is the package id 2, with its price of 168, for the same paytype 1.
            Assert.Equal(new[] { 1, 2, 168 }, new[] { "paytype", "vipid", "paymoney" }.Select(k => (int)order[k]).ToArray());
            // A cancelled VIP payment does not refresh the profile.
            Assert.DoesNotContain("QueryUserInfoService", session.Services);

            Pay.StandInResult = Pay.PayResult.Success;
            try
            {
                Tap(Support + "/Scroll View/Viewport/Content/Item1/ImageBg");
                Tap(Support + "/ImageTipPrefab(Clone)/ImageTip/ButtonZhifubao");
                // Success sends the profile request, and its isvip true answer sets
                // userData.isvip.
                Assert.True(session.RunUntil(() => NetManager.Instance().userData.isvip));
            }
            finally
            {
                Pay.StandInResult = Pay.PayResult.Cancel;
            }
            Assert.Contains("支付成功", session.Screen());
            Tap(Support + "/ButtonReturn");
            // Back on the PK page, the header shows the VIP mark from the refreshed profile.
            Assert.NotNull(GameObject.Find(UIRoot + "/MainPanel/UpPanel/PK/TopRoot/playerInfo/ImageVIP"));
        }
    }
}
