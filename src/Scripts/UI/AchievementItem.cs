/*
 * Binds one achievement row of a scroll list to an entry in the user's achievement list, and sends
 * a claim request when its button is pressed. ScrollCellIndex fills the labels, reward icon,
 * button sprite and progress bar, taking sprites from the AchievementDlg found at
 * Canvas/Achievement, and stores the entry's series value. OnClick_Get later looks the entry up by
 * that value and sends the request only for an entry that is finished and not yet awarded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class AchievementItem : MonoBehaviour
{
	[SerializeField] Text achName;
	[SerializeField] Text content;
	[SerializeField] Text title;
	[SerializeField] Text progress;
	[SerializeField] Image btn;
	[SerializeField] Image icon;
	[SerializeField] RectTransform progressBar;

	/// <summary>
	/// Holds the series of the shown entry, not its list index; OnClick_Get passes it to
	/// GetAchievementItemDataByid.
	/// </summary>
	private int id;

	public void OnClick_Get()
	{
		AchievementItemData at = NetManager.Instance().userData.GetAchievementItemDataByid(id);
		if (at == null)
		{
			return;
		}

		if (!at.isfinished)
		{
			CommonFunc.ShowMessage("请完成后再来领取");
			return;
		}

        if (at.isaward)
		{
			return;
		}

		WebSendMessage.Instance().SendActiveAchievementService(at.achievementid);
	}

    /// <summary>
    /// Called with the row's index into achievementItemDataList; returns early, leaving the
    /// previous contents, when the dialog object is missing or the index is past the end.
    /// </summary>
    void ScrollCellIndex(int idx)
	{
		GameObject ach = GameObject.Find("Canvas/Achievement");
		if (ach == null)
		{
			return;
		}

		List<AchievementItemData> atList = NetManager.Instance().userData.achievementItemDataList;
		if (idx >= atList.Count)
		{
			return;
		}

        AchievementDlg dlg = ach.GetComponent<AchievementDlg>();

		AchievementItemData at = atList[idx];

		id = at.series;
		achName.text = at.name;
		content.text = at.description;

		// The icon follows the first positive amount among gold, stone and meili; when none is
		// positive, honor is shown as text.
		if (at.gold > 0)
		{
            icon.sprite = dlg.gold;
			title.text = at.gold.ToString();
		}
		else if (at.stone > 0)
		{
            icon.sprite = dlg.diamond;
            title.text = at.stone.ToString();
		}
		else if (at.meili > 0)
		{
            icon.sprite = dlg.meili;
            title.text = at.meili.ToString();
		}
		else
		{
            icon.sprite = dlg.honor;
            title.text = at.honor;
		}

        if (at.isfinished)
		{
			if (at.isaward)
			{
                btn.sprite = dlg.drawn;
			}
			else
			{
                btn.sprite = dlg.undraw;
			}
		}
		else
		{
            btn.sprite = dlg.undone;
		}

        progress.text = string.Format("{0}/{1}", at.nownum, at.asknum);

        float percent = 0;

        // Avoids division by zero: an asknum of 0 leaves the bar at its minimum, and the clamp
        // below caps overshoot such as 12/10.
        if (at.asknum > 0)
        {
            percent = (float)at.nownum / at.asknum;
        }

        if (percent > 1)
        {
            percent = 1;
        }

        // Width grows linearly from 50 at no progress to 296 when complete; e.g. 3/4 gives 50 +
        // 246 * 0.75 = 234.5.
        progressBar.sizeDelta = new Vector2(50 + (296 - 50) * percent, progressBar.sizeDelta.y);
    }
}
