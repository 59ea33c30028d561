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
		Transform transform = GameObject.Find("Canvas").transform;
		Transform transform2 = transform.Find("Hall");
		transform2.gameObject.SetActive(true);
		Transform transform3 = transform.Find("HallBottom");
		transform3.gameObject.SetActive(true);
	}

	public void Refresh()
	{
		List<AchievementItemData> achievementItemDataList = NetManager.Instance().userData.achievementItemDataList;
		int num = 0;
		for (int i = 0; i < achievementItemDataList.Count; i++)
		{
			if (achievementItemDataList[i].isfinished)
			{
				num++;
			}
		}
		total.text = $"达成的成就：<color=#00FF2AFF>{num}/{achievementItemDataList.Count}</color>";
		Transform transform = base.transform.Find("ImageBg/Loop Vertical Scroll Rect");
		transform.GetComponent<LoopVerticalScrollRect>().totalCount = achievementItemDataList.Count;
		transform.GetComponent<InitOnStart>().Refresh();
	}
}
