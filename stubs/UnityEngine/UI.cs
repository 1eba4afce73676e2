// Plain stand-in for the Unity engine's UI, event system, TextMesh Pro and Anima2D, written from
// this project's calls: the host calls the pointer handlers and reads what the scripts set.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
    public class PointerEventData {
        public enum InputButton { Left, Right, Middle }

        public InputButton button;
        public Vector2 position;
        public Camera pressEventCamera;
        public bool useDragThreshold = true;
    }

    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI {
    public class Slider : Behaviour {
        float value;
        public float normalizedValue { get { return value; } set { this.value = Mathf.Clamp01(value); } }
    }

    public class Button : Behaviour {
        public readonly ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) { listeners.Add(call); }
            public void Invoke() { foreach (var call in listeners.ToArray()) { call(); } }
        }
    }
}

namespace TMPro {
    public class TMP_Text : UnityEngine.Behaviour {
        public string text;
    }
}

namespace Anima2D {
    public class Ik2D : UnityEngine.Behaviour { }
}
