/*
 * Adds editing gizmos to a draggable photo asset. A press starts the inherited drag and, when
 * selection is allowed, selects the asset. Selecting raises the static Click event so every other
 * enabled asset hides its gizmos, then moves this asset to the last sibling. It then loads the
 * selection, rotation, scale, delete and done gizmos from Resources as children. A press on a done
 * gizmo hides the gizmos on every asset.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GARVETEC.PhotoEditor {
  public class DraggablePhotoAsset : DraggableObject2d {
    /// <summary>
    /// Each field holds the live gizmo instance, or null while it is hidden; Show and Hide use this
    /// to keep at most one of each.
    /// </summary>
    private GameObject m_rotationGizmo = null;
    private GameObject m_scaleGizmo = null;
    private GameObject m_doneGizmo = null;
    private GameObject m_deleteGizmo = null;
    private GameObject m_selectionGizmo = null;

    private PhotoAsset m_photoAsset = null;
    /// <summary>
    /// When a flag is false, both Show and Hide for that gizmo return early, so clearing a flag
    /// while the gizmo is visible leaves it in place.
    /// </summary>
    private bool m_rotationGizmoAllowed = true;
    private bool m_scaleGizmoAllowed = true;
    private bool m_doneGizmoAllowed = true;
    private bool m_deleteGizmoAllowed = true;
    private bool m_selectAllowed = true;

    public delegate void DraggablePhotoAssetClickHandler(GameObject gameObject);
    /// <summary>
    /// Static, so a single Select call reaches the OnClick handler of every enabled asset.
    /// </summary>
    public static event DraggablePhotoAssetClickHandler Click;


    public PhotoAsset PhotoAsset { get { return m_photoAsset; } set { m_photoAsset = value; } }

    public bool RotationGizmoAllowed { get { return m_rotationGizmoAllowed; } set { m_rotationGizmoAllowed = value; } }
    public bool ScaleGizmoAllowed { get { return m_scaleGizmoAllowed; } set { m_scaleGizmoAllowed = value; } }
    public bool DoneGizmoAllowed { get { return m_doneGizmoAllowed; } set { m_doneGizmoAllowed = value; } }
    public bool DeleteGizmoAllowed { get { return m_deleteGizmoAllowed; } set { m_deleteGizmoAllowed = value; } }

    public bool SelectAllowed { get { return m_selectAllowed; } set { m_selectAllowed = value; } }

    // Use this for initialization

    void Start() {
    }

    /// <summary>
    /// The gizmo is parented at the local origin with unit local scale, so it follows this asset's
    /// position, rotation and scale.
    /// </summary>
    public void ShowRotationGizmo() {
      if (!RotationGizmoAllowed || m_rotationGizmo != null) { return; }
      m_rotationGizmo = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/PhotoEditor/RotationGizmo"));
      m_rotationGizmo.transform.SetParent(transform);
      m_rotationGizmo.transform.localPosition = Vector3.zero;
      m_rotationGizmo.transform.localScale = Vector3.one;
    }

    public void HideRotationGizmo() {
      if (!RotationGizmoAllowed || m_rotationGizmo == null) { return; }
      Destroy(m_rotationGizmo);
      m_rotationGizmo = null;
    }

    public void ShowScaleGizmo() {
      if (!ScaleGizmoAllowed || m_scaleGizmo != null) { return; }
      m_scaleGizmo = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/PhotoEditor/ScaleGizmo"));
      m_scaleGizmo.transform.SetParent(transform);
      m_scaleGizmo.transform.localPosition = Vector3.zero;
      m_scaleGizmo.transform.localScale = Vector3.one;
    }

    public void HideScaleGizmo() {
      if (!ScaleGizmoAllowed || m_scaleGizmo == null) { return; }
      Destroy(m_scaleGizmo);
      m_scaleGizmo = null;
    }

    public void ShowDeleteGizmo() {
      if (!DeleteGizmoAllowed || m_deleteGizmo != null) { return; }
      m_deleteGizmo = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/PhotoEditor/DeleteGizmo"));
      m_deleteGizmo.transform.SetParent(transform);
      m_deleteGizmo.transform.localPosition = Vector3.zero;
      m_deleteGizmo.transform.localScale = Vector3.one;
    }

    public void HideDeleteGizmo() {
      if (!DeleteGizmoAllowed || m_deleteGizmo == null) { return; }
      Destroy(m_deleteGizmo);
      m_deleteGizmo = null;
    }

    public void ShowDoneGizmo() {
      if (!DoneGizmoAllowed || m_doneGizmo != null) { return; }
      m_doneGizmo = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/PhotoEditor/DoneGizmo"));
      m_doneGizmo.transform.SetParent(transform);
      m_doneGizmo.transform.localPosition = Vector3.zero;
      m_doneGizmo.transform.localScale = Vector3.one;
    }

    public void HideDoneGizmo() {
      if (!DoneGizmoAllowed || m_doneGizmo == null) { return; }
      Destroy(m_doneGizmo);
      m_doneGizmo = null;
    }

    /// <summary>
    /// Unlike the other gizmos, the selection gizmo has no allow flag.
    /// </summary>
    public void ShowSelectionGizmo() {
      if (m_selectionGizmo != null) { return; }
      m_selectionGizmo = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/PhotoEditor/SelectionGizmo"));
      m_selectionGizmo.transform.SetParent(transform);
      m_selectionGizmo.transform.localPosition = Vector3.zero;
      m_selectionGizmo.transform.localScale = Vector3.one;
    }

    public void HideSelectionGizmo() {
      if (m_selectionGizmo == null) { return; }
      Destroy(m_selectionGizmo);
      m_selectionGizmo = null;
    }

    /// <summary>
    /// Subscribing to its own static Click lets each asset hear when a peer is selected. OnDisable
    /// removes both handlers so that disabled or destroyed assets stop receiving them.
    /// </summary>
    private void OnEnable() {
      DoneGizmo.Done += OnDoneClick;
      Click += OnClick;
    }

    private void OnDisable() {
      DoneGizmo.Done -= OnDoneClick;
      Click -= OnClick;
    }

    public void HideAllGizmos() {
      HideRotationGizmo();
      HideScaleGizmo();
      HideDoneGizmo();
      HideDeleteGizmo();
      HideSelectionGizmo();
    }

    public void ShowAllGizmos() {
      ShowSelectionGizmo();
      ShowRotationGizmo();
      ShowScaleGizmo();
      ShowDeleteGizmo();
      ShowDoneGizmo();
    }

    /// <summary>
    /// Click is raised before the gizmos are shown, so other assets hide theirs first; this asset
    /// receives the event too, but OnClick skips itself.
    /// </summary>
    public void Select() {
      if (Click != null) {
        Click(gameObject);
      }

      // Put object on top of hierarchy.
      if (transform.parent != null) {
        // The last sibling is drawn on top.
        transform.SetAsLastSibling();
      }

      ShowAllGizmos();
    }

    /// <summary>
    /// The base call may start a drag even when selection is disallowed; only the selection step is
    /// gated.
    /// </summary>
    public override void OnPointerDown(PointerEventData pointerEventData) {
      base.OnPointerDown(pointerEventData);

      if (!SelectAllowed) {
        return;
      }

      Select();
    }

    /// <summary>
    /// Compares the selected object with this one, so only peers hide their gizmos.
    /// </summary>
    private void OnClick(GameObject gameObject) {
      if (gameObject != this.gameObject) {
        HideAllGizmos();
      }
    }

    private void OnDoneClick(GameObject gameObject) {
      HideAllGizmos();
    }
  }
}
