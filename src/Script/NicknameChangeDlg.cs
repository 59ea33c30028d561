/*
 * Handles the nickname change dialog. CreatNicknameChangeDlg instantiates it with a cost, and a
 * zero cost hides the cost panel. The Go button checks that the name is not empty and that the
 * user has enough diamonds, then sends the change request. ModifyNickName stores the input as the
 * nickname, updates the personal page and closes the dialog.
 */
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 修改昵称
/// </summary>
public class NicknameChangeDlg : MonoBehaviour
{

	[SerializeField] Button buttonClose;
	[SerializeField] Button buttonGo;
	[SerializeField] InputField inputField;
	[SerializeField] Transform diamondCost;
	/// <summary>
	/// Set by the factory; if it stays 0, the diamond check always passes.
	/// </summary>
	[HideInInspector] public int cost;

	private void Awake()
	{
		buttonClose.onClick.AddListener(() =>
		{

			Destroy(this.gameObject);

		});
		buttonGo.onClick.AddListener(Go_Onclick);
	}

	private void Go_Onclick()
	{
		if (inputField.text == null || inputField.text == string.Empty)
		{
			CommonFunc.ShowMessage("昵称不能为空", 0, null);
			return;
		}

		// The diamond check uses the locally held balance.
		if (NetManager.Instance().userData.diamond < cost)
		{
			CommonFunc.ShowMessage("宝石不足", 0, null);
			return;
		}
		WebSendMessage.Instance().SendModifyNicknameService(inputField.text);
	}

	internal static void CreatNicknameChangeDlg(Transform transParent, GameObject prefab, int cost)
	{
		GameObject clone = Instantiate(prefab);
		clone.name = "NicknameChange";
		clone.transform.SetParent(transParent, false);
		NicknameChangeDlg cloneDlg = clone.GetComponent<NicknameChangeDlg>();
		cloneDlg.cost = cost;
		if (cost == 0)
		{
			cloneDlg.diamondCost.gameObject.SetActive(false);
		}
		else
		{
			Transform diamCost = cloneDlg.diamondCost.Find("Text");
			if (diamCost)
			{
				diamCost.GetComponent<Text>().text = cost.ToString();
			}
		}
	}

	internal void ModifyNickName()
	{
		// Reads the input field again, so the name stored is whatever the field holds when this
		// runs.
		string nickname = inputField.text;
		NetManager.Instance().userData.nickname = nickname;
		Transform personalData = UIRootManager.Instance.transMainPanel.Find("UpPanel/Personal");
		if (personalData)
		{
			personalData.GetComponent<MainUI_PersonalDlg>().RefreshNickname(nickname);
		}
		CommonFunc.ShowMessage("修改成功！", 0f, null);
		Destroy(this.gameObject);
	}
}
