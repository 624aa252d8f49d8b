// Stand-in for the Unity engine: UnityEngine.Events, UnityEngine.EventSystems and UnityEngine.UI.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events {
    /// <summary>
    /// Minimal event and UI types; listeners run in the order added.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke() { foreach (UnityAction c in calls.ToArray()) c(); }
    }

    public class UnityEvent<T0> : UnityEventBase {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.EventSystems {
    public class PointerEventData { }
}

namespace UnityEngine.UI {
    public class Graphic : MonoBehaviour {
        public Color color = Color.white;
    }

    public class Image : Graphic {
        public Sprite sprite;
    }

    public class Text : Graphic {
        public string text = "";
    }

    public class Selectable : MonoBehaviour { }

    public class Button : Selectable {
        public UnityEvent onClick = new UnityEvent();
        public virtual void OnPointerClick(PointerEventData eventData) {
            // Ignores eventData, so any pointer button clicks, unlike Unity, which reacts only to
            // the left button and also requires interactable.
            if (enabled && gameObject.activeInHierarchy) onClick.Invoke();
        }
    }

    public class Toggle : Selectable {
        [SerializeField] bool m_IsOn;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        public bool isOn {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
    }

    public class Slider : Selectable {
        [SerializeField] float m_Value;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        public float value {
            get => m_Value;
            set { value = Mathf.Clamp01(value); if (m_Value == value) return; m_Value = value; onValueChanged.Invoke(value); }
        }
        /// <summary>
        /// Empty here, unlike Unity, where pointer down moves the value to the pointer.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    public class ScrollRect : MonoBehaviour {
        public RectTransform content;
        public float verticalNormalizedPosition = 1f;
    }

    public class LayoutElement : MonoBehaviour {
        public float preferredWidth;
    }

    public class AspectRatioFitter : MonoBehaviour {
        public enum AspectMode { EnvelopeParent }
        public AspectMode aspectMode;
        public float aspectRatio;
    }
}
