// Stand-in for UnityEngine.UI: Text, Image, Button, Toggle, ToggleGroup, Slider and GridLayoutGroup keep their values; Button, Toggle and Slider invoke their listeners.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        public TextAnchor alignment;
        /// <summary>
        /// Does nothing, as there is no rendering to rebuild; Unity marks the text for rebuild.
        /// </summary>
        public void SetAllDirty() { }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable)
                onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        /// <summary>
        /// A plain field: a toggle joins the group only at OnEnable, whereas Unity's group setter
        /// registers it at once.
        /// </summary>
        public ToggleGroup group;
        bool on;

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value)
                    return;
                on = value;
                if (on && group != null)
                    foreach (Toggle t in group.toggles.ToArray())
                        if (t != this)
                            t.isOn = false;
                onValueChanged.Invoke(on);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!interactable || (on && group != null && !group.allowSwitchOff))
                return;
            isOn = !isOn;
        }

        void OnEnable()
        {
            if (group != null && !group.toggles.Contains(this))
                group.toggles.Add(this);
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        internal List<Toggle> toggles = new List<Toggle>();
        public bool allowSwitchOff;

        public IEnumerable<Toggle> ActiveToggles()
        {
            foreach (Toggle t in toggles)
                if (t && t.isOn)
                    yield return t;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue;
        public float maxValue = 1;
        public bool wholeNumbers;
        float current;

        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(wholeNumbers ? Mathf.Round(value) : value, minValue, maxValue);
                if (v == current)
                    return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    /// <summary>
    /// Holds values only and arranges no children, unlike Unity's grid layout.
    /// </summary>
    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public RectOffset padding = new RectOffset();
    }
}
