/*
 * Passes mouse presses and releases on this object's collider on to static events. Unity calls
 * OnMouseDown and OnMouseUp itself, and each event is raised only when it has subscribers.
 */
using UnityEngine;

namespace GARVETEC.Minigames.WonderWoman
{
    public class WonderWomanMouseCatcher : MonoBehaviour
    {
        public delegate void MouseDownHandler();

        public delegate void MouseUpHandler();

        public static event MouseDownHandler MouseDown;

        public static event MouseUpHandler MouseUp;

        public void OnMouseDown()
        {
            if (MouseDown != null)
            {
                MouseDown();
            }
        }

        public void OnMouseUp()
        {
            if (MouseUp != null)
            {
                MouseUp();
            }
        }

        private void Start()
        {

        }

        private void Update()
        {

        }
    }
}
