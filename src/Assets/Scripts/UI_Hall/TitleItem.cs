/*
 * Drives one selectable row in the title list of the TitleDlg found at Canvas/TitleOption.
 * ScrollCellIndex fills the row from the user's title list and marks it checked when its id
 * matches the dialog's id. OnClick_Choose turns every row off, then toggles this one and writes
 * the chosen id, or -1, back to the dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class TitleItem:MonoBehaviour
{
	[SerializeField]
	private Text textName;
	public Image imgBtn;
	public bool checkOn;
	private int id=-200;
	
	public void OnClick_Choose()
	{
		GameObject goTitleDlg=GameObject.Find("Canvas/TitleOption");
		TitleDlg script=goTitleDlg.GetComponent<TitleDlg>();
		Transform transContainer = goTitleDlg.transform.Find("Loop Vertical Scroll Rect/Content");
		// Read before the loop, because the loop clears checkOn on every row, this one included.
		bool bChecked=checkOn;
		for(int i=0;i<transContainer.childCount;i++)
		{
			Transform cell=transContainer.GetChild(i);
			TitleItem itemScript=cell.GetComponent<TitleItem>();
			itemScript.imgBtn.sprite=script.btnOff;
			itemScript.checkOn=false;
		}
		if(!bChecked)
		{
			checkOn=true;
			script.id=id;
			imgBtn.sprite=script.btnOn;
		}
		else
		{
			checkOn=false;
			script.id=-1;
			imgBtn.sprite=script.btnOff;
		}
	}
	
	private void ScrollCellIndex(int idx)
	{
		GameObject goTitleDlg=GameObject.Find("Canvas/TitleOption");
		TitleDlg script=goTitleDlg.GetComponent<TitleDlg>();
		List<TitleItemData> titleListData=NetManager.Instance().userData.titleItemDataList;
		// An index past the end of the list leaves the row as it was; an id of -1 shows fixed
		// placeholder text instead of a title.
		if(idx>=titleListData.Count)
		{
			return;
		}
		
		id=titleListData[idx].id;
		if(id==-1)
		{
			textName.text="无";
		}
		else
		{
			textName.text=titleListData[idx].title;
		}
		checkOn=(id==script.id);
		if(checkOn)
		{
			imgBtn.sprite=script.btnOn;
		}
		else
		{
			imgBtn.sprite=script.btnOff;
		}
	}
	
}
