// Stand-in for UnityEngine.UI (Unity UI): Graphic, Image, RawImage and Text; they hold their values, nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public enum HorizontalWrapMode
    {
        Wrap,
        Overflow
    }

    public abstract class Graphic : UIBehaviour
    {
        private Color m_Color = new Color(1f, 1f, 1f, 1f);

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        private Sprite m_Sprite;
        private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }

    public class RawImage : MaskableGraphic
    {
        private Texture m_Texture;

        public Texture texture
        {
            get { return m_Texture; }
            set { m_Texture = value; }
        }
    }

    public class Text : MaskableGraphic
    {
        private string m_Text = "";
        private Font m_Font = new Font("Arial");
        private int m_FontSize = 14;
        private FontStyle m_FontStyle = FontStyle.Normal;
        private TextAnchor m_Alignment = TextAnchor.UpperLeft;
        private HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        public FontStyle fontStyle
        {
            get { return m_FontStyle; }
            set { m_FontStyle = value; }
        }

        public TextAnchor alignment
        {
            get { return m_Alignment; }
            set { m_Alignment = value; }
        }

        public HorizontalWrapMode horizontalOverflow
        {
            get { return m_HorizontalOverflow; }
            set { m_HorizontalOverflow = value; }
        }

        // Estimate: CJK characters are fontSize wide, others half of it; lines wrap at the rect's width; a line is 1.15 fontSize high.
        public virtual float preferredHeight
        {
            get
            {
                if (m_Text.Length == 0)
                {
                    return 0f;
                }
                float width = m_HorizontalOverflow == HorizontalWrapMode.Wrap ? GetComponent<RectTransform>().rect.width : 0f;
                int lines = 0;
                foreach (string paragraph in m_Text.Split('\n'))
                {
                    lines++;
                    float x = 0f;
                    foreach (char c in paragraph)
                    {
                        float w = c >= '\u2E80' ? m_FontSize : m_FontSize * 0.5f;
                        if (width > 0f && x > 0f && x + w > width)
                        {
                            lines++;
                            x = 0f;
                        }
                        x += w;
                    }
                }
                // Unity measures the glyphs with the font; here, with fontSize 20 and a 50-wide
                // rect, each of "abcdef" is 10 wide, so five fit and the sixth wraps: 2 lines, 2 ×
                // 20 × 1.15 = 46.
                return lines * m_FontSize * 1.15f;
            }
        }
    }
}
