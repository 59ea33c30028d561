// Stand-in for UnityEngine (Unity engine): art assets (textures, sprites, fonts, audio clips, text assets); nothing is drawn.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum FontStyle
    {
        Normal
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// The format and mip-chain arguments are ignored, so every texture keeps plain Color
        /// pixels; Unity stores the texture in the format given and builds mipmaps when mipChain is
        /// true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Resize(width, height);
        }

        private void Resize(int w, int h)
        {
            base.width = w;
            base.height = h;
            pixels = new Color[Math.Max(0, w * h)];
        }

        public Color GetPixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];

        public void SetPixel(int x, int y, Color c)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                pixels[y * width + x] = c;
            }
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
            {
                for (int i = 0; i < blockWidth; i++)
                {
                    block[j * blockWidth + i] = GetPixel(x + i, y + j);
                }
            }
            return block;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != pixels.Length)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            pixels = (Color[])colors.Clone();
        }

        /// <summary>
        /// Nothing is uploaded here, since nothing is drawn; Unity's Apply copies the changed
        /// pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        // Takes the size from a PNG or JPEG header; the pixels stay blank.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24)
            {
                return false;
            }
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                Resize(BigEndian(data, 16, 4), BigEndian(data, 20, 4));
                return true;
            }
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 9 < data.Length;)
                {
                    if (data[i] != 0xFF)
                    {
                        return false;
                    }
                    byte marker = data[i + 1];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        Resize(BigEndian(data, i + 7, 2), BigEndian(data, i + 5, 2));
                        return true;
                    }
                    i += 2 + BigEndian(data, i + 2, 2);
                }
            }
            return false;
        }

        private static int BigEndian(byte[] d, int at, int count)
        {
            int v = 0;
            for (int i = 0; i < count; i++)
            {
                v = (v << 8) | d[at + i];
            }
            return v;
        }

        // A real PNG of the pixels (RGBA, 8 bits).
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                for (int y = height - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    for (int x = 0; x < width; x++)
                    {
                        Color c = pixels[y * width + x];
                        z.Write(new[] { Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a) });
                    }
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
            byte[] header = new byte[13];
            Put(header, 0, width);
            Put(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        // No JPEG codec here: the image is encoded as PNG (readers tell the format from the header).
        public byte[] EncodeToJPG() => EncodeToPNG();

        public byte[] EncodeToJPG(int quality) => EncodeToPNG();

        private static byte Byte(float f) => (byte)Math.Round(Math.Clamp(f, 0, 1) * 255);

        private static void Put(byte[] b, int at, int v)
        {
            for (int i = 0; i < 4; i++)
            {
                b[at + i] = (byte)(v >> (24 - 8 * i));
            }
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] b = new byte[data.Length + 12];
            Put(b, 0, data.Length);
            for (int i = 0; i < 4; i++)
            {
                b[4 + i] = (byte)type[i];
            }
            data.CopyTo(b, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < b.Length - 4; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            Put(b, b.Length - 4, (int)~crc);
            s.Write(b);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, m_Name = texture?.name };
    }

    public struct CharacterInfo
    {
        public int index;
        public int size;
        public FontStyle style;
        public int advance { get; set; }
    }

    public class Font : Object
    {
        public Font()
        {
        }

        public Font(string name)
        {
            m_Name = name;
        }

        // Fixed advances: half the size for ASCII, the full size for other characters.
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size = 0, FontStyle style = FontStyle.Normal)
        {
            int s = size > 0 ? size : 14;
            info = new CharacterInfo { index = ch, size = s, style = style, advance = ch < 128 ? (s + 1) / 2 : s };
            // Every character reports true here, and RequestCharactersInTexture does nothing.
            // Unity returns false for a character that has not yet been rendered into the font
            // texture, and RequestCharactersInTexture is what adds it.
            return true;
        }

        public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal)
        {
        }
    }

    public sealed class AudioClip : Object
    {
    }

    public class TextAsset : Object
    {
        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }
}
