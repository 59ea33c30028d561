using UnityEngine;
using UnityEngine.UI;

public class UpdateDlg : MonoBehaviour {
	public Text updateMessage;
	// Use this for initialization
	void Start () {
		updateMessage.text = NetManager.Instance().systemConfigData.updateInfo.updateinfo;


		if(NetManager.Instance().systemConfigData.updateInfo.ismust == 1){
			this.transform.Find("ImageBG/Btn/ButtonLater").gameObject.SetActive(false);
			this.transform.Find("BtnClose").gameObject.SetActive(false);
		}
	}
	
	public void OnClick_UpdateNow(){
		if(string.IsNullOrEmpty(NetManager.Instance().systemConfigData.updateInfo.downloadurl)){
			CommonFunc.ShowMessage("未获取到应用下载地址，请前往应用市场下载",0,null);
			return;
		}
		Application.OpenURL(NetManager.Instance().systemConfigData.updateInfo.downloadurl);
	}

	public void OnClick_UpdateLater(){
		this.gameObject.SetActive (false);
	}
}
