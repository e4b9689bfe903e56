/*
 * Lets a 2D object follow the mouse after a press, keeping the offset at which it was grabbed, and
 * ends the drag when the left button is released.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GARVETEC.PhotoEditor {
  /// <summary>
  /// Unity adds a Collider2D when this component is added to an object that lacks one.
  /// </summary>
  [RequireComponent(typeof(Collider2D))]
  public class DraggableObject2d : MonoBehaviour, IPointerDownHandler {
    public delegate void ReleaseDragHandler(DraggableObject2d draggableObject2d);
    public delegate void StartDragHandler(DraggableObject2d draggableObject2d);

    public static event StartDragHandler StartDrag;
    public static event ReleaseDragHandler ReleaseDrag;

    private bool m_isDragging = false;
    [SerializeField]
    private bool m_allowMouseDrag = true;
    /// <summary>
    /// The offset in screen pixels from the cursor to the object's centre, measured at press time.
    /// </summary>
    private Vector2 m_dragOffset = Vector2.zero;

    public bool AllowMouseDrag {
      get { return m_allowMouseDrag; }
      set { m_allowMouseDrag = value; }
    }

    void Start() {
    }
    
    /// <summary>
    /// While dragging, the object moves each frame to the cursor plus the offset, and z is
    /// flattened to 0. On release it raises ReleaseDrag, then destroys itself unless its parent
    /// holds a PhotoPanel, so a drop outside a panel discards the object.
    /// </summary>
    void Update() {
      if(m_isDragging) {
        Vector3 mousePosition = Input.mousePosition;
        mousePosition.x += m_dragOffset.x;
        mousePosition.y += m_dragOffset.y;
        transform.position = Camera.main.ScreenToWorldPoint(mousePosition);
        Vector3 worldPosition = transform.position;
        worldPosition.z = 0;
        transform.position = worldPosition;

        if(!Input.GetMouseButton(0)) {
          m_isDragging = false;
          if(ReleaseDrag != null) {
            ReleaseDrag(this);
          }

          if(transform.parent.GetComponent<PhotoPanel>() == null) {
            Destroy(gameObject);
          }
        }
      }
    }

    /// <summary>
    /// Starts a drag without measuring an offset and reuses the last one; before any press that
    /// offset is zero, so the object centres on the cursor.
    /// </summary>
    public void StartDragging() {
      m_isDragging = true;
      if (StartDrag != null) {
        StartDrag(this);
      }
    }

    /// <summary>
    /// With the object at screen point (100, 200) and the cursor at (110, 190), the offset is (-10,
    /// 10), so the object stays where it was grabbed.
    /// </summary>
    public virtual void OnPointerDown(PointerEventData pointerEventData) {
      if (m_allowMouseDrag) {
        Vector2 objectPosition = Camera.main.WorldToScreenPoint(transform.position);
        Vector3 offset = objectPosition - (Vector2)Input.mousePosition;
        m_dragOffset.x = offset.x;
        m_dragOffset.y = offset.y;

        m_isDragging = true;
        if (StartDrag != null) {
          StartDrag(this);
        }
      }
    }
  }
}
