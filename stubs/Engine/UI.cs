// Stand-in for UnityEngine.UI and UnityEngine.Events as far as the scripts call them.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
    }

}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        Sprite m_Override;
        public Sprite overrideSprite { get { return m_Override ?? sprite; } set { m_Override = value; } }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = string.Empty;
        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
        /// <summary>What a click on an interactable, active button does.</summary>
        public void Click()
        {
            if (interactable && enabled && gameObject.activeInHierarchy) m_OnClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        public float maxValue = 1f;
        [SerializeField] float m_Value;
        /// <summary>
        /// Clamps to 0 through maxValue, with no minValue, no whole-number rounding and no change
        /// event, unlike Unity's Slider.
        /// </summary>
        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp(value, 0f, maxValue); } }
    }

    public class InputField : Selectable
    {
        [SerializeField] string m_Text = string.Empty;
        public string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
    }
}
