// Stands in for Unity's UI controls (UnityEngine.UI): Selectable, Button, InputField, Dropdown, Slider, Scrollbar.
// The host acts as the user: it sets their values and presses buttons with Button.Click(). As in Unity, a new
// value of a slider or scrollbar raises its onValueChanged.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        // Host helper (not Unity's): a user's click, which reaches onClick only on an interactable, active, enabled button.
        public void Click()
        {
            if (interactable && IsRunning) onClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        public List<OptionData> options = new List<OptionData>();
        public int value;

        public void AddOptions(List<string> options)
        {
            foreach (string option in options) this.options.Add(new OptionData(option));
        }
    }

    // The stand-in's common part of Slider and Scrollbar: a value whose changes raise onValueChanged.
    public abstract class ValueSelectable : Selectable
    {
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        float current;

        public float value
        {
            get => current;
            set
            {
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : ValueSelectable { }

    public class Scrollbar : ValueSelectable { }
}
