// Part of the stand-in for the Unity engine: UnityEngine.EventSystems.EventTrigger (receives every pointer event, holds no entries).
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Takes part in event routing like Unity's (it handles every pointer and drag event, so those stop
    /// at its object), but has no entries: the game only adds it.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler,
        IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        void IPointerDownHandler.OnPointerDown(PointerEventData eventData) { }
        void IPointerUpHandler.OnPointerUp(PointerEventData eventData) { }
        void IPointerClickHandler.OnPointerClick(PointerEventData eventData) { }
        void IBeginDragHandler.OnBeginDrag(PointerEventData eventData) { }
        void IDragHandler.OnDrag(PointerEventData eventData) { }
        void IEndDragHandler.OnEndDrag(PointerEventData eventData) { }
    }
}
