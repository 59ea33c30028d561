/*
 * Lets a player pick one photo and turns it into a new avatar image. ChangeAvatarRequest opens the
 * XLPhotos picker only when systemConfigData.isOpenGame is set. The callback takes the first photo
 * and starts a coroutine that loads it from either a file path or base64 data. The decoded image
 * is scaled so its longer side is 200 pixels, then passed to CreatUpdateAvatar, which subclasses
 * can override. By default that method opens the avatar change dialog with the configured change
 * cost.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChangeAvatar : MonoBehaviour
{
    protected void ChangeAvatarRequest()
    {
        if(NetManager.Instance().systemConfigData.isOpenGame)
        {
            XLPhotos.showPhotoPicker(PickImageCallBack, 1, 1, 1);
        }
    }

    private void PickImageCallBack(List<XLPhotos.XLPhoto> photos, XLPhotos.Result result)
    {
        // A cancelled or failed pick is ignored without any message to the user.
        if (result == XLPhotos.Result.Success)
        {
            if (photos != null && photos.Count > 0)
            {
                // Only the first photo is used, even if the picker returns more.
                XLPhotos.XLPhoto photo = photos[0];            
                StartCoroutine(SetPhotos(photo));
            }
            else
            {
                Debug.Log("photos.Count <= 0");
            }
        }
    }

    IEnumerator SetPhotos(XLPhotos.XLPhoto photo)
    {
        // A file path takes priority; base64 data is used only when the path is empty, and a photo
        // with neither does nothing.
        if (!string.IsNullOrEmpty(photo.path))
        {
            Debug.Log("photo.path + " + photo.path);
            // The path is made into a file URL so WWW can read and decode it asynchronously.
            WWW www = new WWW("file:///" + photo.path);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log(www.error);
                CommonFunc.ShowMessage("图片加载失败，请更换图片~！");
            }
            else
            {
                Texture2D tex = www.texture;
                // An 8x8 texture is treated as an image that could not be decoded, and the user is
                // asked for another picture.
                if (tex.width == 8 && tex.height == 8)
                {
                    CommonFunc.ShowMessage("很抱歉图片识别不了，请更换图片~！");
                }
                else
                {
                    ScaleImage(tex);
                }
            }
            // Disposed once the texture has been taken; the texture itself is destroyed later, in
            // ScaleImage.
            www.Dispose();
        }
        else if (!string.IsNullOrEmpty(photo.originBase64))
        {
            Texture2D tex = Base64ToTexture2d(photo.originBase64);
            if (tex.width == 8 && tex.height == 8)
            {
                CommonFunc.ShowMessage("很抱歉图片识别不了，请更换图片~！");
            }
            else
            {
                ScaleImage(tex);
            }
        }
    }

    private Texture2D Base64ToTexture2d(string originBase64)
    {
        // The 128x128 size is only a starting value; LoadImage resizes the texture to match the
        // decoded image.
        Texture2D texture2D = new Texture2D(128, 128);
        byte[] bytes = System.Convert.FromBase64String(originBase64);
        texture2D.LoadImage(bytes);
        return texture2D;
    }

    private void ScaleImage(Texture2D texture2D)
    {
        if (texture2D != null)
        {
            int textureX = texture2D.width;
            int textureY = texture2D.height;
            int maxSize = 200;

            int scaleX = 0;
            int scaleY = 0;
            // Both branches give the same sizes: the longer side becomes maxSize and the shorter
            // keeps the aspect ratio, so small images are enlarged too. E.g. 400x300 gives
            // 200x150, 100x50 gives 200x100, and a square gives 200x200.
            if (textureX <= maxSize && textureY <= maxSize)
            {
                if (textureY > textureX)
                {
                    scaleY = maxSize;
                    scaleX = textureX * maxSize / textureY;
                }
                else
                {
                    scaleX = maxSize;
                    scaleY = textureY * maxSize / textureX;
                }
            }
            else
            {
                if (textureY > textureX)
                {
                    scaleY = maxSize;
                    scaleX = textureX * maxSize / textureY;
                }
                else
                {
                    scaleX = maxSize;
                    scaleY = textureY * maxSize / textureX;
                }
            }
            Texture2D resultTexture = TextureUtility.ScaleBilinear(texture2D, scaleX, scaleY);
            // The source texture is destroyed as soon as the scaled copy exists, so callers must
            // not use it afterwards.
            Destroy(texture2D);
            CreatUpdateAvatar(resultTexture);
        }
        else
        {
            Debug.LogError("照片读取异常");
        }
    }

    internal virtual void CreatUpdateAvatar(Texture2D texture2D)
    {
        // Without system config, no dialog opens and the scaled texture is not used further.
        if(NetManager.Instance().systemConfigData != null)
        {
            int icon_cost = NetManager.Instance().systemConfigData.changeIconCost;
            AvatarChangeDlg.CreatAvatarChangeDlg(UIRootManager.Instance.transPopWindow, UIRootManager.Instance.prefabAvatarChange, icon_cost, texture2D);
        }
    }
}
