/*
 * Drives the main screen's tabs: ShowPage activates the UpPanel child whose name equals the
 * MainPage name. It also swaps each bottom button between its on and off sprite. Both startPage
 * and shown are static, so they outlive a scene reload; other scenes set startPage before they
 * load this one. Start shows startPage and, after a successful auto-login, runs the login dialog's
 * module setup once.
 */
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
	/// <summary>
	/// The last page ShowPage displayed.
	/// </summary>
	internal static MainPage shown = MainPage.PK;

	void Awake()
	{


	}

	void Start()
	{
		ShowPage(startPage);
		if (WebManager.Instance().IsAutoLoginSuccess)
		{
			// The flag is cleared first, so the setup runs only for the first Start after an
			// auto-login.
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
	/// <summary>
	/// 显示指定页面（UpPanel 下同名子节点），隐藏其余页面
	/// </summary>
	public void ShowPage(MainPage page)
	{
		foreach (Transform child in transform.Find("UpPanel"))
		{
			child.gameObject.SetActive(child.name == page.ToString());
		}
		// Both arrays are indexed by (int)tab, so each MainPage value's integer has to match its
		// position here. A value above 4 with an existing button would throw.
		Sprite[] on = { baikeOn, infoOn, pkOn, friendOn, personalOn };
		Sprite[] off = { baikeOff, infoOff, pkOff, friendOff, personalOff };
		foreach (MainPage tab in System.Enum.GetValues(typeof(MainPage)))
		{
			// The button name is built from the enum name, e.g. "ButtonPK"; a tab without a button
			// is skipped.
			Transform button = transform.Find("BottomPanel/Button" + tab);
			if (button != null)
			{
				button.GetComponent<Image>().sprite = tab == page ? on[(int)tab] : off[(int)tab];
			}
		}
		shown = page;
	}

	public void OnClick_Encyclopedia()
	{
		ShowPage(MainPage.Encyclopedia);
	}

	public void OnClick_Info()
	{
		ShowPage(MainPage.Info);
	}

	public void OnClick_Gang()
	{
		// The flag is set before the page is shown, so the Gang page already sees it when it
		// activates.
		NetManager.Instance().userData.isGangToFriend = true;
		ShowPage(MainPage.Gang);
	}

	public void OnClick_PK()
	{
		ShowPage(MainPage.PK);
	}

	public void OnClick_Personal()
	{
		ShowPage(MainPage.Personal);
	}

	private void OnDestroy()
	{
		CanvasController.DestroyObjImmediate(SG.ResourceManager.Instance.gameObject);
	}
}
