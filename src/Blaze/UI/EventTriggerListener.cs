/*
 * Forwards each EventSystems callback the object receives to the public UnityEvent of the same
 * name, passing the event data unchanged. Get attaches the component once per object, and callers
 * then add listeners to the fields they want. Because the class implements every handler
 * interface, an object with it catches all these events, even ones nobody listens to. Parents such
 * as a ScrollRect therefore no longer get drags and scrolls through it.
 */
using Blaze.Framework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Blaze.UI
{
    /// <summary>
    /// Turns every EventSystems callback on its object into a public event, so code and Lua can listen
    /// without implementing the handler interfaces.
    /// </summary>
    public class EventTriggerListener : MonoBehaviour,
        IScrollHandler, ISelectHandler, IUpdateSelectedHandler, ICancelHandler, IDeselectHandler, ISubmitHandler,
        IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler,
        IMoveHandler, IInitializePotentialDragHandler, IDragHandler, IEndDragHandler, IBeginDragHandler, IDropHandler
    {
        /// <summary>
        /// UnityEvent&lt;T0&gt; is abstract, so the fields need this concrete subclass.
        /// </summary>
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        #region Events

        /// <summary>
        /// Each field is created inline, so a handler can invoke it before anyone listens; with no
        /// listeners, Invoke does nothing.
        /// </summary>
        public TriggerEvent Scroll = new TriggerEvent();
        public TriggerEvent Select = new TriggerEvent();
        public TriggerEvent UpdateSelected = new TriggerEvent();
        public TriggerEvent Cancel = new TriggerEvent();
        public TriggerEvent Deselect = new TriggerEvent();
        public TriggerEvent Submit = new TriggerEvent();
        public TriggerEvent PointerClick = new TriggerEvent();
        public TriggerEvent PointerDown = new TriggerEvent();
        public TriggerEvent PointerEnter = new TriggerEvent();
        public TriggerEvent PointerExit = new TriggerEvent();
        public TriggerEvent PointerUp = new TriggerEvent();
        public TriggerEvent Move = new TriggerEvent();
        public TriggerEvent InitializePotentialDrag = new TriggerEvent();
        public TriggerEvent Drag = new TriggerEvent();
        public TriggerEvent EndDrag = new TriggerEvent();
        public TriggerEvent BeginDrag = new TriggerEvent();
        public TriggerEvent Drop = new TriggerEvent();

        #endregion

        #region API

        /// <summary>
        /// The object's listener, added on first use.
        /// </summary>
        public static EventTriggerListener Get(GameObject go)
        {
            // A second Get on the same object returns the first listener, so every caller's
            // listeners share one component.
            return go.GetOrAddComponent<EventTriggerListener>();
        }

        #endregion

        #region Handlers

        /// <summary>
        /// Pointer handlers pass PointerEventData typed as BaseEventData; listeners cast it back to
        /// read position, delta or button.
        /// </summary>
        public void OnScroll(PointerEventData eventData)
        {
            Scroll.Invoke(eventData);
        }

        public void OnSelect(BaseEventData eventData)
        {
            Select.Invoke(eventData);
        }

        /// <summary>
        /// The EventSystem sends this every frame while the object stays selected.
        /// </summary>
        public void OnUpdateSelected(BaseEventData eventData)
        {
            UpdateSelected.Invoke(eventData);
        }

        /// <summary>
        /// Cancel and Submit reach the selected object from the input module's cancel and submit
        /// buttons.
        /// </summary>
        public void OnCancel(BaseEventData eventData)
        {
            Cancel.Invoke(eventData);
        }

        public void OnDeselect(BaseEventData eventData)
        {
            Deselect.Invoke(eventData);
        }

        public void OnSubmit(BaseEventData eventData)
        {
            Submit.Invoke(eventData);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            PointerClick.Invoke(eventData);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            PointerDown.Invoke(eventData);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            PointerEnter.Invoke(eventData);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            PointerExit.Invoke(eventData);
        }

        /// <summary>
        /// Pointer up goes to the object that got the press, even after the pointer has left it.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            PointerUp.Invoke(eventData);
        }

        /// <summary>
        /// AxisEventData carries the move direction; listeners cast to read it.
        /// </summary>
        public void OnMove(AxisEventData eventData)
        {
            Move.Invoke(eventData);
        }

        /// <summary>
        /// Raised on press, before any drag starts.
        /// </summary>
        public void OnInitializePotentialDrag(PointerEventData eventData)
        {
            InitializePotentialDrag.Invoke(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            Drag.Invoke(eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            EndDrag.Invoke(eventData);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            BeginDrag.Invoke(eventData);
        }

        /// <summary>
        /// Drop reaches the object under the pointer when a drag ends, not the object being
        /// dragged.
        /// </summary>
        public void OnDrop(PointerEventData eventData)
        {
            Drop.Invoke(eventData);
        }

        #endregion
    }
}
