/*
 * Base class for dialogs that need an SMS code. A subclass calls GetVerificationCode with its
 * CodeType, and the success callback sets bRecvedVerificationCode. CheckCode requires that flag
 * before CommitGetVerificationCode submits the phone and code to the check service. A successful
 * check reaches the subclass through CommitVerificationCodeSuccess and its CommitCodeSuccess
 * override, and a failed check clears the code field. All input is read by name from the
 * NavigationBar/InputField children.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 需要短信验证码的界面（注册、找回密码、绑定手机）的基类
/// 手机号、验证码输入框：NavigationBar/InputField/InputFieldMobileNum、VerificationCode
/// </summary>
public class VerificationCodeDlg : MonoBehaviour
{
    // 打开本界面的界面，返回时重新显示
    public Transform transCall;
    // 已收到验证码
    protected bool bRecvedVerificationCode;

    protected virtual void OnDisable()
    {
        // Routes Unity's disable event to ClearOnDisable so subclasses can clean up without
        // overriding OnDisable itself.
        ClearOnDisable();
    }

    /// <summary>
    /// 界面关闭时清理
    /// </summary>
    public virtual void ClearOnDisable()
    {
    }

    /// <summary>
    /// 验证码校验通过后的操作
    /// </summary>
    public virtual void CommitCodeSuccess()
    {
    }

    protected string GetInputText(string name)
    {
        // A name that matches no child makes Find return null, and this line then throws.
        return transform.Find("NavigationBar/InputField/" + name).GetComponent<InputField>().text;
    }

    /// <summary>
    /// 提交前校验验证码（同 RegisterDlg）：已获取、长度不少于4
    /// </summary>
    protected bool CheckCode()
    {
        if (bRecvedVerificationCode == false)
        {
            CommonFunc.ShowMessage("请先获取验证码");
            return false;
        }
        // A four-character code passes; three characters are rejected even after a code was
        // received.
        if (GetInputText("VerificationCode").Length < 4)
        {
            CommonFunc.ShowMessage("验证码长度不能少于4");
            return false;
        }
        return true;
    }

    /// <summary>
    /// 提交前校验手机号长度（同 RegisterDlg）
    /// </summary>
    protected bool CheckPhone()
    {
        // Only exactly 11 characters pass; a 12-digit entry fails the same way a 10-digit one
        // does.
        if (GetInputText("InputFieldMobileNum").Length != 11)
        {
            CommonFunc.ShowMessage("手机号码长度不能少于11");
            return false;
        }
        return true;
    }

    /// <summary>
    /// 请求发送验证码（服务名即验证码类型）
    /// </summary>
    protected void GetVerificationCode(CodeType type)
    {
        WWWForm form = new WWWForm();
        form.AddField("phonenum", GetInputText("InputFieldMobileNum"));
        // The CodeType name is used as the service name, e.g. CodeType.SendBindPhone requests
        // "SendBindPhone". The coroutine runs on the WebSendMessage instance, so destroying this
        // dialog does not stop it.
        WebSendMessage.Instance().StartCoroutine(WebManager.Instance().SendCodeRequest(form, type.ToString()));
    }

    /// <summary>
    /// 提交验证码校验
    /// </summary>
    protected void CommitGetVerificationCode(string phone, string code)
    {
        WWWForm form = new WWWForm();
        form.AddField("phonenum", phone);
        form.AddField("checkcode", code);
        // Unlike the code request above, this always goes to the fixed WebManager.CheckCode
        // service, whatever the flow.
        WebSendMessage.Instance().StartCoroutine(WebManager.Instance().SendCodeRequest(form, WebManager.CheckCode));
    }

    public void GetVerificationCodeSuccess()
    {
        bRecvedVerificationCode = true;
        CommonFunc.ShowMessage("验证码已发送");
    }

    public void GetVerificationCodeFailed()
    {
        // A failed request withdraws the flag, so CheckCode blocks submission until a later
        // request succeeds.
        bRecvedVerificationCode = false;
    }

    public void CommitVerificationCodeSuccess()
    {
        CommitCodeSuccess();
    }

    public void CommitVerificationCodeFailed()
    {
        transform.Find("NavigationBar/InputField/VerificationCode").GetComponent<InputField>().text = string.Empty;
    }
}
