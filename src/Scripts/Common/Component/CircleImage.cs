using UnityEngine.UI;

/// <summary>
/// 圆形显示的图片（头像）
/// </summary>
public class CircleImage : Image
{
}
