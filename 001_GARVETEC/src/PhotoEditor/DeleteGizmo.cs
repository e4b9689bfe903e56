/*
 * A child control of a photo asset that, when pressed, announces its parent and then destroys it.
 * It hides itself while a rotation or scale drag is under way, and it keeps an upright, constant
 * on-screen size.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GARVETEC.PhotoEditor {
  public class DeleteGizmo : MonoBehaviour, IPointerDownHandler {
    public delegate void DeleteEventHandler(GameObject gameObject);
    public static event DeleteEventHandler Delete;

    void Start() {
    }

    void Update() {
    }

    private void OnEnable() {
      RotationGizmo.RotationStart += OnRotationStart;
      RotationGizmo.RotationEnd += OnRotationEnd;
      ScaleGizmo.ScaleStart += OnScaleStart;
      ScaleGizmo.ScaleEnd += OnScaleEnd;
    }

    private void OnDisable() {
      RotationGizmo.RotationStart -= OnRotationStart;
      RotationGizmo.RotationEnd -= OnRotationEnd;
      ScaleGizmo.ScaleStart -= OnScaleStart;
      ScaleGizmo.ScaleEnd -= OnScaleEnd;
    }

    /// <summary>
    /// Alpha 0 hides the control during the drag, and the matching end handlers set it back to 1. A
    /// CanvasGroup must be on this object.
    /// </summary>
    private void OnRotationStart(RotationGizmo rotationGizmo) {
      CanvasGroup imageCanvasGroup = GetComponent<CanvasGroup>();
      imageCanvasGroup.alpha = 0;
    }

    private void OnRotationEnd(RotationGizmo rotationGizmo) {
      CanvasGroup imageCanvasGroup = GetComponent<CanvasGroup>();
      imageCanvasGroup.alpha = 1;
    }

    private void OnScaleStart(ScaleGizmo scaleGizmo) {
      CanvasGroup imageCanvasGroup = GetComponent<CanvasGroup>();
      imageCanvasGroup.alpha = 0;
    }

    private void OnScaleEnd(ScaleGizmo scaleGizmo) {
      CanvasGroup imageCanvasGroup = GetComponent<CanvasGroup>();
      imageCanvasGroup.alpha = 1;
    }

    /// <summary>
    /// Undoes inherited rotation and scale after the other updates have run: with a parent scaled
    /// to 2, the local scale becomes 0.5, so the product stays 1.
    /// </summary>
    void LateUpdate() {
      // Repair possible changes
      transform.eulerAngles = Vector3.zero;
      // Make sure size is relative to canvas camera.
      transform.localScale = new Vector3(1 / transform.parent.localScale.x, 1 / transform.parent.localScale.y, 1);
    }

    /// <summary>
    /// Subscribers receive the parent before Destroy, which Unity completes later in the frame;
    /// because this control is a child, it goes with the parent.
    /// </summary>
    public void OnPointerDown(PointerEventData pointerEventData) {
      if (Delete != null) {
        Delete(transform.parent.gameObject);
      }

      Destroy(transform.parent.gameObject);
    }
  }
}
