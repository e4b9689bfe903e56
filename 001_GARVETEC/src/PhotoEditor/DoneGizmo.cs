/*
 * A child control of a photo asset that raises the static Done event when pressed. It hides like
 * the delete control during rotation and scale drags and uses the same upright, counter-scaled
 * placement.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GARVETEC.PhotoEditor {
  public class DoneGizmo : MonoBehaviour, IPointerDownHandler {
    public delegate void DoneHandler(GameObject gameObject);
    public static event DoneHandler Done;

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
    /// The CanvasGroup fades to 0 while a rotation runs and returns to 1 when it ends.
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
    /// Applies the same counter-scaling as the delete control, in the opposite order; a parent
    /// scale of 4 gives a local scale of 0.25.
    /// </summary>
    void LateUpdate() {
      // Make sure size is relative to canvas camera.
      transform.localScale = new Vector3(1 / transform.parent.localScale.x, 1 / transform.parent.localScale.y, 1);
      // Repair possible changes
      transform.eulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Passes this control's own GameObject, not the asset. DraggablePhotoAsset.OnDoneClick ignores
    /// the argument, so every enabled asset hides all of its gizmos.
    /// </summary>
    public void OnPointerDown(PointerEventData pointerEventData) {
      if (Done != null) {
        Done(transform.gameObject);
      }
    }
  }
}
