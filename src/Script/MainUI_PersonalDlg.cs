/*
 * Runs the personal center page: the user's avatar, name, currencies, title, invite code, worn
 * decorations and game records. OnEnable reveals the currency widgets when the game is open and
 * asks the server for the user's info. Refresh writes a UserData into the header. It then hands
 * the game records to ShowGameList, which drives a loop list view of GameItem rows through
 * OnGetItemByIndex. The buttons open pop-ups under the pop window root, replacing any copy already
 * there, or leave for the Shop scene after remembering the active panel.
 */
using LitJson;
using SuperScrollView;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 个人中心
/// </summary>
public class MainUI_PersonalDlg : ChangeAvatar
{
	[SerializeField] LoopListView2 m_view;
	/// <summary>
	/// Set by ShowGameList and read by OnGetItemByIndex when rows are requested.
	/// </summary>
	private UserGameData[] m_list = null;//列表

	[SerializeField] GameObject ImageChargePrefab;
	[SerializeField] GameObject ExchangeStonePrefab;

	private void Start()
	{
		FitiPhoneX();
	}
	private void FitiPhoneX()
	{
		// On iPhone X the header grows to 158 and the info area starts 690 down, with its bottom
		// extending 20 further.
		if (CommonFunc.IsiPhoneX)
		{
			Transform nvg = this.transform.Find("NavigationBar");
			nvg.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 158);
			Transform info = this.transform.Find("Info");
			info.GetComponent<RectTransform>().offsetMax = new Vector2(info.GetComponent<RectTransform>().offsetMax.x, -690);
			info.GetComponent<RectTransform>().offsetMin = new Vector2(info.GetComponent<RectTransform>().offsetMin.x, -20);
		}
	}
	private void OnEnable()
	{
		// The widgets are only ever switched on here; when isOpenGame is false they keep their
		// prefab state.
		if (NetManager.Instance().systemConfigData != null && NetManager.Instance().systemConfigData.isOpenGame)
		{
			Transform User = this.transform.Find("NavigationBar/PersonalData/ImageBG/UserInfo");
			Transform btnStore = User.Find("ButtonStore");
			Transform diamondBg = User.Find("ImageDiamondBG");
			Transform coinBg = User.Find("ImageGoldBG");
			Transform btnDiamond = User.Find("ButtonDiamond");
			Transform btnGold = User.Find("ButtonGold");
			Transform txtDiamond = User.Find("TextDiamond");
			Transform txtGold = User.Find("TextGold");
			Transform lblDiamond = User.Find("LabelDiamond");
			Transform lblGold = User.Find("LabelGold");
			Transform changeName = User.Find("TextName/Button");
			btnStore.gameObject.SetActive(true);
			diamondBg.gameObject.SetActive(true);
			coinBg.gameObject.SetActive(true);

			btnDiamond.gameObject.SetActive(true);
			btnGold.gameObject.SetActive(true);
			txtDiamond.gameObject.SetActive(true);
			txtGold.gameObject.SetActive(true);
			lblDiamond.gameObject.SetActive(true);
			lblGold.gameObject.SetActive(true);
			changeName.gameObject.SetActive(true);
			Transform info = this.transform.Find("Info");
			info.gameObject.SetActive(true);
		}
		// A user info request is sent on every enable, not only the first.
		WebSendMessage.Instance().SendQueryUserInfoService(NetManager.Instance().userData.userid);
	}
	/// <summary>
	/// 刷新昵称
	/// </summary>
	/// <param name="nickname"></param>
	internal void RefreshNickname(string nickname)
	{
		Transform name = this.transform.Find("NavigationBar/PersonalData/ImageBG/UserInfo/TextName");
		name.GetComponent<Text>().text = nickname;
	}

	internal void RefreshAvatar(string iconurl)
	{
		Transform avatar = this.transform.Find("NavigationBar/PersonalData/ImageBG/UserInfo/Avatar");
		var avatarData = avatar.GetComponent<AsyncImageDownload>();
		if (avatarData == null)
			avatarData = avatar.gameObject.AddComponent<AsyncImageDownload>();
		avatarData.SetAsyncCircleImage(iconurl, avatarData.transform.GetComponent<CircleImage>());
	}

	/// <summary>
	/// 刷新个人信息
	/// </summary>
	/// <param name="userData"></param>
	internal void Refresh(UserData userData)
	{
		Transform imageBGTransform = this.transform.Find("NavigationBar/PersonalData/ImageBG");
		// Without ImageBG nothing is refreshed, the game list included.
		if (!imageBGTransform)
			return;
		Transform userInfoTransform = imageBGTransform.Find("UserInfo");
		if (userInfoTransform)
		{
			var avatarData = userInfoTransform.Find("Avatar").GetComponent<AsyncImageDownload>();
			if (avatarData == null)
				avatarData = userInfoTransform.Find("Avatar").gameObject.AddComponent<AsyncImageDownload>();
			avatarData.SetAsyncCircleImage(userData.iconurl, avatarData.transform.GetComponent<CircleImage>());
			userInfoTransform.Find("TextName").GetComponent<Text>().text = userData.nickname;
			userInfoTransform.Find("TextCharm").GetComponent<Text>().text = userData.meili.ToString();
			userInfoTransform.Find("TextDiamond").GetComponent<Text>().text = userData.diamond.ToString();
			userInfoTransform.Find("TextGold").GetComponent<Text>().text = userData.gold.ToString();
			Transform userTitleTransform = userInfoTransform.Find("ButtonTitle");
			// The title button is always shown; an empty title shows the placeholder text.
			userTitleTransform.gameObject.SetActive(true);
			if (!string.IsNullOrEmpty(userData.title))
			{
				userTitleTransform.Find("Text").GetComponent<Text>().text = userData.title;
			}
			else
			{
				userTitleTransform.Find("Text").GetComponent<Text>().text = "未获得称号";
			}
		}
		//推广码
		Transform promotionTransform = this.transform.Find("NavigationBar/PersonalData/Text");
		if (promotionTransform != null)
		{
			// The invite code comes from NetManager's user data, not from the userData argument.
			promotionTransform.GetComponent<Text>().text = string.Format("邀请码：{0}", NetManager.Instance().userData.promotioncode);
		}
		//装扮
		if (userData.wearedUrlList.Count != 0)
		{
			// With at least as many URLs as slots, the existing slots are reused and ImageModel is
			// cloned for the rest. For example, 3 slots and 4 URLs reuse 3 and clone 1.
			if (userData.wearedUrlList.Count >= imageBGTransform.childCount - 2)
			{
				for (int i = 0; i < userData.wearedUrlList.Count; i++)
				{
					GameObject go;
					if (i < imageBGTransform.childCount - 2)
					{
						go = imageBGTransform.GetChild(i + 2).gameObject;
					}
					else
					{
						GameObject model = imageBGTransform.Find("ImageModel").gameObject;
						// The clone is parented to ImageBG and appended last, so on the next pass
						// it counts as a slot.
						go = Instantiate(model, model.transform.position, Quaternion.identity, imageBGTransform);
					}
					if (!go.activeSelf)
					{
						go.SetActive(true);
					}
					go.GetComponent<AsyncImageDownload>().SetAsyncImage(userData.wearedUrlList[i], go.GetComponent<Image>());
				}
			}
			else
			{
				// With fewer URLs than slots, the first slots are filled and the rest are hidden
				// but kept for reuse. For example, 3 slots and 1 URL hide 2.
				for (int i = 0; i < imageBGTransform.childCount - 2; i++)
				{
					GameObject go = imageBGTransform.GetChild(i + 2).gameObject;
					if (i < userData.wearedUrlList.Count)
					{
						if (!go.activeSelf)
						{
							go.SetActive(true);
						}
						go.GetComponent<AsyncImageDownload>().SetAsyncImage(userData.wearedUrlList[i], go.GetComponent<Image>());
					}
					else
					{
						if (go.activeSelf)
							go.SetActive(false);
					}
				}
			}
		}
		else
		{
			if (imageBGTransform.childCount > 2)
			{
				// With no URLs, all slots are destroyed, walking from the last child down to index
				// 2.
				for (int j = imageBGTransform.childCount - 1; j >= 2; j--)
				{
					Destroy(imageBGTransform.GetChild(j).gameObject);
				}
			}
		}
		//游戏信息
		ShowGameList(userData.gamedataList.ToArray());
	}

	public void ShowGameList(UserGameData[] gameDatas)
	{
		m_list = gameDatas;
		// Same pattern as the notification list: the view is built once, and later calls only
		// reset the count and redraw.
		if (m_list.Length == 0)
		{
			m_view.SetListItemCount(0);
			m_view.RefreshAllShownItem();
		}
		else
		{
			if (m_view.mListViewInited == true)
			{
				m_view.SetListItemCount(m_list.Length);
				m_view.RefreshAllShownItem();
			}
			else
			{
				m_view.InitListView(m_list.Length, OnGetItemByIndex);
			}
		}
	}

	//获取并填充每一格item
	LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
	{
		// An index outside m_list, or a null record, yields no row.
		if (index < 0 || index > m_list.Length - 1)
		{
			return null;
		}

		LoopListViewItem2 item = null;
		int itemIndex = index;
		UserGameData rowData = m_list[itemIndex];
		if (rowData == null)
		{
			return null;
		}

		item = listView.NewListViewItem("GameItem");
		GameItem itemScript = item.GetComponent<GameItem>();
		if (item.IsInitHandlerCalled == false)
		{
			item.IsInitHandlerCalled = true;
		}
		// The row gets both the record and its index.
		itemScript.Refresh(rowData, itemIndex);//赋值
		return item;
	}

	public void Onclick_UpdateNickName()
	{
		UIRootManager.Instance.CreatUpdateNickName();
	}

	public void Onclick_Setting()
	{
		SetupDlg.CreatSetupDlg(UIRootManager.Instance.transMainPanel, UIRootManager.Instance.transReUseUI, UIRootManager.Instance.prefabSetup);
	}

	public void Onclick_CreatChooseAlbumCamera()
	{
		ChangeAvatarRequest();
	}

	public void Onclick_ChangeTitle()
	{
		UIRootManager.Instance.CreatSetTitle();
	}

	public void Onclick_AddDiamond()
	{
		// Requests charge info and replaces any open ImageCharge pop-up with a fresh one.
		WebSendMessage.Instance().SendGetChargeInfoService();
		Transform trans = UIRootManager.Instance.transPopWindow.Find("ImageCharge");
		if (trans != null)
			Destroy(trans.gameObject);
		GameObject clone = Instantiate(ImageChargePrefab);
		clone.name = "ImageCharge";
		clone.transform.SetParent(UIRootManager.Instance.transPopWindow, false);
	}
	public void Onclick_AddGold()
	{
		// Any open exchange pop-up is destroyed first, so only one copy is ever kept under the pop
		// window root.
		Transform trans = UIRootManager.Instance.transPopWindow.Find("StoneExchangeGoldDlg");
		if (trans != null)
			Destroy(trans.gameObject);
		GameObject clone = Instantiate(ExchangeStonePrefab);
		clone.name = "StoneExchangeGoldDlg";
		clone.transform.SetParent(UIRootManager.Instance.transPopWindow, false);
	}

	public void Onclick_Store()
	{
		ShopDlg.callScene = CallScene.Login;
		// MainPanelDlg.Start shows startPage, so the same panel reappears when the main screen
		// loads again.
		MainPanelDlg.startPage = UIRootManager.Instance.GetActivePanel();
		SceneManager.LoadScene("Shop");
	}

	public void Onclick_Share()
	{
		AudioManager.Instance().PlayBtnClick();
		var gl = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
		gl.ShareSDK_Invite(true);
	}

	/// <summary>
	/// Uses JNI to call a CopyTextToClipboard method on the current Android activity, so that
	/// activity's class has to define it. It works only on Android.
	/// </summary>
	public static void CopyToClipboard(string input)
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		if (null == jc) return;
		//安卓中的静态共通实例调用（注): 安卓中currentActivity是静态属性，不是方法
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("CopyTextToClipboard", input);
		jo.Dispose();
		jc.Dispose();
	}

	public void Onclick_Copy()
	{
		var code = NetManager.Instance().userData.promotioncode;
		// Only null is skipped; an empty code is still copied and reported as copied.
		if (code != null)
		{
			CopyToClipboard(code);
			CommonFunc.ShowMessage("复制成功", 0f, null);
		}
	}

	private void OnDisable()
	{
		// Stops the image downloads still running in the game list rows while the page is hidden.
		Transform content = this.transform.Find("Info/ScrollRect/Viewport/Content");
		AsyncImageDownload[] allAsyncImageDownload = content.GetComponentsInChildren<AsyncImageDownload>();
		foreach (AsyncImageDownload oneAsyncImageDownload in allAsyncImageDownload)
		{
			oneAsyncImageDownload.StopAllCoroutines();
		}
	}

	/// <summary>
	/// Reads the title from NetManager's user data and falls back to the same placeholder as
	/// Refresh.
	/// </summary>
	public void RefreshTitle()
	{
		Transform title = this.transform.Find("NavigationBar/PersonalData/ImageBG/UserInfo/ButtonTitle/Text");
		string titleText = NetManager.Instance().userData.title;
		if (!string.IsNullOrEmpty(titleText))
		{
			title.GetComponent<Text>().text = titleText;
		}
		else
		{
			title.GetComponent<Text>().text = "未获得称号";
		}
	}
}
