using UnityEngine.UI;

/// <summary>
/// 圆角矩形显示的图片（头像），cornerSize 为圆角占边长的比例
/// </summary>
public class RectangleImage : RawImage
{
    public float cornerSize;
}
