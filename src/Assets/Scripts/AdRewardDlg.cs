/*
 * Shows an ad reward result: a diamond gain on a win, or current power and a power loss on a loss.
 * SetPlayAdBtn stores the outcome first, and Refresh then fills in the texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdRewardDlg : MonoBehaviour
{

    [SerializeField] private GameObject goPower;
    [SerializeField] private GameObject goDiamond;
    [SerializeField] private Text power;
    [SerializeField] private Text powerOff;
    [SerializeField] private Text diamond;
    
    private GameObject playAdBtn;
    private bool bWin;
    private int nCurStanding;

    public void OnClick_Close()
    {
        gameObject.SetActive(false);
    }

    // bWin true 赢 false 输
    public void SetPlayAdBtn(GameObject btn, bool win, int nValue)
    {
        // Must run before Refresh, which reads the outcome, the button and nCurStanding stored
        // here.
        bWin = win;
        playAdBtn = btn;
        nCurStanding = nValue;
    }

    /// <summary>
    /// Example: a win with nValue 20 shows 钻石：+20, and a loss with standing 1500 and nValue 30
    /// shows 战力：1500 and -30. The stored ad button is then locked.
    /// </summary>
    public void Refresh(int nValue)
    {
        goDiamond.SetActive(bWin);
        goPower.SetActive(!bWin);
        if (bWin)
            diamond.text = string.Format("钻石：+{0}", nValue);
        else
        {
            power.text = string.Format("战力：{0}", nCurStanding);
            powerOff.text = string.Format("-{0}", nValue);
        }
        if (playAdBtn != null)
        {
            playAdBtn.GetComponent<Button>().interactable = false;
        }
    }
}
