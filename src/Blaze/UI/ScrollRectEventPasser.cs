/*
 * Forwards drag and scroll events from this object to Target. Events arrive through its
 * EventTriggerListener and are resent to Target with SendMessage, using the handler method names
 * of Unity's event interfaces. Forwarding is on only while the component is enabled. This lets one
 * gesture reach both a parent ScrollRect and another object, as the diagram shows.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Blaze.UI
{
    //       ScrollRect
    //       /
    // EventPasser
    //      \
    //       Target
    public class ScrollRectEventPasser : MonoBehaviour
    {
        public GameObject Target;

        private EventTriggerListener mListener;

        private void Awake()
        {
            // This is fetched in Awake because OnEnable, which runs after Awake, needs the
            // listener to exist.
            mListener = EventTriggerListener.Get(gameObject);
        }

        /// <summary>
        /// Removing the handlers here pairs with adding them in OnEnable, so repeated enable cycles
        /// never leave duplicate handlers.
        /// </summary>
        private void OnDisable()
        {
            mListener.BeginDrag.RemoveListener(onBeginDrag);
            mListener.EndDrag.RemoveListener(onEndDrag);
            mListener.Drag.RemoveListener(onDrag);
            mListener.InitializePotentialDrag.RemoveListener(onPotentialDrag);
            mListener.Scroll.RemoveListener(onScroll);
        }

        private void OnEnable()
        {
            mListener.BeginDrag.AddListener(onBeginDrag);
            mListener.EndDrag.AddListener(onEndDrag);
            mListener.Drag.AddListener(onDrag);
            mListener.InitializePotentialDrag.AddListener(onPotentialDrag);
            mListener.Scroll.AddListener(onScroll);
        }

        private void onBeginDrag(BaseEventData e)
        {
            // With no Target, the event is dropped. Otherwise SendMessage calls the matching
            // method on every script attached to Target.
            if (Target != null)
                Target.SendMessage("OnBeginDrag", e);
        }

        private void onDrag(BaseEventData e)
        {
            if (Target != null)
                Target.SendMessage("OnDrag", e);
        }

        private void onEndDrag(BaseEventData e)
        {
            if (Target != null)
                Target.SendMessage("OnEndDrag", e);
        }

        private void onPotentialDrag(BaseEventData e)
        {
            if (Target != null)
                Target.SendMessage("OnInitializePotentialDrag", e);
        }

        private void onScroll(BaseEventData e)
        {
            if (Target != null)
                Target.SendMessage("OnScroll", e);
        }
    }
}
