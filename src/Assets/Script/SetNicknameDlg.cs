/*
 * Collects a nickname and sends a registration request with account details that the creating code
 * sets on the public fields. CreatSetNickname returns the component so the caller can fill those
 * fields before the user confirms.
 */
using UnityEngine;
using UnityEngine.UI;
public class SetNicknameDlg : MonoBehaviour
{
    [HideInInspector]
    public string userAccount;
    [HideInInspector]
    public string thirdLoginName;
    [HideInInspector]
    public string userPwd;
    [HideInInspector]
    public string logintype;
    [HideInInspector]
    public int thirdSex;
    public InputField nicknameInputF;
    // Start is called before the first frame update
    void Start()
    {

    }

    //点击确定设置昵称
    public void OnClick_SetNickname()
    {
        //设置昵称
        if (string.IsNullOrEmpty(nicknameInputF.text))
        {
            CommonFunc.ShowMessage("请设置昵称");
            return;
        }
        // Counts UTF-16 characters, so seven Chinese characters pass and eight are rejected.
        if (nicknameInputF.text.Length > 7)
        {
            CommonFunc.ShowMessage("昵称长度不得大于7个字");
            return;
        }
        // If any stored credential is missing, the dialog shows a message and closes instead of
        // sending.
        if (string.IsNullOrEmpty(userAccount) || string.IsNullOrEmpty(userPwd) || string.IsNullOrEmpty(logintype))
        {
            CommonFunc.ShowMessage("登录失败，请重新获取授权信息");
            OnClick_Close();
            return;
        }
        WebManager.Instance().registType = logintype;
        // logintype must be numeric text, for example "2" becomes 2; int.Parse throws a
        // FormatException for anything else, because only emptiness was checked.
        int type = int.Parse(logintype);
        WebSendMessage.Instance().SendRegisterService(userAccount, userPwd, nicknameInputF.text, type, thirdSex, null);
    }

    //关闭窗口
    public void OnClick_Close()
    {
        Destroy(this.gameObject);
    }

    public static SetNicknameDlg CreatSetNickname(Transform transParent, GameObject prefab)
    {
        GameObject dlg = GameObject.Instantiate(prefab);
        dlg.name = "Nickname";
        dlg.transform.SetParent(transParent, false);
        return dlg.GetComponent<SetNicknameDlg>();

    }
}
