/*
 * Drives the Login scene through a Session by tapping and typing at UI paths, then checks the
 * screen text, the recorded service requests and PlayerPrefs. Each test starts from OpenLogin,
 * registers the server answers it needs before the tap that sends the request, and disposes the
 * session through using. LogIn signs in from whatever state the panel is in, and OpenSetup builds
 * on LogIn to reach the settings dialog. Some tests register a second answer for a service
 * mid-test, and the following request gets it, which is how a refused attempt is followed by an
 * accepted one.
 */
using System.Collections;
using System.Linq;
using cn.sharesdk.unity3d;
using UnityEngine;
using Xunit;
using static UnityStandIn.Person;
using static BoardGame.Tests.CompetitionTests;

namespace BoardGame.Tests
{
    // The Login scene as a new user reaches it: the main menu, its login panel and the dialogs it opens.
    public class LoginTests
    {
        /// <summary>
        /// Internal, so MoneyTests builds its paths from it through its static import of this
        /// class.
        /// </summary>
        internal const string UIRoot = "/Canvas/UIRoot";
        const string LoginPanel = UIRoot + "/ReUseUI/Login/LoginPanel";
        const string Register = UIRoot + "/ReUseUI/Register/NavigationBar";
        /// <summary>
        /// A login answer with status 0. The client shows its msg text and keeps the login panel
        /// open (see the first test).
        /// </summary>
        const string Failed = "{\"status\":0,\"msg\":\"密码错误\",\"data\":null}";
        /// <summary>
        /// SMS-service answers carry their text under message rather than msg. The find-password
        /// test relies on this when it shows a refused code's message.
        /// </summary>
        const string CodeOk = "{\"status\":1,\"message\":\"\"}";

        /// <summary>
        /// No account is saved in PlayerPrefs here, so no background login runs and the app stops
        /// in the Login scene rather than the hall. The caller owns the returned session and must
        /// dispose it.
        /// </summary>
        internal static Session OpenLogin()
        {
            var session = new Session();
            session.Answer("GetSysConfigService", LaunchTests.SysConfig);
            session.Answer("ChangeActiveService", LaunchTests.Empty);
            session.Start();
            Assert.True(session.RunUntil(() => session.Scene == "Login"));
            // Gives the freshly loaded scene half a second to run before the caller looks up
            // objects by path.
            session.RunFor(0.5f);
            return session;
        }

        /// <summary>
        /// GameObject.Find only sees active objects, so a hidden or renamed target fails here with
        /// its path in the message instead of at a later, less telling assertion.
        /// </summary>
        internal static void Tap(string path)
        {
            Assert.True(Click(GameObject.Find(path)), "nothing to click at " + path);
        }

        /// <summary>
        /// Same contract as Tap, for typing into an input at the path.
        /// </summary>
        internal static void Write(string path, string text)
        {
            Assert.True(Type(GameObject.Find(path), text), "no input at " + path);
        }

        // Opens the login panel from the PK page's header and logs in with a phone and password.
        internal static void LogIn(Session session)
        {
            // Registered before the button tap so the login request finds its answer.
            session.Answer("LoginService", LaunchTests.Login);
            // The panel may already be open, for example after a refused attempt. Tapping the
            // header again would then be wrong, so the tap only happens when the panel is absent.
            if (GameObject.Find(LoginPanel) == null)
            {
                Tap(UIRoot + "/MainPanel/UpPanel/PK/TopRoot/playerInfo/Header");
            }
            Write(LoginPanel + "/InputFieldAccount", "13800000000");
            Write(LoginPanel + "/InputFieldPwd", "secret");
            Tap(LoginPanel + "/ButtonLogin");
            // Waits for both the user id from the login answer and the panel closing, so callers
            // continue from a fully logged-in page.
            Assert.True(session.RunUntil(() => NetManager.Instance().userData.userid == 1001 && GameObject.Find(LoginPanel) == null));
        }

        // A tap that needs a login opens the login panel; a refused login shows the server's message and keeps
        // the panel; an accepted one saves the account for the next start and brings the PK page back with the user.
        [Fact]
        public void LoginFromThePKPageSavesTheAccount()
        {
            using var session = OpenLogin();
            Tap(UIRoot + "/MainPanel/UpPanel/PK/TopRoot/playerInfo/Header");
            // Tapping the header while logged out replaces the PK page with the login panel.
            Assert.Null(GameObject.Find(UIRoot + "/MainPanel/UpPanel/PK"));
            session.Answer("LoginService", Failed);
            Write(LoginPanel + "/InputFieldAccount", "13800000000");
            Write(LoginPanel + "/InputFieldPwd", "wrong");
            Tap(LoginPanel + "/ButtonLogin");
            Assert.True(session.Shows("密码错误"));
            Assert.NotNull(GameObject.Find(LoginPanel));
            // A refused login writes nothing to PlayerPrefs.
            Assert.False(PlayerPrefs.HasKey("account"));

            LogIn(session);
            // The password goes out as the MD5 of the typed text, never as typed.
            Assert.Equal(MD5Encrypt.Encrypt("secret"), session.Field("LoginService", "password"));
            Assert.Equal("Alice", GameObject.Find(UIRoot + "/MainPanel/UpPanel/PK/TopRoot/playerInfo/TextName").GetComponent<UnityEngine.UI.Text>().text);
            // Reads the three keys in this order. logintype is "1" for a phone login, against 2
            // for the WeChat registration further down.
            Assert.Equal(new[] { "13800000000", MD5Encrypt.Encrypt("secret"), "1" },
                new[] { "account", "password", "logintype" }.Select(k => PlayerPrefs.GetString(k)).ToArray());
            Assert.True(session.RunUntil(() => session.Services.Contains("ChangeActiveService")));
        }

        // The register form's checks, each with its message, in the order the code asks them.
        [Fact]
        public void RegisterChecksTheFormBeforeCommittingTheCode()
        {
            using var session = OpenLogin();
            // The two-argument Answer targets a method of the mns service, and its request is
            // recorded as "mns/SendCode" in Services.
            session.Answer("mns", "SendCode", CodeOk);
            Tap(UIRoot + "/MainPanel/UpPanel/PK/TopRoot/playerInfo/Header");
            Tap(LoginPanel + "/ButtonRegister");
            // Pairs of action and expected message. An empty action taps with nothing new, "code"
            // fetches an SMS code, and "Field=value" types into that field. Fields keep their text
            // between steps, so each step clears one check and exposes the next. For example,
            // after "InputFieldPwd=a" the empty-password message still shows, because the repeat
            // field is still empty.
            string[] steps =
            {
                "", "请先获取验证码",
                "code", "验证码长度不能少于4",
                "VerificationCode=1234", "密码不能为空",
                "InputFieldPwd=a", "密码不能为空",
                "InputFieldPwdAg=b", "密码不一致",
                "InputFieldPwdAg=a", "手机号码长度不能少于11",
                "InputFieldMobileNum=13900000000", "昵称不可为空",
            };
            // Steps by two, so steps[i] is the action and steps[i + 1] its message.
            for (int i = 0; i < steps.Length; i += 2)
            {
                if (steps[i] == "code")
                {
                    // Three digits are enough to send a code. The field is cleared afterwards so
                    // the mobile-number length check is still reached later in the order.
                    Write(Register + "/InputField/InputFieldMobileNum", "139");
                    Tap(Register + "/InputField/ButtonSendCode");
                    Assert.True(session.RunUntil(() => session.Services.Contains("mns/SendCode")));
                    // Lets the code answer be handled before the next tap reads the form.
                    session.RunFor(0.2f);
                    Write(Register + "/InputField/InputFieldMobileNum", "");
                }
                else if (steps[i] != "")
                {
                    // Splits "Name=value". No value here contains '=', so field[1] is the whole
                    // value.
                    string[] field = steps[i].Split('=');
                    Write(Register + "/InputField/" + field[0], field[1]);
                }
                Tap(Register + "/ButtonRegister");
                Assert.Contains(steps[i + 1], session.Screen());
            }
            // None of the invalid forms reached CheckCode: the form is checked before the code is
            // committed.
            Assert.DoesNotContain("mns/CheckCode", session.Services);
        }

        // Code, check, register; the new account is saved and filled into the login panel.
        [Fact]
        public void RegisterWithAnSmsCodeFillsTheLoginPanel()
        {
            using var session = OpenLogin();
            session.Answer("mns", "SendCode", CodeOk);
            session.Answer("mns", "CheckCode", CodeOk);
            session.Answer("RegisterService", LaunchTests.Empty);
            Tap(UIRoot + "/MainPanel/UpPanel/PK/TopRoot/playerInfo/Header");
            Tap(LoginPanel + "/ButtonRegister");
            // The register form replaces the login panel rather than opening over it.
            Assert.Null(GameObject.Find(LoginPanel));
            Write(Register + "/InputField/InputFieldMobileNum", "13900000000");
            Tap(Register + "/InputField/ButtonSendCode");
            Assert.True(session.Shows("验证码已发送"));
            Write(Register + "/InputField/VerificationCode", "5678");
            Write(Register + "/InputField/InputFieldNickname", "Bob");
            Write(Register + "/InputField/InputFieldPwd", "pw1");
            Write(Register + "/InputField/InputFieldPwdAg", "pw1");
            Tap(Register + "/ButtonRegister");

            Assert.True(session.Shows("注册成功"));
            Assert.Equal("5678", session.Field("CheckCode", "checkcode"));
            Assert.Equal("Bob", session.Field("RegisterService", "nickname"));
            // After registration the register UI closes and the login panel is filled with the
            // number and the password as typed. PlayerPrefs holds only the MD5.
            Assert.Null(GameObject.Find(UIRoot + "/ReUseUI/Register"));
            Assert.Equal("13900000000", GameObject.Find(LoginPanel + "/InputFieldAccount").GetComponent<UnityEngine.UI.InputField>().text);
            Assert.Equal("pw1", GameObject.Find(LoginPanel + "/InputFieldPwd").GetComponent<UnityEngine.UI.InputField>().text);
            Assert.Equal(MD5Encrypt.Encrypt("pw1"), PlayerPrefs.GetString("password"));
        }

        // A WeChat user the server does not know sets a nickname (empty and too long refused) and is registered.
        [Fact]
        public void UnknownThirdPartyUserSetsANicknameAndRegisters()
        {
            using var session = OpenLogin();
            // Read by the WeChat login. The openid becomes the login username, and sex is later
            // sent with the registration.
            ShareSDK.StandInUser = new Hashtable { { "openid", "wx-openid-7" }, { "nickname", "微信用户" }, { "sex", 2 } };
            // Status 2 on login is the answer that leads to the nickname dialog and a
            // registration.
            session.Answer("LoginService", "{\"status\":2,\"msg\":\"\",\"data\":null}");
            session.Answer("RegisterService", LaunchTests.Empty);
            try
            {
                Tap(UIRoot + "/MainPanel/UpPanel/PK/TopRoot/playerInfo/Header");
                Tap(LoginPanel + "/ButtonWeChat");
                Assert.True(session.RunUntil(() => GameObject.Find(UIRoot + "/PopWindow/Nickname") != null));
                Assert.Equal("wx-openid-7", session.Field("LoginService", "username"));
                Tap(UIRoot + "/PopWindow/Nickname/ButtonOK");
                Assert.Contains("请设置昵称", session.Screen());
                // Eight characters are refused and the two-character name is accepted, so the
                // limit lies between them.
                Write(UIRoot + "/PopWindow/Nickname/InputField", "一二三四五六七八");
                Tap(UIRoot + "/PopWindow/Nickname/ButtonOK");
                Assert.Contains("昵称长度不得大于7个字", session.Screen());
                Write(UIRoot + "/PopWindow/Nickname/InputField", "小明");
                Tap(UIRoot + "/PopWindow/Nickname/ButtonOK");

                Assert.True(session.RunUntil(() => GameObject.Find(UIRoot + "/PopWindow/Nickname") == null));
                var register = session.Server.Requests.Single(r => r.Service == "RegisterService").Body;
                Assert.Equal("wx-openid-7", (string)register["username"]);
                // A third-party registration sends the MD5 of WebManager.DefaultPassword,
                // logintype 2 and the sex value from the hashtable.
                Assert.Equal(MD5Encrypt.Encrypt(WebManager.DefaultPassword), (string)register["password"]);
                Assert.Equal(2, (int)register["logintype"]);
                Assert.Equal(2, (int)register["sex"]);
            }
            finally
            {
                // The field is static, so it is reset in finally to keep this user out of later
                // tests even when an assertion fails.
                ShareSDK.StandInUser = null;
            }
        }

        // A refused code clears it and resets nothing; an accepted one resets the password and closes the dialog.
        [Fact]
        public void FindPasswordChecksTheCodeThenResetsThePassword()
        {
            using var session = OpenLogin();
            const string FindPwd = UIRoot + "/PopWindow/FindPwd/NavigationBar";
            session.Answer("mns", "SendForgetCode", CodeOk);
            // The first CheckCode answer is a refusal. It is replaced by an accepted one later in
            // the test.
            session.Answer("mns", "CheckCode", "{\"status\":0,\"message\":\"验证码错误\"}");
            session.Answer("ForgetPwdService", LaunchTests.Empty);
            Tap(UIRoot + "/MainPanel/UpPanel/PK/TopRoot/playerInfo/Header");
            Tap(LoginPanel + "/ButtonFindPwd");
            // Committing before any code was sent gives the get-the-code-first message.
            Tap(FindPwd + "/ButtonCommit");
            Assert.Contains("请先获取验证码", session.Screen());
            Write(FindPwd + "/InputField/InputFieldMobileNum", "13800000000");
            Tap(FindPwd + "/InputField/ButtonSendCode");
            Assert.True(session.Shows("验证码已发送"));
            Write(FindPwd + "/InputField/VerificationCode", "0000");
            Tap(FindPwd + "/ButtonCommit");
            Assert.Contains("密码不能为空", session.Screen());
            // A missing password stops the commit before the code is checked.
            Assert.DoesNotContain("mns/CheckCode", session.Services);
            Write(FindPwd + "/InputField/InputFieldPwd", "newpw");
            Tap(FindPwd + "/ButtonCommit");
            Assert.True(session.Shows("验证码错误"));
            // A refused code clears the code field so it must be typed again.
            Assert.Equal("", GameObject.Find(FindPwd + "/InputField/VerificationCode").GetComponent<UnityEngine.UI.InputField>().text);

            session.Answer("mns", "CheckCode", CodeOk);
            Write(FindPwd + "/InputField/VerificationCode", "1111");
            Tap(FindPwd + "/ButtonCommit");
            Assert.True(session.Shows("密码找回成功"));
            // Exactly one reset: the refused attempt never reached ForgetPwdService.
            Assert.Equal(1, session.Services.Count(s => s == "ForgetPwdService"));
            Assert.Equal(MD5Encrypt.Encrypt("newpw"), session.Field("ForgetPwdService", "newpwd"));
            // The reset carries the accepted code, not the refused "0000".
            Assert.Equal("1111", session.Field("ForgetPwdService", "checkcode"));
            Assert.Null(GameObject.Find(UIRoot + "/PopWindow/FindPwd"));
        }

        /// <summary>
        /// Settings sit behind the personal page, which needs a logged-in user, so this logs in
        /// first.
        /// </summary>
        internal static void OpenSetup(Session session)
        {
            LogIn(session);
            Tap(UIRoot + "/MainPanel/BottomPanel/ButtonPersonal");
            Tap(UIRoot + "/MainPanel/UpPanel/Personal/NavigationBar/ButtonSetting");
            Assert.NotNull(GameObject.Find(UIRoot + "/ReUseUI/SetupDlg"));
        }

        // Binding a phone asks for a password (the third-party default is the old one) and the saved
        // password follows it; a bound phone is shown masked; the password can be changed again.
        [Fact]
        public void BindPhoneThenSetAndChangeThePassword()
        {
            using var session = OpenLogin();
            const string Bind = UIRoot + "/PopWindow/BindMobileDlg/NavigationBar";
            session.Answer("mns", "SendBindPhone", CodeOk);
            session.Answer("mns", "CheckCode", CodeOk);
            // The bind answer returns the bound number.
            session.Answer("BindPhonenumService", Ok + "{\"phonenum\":\"13900001111\"}}");
            session.Answer("ModifyPwdService", LaunchTests.Empty);
            OpenSetup(session);
            Tap(UIRoot + "/ReUseUI/SetupDlg/Setting/ButtonBindMobile");
            // Ten digits are enough to send a code, but binding then refuses the number for its
            // length.
            Write(Bind + "/InputField/InputFieldMobileNum", "1390000111");
            Tap(Bind + "/InputField/ButtonSendCode");
            Assert.True(session.Shows("验证码已发送"));
            Write(Bind + "/InputField/VerificationCode", "2222");
            Tap(Bind + "/ButtonBind");
            Assert.Contains("手机号码长度不能少于11", session.Screen());
            Write(Bind + "/InputField/InputFieldMobileNum", "13900001111");
            Tap(Bind + "/ButtonBind");
            // A successful bind closes the bind dialog and opens the set-password dialog.
            Assert.True(session.RunUntil(() => GameObject.Find(UIRoot + "/PopWindow/BindPhoneSetPwdDlg") != null));
            Assert.Contains("绑定成功！", session.Screen());
            Assert.Equal("13900001111", session.Field("BindPhonenumService", "phonenum"));
            Assert.Null(GameObject.Find(UIRoot + "/PopWindow/BindMobileDlg"));

            Tap(UIRoot + "/PopWindow/BindPhoneSetPwdDlg/ButtonCommit");
            Assert.Contains("密码不能为空", session.Screen());
            Write(UIRoot + "/PopWindow/BindPhoneSetPwdDlg/InputFieldPwd", "phonepw");
            Tap(UIRoot + "/PopWindow/BindPhoneSetPwdDlg/ButtonCommit");
            Assert.True(session.RunUntil(() => GameObject.Find(UIRoot + "/PopWindow/BindPhoneSetPwdDlg") == null));
            // oldpwd is the MD5 of WebManager.DefaultPassword, not of the password LogIn used, and
            // the saved password follows the new one.
            Assert.Equal(MD5Encrypt.Encrypt(WebManager.DefaultPassword), session.Field("ModifyPwdService", "oldpwd"));
            Assert.Equal(MD5Encrypt.Encrypt("phonepw"), PlayerPrefs.GetString("password"));

            Tap(UIRoot + "/ReUseUI/SetupDlg/Setting/ButtonBindMobile");
            // With a phone bound, the button only shows the number with its middle four digits
            // masked and opens no dialog.
            Assert.Contains("已绑定手机：139****1111", session.Screen());
            Assert.Null(GameObject.Find(UIRoot + "/PopWindow/BindMobileDlg"));

            Tap(UIRoot + "/ReUseUI/SetupDlg/Setting/ButtonChangePassword");
            Write(UIRoot + "/PopWindow/ChangePasswordDlg/InputFieldOldPwd", "phonepw");
            // This commit has no new password yet. The count below shows that it sent no request.
            Tap(UIRoot + "/PopWindow/ChangePasswordDlg/ButtonCommit");
            Write(UIRoot + "/PopWindow/ChangePasswordDlg/InputFieldNewPwd", "pw2");
            Tap(UIRoot + "/PopWindow/ChangePasswordDlg/ButtonCommit");
            Assert.True(session.RunUntil(() => GameObject.Find(UIRoot + "/PopWindow/ChangePasswordDlg") == null));
            Assert.Equal(MD5Encrypt.Encrypt("phonepw"), session.Field("ModifyPwdService", "oldpwd"));
            // Two calls in all: one from the set-password dialog after binding and one from this
            // change.
            Assert.Equal(2, session.Services.Count(s => s == "ModifyPwdService"));
            Assert.Equal(MD5Encrypt.Encrypt("pw2"), PlayerPrefs.GetString("password"));
        }

        // Without an inviter the dialog binds the typed code; with one, the bound code is shown.
        [Fact]
        public void BindTheInvitersCodeOnce()
        {
            using var session = OpenLogin();
            // An empty invitationcode is the no-inviter case, so the bind dialog opens.
            session.Answer("queryInvitationCodeService", Ok + "{\"invitationcode\":\"\"}}");
            session.Answer("BindInvitationCodeService", LaunchTests.Empty);
            OpenSetup(session);
            Tap(UIRoot + "/ReUseUI/SetupDlg/Setting/ButtonBindInvitor");
            Assert.True(session.RunUntil(() => GameObject.Find(UIRoot + "/PopWindow/BindInvitor") != null));
            // An empty code sends nothing; the single-request check below covers this.
            Tap(UIRoot + "/PopWindow/BindInvitor/ButtonBind");
            Write(UIRoot + "/PopWindow/BindInvitor/InputFieldCode", "INV42");
            Tap(UIRoot + "/PopWindow/BindInvitor/ButtonBind");
            Assert.True(session.RunUntil(() => GameObject.Find(UIRoot + "/PopWindow/BindInvitor") == null));
            Assert.Contains("绑定成功", session.Screen());
            Assert.Equal("INV42", session.Field("BindInvitationCodeService", "invitationcode"));
            Assert.Single(session.Services, s => s == "BindInvitationCodeService");

            // The next query answer carries the bound code, so tapping again only shows it.
            session.Answer("queryInvitationCodeService", Ok + "{\"invitationcode\":\"INV42\"}}");
            Tap(UIRoot + "/ReUseUI/SetupDlg/Setting/ButtonBindInvitor");
            Assert.True(session.Shows("您的账号已经绑定邀请码：INV42"));
            Assert.Null(GameObject.Find(UIRoot + "/PopWindow/BindInvitor"));
        }
    }
}
