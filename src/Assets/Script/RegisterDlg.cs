/*
 * Runs the registration form. CreatRegistDlg instantiates the prefab, records the calling panel
 * and hides it, and OnClick_Return shows that panel again. OnClick_Register checks the inputs in a
 * fixed order and stops at the first failure with a message. If every check passes, it submits the
 * phone number and verification code through the base class. The CommitCodeSuccess override then
 * calls Register, which sends the registration request. Each input is looked up by its child path
 * under NavigationBar/InputField whenever it is read, so the prefab must keep those names.
 */
using UnityEngine;
using UnityEngine.UI;
public class RegisterDlg : VerificationCodeDlg
{
    // Start is called before the first frame update
    void Start()
    {
        FitiPhoneX();
    }
    /// <summary>
    /// Sets transCall before hiding it so that OnClick_Return can show the same panel again.
    /// Passing false to SetParent keeps the prefab's local layout instead of its world position.
    /// </summary>
    public static void CreatRegistDlg(Transform transCall, Transform transParent, GameObject prefab)
    {
        GameObject dlg = GameObject.Instantiate(prefab);
        dlg.name = "Register";
        dlg.GetComponent<RegisterDlg>().transCall = transCall;
        dlg.transform.SetParent(transParent, false);
        transCall.gameObject.SetActive(false);
    }
    private void FitiPhoneX()
    {
        if (CommonFunc.IsiPhoneX)
        {
            var NavigationBar = transform.Find("NavigationBar");
            // A width delta of 0 keeps the width the anchors give, and the height is fixed at 158
            // units.
            NavigationBar.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 158);
        }
    }
    public void SendCode()
    {
        // Requests a code through the base class with CodeType.SendCode, the same type
        // OnClick_Register sets before committing the code.
        GetVerificationCode(CodeType.SendCode);
    }
    //点击注册
    private void Register()
    {
        // Reads the fields again instead of reusing the values OnClick_Register checked, so any
        // edit made after validation is what gets sent.
        string strPhoneNo = transform.Find("NavigationBar/InputField/InputFieldMobileNum").GetComponent<InputField>().text;
        string strNickname = transform.Find("NavigationBar/InputField/InputFieldNickname").GetComponent<InputField>().text;
        string strPasswd = transform.Find("NavigationBar/InputField/InputFieldPwd").GetComponent<InputField>().text;
        string invitationCode = transform.Find("NavigationBar/InputField/InputFieldInvitationCode").GetComponent<InputField>().text;
        // Sets registType to "1" before the request; the call passes the matching numeric 1 and 0
        // in the slot where SetNicknameDlg passes its sex value.
        WebManager.Instance().registType = "1";
        WebSendMessage.Instance().SendRegisterService(strPhoneNo, strPasswd, strNickname, 1, 0, invitationCode);
    }

    //点击返回
    public void OnClick_Return()
    {
        // Unity's bool conversion is false when the panel was never assigned or has been
        // destroyed, so returning still closes this dialog.
        if (transCall)
        {
            transCall.gameObject.SetActive(true);
        }
        Destroy(this.gameObject);
    }

    //点击注册
    public void OnClick_Register()
    {
        //验证码
        if (bRecvedVerificationCode == false)
        {
            CommonFunc.ShowMessage("请先获取验证码");
            return;
        }
        string strVerificationCode = transform.Find("NavigationBar/InputField/VerificationCode").GetComponent<InputField>().text;
        // Only the length is checked: "123" is rejected and "1234" or anything longer passes.
        if (strVerificationCode.Length < 4)
        {
            CommonFunc.ShowMessage("验证码长度不能少于4");
            return;
        }

        //两次密码
        string pwdInput = transform.Find("NavigationBar/InputField/InputFieldPwd").GetComponent<InputField>().text;
        string pwdInputAgain = transform.Find("NavigationBar/InputField/InputFieldPwdAg").GetComponent<InputField>().text;
        // Needed before the equality test, because two empty fields are equal and would otherwise
        // pass.
        if (pwdInput == string.Empty || pwdInputAgain == string.Empty)
        {
            CommonFunc.ShowMessage("密码不能为空");
            return;
        }
        if (pwdInput != pwdInputAgain)
        {
            CommonFunc.ShowMessage("密码不一致");
            return;
        }

        //手机号
        string phoneInput = transform.Find("NavigationBar/InputField/InputFieldMobileNum").GetComponent<InputField>().text;
        // Requires exactly 11 characters, so 10 and 12 are both rejected; digits are not checked.
        if (phoneInput.Length != 11)
        {
            CommonFunc.ShowMessage("手机号码长度不能少于11");
            return;
        }

        //昵称
        var strNickname = transform.Find("NavigationBar/InputField/InputFieldNickname").GetComponent<InputField>().text;
        if (strNickname.Length == 0)
        {
            CommonFunc.ShowMessage("昵称不可为空");
            return;
        }
        //先提交验证 验证码
        WebManager.Instance().codeType = CodeType.SendCode;
        CommitGetVerificationCode(phoneInput, strVerificationCode);
    }

    /// <summary>
    /// Saves login details only when both phone and password are non-empty. It stores the
    /// MD5Encrypt.Encrypt result instead of the typed password, and sets logintype "1" to match
    /// registType.
    /// </summary>
    public void FillAccountAndPwd()
    {
        string phone = transform.Find("NavigationBar/InputField/InputFieldMobileNum").GetComponent<InputField>().text;
        string pwd = transform.Find("NavigationBar/InputField/InputFieldPwd").GetComponent<InputField>().text;
        if (!string.IsNullOrEmpty(phone) && !string.IsNullOrEmpty(pwd))
        {
            PlayerPrefs.SetString("account", phone);
            PlayerPrefs.SetString("password", MD5Encrypt.Encrypt(pwd));
            PlayerPrefs.SetString("logintype", "1");
        }
    }
    ////回调
    public override void ClearOnDisable()
    {
        // Clears only the nickname and both password fields; the phone number, invitation code and
        // verification code keep their text.
        transform.Find("NavigationBar/InputField/InputFieldNickname").GetComponent<InputField>().text = string.Empty;
        transform.Find("NavigationBar/InputField/InputFieldPwd").GetComponent<InputField>().text = string.Empty;
        transform.Find("NavigationBar/InputField/InputFieldPwdAg").GetComponent<InputField>().text = string.Empty;
    }
    public override void CommitCodeSuccess()
    {
        Register();
    }
}
