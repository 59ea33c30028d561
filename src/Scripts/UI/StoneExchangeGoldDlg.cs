/*
 * Dialog that converts diamonds to gold. It previews the gold amount as the player types, checks
 * the amount, and sends the exchange request. It exists in two forms: the hall one is hidden and
 * reset for reuse, while the login one is destroyed. Each form has its own close and success
 * handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoneExchangeGoldDlg : MonoBehaviour
{

    [SerializeField]
    InputField inputField;

    public void OnClick_HallCloseAddGold()
    {
        AudioManager.Instance().PlayBtnClick();
        inputField.text = string.Empty;
        transform.Find("ImageBG/TextNum").GetComponent<Text>().text = "可兑换的金币数：0";
        gameObject.SetActive(false);
    }
    public void OnClick_LoginCloseAddGold()
    {
        Destroy(gameObject);
    }

    public void OnValueChange(string str)
    {
        Debug.Log(str);
        if (string.IsNullOrEmpty(str)) return;
        int intValue;
        if (!int.TryParse(str, out intValue)) return;
        // The preview is gold = stones × stoneExGoldRate; for example, 50 stones at a rate of 10
        // shows 500. Empty, non-numeric or out-of-range text leaves the previous preview in place.
        if (intValue >= 0 && intValue <= 100000)
        {
            transform.Find("ImageBG/TextNum").GetComponent<Text>().text = string.Format("可兑换的金币数：{0}", intValue * NetManager.Instance().systemConfigData.stoneExGoldRate);
        }
    }

    public void Go_Onclick()
    {
        if (string.IsNullOrEmpty(inputField.text))
        {
            CommonFunc.ShowMessage("请输入需要兑换的钻石数量");
            return;
        }
        int num;
        // A failed parse leaves num at 0, which the range check below rejects. Accepted amounts
        // are 1 to 100000.
        int.TryParse(inputField.text, out num);
        if (num <= 0 || num > 100000)
        {
            CommonFunc.ShowMessage("请输入正确的钻石数量");
            return;
        }
        WebSendMessage.Instance().SendStoneToGoldExchangeService(num);
    }

    public void HallStoneToGoldExchangeSuccess(UserData userData)
    {
        CommonFunc.ShowMessage("金币兑换成功");
        inputField.text = string.Empty;
        transform.Find("ImageBG/TextNum").GetComponent<Text>().text = "可兑换的金币数：0";
        gameObject.SetActive(false);
        // Expects a PersonalDlg on the parent object, which it refreshes so the shown balances
        // update.
        transform.parent.GetComponent<PersonalDlg>().Refresh();
    }

    public void LoginStoneToGoldExchangeSuccess(UserData userData)
    {
        CommonFunc.ShowMessage("金币兑换成功");
        // Refreshes the Personal and PK pages only where they exist, then removes this dialog.
        Transform transPersonal = UIRootManager.Instance.transMainPanel.Find("UpPanel/Personal");
        if (transPersonal != null)
        {
            transPersonal.GetComponent<MainUI_PersonalDlg>().Refresh(userData);
        }
        Transform transPK = UIRootManager.Instance.transMainPanel.Find("UpPanel/PK");
        if (transPK != null)
        {
            transPK.GetComponent<PKGameDlg>().RefreshPlayerInfo();
        }
        Destroy(gameObject);
    }

}
