using UnityEngine;
using UnityEngine.UI;

namespace GARVETEC.PhotoEditor {
  /// <summary>
  /// A list entry for one hero background; setting PhotoAsset fills its label and thumbnail.
  /// </summary>
  public class HeroPhotoEntry : MonoBehaviour {
    [SerializeField]
    private PhotoAsset m_photoAsset = null;
    [SerializeField]
    private Image m_thumbnailImage = null;
    [SerializeField]
    private Text m_name = null;

    public PhotoAsset PhotoAsset {
      get { return m_photoAsset; } 
      // m_name and m_thumbnailImage must be assigned in the Inspector, or this throws.
      set {
        m_photoAsset = value;

        m_name.text = m_photoAsset.Name;
        m_thumbnailImage.sprite = m_photoAsset.Thumbnail;
        m_thumbnailImage.preserveAspect = true;
        m_thumbnailImage.SetNativeSize();
      }
    }

    void Start() {
    }

    void Update() {
    }

    /// <summary>
    /// Hides both selection panels, then puts the hero on the first photo panel.
    /// </summary>
    public void OnClick() {
      PhotoSelectPanel.Instance.HideBackButton();
      PanelManager.Instance.HidePanel(HeroPhotoSelectPanel.Instance.gameObject, false);
      PanelManager.Instance.HidePanel(PhotoSelectPanel.Instance.gameObject, false);

      // Instantiate selected hero.
      GameObject instance = m_photoAsset.InstantiatePhotoAsset();
      instance.name = "Background"; // Give this photo asset the name "Background" so that it does not save when saving an AR art room.
      // Add instance to the first photo panel.
      PhotoEditor.Instance.PhotoPanels[0].AddPhotoAsset(instance, true);

      // Set hero transform.
      instance.transform.localPosition = Vector3.zero;
      // Position and scale are reset after AddPhotoAsset, so they override whatever it applied.
      instance.transform.localScale = Vector3.one;

      // Set hero scale to max.
      ScaleGizmo scaleGizmo = instance.GetComponentInChildren<ScaleGizmo>();
      // Assumes the hero prefab has a ScaleGizmo child, otherwise this throws. Scale is limited to
      // between 1 and 2.
      scaleGizmo.MinScale = 1f;
      scaleGizmo.MaxScale = 2f;

      // Log for analytics.  
      Upsight.recordCustomEvent("ArtRoomHeroSelected");
    }
  }
}
