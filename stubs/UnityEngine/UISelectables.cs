// Stand-in for the Unity engine: UnityEngine.UI controls (Selectable, Button, Toggle, Slider, Scrollbar, InputField, Dropdown) as plain state with their events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        /// <summary>
        /// Only the disabled color is kept; Unity's ColorBlock also holds normal, highlighted,
        /// pressed and selected colors, a color multiplier and a fade duration.
        /// </summary>
        public Color disabledColor;

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            disabledColor = new Color(0.78431374f, 0.78431374f, 0.78431374f, 0.5019608f)
        };
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public ColorBlock colors { get => m_Colors; set => m_Colors = value; }

        public virtual bool IsActive() => isActiveAndEnabled;

        // What a left click does; the engine's pointer code calls it on an interactable, active control.
        internal virtual void HostClick() { }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        internal override void HostClick() { m_OnClick.Invoke(); }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }

        internal override void HostClick() { isOn = !isOn; }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        // From 0 to 1, as a slider's default range.
        public virtual float value
        {
            get => m_Value;
            set { float v = Mathf.Clamp01(value); if (m_Value == v) return; m_Value = v; m_OnValueChanged.Invoke(v); }
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] float m_Value;

        /// <summary>
        /// Setting the value raises no event here, unlike Unity, whose Scrollbar invokes
        /// onValueChanged.
        /// </summary>
        public float value { get => m_Value; set => m_Value = Mathf.Clamp01(value); }
    }

    public class InputField : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        OnValidateInput m_OnValidateInput;

        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public OnValidateInput onValidateInput { get => m_OnValidateInput; set => m_OnValidateInput = value; }

        public string text
        {
            get => m_Text;
            set { string v = value ?? ""; if (m_Text == v) return; m_Text = v; m_OnValueChanged.Invoke(v); }
        }

        /// <summary>
        /// Empty here; in Unity it focuses the field so typing goes into it.
        /// </summary>
        public void ActivateInputField() { }

        // Typing: each char goes through onValidateInput (a returned '\0' drops it), then into text.
        internal void HostType(string s)
        {
            foreach (char c in s)
            {
                char added = m_OnValidateInput != null ? m_OnValidateInput(m_Text, m_Text.Length, c) : c;
                if (added != '\0') text = m_Text + added;
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public int value
        {
            get => m_Value;
            set
            {
                int v = Mathf.Clamp(value, 0, Math.Max(0, m_Options.Count - 1));
                if (m_Value == v) return;
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }

        public void AddOptions(List<string> options)
        {
            foreach (string s in options) m_Options.Add(new OptionData(s));
        }
    }
}
