using LitJson;
using UnityEngine;

/// <summary>
/// 确认修改头像（PopWindow/ConfirmChangeAvatar）：上传图片，再修改头像
/// </summary>
public class AvatarChangeDlg : MonoBehaviour
{
    // 选中的头像图片
    public Texture2D texture2D;
    // 消耗说明文字
    public Transform diamondCost;

    public static void CreatAvatarChangeDlg(Transform transParent, GameObject prefab, int cost, Texture2D texture)
    {
    }

    public void UpLoadTextureSuccess(JsonData data)
    {
    }

    public void UpLoadTextureFailure()
    {
    }

    public void UpdateAvatarSuccess()
    {
    }

    public void HallUpdateAvatarSuccess()
    {
    }

    public void UpdateAvatarFailure()
    {
    }
}
