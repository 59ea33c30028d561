/*
 * Resizes textures with bilinear sampling into a new texture; the source is only read.
 */
using UnityEngine;

/// <summary>
/// 图片处理
/// </summary>
public static class TextureUtility
{
    /// <summary>
    /// 双线性插值缩放，返回新的图片
    /// </summary>
    public static Texture2D ScaleBilinear(Texture2D tex, int width, int height)
    {
        Texture2D result = new Texture2D(width, height);
        // Maps output corners onto source corners. Scaling a width of 3 up to 5 gives ratio 2/4 =
        // 0.5, so output x = 4 samples source x 2.0. A one-pixel output uses ratio 0 and samples
        // only the first column.
        float ratioX = width > 1 ? (tex.width - 1) / (float)(width - 1) : 0;
        float ratioY = height > 1 ? (tex.height - 1) / (float)(height - 1) : 0;
        for (int y = 0; y < height; y++)
        {
            float srcY = y * ratioY;
            int y0 = (int)srcY;
            for (int x = 0; x < width; x++)
            {
                float srcX = x * ratioX;
                int x0 = (int)srcX;
                Color bottom = Color.Lerp(tex.GetPixel(x0, y0), tex.GetPixel(x0 + 1, y0), srcX - x0);
                Color top = Color.Lerp(tex.GetPixel(x0, y0 + 1), tex.GetPixel(x0 + 1, y0 + 1), srcX - x0);
                result.SetPixel(x, y, Color.Lerp(bottom, top, srcY - y0));
            }
        }
        result.Apply();
        return result;
    }
}
