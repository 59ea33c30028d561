using UnityEngine;

/// <summary>
/// 送礼物（房间、游戏中）
/// </summary>
public class GiftDlg : MonoBehaviour
{
    public void ShowDialogGift(int userid)
    {
    }

    public void Refresh()
    {
    }

    public void StartHallSendGiftAnim(ReceiveGiftData data)
    {
    }

    public void StartStonesSendGiftAnim(Vector3 startPosition, int giftid)
    {
    }

    public void StopSendAinm()
    {
    }
}
