/*
 * Logs in with phone-number credentials or a WeChat authorization and remembers the credentials of
 * the attempt. After the server reports success, SetupModules saves them for auto-login and
 * refreshes the main panel's PK data. Login is the single path to the login service, and its
 * stored fields are later read by SetupModules and PopSetNicknameWindow, so both reflect the most
 * recent attempt made through this dialog.
 */
using System.Collections;
using cn.sharesdk.unity3d;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 登录界面（Login 场景 UIRoot/ReUseUI/Login）
/// </summary>
public class LoginDlg : MonoBehaviour
{
    // 打开登录界面的界面
    public Transform transCall;
    public InputField inputAccount;
    public InputField inputPassword;

    // 本次登录的账号信息，登录成功后保存，下次启动自动登录
    private string account;
    private string password;
    private string logintype;
    private int sex;
    private string thirdLoginName;

    //点击登录（手机号）
    public void OnClick_Login()
    {
        // Phone logins use login type "1" and sex 0.
        Login(inputAccount.text, inputPassword.text, "1", 0);
    }

    //点击微信登录
    public void OnClick_WeChatLogin()
    {
        // The listener is looked up by root path, so a scene without a root object of that name
        // makes this click throw.
        GlobalListener global = GameObject.Find("/GlobalListener").GetComponent<GlobalListener>();
        global.ShareSDK_Login(PlatformType.WeChat, ShowUserHandler);
    }

    //第三方授权回调
    private void ShowUserHandler(int reqID, ResponseState state, PlatformType type, Hashtable data)
    {
        if (state != ResponseState.Success || data == null)
        {
            CommonFunc.ShowMessage("授权失败，请稍后再试");
            return;
        }
        // The nickname is kept for PopSetNicknameWindow; the account is the openid, the password
        // is the shared default and the login type is "2".
        thirdLoginName = (string)data["nickname"];
        // Convert.ToInt32 accepts the sex value whether it arrives as a number or as a numeric
        // string.
        Login((string)data["openid"], WebManager.DefaultPassword, "2", System.Convert.ToInt32(data["sex"]));
    }

    private void Login(string strAccount, string strPwd, string strLogintype, int nSex)
    {
        account = strAccount;
        password = strPwd;
        logintype = strLogintype;
        sex = nSex;
        WebManager.Instance().loginType = strLogintype;
        // The login type is kept as a string in the fields and in PlayerPrefs but parsed to an int
        // for the request, e.g. "2" becomes 2.
        WebSendMessage.Instance().SendLoginService(strAccount, strPwd, int.Parse(strLogintype), nSex);
    }

    /// <summary>
    /// 登录成功后刷新各模块
    /// </summary>
    public void SetupModules()
    {
        // Credentials are saved only when this dialog has made a login attempt. The stored
        // password is the MD5 hex of the plain one, so for WeChat it is the hash of the default
        // password.
        if (!string.IsNullOrEmpty(account))
        {
            PlayerPrefs.SetString("account", account);
            PlayerPrefs.SetString("password", MD5Encrypt.Encrypt(password));
            PlayerPrefs.SetString("logintype", logintype);
        }
        NetManager.Instance().CheckLoudspeakerClient();
        Transform pk = UIRootManager.Instance.transMainPanel.Find("UpPanel/PK");
        pk.GetComponent<PKGameDlg>().RefreshPlayerInfo();
        // 带用户重新请求 PK 和百科列表（解锁标志），同 CanvasController 解锁后
        NetManager.Instance().userData.encyclopediaList.Clear();
        NetManager.Instance().userData.fightList.Clear();
        pk.GetComponent<PKGameDlg>().SendFreshGameList(true);
        // Returning is skipped when the dialog is already hidden, so a success that arrives after
        // the player left does not toggle the calling screen.
        if (gameObject.activeSelf)
        {
            OnClick_Return();
        }
    }

    public void OnClick_Return()
    {
        if (transCall)
        {
            transCall.gameObject.SetActive(true);
        }
        gameObject.SetActive(false);
    }

    //点击注册
    public void OnClick_Register()
    {
        UIRootManager.Instance.CreatRegist(transform);
    }

    //点击忘记密码
    public void OnClick_FindPwd()
    {
        UIRootManager.Instance.CreatFindPwd();
    }

    /// <summary>
    /// 未注册的第三方账号：弹出设置昵称
    /// </summary>
    public void PopSetNicknameWindow()
    {
        SetNicknameDlg dlg = UIRootManager.Instance.CreatSetNickname();
        dlg.userAccount = account;
        dlg.userPwd = password;
        dlg.logintype = logintype;
        dlg.thirdSex = sex;
        dlg.thirdLoginName = thirdLoginName;
    }

    /// <summary>
    /// 注册成功后填入账号密码（保存的是密码的md5，密码取自注册界面）
    /// </summary>
    public void ResetAccountAndPwd()
    {
        inputAccount.text = PlayerPrefs.GetString("account", string.Empty);
        Transform pwd = UIRootManager.Instance.transReUseUI.Find("Register/NavigationBar/InputField/InputFieldPwd");
        // Only a hash is saved, so the plain password is read back from the Register dialog's
        // input field, or left empty when that dialog no longer exists.
        inputPassword.text = pwd != null ? pwd.GetComponent<InputField>().text : string.Empty;
    }
}
