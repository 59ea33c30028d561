/// <summary>
/// 验证码类型：注册、找回密码、绑定手机
/// </summary>
public enum CodeType
{
    /// <summary>
    /// The CheckCode result goes to the dialog matching WebManager.codeType.
    /// </summary>
    SendCode,
    SendForgetCode,
    SendBindPhone,
}
