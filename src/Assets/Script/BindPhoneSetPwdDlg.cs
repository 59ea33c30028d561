/*
 * Lets an account that was just given a phone number set a real password. It sends
 * WebManager.DefaultPassword as the old password, which is the password LoginDlg sends for WeChat
 * logins. On success, the MD5 of the new password replaces the saved auto-login password.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 绑定手机后设置密码（PopWindow/BindPhoneSetPwdDlg），原密码为第三方登录的默认密码
/// </summary>
public class BindPhoneSetPwdDlg : MonoBehaviour
{
    public InputField inputPwd;

    //点击确定
    public void OnClick_Commit()
    {
        if (inputPwd.text == string.Empty)
        {
            CommonFunc.ShowMessage("密码不能为空");
            return;
        }
        WebSendMessage.Instance().SendModifyPwdService(WebManager.DefaultPassword, inputPwd.text);
    }

    public void BindPasswordSuccess()
    {
        SavePassword(inputPwd.text);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// 密码修改成功：更新自动登录保存的密码
    /// </summary>
    public static void SavePassword(string pwd)
    {
        // Only overwrites a password that is already saved, so no saved password is created when
        // none exists; the success message is shown either way.
        if (PlayerPrefs.HasKey("password"))
        {
            PlayerPrefs.SetString("password", MD5Encrypt.Encrypt(pwd));
        }
        CommonFunc.ShowMessage("密码设置成功");
    }
}
