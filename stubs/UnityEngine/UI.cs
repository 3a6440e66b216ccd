// Stand-in for Unity's UI and TextMeshPro: plain holders of what a screen shows, and the events
// that the host program wires to buttons and sliders as a Unity scene does.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private readonly List<Action> listeners = new List<Action>();

        public void AddListener(Action call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (Action call in listeners) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Slider : Behaviour
    {
        public float value;
        public Events.UnityEvent onValueChanged = new Events.UnityEvent();
    }

    public class Button : Behaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
        public UnityEngine.Color color = UnityEngine.Color.white;
        public float fontSize = 36f;
    }
}
