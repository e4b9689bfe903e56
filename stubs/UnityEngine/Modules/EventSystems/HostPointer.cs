// Part of the stand-in for the Unity engine: stand-in-only host entry that sends UI pointer events to a named object.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// The host's finger on the UI, routed as Unity's input module routes a pointer that lands on the
    /// given object: each event goes to the nearest object, from this one up through its parents, that
    /// has an enabled handler for it, and to every handler there. The pointer does not reach an object
    /// that is inactive or under a CanvasGroup with blocksRaycasts off. A Button invokes onClick only
    /// when it and the CanvasGroups above it are interactable.
    /// Each call returns true when something in the game received the event (an engine no-op such as
    /// an EventTrigger without entries, or a non-interactable Button, does not count).
    /// </summary>
    public static class HostPointer
    {
        private static GameObject s_pressed;

        public static bool Click(GameObject target)
        {
            if (!Reachable(target))
            {
                return false;
            }
            bool acted = Down(target);
            GameObject pressed = s_pressed;
            acted |= Up(target);
            if (!Reachable(target))
            {
                return acted;
            }
            // As in Unity, the click goes only to the object that took the press.
            GameObject clickTarget = HandlerObject<IPointerClickHandler>(target);
            if (clickTarget != null && clickTarget == pressed)
            {
                var data = new PointerEventData();
                acted |= Execute<IPointerClickHandler>(clickTarget, h => h.OnPointerClick(data));
            }
            return acted;
        }

        public static bool Down(GameObject target)
        {
            s_pressed = null;
            if (!Reachable(target))
            {
                return false;
            }
            var data = new PointerEventData();
            GameObject downTarget = HandlerObject<IPointerDownHandler>(target);
            bool acted = false;
            if (downTarget != null)
            {
                acted = Execute<IPointerDownHandler>(downTarget, h => h.OnPointerDown(data));
            }
            s_pressed = downTarget != null ? downTarget : HandlerObject<IPointerClickHandler>(target);
            return acted;
        }

        /// <summary>Goes to the object that took the last press, else to the given object's handler.</summary>
        public static bool Up(GameObject target)
        {
            GameObject upTarget = s_pressed;
            s_pressed = null;
            if (upTarget == null)
            {
                if (!Reachable(target))
                {
                    return false;
                }
                upTarget = HandlerObject<IPointerUpHandler>(target);
                if (upTarget == null)
                {
                    return false;
                }
            }
            var data = new PointerEventData();
            return Execute<IPointerUpHandler>(upTarget, h => h.OnPointerUp(data));
        }

        /// <summary>Begin drag, one drag by `delta` (screen pixels) and end drag, on the drag handler's object.</summary>
        public static bool Drag(GameObject target, Vector2 delta)
        {
            if (!Reachable(target))
            {
                return false;
            }
            GameObject dragTarget = HandlerObject<IDragHandler>(target);
            if (dragTarget == null)
            {
                return false;
            }
            var data = new PointerEventData();
            bool acted = Execute<IBeginDragHandler>(dragTarget, h => h.OnBeginDrag(data));
            data.delta = delta;
            acted |= Execute<IDragHandler>(dragTarget, h => h.OnDrag(data));
            data.delta = new Vector2(0f, 0f);
            acted |= Execute<IEndDragHandler>(dragTarget, h => h.OnEndDrag(data));
            return acted;
        }

        /// <summary>Active, and no CanvasGroup above it blocks raycasts.</summary>
        private static bool Reachable(GameObject target)
        {
            if (target == null || !target.activeInHierarchy)
            {
                return false;
            }
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.blocksRaycasts)
                {
                    return false;
                }
            }
            return true;
        }

        private static GameObject HandlerObject<T>(GameObject target) where T : class, IEventSystemHandler
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Count > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        private static List<Component> Handlers<T>(GameObject go) where T : class, IEventSystemHandler
        {
            var result = new List<Component>();
            foreach (Component c in go.GetComponents<Component>())
            {
                if (!(c is T))
                {
                    continue;
                }
                var behaviour = c as Behaviour;
                if (behaviour != null && !(behaviour.enabled && behaviour.gameObject.activeInHierarchy))
                {
                    continue;
                }
                result.Add(c);
            }
            return result;
        }

        private static bool Execute<T>(GameObject go, Action<T> send) where T : class, IEventSystemHandler
        {
            bool acted = false;
            foreach (Component c in Handlers<T>(go))
            {
                if (Counts(c, typeof(T)))
                {
                    acted = true;
                }
                try
                {
                    send(c as T);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
            return acted;
        }

        /// <summary>Whether a handler does something: the game's own do; the engine's do only when they act.</summary>
        private static bool Counts(Component c, Type handler)
        {
            if (c is EventTrigger)
            {
                return false;
            }
            var button = c as Button;
            if (button != null)
            {
                return handler == typeof(IPointerClickHandler) && button.IsInteractable();
            }
            if (c is Selectable)
            {
                return false;
            }
            return true;
        }
    }
}
