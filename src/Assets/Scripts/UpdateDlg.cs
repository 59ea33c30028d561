/*
 * Shows the server's update notice and opens the download link. The static checks compare the
 * server version with the local one and report whether the update is mandatory.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateDlg : MonoBehaviour {
	public Text updateMessage;
	// Use this for initialization
	void Start () {
		updateMessage.text = NetManager.Instance().systemConfigData.updateInfo.updateinfo;


		// A mandatory update hides both the later and close buttons.
		if(NetManager.Instance().systemConfigData.updateInfo.ismust == 1){
			this.transform.Find("ImageBG/Btn/ButtonLater").gameObject.SetActive(false);
			this.transform.Find("BtnClose").gameObject.SetActive(false);
		}
	}
	
	public void OnClick_UpdateNow(){
		// With no download URL, a message sends the user to the app store instead.
		if(string.IsNullOrEmpty(NetManager.Instance().systemConfigData.updateInfo.downloadurl)){
			CommonFunc.ShowMessage("未获取到应用下载地址，请前往应用市场下载",0,null);
			return;
		}
		Application.OpenURL(NetManager.Instance().systemConfigData.updateInfo.downloadurl);
	}

	// 服务器上的版本比当前版本新
	public static bool HasNewVersion(){
		UpdateInfo info = NetManager.Instance().systemConfigData.updateInfo;
		// False when no update info arrived; otherwise the parsed server version must be strictly
		// greater.
		return info != null && SplashCtrl.GetVersionnumWithString(info.version) > NetManager.Instance().systemConfigData.version;
	}

	// 需要强制更新：不自动登录，在登录场景提示更新
	public static bool IsUpdateMust(){
		// Short-circuiting leaves ismust unread when there is no newer version.
		return HasNewVersion() && NetManager.Instance().systemConfigData.updateInfo.ismust == 1;
	}

	public void OnClick_UpdateLater(){
		this.gameObject.SetActive (false);
	}
}
