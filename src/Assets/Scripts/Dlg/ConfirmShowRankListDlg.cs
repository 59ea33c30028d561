/*
 * Handles the confirm dialog for viewing the rank list. Confirm stores the "isShowRankList" flag,
 * switches the hall bottom bar to the rank page and asks for a power ranking refresh. Cancel only
 * closes the dialog.
 */
using UnityEngine;

public class ConfirmShowRankListDlg : MonoBehaviour
{
	/// <summary>
	/// 确认按钮.
	/// </summary>
	public void OnClick_Confirm()
	{
		AudioManager.Instance().PlayBtnClick ();

		// 设置第一次排行榜记录为1
		PlayerPrefs.SetInt ("isShowRankList", 1);
		GameObject goCanvas = GameObject.Find ("Canvas");
		GameObject goBottom = goCanvas.transform.Find ("HallBottom").gameObject;
		if(goBottom != null)
		{
			// Switches the bottom bar's page before the refresh request is sent.
			goBottom.GetComponent<HallBottomDlg> ().ShowingPage = HallPageEnum.rank;
			GameObject goRank = goCanvas.transform.Find ("Rank").gameObject;
			if (goRank != null)
			{
				goRank.GetComponent<RankDlg> ().SendFreshRankList (RankType.Power);
			}
		}
		Hide ();
	}

	/// <summary>
	/// 取消按钮
	/// </summary>
	public void OnClick_Cancel()
	{
		AudioManager.Instance().PlayBtnClick ();
		Hide ();
	}

	private void Hide()
	{
		// Closes by finding the dialog by name under Canvas, not through this component's own
		// object.
		Transform parent = GameObject.Find ("Canvas").transform;
		Transform child = parent.Find ("ConfirmShowRankList");
		child.gameObject.SetActive (false);
	}
}
