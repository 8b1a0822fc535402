/*
 * Turns Unity's RectTransform size-change callback into a UnityEvent that other code can subscribe
 * to. Get reuses the component already on a GameObject or adds one.
 */
using Blaze.Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Blaze.UI
{
    public class UIBehaviourEventListener : UIBehaviour
    {
        public UnityEvent DimensionsChanged = new UnityEvent();

        public static UIBehaviourEventListener Get(GameObject gameObject)
        {
            return gameObject.GetOrAddComponent<UIBehaviourEventListener>();
        }
        //-------------BELOW calls from UnityEngine---------------

        protected override void OnRectTransformDimensionsChange()
        {
            // This fires whenever the RectTransform's size changes, including during layout
            // passes.
            if (DimensionsChanged != null)
                DimensionsChanged.Invoke();
        }
    }
}
