using UnityEngine;

/// <summary>
/// 需要短信验证码的界面（注册、找回密码、绑定手机）的基类
/// </summary>
public class VerificationCodeDlg : MonoBehaviour
{
    // 打开本界面的界面，返回时重新显示
    public Transform transCall;
    // 已收到验证码
    protected bool bRecvedVerificationCode;

    protected virtual void OnDisable()
    {
        TODOOnDisable();
    }

    /// <summary>
    /// 界面关闭时清理
    /// </summary>
    public virtual void TODOOnDisable()
    {
    }

    /// <summary>
    /// 验证码校验通过后的操作
    /// </summary>
    public virtual void CommitCodeSeccuess()
    {
    }

    /// <summary>
    /// 请求发送验证码
    /// </summary>
    protected void GetVerificationCode(CodeType type)
    {
    }

    /// <summary>
    /// 提交验证码校验
    /// </summary>
    protected void CommitGetVerificationCode(string phone, string code)
    {
    }

    public void GetVerificationCodeSuccess()
    {
        bRecvedVerificationCode = true;
    }

    public void GetVerificationCodeFailed()
    {
    }

    public void CommitVerificationCodeSuccess()
    {
        CommitCodeSeccuess();
    }

    public void CommitVerificationCodeFailed()
    {
    }
}
