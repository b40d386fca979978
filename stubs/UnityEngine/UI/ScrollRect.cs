// Stand-in for the Unity engine: UnityEngine.UI.ScrollRect (drag moves the content; positions are plain numbers).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        [NonSerialized] bool m_Dragging;
        [NonSerialized] Vector2 m_StartPointer, m_StartContent;
        Vector2 m_Normalized = new Vector2(0, 1);

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public float elasticity { get; set; } = 0.1f;
        public bool inertia { get; set; } = true;
        public float decelerationRate { get; set; } = 0.135f;
        public float scrollSensitivity { get; set; } = 1f;
        public Scrollbar horizontalScrollbar { get; set; }
        public Scrollbar verticalScrollbar { get; set; }
        public ScrollbarVisibility horizontalScrollbarVisibility { get; set; }
        public ScrollbarVisibility verticalScrollbarVisibility { get; set; }
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public bool isDragging => m_Dragging;

        public Vector2 normalizedPosition { get => m_Normalized; set => SetNormalized(value); }
        public float horizontalNormalizedPosition { get => m_Normalized.x; set => SetNormalized(new Vector2(value, m_Normalized.y)); }
        public float verticalNormalizedPosition { get => m_Normalized.y; set => SetNormalized(new Vector2(m_Normalized.x, value)); }
        void SetNormalized(Vector2 v)
        {
            if (movementType == MovementType.Clamped) v = new Vector2(Mathf.Clamp01(v.x), Mathf.Clamp01(v.y));
            if (v == m_Normalized) return;
            m_Normalized = v;
            if (horizontalScrollbar) horizontalScrollbar.SetValueWithoutNotify(v.x);
            if (verticalScrollbar) verticalScrollbar.SetValueWithoutNotify(v.y);
            m_OnValueChanged.Invoke(v);
        }

        public void StopMovement() => velocity = Vector2.zero;
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) => velocity = Vector2.zero;
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            m_Dragging = true; m_StartPointer = eventData.position;
            m_StartContent = m_Content ? m_Content.anchoredPosition : Vector2.zero;
        }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || !IsActive()) return;
            var d = eventData.position - m_StartPointer;
            if (!horizontal) d.x = 0;
            if (!vertical) d.y = 0;
            if (m_Content) m_Content.anchoredPosition = m_StartContent + d;
            UpdateNormalized();
        }
        public virtual void OnEndDrag(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) m_Dragging = false; }
        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive() || !m_Content) return;
            var d = data.scrollDelta * scrollSensitivity; d.y *= -1;
            if (!horizontal) d.x = 0;
            if (!vertical) d.y = 0;
            m_Content.anchoredPosition += d;
            UpdateNormalized();
        }

        // Normalized position from the content offset against the room it has to move in the viewport.
        void UpdateNormalized()
        {
            if (!m_Content) return;
            var view = (m_Viewport ? m_Viewport : transform as RectTransform)?.rect.size ?? Vector2.zero;
            var room = m_Content.rect.size - view;
            var p = m_Content.anchoredPosition;
            SetNormalized(new Vector2(room.x > 0 ? -p.x / room.x : 0, room.y > 0 ? 1 - p.y / room.y : 1));
        }
    }
}
