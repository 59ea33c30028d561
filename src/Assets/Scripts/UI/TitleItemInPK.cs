/*
 * A row in the title-choice list that acts like a radio button that can also be deselected. The
 * shared selection lives in the SetTitleDlg found in Awake, which holds the chosen id and the on
 * and off sprites; each row only mirrors that state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TitleItemInPK : MonoBehaviour
{
    [SerializeField]
    private Text textName;
    public Image imgBtn;
    /// <summary>
    /// Starts at -200 so that a row not yet bound never matches any selection id, including -1.
    /// </summary>
    private int id=-200;
    public bool checkOn=false;
    private SetTitleDlg dlg;

    // Use this for initialization
    void Awake()
    {
        GameObject dlgObj = GameObject.Find("/Canvas/UIRoot/PopWindow/SetTitleDlg");
        dlg = dlgObj.GetComponent<SetTitleDlg>();
    }

    public void OnClick_Choose() {
        Transform contentTrans = dlg.transform.Find("ImageBG/Loop Vertical Scroll Rect/Content");
        // The old state is saved first because the loop below also clears this row. Clicking a row
        // that is already selected leaves every row off and dlg.id at -1.
        bool bChecked = checkOn;
        for (int i = 0; i < contentTrans.childCount; i++)
        {
            Transform trans = contentTrans.GetChild(i);
            TitleItemInPK titleItem = trans.GetComponent<TitleItemInPK>();
            titleItem.imgBtn.sprite = dlg.btnOff;
            titleItem.checkOn = false;
        }
        if (!bChecked)
        {
            checkOn = true;
            dlg.id = this.id;
            imgBtn.sprite = dlg.btnOn;           
        }
        else {
            checkOn = false;
            dlg.id = -1;
            imgBtn.sprite = dlg.btnOff;
        }
    }

    /// <summary>
    /// Binds the row to entry idx of the user's title list and restores its look from dlg.id, so a
    /// reused row shows the right state. Indices past the end of the list leave the row as it was.
    /// An entry with id -1 gets the none label, and since deselecting also sets dlg.id to -1, that
    /// entry then shows as on.
    /// </summary>
    private void ScrollCellIndex(int idx)
    {
        List<TitleItemData> titleItemDataList = NetManager.Instance().userData.titleItemDataList;
        if (idx >= titleItemDataList.Count)
        {
            return;
        }
        id = titleItemDataList[idx].id;
        if (id == -1)
        {
            textName.text = "无";
        }
        else {
            textName.text = titleItemDataList[idx].title;
        }
        checkOn = ((id == dlg.id) ? true : false);
        if (checkOn)
        {
            imgBtn.sprite = dlg.btnOn;
        }
        else {
            imgBtn.sprite = dlg.btnOff;
        }
    }
}
