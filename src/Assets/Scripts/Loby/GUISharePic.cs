/*
 * Lazily creates one share-picture object. Refresh keeps only its texture argument, and
 * TakeSnapShot returns a new texture holding a pixel copy of it. DestroySelf clears the instance
 * so that the next access creates a fresh object.
 */
using UnityEngine;

/// <summary>
/// 生成分享图片：以截屏为背景，拍下分享图
/// </summary>
public class GUISharePic : MonoBehaviour
{
    private static GUISharePic instance;
    // 分享图的背景（截屏）
    private Texture2D background;

    public static GUISharePic Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("GUISharePic").AddComponent<GUISharePic>();
            }
            return instance;
        }
    }

    public void Refresh(string typeName, string content, Texture2D bg)
    {
        background = bg;
    }

    public Texture2D TakeSnapShot()
    {
        Texture2D tex = new Texture2D(background.width, background.height);
        tex.SetPixels(background.GetPixels(0, 0, background.width, background.height));
        tex.Apply();
        return tex;
    }

    public void DestroySelf()
    {
        Destroy(gameObject);
        instance = null;
    }
}
