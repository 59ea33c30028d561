/*
 * Checks that neither the old nor the new password is empty, then sends both to the
 * modify-password service. ChangePasswordSuccess reuses BindPhoneSetPwdDlg.SavePassword so the
 * saved auto-login hash follows the new password, then closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 修改密码（PopWindow/ChangePasswordDlg）
/// </summary>
public class ChangePasswordDlg : MonoBehaviour
{
    public InputField inputOldPwd;
    public InputField inputNewPwd;

    //点击确定
    public void OnClick_Commit()
    {
        if (inputOldPwd.text == string.Empty || inputNewPwd.text == string.Empty)
        {
            CommonFunc.ShowMessage("密码不能为空");
            return;
        }
        WebSendMessage.Instance().SendModifyPwdService(inputOldPwd.text, inputNewPwd.text);
    }

    public void OnClick_Close()
    {
        Destroy(this.gameObject);
    }

    public void ChangePasswordSuccess()
    {
        BindPhoneSetPwdDlg.SavePassword(inputNewPwd.text);
        OnClick_Close();
    }
}
