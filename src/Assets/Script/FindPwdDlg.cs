/*
 * Resets a forgotten password through the shared SMS-code flow. The code is requested with the
 * forget-password type, and OnClick_Commit validates the input and submits the code for checking.
 * Only after the check succeeds does CommitCodeSuccess send the phone, new password and code
 * together.
 */
using UnityEngine;

/// <summary>
/// 找回密码（PopWindow/FindPwd）
/// </summary>
public class FindPwdDlg : VerificationCodeDlg
{
    public static void CreatFindPwd(Transform transParent, GameObject prefab)
    {
        GameObject dlg = GameObject.Instantiate(prefab);
        dlg.name = "FindPwd";
        // Passing false keeps the prefab's local layout instead of preserving its world position
        // under the new parent.
        dlg.transform.SetParent(transParent, false);
    }

    //点击获取验证码
    public void SendCode()
    {
        GetVerificationCode(CodeType.SendForgetCode);
    }

    //点击确定：先校验验证码，再重设密码
    public void OnClick_Commit()
    {
        // Checks run in a fixed order: code first, then the empty password, then the phone length;
        // the first failure shows its own message and stops the commit.
        if (!CheckCode())
        {
            return;
        }
        if (GetInputText("InputFieldPwd") == string.Empty)
        {
            CommonFunc.ShowMessage("密码不能为空");
            return;
        }
        if (!CheckPhone())
        {
            return;
        }
        WebManager.Instance().codeType = CodeType.SendForgetCode;
        CommitGetVerificationCode(GetInputText("InputFieldMobileNum"), GetInputText("VerificationCode"));
    }

    public override void CommitCodeSuccess()
    {
        WebSendMessage.Instance().SendForgetPwdService(GetInputText("InputFieldMobileNum"), GetInputText("InputFieldPwd"), GetInputText("VerificationCode"));
    }

    public void OnClick_Close()
    {
        Destroy(this.gameObject);
    }
}
