// Stand-in for UnityEngine.UI (Unity UI): Selectable, Button, Toggle, ToggleGroup, InputField and Dropdown.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct SpriteState
    {
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        private bool m_Interactable = true;
        private SpriteState m_SpriteState;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public SpriteState spriteState
        {
            get { return m_SpriteState; }
            set { m_SpriteState = value; }
        }

        /// <summary>
        /// Only the flag counts in this stub; Unity's Selectable also reports false when a
        /// CanvasGroup above it is not interactable.
        /// </summary>
        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        /// <summary>
        /// eventData is ignored here; Unity's Button reacts only to the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                m_OnClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool m_IsOn;
        private ToggleGroup m_Group;
        private ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set { m_Group = value; }
        }

        // As in Unity: in a group that does not allow switching off, the toggle that is on stays on; turning one on turns the others off first.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                bool wasOn = m_IsOn;
                m_IsOn = value;
                if (m_Group != null && IsActive() && (m_IsOn || (!m_Group.allowSwitchOff && !m_Group.AnyTogglesOn())))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
                if (m_IsOn != wasOn)
                {
                    m_OnValueChanged.Invoke(m_IsOn);
                }
            }
        }

        /// <summary>
        /// eventData is ignored here; Unity's Toggle reacts only to the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        private bool m_AllowSwitchOff;

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        // The active toggles of this group, found in the live scene (Unity keeps them registered while enabled).
        public System.Collections.Generic.List<Toggle> ActiveToggles()
        {
            // Every active toggle of the group is returned, whether on or off; Unity's
            // ActiveToggles yields only the toggles that are on.
            var toggles = new System.Collections.Generic.List<Toggle>();
            foreach (GameObject root in UnityStandIn.Loop.Roots)
            {
                foreach (Toggle t in root.transform.GetComponentsInChildren<Toggle>())
                {
                    if (t.group == this && t.IsActive())
                    {
                        toggles.Add(t);
                    }
                }
            }
            return toggles;
        }

        public bool AnyTogglesOn()
        {
            return ActiveToggles().Exists(t => t.isOn);
        }

        /// <summary>
        /// No check that toggle belongs to this group; Unity throws an ArgumentException when it
        /// does not.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in ActiveToggles())
            {
                if (t != toggle)
                {
                    t.isOn = false;
                }
            }
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public class SubmitEvent : UnityEvent<string>
        {
        }

        private string m_Text = "";
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        private SubmitEvent m_OnEndEdit = new SubmitEvent();

        public string text
        {
            get { return m_Text; }
            // No character limit or character validation is applied here, unlike Unity's
            // InputField.
            set
            {
                value = value ?? "";
                if (m_Text == value)
                {
                    return;
                }
                m_Text = value;
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }
    }

    // Opening shows no option list here: a click opens it (the blocker covers the root canvas), a click on the blocker closes it.
    public class Dropdown : Selectable, IPointerClickHandler
    {
        private Image m_CaptionImage;
        private int m_Value;
        [System.NonSerialized] private GameObject m_Blocker;

        public Image captionImage
        {
            get { return m_CaptionImage; }
            set { m_CaptionImage = value; }
        }

        /// <summary>
        /// The value is stored as given; Unity clamps it to the option range, refreshes the caption
        /// and invokes onValueChanged.
        /// </summary>
        public int value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Show();
        }

        public void Show()
        {
            if (!IsActive() || !IsInteractable() || m_Blocker != null)
            {
                return;
            }
            Canvas rootCanvas = null;
            for (Transform t = transform; t != null; t = t.parent)
            {
                Canvas c = t.GetComponent<Canvas>();
                if (c != null)
                {
                    rootCanvas = c;
                }
            }
            m_Blocker = CreateBlocker(rootCanvas);
        }

        public void Hide()
        {
            if (m_Blocker != null)
            {
                DestroyBlocker(m_Blocker);
            }
            m_Blocker = null;
        }

        protected virtual GameObject CreateBlocker(Canvas rootCanvas)
        {
            GameObject blocker = new GameObject("Blocker");
            blocker.transform.SetParent(rootCanvas != null ? rootCanvas.transform : transform.root);
            blocker.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
            blocker.AddComponent<Button>().onClick.AddListener(Hide);
            return blocker;
        }

        protected virtual void DestroyBlocker(GameObject blocker)
        {
            Destroy(blocker);
        }
    }
}
