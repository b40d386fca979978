// Stand-in for the Unity engine: UnityEngine.UI controls (Button, Slider, InputField, ScrollRect, layout groups); they hold values and draw nothing.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public bool interactable { get; set; } = true;
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    // A click invokes onClick when the button is active and interactable.
    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick { get; set; } = new UnityEvent();
        /// <summary>
        /// Any pointer button clicks here; Unity's Button answers only the left one.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && interactable) onClick.Invoke(); }
    }

    public class Slider : Selectable
    {
        float m_Value;
        public float maxValue { get; set; } = 1f;
        /// <summary>
        /// Clamps to 0 and maxValue, with no minValue, and raises no change event, whereas Unity's
        /// Slider clamps to its minValue and invokes onValueChanged.
        /// </summary>
        public float value { get => m_Value; set => m_Value = Mathf.Clamp(value, 0f, maxValue); }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    // Dragging moves the content by the pointer's travel along the allowed axes.
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        Vector2 m_StartPointer;
        Vector3 m_StartContent;
        public RectTransform content { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public virtual void OnBeginDrag(PointerEventData eventData) { m_StartPointer = eventData.position; m_StartContent = content ? content.localPosition : Vector3.zero; }
        public virtual void OnDrag(PointerEventData eventData)
        {
            var d = eventData.position - m_StartPointer;
            if (content) content.localPosition = m_StartContent + new Vector3(horizontal ? d.x : 0, vertical ? d.y : 0);
        }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public TextAnchor childAlignment { get; set; }
    }

    public class HorizontalLayoutGroup : LayoutGroup { }
    public class VerticalLayoutGroup : LayoutGroup { }
}
