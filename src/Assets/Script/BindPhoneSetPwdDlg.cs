using UnityEngine;

/// <summary>
/// 绑定手机后设置密码（PopWindow/BindPhoneSetPwdDlg）
/// </summary>
public class BindPhoneSetPwdDlg : MonoBehaviour
{
    public void BindPasswordsuccess()
    {
    }
}
