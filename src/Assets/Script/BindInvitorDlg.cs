/*
 * Sends the typed invitation code to the web service when Bind is clicked; an empty field sends
 * nothing, and Close destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 绑定邀请人（PopWindow/BindInvitor）
/// </summary>
public class BindInvitorDlg : MonoBehaviour
{
    public InputField inputCode;

    //点击绑定
    public void OnClick_Bind()
    {
        if (inputCode.text == string.Empty)
        {
            return;
        }
        WebSendMessage.Instance().SendBindInvitationCodeService(inputCode.text);
    }

    public void OnClick_Close()
    {
        Destroy(this.gameObject);
    }
}
