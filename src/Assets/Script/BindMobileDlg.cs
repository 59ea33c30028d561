/*
 * Runs the bind-phone flow on top of VerificationCodeDlg. SendCode asks for an SMS code.
 * OnClick_Bind validates the input and submits the code for checking. Once the check succeeds,
 * CommitCodeSuccess sends the actual bind request. RespondRequest then records the phone on the
 * user data, opens the dialog for setting a password and closes this one.
 */
using LitJson;
using UnityEngine;

/// <summary>
/// 绑定手机（PopWindow/BindMobileDlg）
/// </summary>
public class BindMobileDlg : VerificationCodeDlg
{
    //点击获取验证码
    public void SendCode()
    {
        GetVerificationCode(CodeType.SendBindPhone);
    }

    //点击绑定：先校验验证码，再绑定
    public void OnClick_Bind()
    {
        if (!CheckCode() || !CheckPhone())
        {
            return;
        }
        // Set before the check is submitted so the shared WebManager holds the bind-phone type
        // while this check is pending.
        WebManager.Instance().codeType = CodeType.SendBindPhone;
        CommitGetVerificationCode(GetInputText("InputFieldMobileNum"), GetInputText("VerificationCode"));
    }

    public override void CommitCodeSuccess()
    {
        WebSendMessage.Instance().SendBindPhonenumService(GetInputText("InputFieldMobileNum"), GetInputText("VerificationCode"));
    }

    public void OnClick_Close()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// 绑定成功：记下手机号，再为第三方账号设置登录密码
    /// </summary>
    public void RespondRequest(JsonData data)
    {
        NetManager.Instance().userData.phonenum = GetInputText("InputFieldMobileNum");
        UIRootManager.Instance.CreatBindPwd();
        OnClick_Close();
    }
}
