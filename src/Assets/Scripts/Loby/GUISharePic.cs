using UnityEngine;

/// <summary>
/// 生成分享图片
/// </summary>
public class GUISharePic : MonoBehaviour
{
    public static GUISharePic Instance
    {
        get { return null; }
    }

    public void Refresh(string typeName, string content, Texture2D bg)
    {
    }

    public Texture2D TakeSnapShot()
    {
        return null;
    }

    public void DestroySelf()
    {
    }
}
