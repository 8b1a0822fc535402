/*
 * Extends Button with events for pointer down, up, exit and enter, plus one callback that receives
 * this button's GameObject on enter. Each pointer override runs the base Button handling first and
 * then raises its event, but only while the component is active and interactable. A pointer down
 * raises onDown and then the enter events too, so a press also counts as entering the button.
 */
using UnityEngine.Events;
using System;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/PressButton", 100)]
    public class PressButton : Button
    {
        private Button.ButtonClickedEvent m_onDown = new Button.ButtonClickedEvent();

        private Button.ButtonClickedEvent m_onUp = new Button.ButtonClickedEvent();

        private Button.ButtonClickedEvent m_onExit = new Button.ButtonClickedEvent();

        private Button.ButtonClickedEvent m_onEnter = new Button.ButtonClickedEvent();
        /// <summary>
        /// Holds one listener at a time; setting it replaces the previous one, and there is no
        /// getter.
        /// </summary>
        private Action<GameObject> m_onObjectEnter;

        public Button.ButtonClickedEvent onDown
        {
            get { return m_onDown; }
        }

        public Button.ButtonClickedEvent onUp
        {
            get { return m_onUp; }
        }

        public Button.ButtonClickedEvent onExit
        {
            get { return m_onExit; }
        }

        public Button.ButtonClickedEvent onEnter
        {
            get { return m_onEnter; }
        }

        public Action<GameObject> onObjectEnter
        {
            set { m_onObjectEnter = value; }
        }

        public override void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            up();
        }

        public override void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            down();
        }

        public override void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            exit();
        }

        public override void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
            enter();
        }

        /// <summary>
        /// Raising enter after onDown lets a listener that set its state in onDown see the pressed
        /// button as entered.
        /// </summary>
        private void down()
        {
            if (IsActive() == false || IsInteractable() == false)
            {
                return;
            }

            m_onDown.Invoke();
            enter();
        }

        private void up()
        {
            if (IsActive() == false || IsInteractable() == false)
            {
                return;
            }
            m_onUp.Invoke();
        }

        private void exit()
        {
            if (IsActive() == false || IsInteractable() == false)
            {
                return;
            }

            m_onExit.Invoke();
        }

        private void enter()
        {
            if (IsActive() == false || IsInteractable() == false)
            {
                return;
            }

            m_onEnter.Invoke();
            // Sits after the active and interactable gate, so a button that fails the gate reports
            // no entry.
            if (m_onObjectEnter != null)
            {
                m_onObjectEnter(gameObject);
            }
        }
    }
}
