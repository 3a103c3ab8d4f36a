// Stand-in for Unity: the UI components, events and pointer handlers that the game's scripts use.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToArray()) l(arg0); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }

    public class PointerEventData
    {
        public Vector2 position;
    }
}

namespace UnityEngine.UI
{
    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on;

        /// <summary>Setting a new value calls the listeners.</summary>
        public bool isOn
        {
            get { return on; }
            set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
        }
    }

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Slider : Selectable
    {
        public float minValue = 0f;
        public float maxValue = 1f;
        float current;
        /// <summary>
        /// Clamps with no change event, while Unity's Slider also calls its onValueChanged
        /// listeners and can round to whole numbers.
        /// </summary>
        public float value { get { return current; } set { current = Mathf.Clamp(value, minValue, maxValue); } }
    }

    /// <summary>The view is the ScrollRect's own RectTransform. Normalized position 0 puts the content at 0 (the
    /// bottom, or the left), 1 at −(content size − view size).</summary>
    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;

        float Range(int axis)
        {
            var view = (RectTransform)transform;
            float r = axis == 0 ? content.sizeDelta.x - view.sizeDelta.x : content.sizeDelta.y - view.sizeDelta.y;
            return r > 0 ? r : 0;
        }

        float Get(int axis)
        {
            float range = Range(axis);
            float p = axis == 0 ? content.anchoredPosition.x : content.anchoredPosition.y;
            return range > 0 ? -p / range : 0;
        }

        void Set(int axis, float value)
        {
            var p = content.anchoredPosition;
            if (axis == 0) p.x = -value * Range(0); else p.y = -value * Range(1);
            content.anchoredPosition = p;
        }

        public float verticalNormalizedPosition { get { return Get(1); } set { Set(1, value); } }
        public float horizontalNormalizedPosition { get { return Get(0); } set { Set(0, value); } }
        /// <summary>
        /// Does nothing here because this ScrollRect has no inertia or velocity, while Unity's
        /// stops any scrolling still in motion.
        /// </summary>
        public void StopMovement() { }
    }
}
