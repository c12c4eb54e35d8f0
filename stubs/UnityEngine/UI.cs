// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events): Text, InputField, Slider, Dropdown,
// Toggle with its group, and Button. Like Unity, their change events fire whenever the value changes,
// also when a script sets it; a person's input comes from the example.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action call) { listeners.Add(call); }
        public void Invoke() { foreach (Action call in listeners.ToArray()) call(); }
    }

    public class UnityEvent<T>
    {
        readonly List<Action<T>> listeners = new List<Action<T>>();
        public void AddListener(Action<T> call) { listeners.Add(call); }
        public void Invoke(T value) { foreach (Action<T> call in listeners.ToArray()) call(value); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : MonoBehaviour
    {
        public string text = "";
        public int fontSize = 14;
        public Color color = Color.white;
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class InputField : MonoBehaviour
    {
        string value = "";
        public Text textComponent;
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();

        public string text
        {
            get { return value; }
            set
            {
                if (textComponent != null) textComponent.text = value;
                if (this.value == value) return;
                this.value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : MonoBehaviour
    {
        float current;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        /// <summary>From 0 to 1.</summary>
        public float value
        {
            get { return current; }
            set
            {
                // This stub always clamps to 0 to 1, while Unity clamps to the slider's minValue
                // and maxValue, which start at 0 and 1, and rounds when wholeNumbers is set.
                value = Mathf.Clamp(value, 0, 1);
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : MonoBehaviour
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        int current;
        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        public int value
        {
            get { return current; }
            set
            {
                value = Math.Max(0, Math.Min(value, options.Count - 1));
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour { }

    public class Toggle : MonoBehaviour
    {
        bool on;
        public ToggleGroup group;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                // Turning one on in a group turns the others off first.
                if (value && group != null)
                    foreach (Toggle other in FindObjectsOfType<Toggle>().Where(t => t != this && t.group == group)) other.isOn = false;
                // Any toggle here can be turned off, even the last one on in its group, while
                // Unity's ToggleGroup, whose allowSwitchOff starts false, keeps one toggle on.
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

// Named by the game's using lines only; a namespace exists for the compiler once it holds a type.
namespace UnityEngine.EventSystems { class Named { } }
namespace UnityEngine.SocialPlatforms { class Named { } }
