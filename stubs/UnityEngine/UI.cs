// Stand-in for the Unity engine: the UI widgets. Setters fire their events only when the value changes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        string value = "";

        public string text
        {
            get => value;
            set => this.value = value ?? "";
        }

        public FontStyle fontStyle { get; set; }

        // At the default font size: 14 for a wide (CJK) character, 7 for others.
        public float preferredWidth => value.Sum(c => c >= 0x2E80 ? 14f : 7f);
    }

    public class Image : Graphic
    {
        /// <summary>
        /// Any value is kept here, while Unity clamps the fill amount to 0 to 1.
        /// </summary>
        public float fillAmount { get; set; } = 1;
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;

        public Graphic targetGraphic { get; set; }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; private set; } = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        bool on;

        // A toggle on a child of a ToggleGroup's object belongs to that group, which keeps one toggle on.
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                var group = transform.parent?.gameObject.Get(typeof(ToggleGroup), false) as ToggleGroup;
                var others = group?.ActiveToggles().Where(t => t != this).ToList();
                if (!value && others?.Count == 0) return;
                on = value;
                if (value) others?.ForEach(t => t.isOn = false);
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        public IEnumerable<Toggle> ActiveToggles() =>
            transform.children.Select(c => c.gameObject.Get(typeof(Toggle), false) as Toggle).Where(t => t is not null && t.isOn).ToList();
    }

    public class InputField : Selectable
    {
        public UnityEvent<string> onValueChanged { get; private set; } = new UnityEvent<string>();

        // Shown by, and kept in, the Text on the same object.
        public string text
        {
            get => GetComponent<Text>().text;
            set
            {
                if (text == (value ?? "")) return;
                GetComponent<Text>().text = value;
                onValueChanged.Invoke(text);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        float current;

        public UnityEvent<float> onValueChanged { get; private set; } = new UnityEvent<float>();

        public float value
        {
            get => current;
            set
            {
                value = Math.Max(0, Math.Min(1, value));
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : Selectable
    {
        int current;

        public UnityEvent<int> onValueChanged { get; private set; } = new UnityEvent<int>();

        public int value
        {
            get => current;
            set
            {
                // Any integer is kept here, while Unity clamps the value to the range of the
                // dropdown's options.
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    // Laid out as Unity's default scroll view: Viewport, and Content under it.
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform viewport => (RectTransform)transform.Find("Viewport");

        public RectTransform content => (RectTransform)transform.Find("Viewport/Content");

        /// <summary>
        /// Only stored here: setting it neither moves the content nor fires onValueChanged, as
        /// Unity's ScrollRect does.
        /// </summary>
        public float verticalNormalizedPosition { get; set; }

        public UnityEvent<Vector2> onValueChanged { get; private set; } = new UnityEvent<Vector2>();
    }

    /// <summary>
    /// Lays nothing out here, unlike Unity's, which places and sizes the children.
    /// </summary>
    public class VerticalLayoutGroup : MonoBehaviour
    {
    }

    public class Outline : MonoBehaviour
    {
    }
}
