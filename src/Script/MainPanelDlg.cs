using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
///主界面
/// </summary>
public class MainPanelDlg : MonoBehaviour
{

	internal static MainPage startPage = MainPage.PK;//不能设为shown，否则跳转到shown的时候，if判断shown值一样，动画播不出来
	[SerializeField] Sprite baikeOn;
	[SerializeField] Sprite baikeOff;
	[SerializeField] Sprite infoOn;
	[SerializeField] Sprite infoOff;
	[SerializeField] Sprite pkOn;
	[SerializeField] Sprite pkOff;
	[SerializeField] Sprite friendOn;
	[SerializeField] Sprite friendOff;
	[SerializeField] Sprite personalOn;
	[SerializeField] Sprite personalOff;
	internal static MainPage shown = MainPage.PK;

	void Awake()
	{


	}

	void Start()
	{
		if (WebManager.Instance().IsAutoLoginSuccess)
		{
			WebManager.Instance().IsAutoLoginSuccess = false;
			Transform reUseUI = UIRootManager.Instance.transReUseUI;
			if (reUseUI != null)
			{
				Transform login = reUseUI.transform.Find("Login");
				if (login != null)
				{
					var loginScript = login.GetComponent<LoginDlg>();
					loginScript.SetupModules();
				}
			}
		}
	}
	private void OnDestroy()
	{
		CanvasController.DestoryObjImmediate(SG.ResourceManager.Instance.gameObject);
	}
}
