/*
 * Fills UI images from URLs through a two-level cache keyed by url.GetHashCode(): an in-memory
 * dictionary in MemoryCacheManager, and a file under its path named by the hash. Each SetAsync
 * method stops this component's coroutines and rejects URLs without .png, .jpg or .jpeg. A cached
 * sprite or texture is applied at once. Otherwise the default is shown, and MemoryCacheManager is
 * handed a coroutine that either downloads and saves the image or loads the saved file. Those
 * coroutines fill the memory cache, so later requests for the same URL skip both disk and network.
 * Image and CircleImage share one sprite cache; RectangleImage uses a separate texture cache.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class AsyncImageDownload : MonoBehaviour
{
    [HideInInspector]
    public string defaulturl = "placeholder";
    [SerializeField] private Sprite defaultSprite;
    [SerializeField] private Texture2D defaultTexture;
    /// <summary>
    /// Optional transform applied to each downloaded rectangle texture before it is saved and
    /// cached, so the file on disk holds the transformed image; SetGrayArea matches this signature.
    /// </summary>
    public Func<Texture2D, Texture2D> downloadImageCallback;
    
    /// <summary>
    /// Directory prefix for saved images; the file name is appended directly, so a hash of -12345
    /// gives path + "-12345".
    /// </summary>
    private string path
    {
        get { return MemoryCacheManager.Instance().path; }
    }

    // 重置Image图片
    public void ResetImage(Image img)
    {
        // Stopping coroutines first ends any load this component started for an earlier URL.
        StopAllCoroutines();
        if (defaultSprite != null)
        {
            img.sprite = defaultSprite;
        }
    }

    public void SetAsyncImage(string url, Image image)
    {
        // Stops any coroutine this component started for an earlier request before the new one
        // begins.
        StopAllCoroutines();

        if (string.IsNullOrEmpty(url)) return;
        // This is a substring test anywhere in the URL, so a URL whose query string contains .png
        // also passes.
        if (!(url.Contains(".png") || url.Contains(".jpg") || url.Contains(".jpeg")))
        {
            Debug.LogWarning("error image format：Only '.png' format could be used, AsyncImage url = " + url);
            return;
        }

        // Memory and disk entries are both keyed by this hash, so two URLs with equal hash codes
        // share one entry.
        int urlHashCode = url.GetHashCode();
        if (MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic.ContainsKey(urlHashCode))
        {
            image.sprite = MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic[urlHashCode];
        }
        else
        {
            // The default sprite shows until the coroutine finishes; if defaultSprite is unset,
            // the image is cleared.
            image.sprite = defaultSprite;
            // A saved file means an earlier download succeeded, so the image is read from disk
            // instead of the network.
            if (!File.Exists(path + urlHashCode.ToString()))
            {
                MemoryCacheManager.Instance().RequestLoadImage(url, image, DownloadImage);
            }
            else
            {
                MemoryCacheManager.Instance().RequestLoadImage(url, image, LoadLocalImage);
            }
        }
    }

    public void SetAsyncRectangleImage(string url, RectangleImage image)
    {
        StopAllCoroutines();

        if (string.IsNullOrEmpty(url)) return;
        if (!(url.Contains(".png") || url.Contains(".jpg") || url.Contains(".jpeg")))
        {
            Debug.LogWarning("error image format：Only '.png' format could be used, AsyncImage url = " + url);
            return;
        }

        int urlHashCode = url.GetHashCode();
        if (MemoryCacheManager.Instance().resourcesCacheTexture.cacheDic.ContainsKey(urlHashCode))
        {
            image.texture = MemoryCacheManager.Instance().resourcesCacheTexture.cacheDic[urlHashCode];
        }
        else
        {
            // Same flow as SetAsyncImage, but using the texture cache and defaultTexture.
            image.texture = defaultTexture;
            if (!File.Exists(path + urlHashCode.ToString()))
            {
                MemoryCacheManager.Instance().RequestLoadRectangleImage(url, image, DownloadRectangleImage);
            }
            else
            {
                MemoryCacheManager.Instance().RequestLoadRectangleImage(url, image, LoadLocalRectangleImage);
            }
        }
    }

    private IEnumerator DownloadImage(string url, Image image)
    {
        WWW www = new WWW(url);
        yield return www;
        // A failed request can still return a texture, so the error string is checked as well.
        Texture2D tex2d = www.texture;
        if (tex2d != null && string.IsNullOrEmpty(www.error))
        {
            // PNG is tried first, and JPG only if PNG encoding yields nothing; the bytes are saved
            // under the URL's hash for later disk loads.
            byte[] bytes = tex2d.EncodeToPNG();
            if (bytes == null || bytes.Length == 0)
            {
                bytes = tex2d.EncodeToJPG();
            }

            int urlHashCode = url.GetHashCode();
            File.WriteAllBytes(path + urlHashCode.ToString(), bytes);
            // Pivot (0,0) is the bottom-left corner; the rectangle covers the whole texture.
            Sprite sprite = Sprite.Create(tex2d, new Rect(0, 0, tex2d.width, tex2d.height), new Vector2(0, 0));
            // A null target skips caching the sprite, although the file has already been saved.
            if (image != null)
            {
                // Another request for the same URL may have filled the cache while this one
                // waited; then the cached sprite is used and the new one is dropped, so every
                // image shows the same instance.
                if (!MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic.ContainsKey(urlHashCode))
                {
                    MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic.Add(urlHashCode, sprite);
                    image.sprite = sprite;
                }
                else
                {
                    image.sprite = MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic[urlHashCode];
                }
            }
        }

        www.Dispose();
    }

    private IEnumerator DownloadRectangleImage(string url, RectangleImage image)
    {
        WWW www = new WWW(url);
        yield return www;
        Texture2D tex2d = www.texture;
        // The callback runs before the error check, so it also receives the texture from a failed
        // request, and its result is what is saved and cached.
        if (downloadImageCallback != null)
        {
            tex2d = downloadImageCallback(tex2d);
        }
        if (tex2d != null && string.IsNullOrEmpty(www.error))
        {
            byte[] bytes = tex2d.EncodeToPNG();
            if (bytes == null || bytes.Length == 0)
            {
                bytes = tex2d.EncodeToJPG();
            }

            int urlHashCode = url.GetHashCode();
            File.WriteAllBytes(path + urlHashCode.ToString(), bytes);
            // The texture is cached even when image is null, unlike the sprite downloads.
            if (!MemoryCacheManager.Instance().resourcesCacheTexture.cacheDic.ContainsKey(urlHashCode))
            {
                MemoryCacheManager.Instance().resourcesCacheTexture.cacheDic.Add(urlHashCode, tex2d);
                if (image != null) image.texture = tex2d;
            }
            else
            {
                if (image != null) image.texture = MemoryCacheManager.Instance().resourcesCacheTexture.cacheDic[urlHashCode];
            }
        }

        www.Dispose();
    }

    private IEnumerator LoadLocalImage(string url, Image image)
    {
        int hashCode = url.GetHashCode();

        // Reads the saved file through WWW with a file URL, so loading stays asynchronous like a
        // download.
        string filePath = "file:///" + path + hashCode.ToString();
        WWW www = new WWW(filePath);
        yield return www;

        Texture2D texture = www.texture;
        // No error check is made here; any texture WWW returns is cached.
        if (texture != null)
        {
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
            if (image != null)
            {
                if (!MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic.ContainsKey(hashCode))
                {
                    MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic.Add(hashCode, sprite);
                    image.sprite = sprite;
                }
                else
                {
                    image.sprite = MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic[hashCode];
                }
            }
        }

        www.Dispose();
    }
    private IEnumerator LoadLocalRectangleImage(string url, RectangleImage image)
    {
        int hashCode = url.GetHashCode();

        string filePath = "file:///" + path + hashCode.ToString();
        WWW www = new WWW(filePath);
        yield return www;

        Texture2D texture = www.texture;
        if (texture != null)
        {
            if (!MemoryCacheManager.Instance().resourcesCacheTexture.cacheDic.ContainsKey(hashCode))
            {
                MemoryCacheManager.Instance().resourcesCacheTexture.cacheDic.Add(hashCode, texture);
                if (image != null) image.texture = texture;
            }
            else
            {
                if (image != null) image.texture = MemoryCacheManager.Instance().resourcesCacheTexture.cacheDic[hashCode];
            }
        }

        www.Dispose();
    }


    public void SetAsyncCircleImage(string url, CircleImage image)
    {
        StopAllCoroutines();

        // Unlike the other two setters, an empty URL resets the image to the default sprite
        // instead of leaving it unchanged.
        if (string.IsNullOrEmpty(url))
        {
            image.sprite = defaultSprite;
            return;
        };
        if (!(url.Contains(".png") || url.Contains(".jpg") || url.Contains(".jpeg")))
        {
            Debug.LogWarning("error image format：Only '.png' format could be used, AsyncImage url = " + url);
            return;
        }

        int urlHashCode = url.GetHashCode();
        if (MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic.ContainsKey(urlHashCode))
        {
            image.sprite = MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic[urlHashCode];
        }
        else
        {
            image.sprite = defaultSprite;
            if (!File.Exists(path + urlHashCode.ToString()))
            {
                MemoryCacheManager.Instance().RequestLoadCircleImage(url, image, DownloadCircleImage);
            }
            else
            {
                MemoryCacheManager.Instance().RequestLoadCircleImage(url, image, LoadLocalCircleImage);
            }
        }
    }
    private IEnumerator DownloadCircleImage(string url, CircleImage image)
    {
        WWW www = new WWW(url);
        yield return www;
        Texture2D tex2d = www.texture;
        if (tex2d != null && string.IsNullOrEmpty(www.error))
        {
            byte[] bytes = tex2d.EncodeToPNG();
            if (bytes == null || bytes.Length == 0)
            {
                bytes = tex2d.EncodeToJPG();
            }

            int urlHashCode = url.GetHashCode();
            File.WriteAllBytes(path + urlHashCode.ToString(), bytes);
            Sprite sprite = Sprite.Create(tex2d, new Rect(0, 0, tex2d.width, tex2d.height), new Vector2(0, 0));
            if (image != null)
            {
                if (!MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic.ContainsKey(urlHashCode))
                {
                    MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic.Add(urlHashCode, sprite);
                    image.sprite = sprite;
                }
                else
                {
                    image.sprite = MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic[urlHashCode];
                }
            }
        }

        www.Dispose();
    }
    private IEnumerator LoadLocalCircleImage(string url, CircleImage image)
    {
        int hashCode = url.GetHashCode();
        
        string filePath = "file:///" + path + hashCode.ToString();
        WWW www = new WWW(filePath);
        yield return www;

        Texture2D texture = www.texture;
        if (texture != null)
        {
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
            if (image != null)
            {
                if (!MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic.ContainsKey(hashCode))
                {
                    MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic.Add(hashCode, sprite);
                    image.sprite = sprite;
                }
                else
                {
                    image.sprite = MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic[hashCode];
                }
            }
        }

        www.Dispose();
    }

    /// <summary>
    /// Darkens the bottom rows in place and returns the same texture, which must be readable. Rows
    /// 0 through round(height * 0.208) inclusive change: height 100 gives rows 0 to 21, 22 rows.
    /// Multiplying a Color by 0.4 also scales alpha, so the band becomes more transparent as well
    /// as darker.
    /// </summary>
    public Texture2D SetGrayArea(Texture2D texture)
    {
        int height = texture.height;
        int width = texture.width;
        for (int j = 0; j <= Mathf.RoundToInt(height * 0.208f); j++)
        {
            for (int k = 0; k < width; k++)
            {
                Color temp = texture.GetPixel(k, j);
                texture.SetPixel(k, j, temp * 0.4f);
            }
        }
        // Apply uploads the changed pixels; without it, the rendered texture keeps the old image.
        texture.Apply();
        return texture;
    }
}
