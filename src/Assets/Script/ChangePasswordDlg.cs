using UnityEngine;

/// <summary>
/// 修改密码（PopWindow/ChangePasswordDlg）
/// </summary>
public class ChangePasswordDlg : MonoBehaviour
{
    public void ChangePasswordsuccess()
    {
    }
}
