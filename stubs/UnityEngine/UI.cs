// Stand-in for Unity's UI and event-system types (Button, Text, Image, the pointer handlers) and
// for the empty UnityEngine.AI and UnityEngine.Networking namespaces that the scripts import.
// It is not Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call) => listeners.Add(call);

            public void Invoke() => listeners.ToList().ForEach(call => call());
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Image : MonoBehaviour
    {
        public Color color = new Color(1, 1, 1, 1);
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}

namespace UnityEngine.AI
{
}

namespace UnityEngine.Networking
{
}
