/*
 * Drives the Shop scene through a test session that starts in the Login scene: canned JSON replies
 * read from files are registered per service, then taps on scene object paths walk through buying,
 * the bag, wearing a skin and choosing a charge package. Each test checks what the screen shows,
 * which services were called and the fields they sent. Replies are registered before logging in,
 * so every later shop call finds its answer.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static BoardGame.Tests.LoginTests;

namespace BoardGame.Tests
{
    // The Shop scene, opened from the Login scene's personal page.
    public class ShopTests
    {
        /// <summary>
        /// The trailing space lets an index be appended to name a cell, so Cells + "1" gives the
        /// path ending in "SkinInfoItem 1".
        /// </summary>
        const string Cells = "/Canvas/Shop/Loop Vertical Scroll Rect/Content/SkinInfoItem ";

        static string Sample(string service)
        {
            // Reads data/waoapi/<service>.json beside the test assembly; a missing file throws,
            // which fails the test.
            return File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "data", "waoapi", service + ".json"));
        }

        // The goods list, a purchase asked first (cancel, then confirm), my bag, wear and take off, and
        // the back button returns to the page the shop was opened from.
        [Fact]
        public void BuyASkinThenWearItAndReturn()
        {
            using var session = OpenLogin();
            foreach (string service in new[] { "GetGoodsListService", "GetMyGoodsListService", "BuyGoodsService", "UpdateGoodsUseService" })
            {
                session.Answer(service, Sample(service));
            }
            session.Answer("QueryUserInfoService", LaunchTests.Login);
            LogIn(session);
            Tap(UIRoot + "/MainPanel/BottomPanel/ButtonPersonal");
            Tap(UIRoot + "/MainPanel/UpPanel/Personal/NavigationBar/PersonalData/ImageBG/UserInfo/ButtonStore");
            Assert.True(session.RunUntil(() => GameObject.Find(Cells + "1") != null));
            Assert.Contains("\"蓝宝石皮肤\"", session.Screen());

            Tap(Cells + "1/ButtonBuy");
            // The expected price "8" and, further on, goods ids 12 and 11 come from the sample
            // files, so editing those files changes these expectations.
            Assert.Equal("8", GameObject.Find("/Canvas/AskBuy/ImageBG/TextNum").GetComponent<Text>().text);
            Tap("/Canvas/AskBuy/ImageBG/ButtonCancel");
            Assert.Null(GameObject.Find("/Canvas/AskBuy"));
            // Cancelling must close the dialog without any purchase call.
            Assert.DoesNotContain("BuyGoodsService", session.Services);
            Tap(Cells + "1/ButtonBuy");
            Tap("/Canvas/AskBuy/ImageBG/ButtonOK");
            Assert.True(session.Shows("购买成功"));
            Assert.Equal("12", session.Field("BuyGoodsService", "goodsid"));
            Assert.Null(GameObject.Find("/Canvas/AskBuy"));

            Tap("/Canvas/Shop/ButtonBag");
            Assert.True(session.RunUntil(() => GameObject.Find(Cells + "0/ButtonUse") != null));
            Assert.NotNull(GameObject.Find(Cells + "1/ButtonCancel"));
            Tap(Cells + "0/ButtonUse");
            // Wearing cell 0 is checked by its button turning into ButtonCancel while cell 1 shows
            // ButtonUse.
            Assert.True(session.RunUntil(() => GameObject.Find(Cells + "0/ButtonCancel") != null));
            Assert.NotNull(GameObject.Find(Cells + "1/ButtonUse"));
            Tap(Cells + "0/ButtonCancel");
            // Two update calls are expected, one for wearing and one for taking off; the last
            // one's body must carry goodsid 11 and isused false.
            Assert.True(session.RunUntil(() => session.Services.Count(s => s == "UpdateGoodsUseService") == 2));
            var use = session.Server.Requests.Last(r => r.Service == "UpdateGoodsUseService").Body;
            Assert.Equal(11, (int)use["goodsid"]);
            Assert.False((bool)use["isused"]);

            Tap("/Canvas/Shop/Top/ButtonReturn");
            Assert.True(session.RunUntil(() => session.Scene == "Login"));
            session.RunFor(0.2f);
            Assert.NotNull(GameObject.Find(UIRoot + "/MainPanel/UpPanel/Personal"));
        }

        // In the shop: the packages; Wechat is refused with the code's message and no order is made.
        [Fact]
        public void ShopRefusesWechatPay()
        {
            using var session = OpenLogin();
            session.Answer("GetGoodsListService", Sample("GetGoodsListService"));
            session.Answer("GetChargeInfoService", Sample("GetChargeInfoService"));
            LogIn(session);
            Tap(UIRoot + "/MainPanel/BottomPanel/ButtonPersonal");
            Tap(UIRoot + "/MainPanel/UpPanel/Personal/NavigationBar/PersonalData/ImageBG/UserInfo/ButtonStore");
            Assert.True(session.RunUntil(() => session.Scene == "Shop"));
            session.RunFor(0.2f);
            Tap("/Canvas/Shop/Top/Diamond/ButtonAdd");
            // The ?. keeps the wait going while the charge item does not exist yet; the text
            // "300钻石" shows the package list has loaded.
            Assert.True(session.RunUntil(() => GameObject.Find("/Canvas/Shop/ImageCharge/Image/ChargeItems/Item1/TextDiamond")?.GetComponent<Text>().text == "300钻石"));
            Tap("/Canvas/Shop/ImageCharge/Image/ChargeItems/Item0/Button");
            Tap("/Canvas/Shop/ImageTip/ButtonWechat");
            Assert.Contains("暂时不支持微信支付", session.Screen());
            Assert.DoesNotContain("CreatePayOrderService", session.Services);
        }
    }
}
