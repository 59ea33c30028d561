/*
 * Confirms an avatar change in two web steps. Confirm uploads the chosen texture as PNG form data.
 * The upload handler stores the returned url and requests the icon change, and the update handler
 * saves the url to user data, refreshes the avatar views and closes. Either failure just closes.
 * CreatAvatarChangeDlg gives the dialog a fixed name, and closing checks that name to choose
 * between destroying and hiding.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 确认修改头像（PopWindow/ConfirmChangeAvatar）：上传图片，再修改头像
/// </summary>
public class AvatarChangeDlg : MonoBehaviour
{
    // 选中的头像图片
    public Texture2D texture2D;
    // 消耗说明文字
    public Transform diamondCost;
    // 上传后的头像地址
    private string iconurl;

    public static void CreatAvatarChangeDlg(Transform transParent, GameObject prefab, int cost, Texture2D texture)
    {
        GameObject dlg = Instantiate(prefab);
        dlg.name = "ConfirmChangeAvatar";
        dlg.transform.SetParent(transParent, false);
        AvatarChangeDlg ctrl = dlg.GetComponent<AvatarChangeDlg>();
        // The cost is wrapped in a red rich-text color tag.
        ctrl.diamondCost.GetComponent<Text>().text = string.Format("修改头像需消耗  <color=#ff0000ff>{0}</color> \n确认修改", cost.ToString());
        ctrl.texture2D = texture;
    }

    //点击确认：上传图片
    public void OnClick_Confirm()
    {
        WWWForm form = new WWWForm();
        form.AddField("userid", NetManager.Instance().userData.userid);
        form.AddBinaryData("file", texture2D.EncodeToPNG(), "avatar.png", "image/png");
        WebSendMessage.Instance().SendUpLoadTextureRequest(form, WebManager.FileUpload);
    }

    //点击取消（登录场景的弹窗销毁，大厅的界面隐藏）
    public void OnClick_Close()
    {
        if (gameObject.name == "ConfirmChangeAvatar")
        {
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void UpLoadTextureSuccess(JsonData data)
    {
        // The url is kept in a field because the update-success handlers run in a later call and
        // need the same url.
        iconurl = (string)data["url"];
        WebSendMessage.Instance().SendModifyIconService(iconurl);
    }

    public void UpLoadTextureFailure()
    {
        OnClick_Close();
    }

    public void UpdateAvatarSuccess()
    {
        NetManager.Instance().userData.iconurl = iconurl;
        Transform transPersonal = UIRootManager.Instance.transMainPanel.Find("UpPanel/Personal");
        // Refreshes the avatar on the personal page and the player info on the PK page, both found
        // under the main panel.
        transPersonal.GetComponent<MainUI_PersonalDlg>().RefreshAvatar(iconurl);
        Transform transPK = UIRootManager.Instance.transMainPanel.Find("UpPanel/PK");
        transPK.GetComponent<PKGameDlg>().RefreshPlayerInfo();
        CommonFunc.ShowMessage("头像修改成功");
        OnClick_Close();
    }

    public void HallUpdateAvatarSuccess()
    {
        NetManager.Instance().userData.iconurl = iconurl;
        transform.parent.GetComponent<PersonalDlg>().RefreshAvatar(iconurl);
        CommonFunc.ShowMessage("头像修改成功");
        OnClick_Close();
    }

    public void UpdateAvatarFailure()
    {
        OnClick_Close();
    }
}
