/*
 * Lazily created singleton that holds in-memory sprite and texture caches and a local cache folder
 * under the persistent data path. Each load request calls the loader to build a coroutine, then
 * starts that coroutine on the MonoBehaviour the loader delegate is bound to.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 网络图片缓存：内存（Sprite / Texture2D）和本地文件（path + url.GetHashCode()）
/// </summary>
public class MemoryCacheManager
{
    public delegate IEnumerator LoadFunc<T>(string url, T image);

    private static MemoryCacheManager instance;

    public ResourcesCache<Sprite> resourcesCacheSprite = new ResourcesCache<Sprite>();
    public ResourcesCache<Texture2D> resourcesCacheTexture = new ResourcesCache<Texture2D>();

    // 本地图片缓存目录（以 / 结尾）
    public string path;

    public static MemoryCacheManager Instance()
    {
        if (instance == null)
        {
            instance = new MemoryCacheManager();
        }
        return instance;
    }

    private MemoryCacheManager()
    {
        path = Application.persistentDataPath + "/ImageCache/";
        // CreateDirectory does nothing if the folder already exists, so repeated runs are
        // harmless.
        Directory.CreateDirectory(path);
    }

    // 调用方（AsyncImageDownload）已查过内存缓存，这里只负责开始加载
    public void RequestLoadImage(string url, Image image, LoadFunc<Image> loader)
    {
        // The loader must be an instance method of a MonoBehaviour, because its Target is cast to
        // one to start the coroutine.
        StartLoad(loader, loader(url, image));
    }

    public void RequestLoadCircleImage(string url, CircleImage image, LoadFunc<CircleImage> loader)
    {
        StartLoad(loader, loader(url, image));
    }

    public void RequestLoadRectangleImage(string url, RectangleImage image, LoadFunc<RectangleImage> loader)
    {
        StartLoad(loader, loader(url, image));
    }

    // 在加载方法所属的组件（AsyncImageDownload）上运行，它再次请求时会停止上一次的加载
    private static void StartLoad(System.Delegate loader, IEnumerator routine)
    {
        ((MonoBehaviour)loader.Target).StartCoroutine(routine);
    }
}
