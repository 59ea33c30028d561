/*
 * CreateDlg builds the dialog with the given room. Enter makes that room's game id the game to
 * launch, starts the normal launch flow and closes. Cancel only closes.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 提示用户正在其他游戏的房间中：进入 → 切换到该游戏并重新加入房间，取消 → 关闭
/// </summary>
public class CheckInOtherGameDlg : MonoBehaviour
{
    [SerializeField]
    private Text textContent;

    private RoomData roomData;

    public static void CreateDlg(Transform transParent, GameObject prefab, RoomData item)
    {
        GameObject obj = Instantiate(prefab);
        obj.name = "CheckInOtherGameDlg";
        obj.transform.SetParent(transParent, false);
        CheckInOtherGameDlg dlg = obj.GetComponent<CheckInOtherGameDlg>();
        dlg.roomData = item;
        // The room's game id is shown as its Chinese display name.
        dlg.textContent.text = string.Format("你正在《{0}》的房间中，是否进入？", CommonFunc.GetGameChineseName(item.gameid));
    }

    public void OnClick_Enter()
    {
        NetManager.Instance().userData.DescribeData.gameLaunchId = roomData.gameid;
        WebManager.Instance().NormalStart();
        Destroy(gameObject);
    }

    public void OnClick_Cancel()
    {
        Destroy(gameObject);
    }
}
