// Stand-in for UnityEngine.UI (Unity UI): CanvasScaler, ScrollRect, ContentSizeFitter and the layout groups; they hold values, nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        private float m_MatchWidthOrHeight;
        private Vector2 m_ReferenceResolution = new Vector2(800f, 600f);

        public float matchWidthOrHeight
        {
            get { return m_MatchWidthOrHeight; }
            set { m_MatchWidthOrHeight = value; }
        }

        public Vector2 referenceResolution
        {
            get { return m_ReferenceResolution; }
            set { m_ReferenceResolution = value; }
        }
    }

    // Nothing scrolls by itself here, so the velocity only changes when set.
    public class ScrollRect : UIBehaviour, IEndDragHandler
    {
        public class ScrollRectEvent : UnityEngine.Events.UnityEvent<Vector2>
        {
        }

        private float m_VerticalNormalizedPosition = 1f;
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        // A swipe pulls the list past its end (up: below 0, down: above 1) and reports that position.
        public void OnEndDrag(PointerEventData eventData)
        {
            float y = eventData.delta.y > 0 ? -eventData.delta.y / 500f : 1f - eventData.delta.y / 500f;
            m_OnValueChanged.Invoke(new Vector2(0f, y));
        }

        public Vector2 velocity { get; set; }

        public float verticalNormalizedPosition
        {
            get { return m_VerticalNormalizedPosition; }
            set { m_VerticalNormalizedPosition = Mathf.Clamp01(value); }
        }

        public virtual void StopMovement()
        {
            velocity = new Vector2(0f, 0f);
        }
    }

    // Sizes its rect to the preferred size of the Text on the same object (the only layout element here).
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode
        {
            Unconstrained,
            MinSize,
            PreferredSize
        }

        private FitMode m_HorizontalFit;
        private FitMode m_VerticalFit;

        public FitMode horizontalFit
        {
            get { return m_HorizontalFit; }
            set { m_HorizontalFit = value; }
        }

        public virtual void SetLayoutVertical()
        {
            if (m_VerticalFit == FitMode.Unconstrained)
            {
                return;
            }
            Text text = GetComponent<Text>();
            float height = m_VerticalFit == FitMode.PreferredSize && text != null ? text.preferredHeight : 0f;
            GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        // Only VerticalLayoutGroup places its children here.
        public virtual void SetLayoutVertical()
        {
        }
    }

    public class VerticalLayoutGroup : LayoutGroup
    {
        private float m_Spacing;

        // Stacks the active children from the top, each at its own height.
        public override void SetLayoutVertical()
        {
            float y = 0f;
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                if (!child.gameObject.activeSelf)
                {
                    continue;
                }
                RectTransform rt = child.GetComponent<RectTransform>();
                rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, -y);
                y += rt.rect.height + m_Spacing;
            }
        }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        private Vector2 m_Spacing;

        public Vector2 spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }
    }
}
