/*
 * Runs the settings screen: the push toggle, binding a phone or an invitor, changing the password,
 * clearing the cache and logging out. The push choice is stored in PlayerPrefs under "push" as 1
 * for on and 0 for off, and Start applies it to the toggle button. Sub-dialogs are created under
 * UIRootManager's pop-window layer by CreatDlg, while CreatSetupDlg hides the calling panel, which
 * OnClick_Return shows again. Binding an invitor first sends a query, and
 * QueryInvitationCodeCallback handles the reply.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using UnityEngine.SceneManagement;

public class SetupDlg : MonoBehaviour
{
    public GameObject pushBtn;
    public GameObject prefabBindMobile;
    public GameObject prefabChangePassword;
    public GameObject prefabClearCache;
    public GameObject prefabBindInvitor;
    private Transform transCall;

    // Start is called before the first frame update
    void Start()
    {
        ToggleButtonController pushBtn_c = pushBtn.GetComponent<ToggleButtonController>();
        // Subscribes ChangeButtonImage only when no handler is set, so reopening the screen does
        // not add the same handler twice.
        if (pushBtn_c._toggleButtonClickCallBack == null)
        {
            pushBtn_c._toggleButtonClickCallBack += pushBtn_c.ChangeButtonImage;
        }
        // A saved 0 with the button on clicks it off. A saved 1 leaves the button as it is, and
        // with no key the button keeps its default.
        if (PlayerPrefs.HasKey("push"))
        {
            int result = PlayerPrefs.GetInt("push");
            if (result == 0 && pushBtn_c.isOn)
            {
                pushBtn_c.ToggleButtonClick();
            }
        }
        FitiPhoneX();
    }

    private void FitiPhoneX()
    {
        if (CommonFunc.IsiPhoneX)
        {
            var NavigationBar = transform.Find("NavigationBar");
            NavigationBar.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 158);

            var appsTop = transform.Find("Setting");
            appsTop.GetComponent<RectTransform>().offsetMax = new Vector2(appsTop.GetComponent<RectTransform>().offsetMax.x, -158);
        }

    }
    //点击返回
    public void OnClick_Return()
    {
        if (transCall)
        {
            transCall.gameObject.SetActive(true);
        }
        Destroy(this.gameObject);
    }

    //点击推送设置
    public void OnClick_Push()
    {
        bool isAudioOn = NetManager.Instance().userData.pushSetting;
        NetManager.Instance().userData.pushSetting = !isAudioOn;
        // Saves the new state: if pushSetting was true it becomes false and 0 is stored.
        PlayerPrefs.SetInt("push", isAudioOn ? 0 : 1);
    }

    //绑定手机
    public void OnClick_BindMobile()
    {
        if (!string.IsNullOrEmpty(NetManager.Instance().userData.phonenum))
        {
            // Masks the middle four digits, so 12345678901 is shown as 123****8901. A number that
            // does not match the pattern is shown unchanged.
            CommonFunc.ShowMessage("已绑定手机：" + Regex.Replace(NetManager.Instance().userData.phonenum, @"(\d{3})\d{4}(\d{4})", "$1****$2"), 2);
            return;
        }
        if (prefabBindMobile)
            CreatDlg(prefabBindMobile);
    }

    //绑定邀请人
    public void OnClick_BindInvitor()
    {
        WebSendMessage.Instance().SendqueryInvitationCodeService();
    }

    public void QueryInvitationCodeCallback(LitJson.JsonData jsData)
    {
        // A null or empty code means no invitor is bound, so the bind dialog opens; otherwise the
        // message shows the existing code.
        string iniCode = (string)jsData["invitationcode"];
        if (string.IsNullOrEmpty(iniCode)) //未绑定
        {
            CreatDlg(prefabBindInvitor);
        }
        else
        {
            CommonFunc.ShowMessage($"您的账号已经绑定邀请码：{iniCode}");
        }
    }

    //修改密码
    public void OnClick_ChangePassword()
    {
        if (prefabChangePassword)
            CreatDlg(prefabChangePassword);
    }

    //清理缓存
    public void OnClick_ClearCache()
    {
        // Empties Unity's cache of downloaded asset bundles.
        Caching.ClearCache();
        CommonFunc.ShowMessage("缓存已清理", 1);
    }

    //退出登录
    public void OnClick_QuitTip()
    {
        UIRootManager.Instance.CreatConfirmDlg("确定要退出账号么？", QuitGame);
    }
    public void QuitGame()
    {
        // Clears the stored account and resets the clients and user data before loading the Login
        // scene, which also removes this dialog.
        CommonFunc.DeleteAccountInfo();
        NetManager.Instance().ResetAllClient();
        NetManager.Instance().userData.ResetData();
        SceneManager.LoadScene("Login");
    }


    public static void CreatDlg(GameObject prefab)
    {
        GameObject dlg = GameObject.Instantiate(prefab);
        // Copying the prefab's name drops the "(Clone)" suffix Instantiate adds.
        dlg.name = prefab.name;
        dlg.transform.SetParent(UIRootManager.Instance.transPopWindow, false);
    }

    public static void CreatSetupDlg(Transform transCall, Transform transParent, GameObject prefab)
    {
        // Unlike CreatDlg, this takes the parent from the caller and records transCall so that
        // OnClick_Return can show the calling panel again.
        GameObject dlg = GameObject.Instantiate(prefab);
        dlg.name = "SetupDlg";
        dlg.GetComponent<SetupDlg>().transCall = transCall;
        dlg.transform.SetParent(transParent, false);
        transCall.gameObject.SetActive(false);
    }
}
