// Stand-in for Unity UI's Selectable, Button, InputField, Dropdown and ScrollRect (Unity is not here): they hold their values and fire their events as Unity's do.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && !g.interactable) return false;
                    if (g.enabled && g.ignoreParentGroups) return true;
                }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        /// <summary>
        /// eventData is ignored here, so a click with any pointer button invokes onClick; Unity's
        /// Button reacts only to the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && IsInteractable()) m_OnClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [SerializeField] string m_Text = "";
        [SerializeField] Text m_TextComponent;
        [SerializeField] Graphic m_Placeholder;
        [SerializeField] OnChangeEvent m_OnValueChanged = new();
        [SerializeField] SubmitEvent m_OnEndEdit = new();

        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public Text textComponent { get => m_TextComponent; set { m_TextComponent = value; UpdateLabel(); } }
        public Graphic placeholder { get => m_Placeholder; set { m_Placeholder = value; UpdateLabel(); } }

        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (m_Text == value) return;
                m_Text = value;
                UpdateLabel();
                m_OnValueChanged.Invoke(value);
            }
        }

        protected override void OnEnable() { base.OnEnable(); UpdateLabel(); }

        void UpdateLabel()
        {
            if (m_TextComponent != null) m_TextComponent.text = m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = m_Text.Length == 0;
        }

        // No keyboard focus here: the host's `type` command enters the text.
        public void OnSelect(BaseEventData eventData) { }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public Sprite image;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] Text m_CaptionText;
        [SerializeField] List<OptionData> m_Options = new();
        [SerializeField] int m_Value;
        [SerializeField] DropdownEvent m_OnValueChanged = new();

        public List<OptionData> options { get => m_Options; set { m_Options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        // The caption label that every Dropdown has as its child.
        public Text captionText
        {
            get
            {
                // With no caption assigned, this stub creates a Label child holding a Text and
                // shows the current option in it, whereas Unity's getter returns the field as it
                // is, null included.
                if (m_CaptionText == null)
                {
                    var label = new GameObject("Label", typeof(RectTransform));
                    label.transform.SetParent(transform, false);
                    m_CaptionText = label.AddComponent<Text>();
                    RefreshShownValue();
                }
                return m_CaptionText;
            }
            set { m_CaptionText = value; RefreshShownValue(); }
        }

        public int value
        {
            get => m_Value;
            set
            {
                if (m_Options.Count == 0 || value == m_Value) return;
                m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
                RefreshShownValue();
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        public void RefreshShownValue()
        {
            if (m_CaptionText != null) m_CaptionText.text = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value].text : "";
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [SerializeField] float m_VerticalNormalizedPosition = 1f;
        /// <summary>
        /// Only the stored number changes here; in Unity the setter moves the content, and the
        /// value read back comes from where the content sits.
        /// </summary>
        public float verticalNormalizedPosition { get => m_VerticalNormalizedPosition; set => m_VerticalNormalizedPosition = value; }
    }
}
