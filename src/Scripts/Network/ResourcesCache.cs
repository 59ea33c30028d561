using System.Collections.Generic;

/// <summary>
/// 内存中的图片缓存，key 为 url.GetHashCode()
/// </summary>
public class ResourcesCache<T>
{
    public Dictionary<int, T> cacheDic = new Dictionary<int, T>();
}
