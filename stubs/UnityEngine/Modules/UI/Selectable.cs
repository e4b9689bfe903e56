// Part of the stand-in for the Unity engine: UnityEngine.UI selectables (Selectable, Button, Scrollbar).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] protected bool m_Interactable = true;

        protected Selectable()
        {
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>Its own flag and every CanvasGroup above it.</summary>
        internal bool IsInteractable()
        {
            if (!m_Interactable)
            {
                return false;
            }
            // Every CanvasGroup up to the root is checked on each call; Unity's Selectable stops
            // climbing at a group set to ignore its parent groups.
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.interactable)
                {
                    return false;
                }
            }
            return true;
        }

        // Unity's Selectable takes presses (for its colour states); nothing to show here.
        void IPointerDownHandler.OnPointerDown(PointerEventData eventData) { }
        void IPointerUpHandler.OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] protected ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        protected Button()
        {
        }

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button clicks here, unlike Unity's Button, which answers only the left
            // button.
            if (!IsActiveInternal() || !IsInteractable())
            {
                return;
            }
            if (m_OnClick != null)
            {
                m_OnClick.Invoke();
            }
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] protected float m_Value;
        [SerializeField] protected float m_Size = 0.2f;

        protected Scrollbar()
        {
        }

        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp01(value); }
        }

        public float size
        {
            get { return m_Size; }
            set { m_Size = Mathf.Clamp01(value); }
        }
    }
}
