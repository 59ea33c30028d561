using UnityEngine;

/// <summary>
/// 找回密码（PopWindow/FindPwd）
/// </summary>
public class FindPwdDlg : VerificationCodeDlg
{
    public static void CreatFindPwd(Transform transParent, GameObject prefab)
    {
    }

    public void OnClick_Close()
    {
    }
}
