using UnityEngine;

/// <summary>
/// 登录界面（Login 场景 UIRoot/ReUseUI/Login）
/// </summary>
public class LoginDlg : MonoBehaviour
{
    // 打开登录界面的界面
    public Transform transCall;

    /// <summary>
    /// 登录成功后刷新各模块
    /// </summary>
    public void SetupModules()
    {
    }

    public void OnClick_Return()
    {
    }

    /// <summary>
    /// 未注册的第三方账号：弹出设置昵称
    /// </summary>
    public void PopSetNicknameWindow()
    {
    }

    /// <summary>
    /// 注册成功后填入账号密码
    /// </summary>
    public void ResetAccountAndPwd()
    {
    }
}
