using UnityEngine;

/// <summary>
/// 提示用户正在其他游戏的房间中
/// </summary>
public class CheckInOtherGameDlg : MonoBehaviour
{
    public static void CreateDlg(Transform transParent, GameObject prefab, RoomData item)
    {
    }
}
