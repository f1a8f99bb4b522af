// Stand-in for the Unity engine (UnityEngine.UI.InputField): keeps the text (cut to characterLimit), shows it in its
// textComponent, raises onValueChanged when it changes and onEndEdit when the host ends an edit (EventSystem.Type).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private int m_CharacterLimit;
        [SerializeField] private Text m_TextComponent;
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();

        public string text
        {
            get { return m_Text; }
            set
            {
                var v = value ?? string.Empty;
                if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit)
                {
                    v = v.Substring(0, m_CharacterLimit);
                }
                if (m_Text == v)
                {
                    return;
                }
                m_Text = v;
                if (textComponent != null)
                {
                    textComponent.text = m_Text;
                }
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        /// <summary>The Text that shows the text; in a placeholder prefab, the field's text child (Text), not its Label or
        /// Placeholder.</summary>
        public Text textComponent
        {
            get
            {
                if (m_TextComponent == null && gameObject.m_Placeholder)
                {
                    m_TextComponent = transform.Find("Text").GetComponent<Text>();
                }
                return m_TextComponent;
            }
            set { m_TextComponent = value; }
        }

        /// <summary>The most characters the text holds; 0 for no limit.</summary>
        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set
            {
                m_CharacterLimit = Math.Max(0, value);
                text = m_Text;
            }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        /// <summary>The older name of onValueChanged.</summary>
        public OnChangeEvent onValueChange
        {
            get { return onValueChanged; }
            set { onValueChanged = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        /// <summary>Moves the caret to the end; there is no caret shown here.</summary>
        public void MoveTextEnd(bool shift)
        {
        }
    }
}
