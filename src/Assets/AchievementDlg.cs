/*
 * Shows the user's achievement progress. Enabling the dialog asks the server for all achievements.
 * Refresh reads the stored achievement list, writes a finished/total summary and resizes and
 * reloads the scroll list. Returning hides the dialog and re-shows the Hall and HallBottom objects
 * under Canvas.
 */
using SG;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchievementDlg : MonoBehaviour
{
	[SerializeField]
	private Text total;

	public Sprite undraw;

	public Sprite drawn;

	public Sprite undone;

	public Sprite gold;

	public Sprite diamond;

	public Sprite meili;

	public Sprite honor;

	private void OnEnable()
	{
		WebSendMessage.Instance().SendGetAllUserAchievementService();
	}

	public void OnClick_Return()
	{
		AudioManager.Instance().PlayBtnClick();
		base.gameObject.SetActive(false);
		Transform canvas = GameObject.Find("Canvas").transform;
		Transform hall = canvas.Find("Hall");
		hall.gameObject.SetActive(true);
		Transform hallBottom = canvas.Find("HallBottom");
		hallBottom.gameObject.SetActive(true);
	}

	public void Refresh()
	{
		List<AchievementItemData> achievementItemDataList = NetManager.Instance().userData.achievementItemDataList;
		int finishedCount = 0;
		for (int i = 0; i < achievementItemDataList.Count; i++)
		{
			if (achievementItemDataList[i].isfinished)
			{
				finishedCount++;
			}
		}
		// For example, 3 finished out of 10 entries shows "3/10" in green.
		total.text = $"达成的成就：<color=#00FF2AFF>{finishedCount}/{achievementItemDataList.Count}</color>";
		Transform scrollRect = base.transform.Find("ImageBg/Loop Vertical Scroll Rect");
		// The count is set before the refresh so that the list reload uses the new size.
		scrollRect.GetComponent<LoopVerticalScrollRect>().totalCount = achievementItemDataList.Count;
		scrollRect.GetComponent<InitOnStart>().Refresh();
	}
}
