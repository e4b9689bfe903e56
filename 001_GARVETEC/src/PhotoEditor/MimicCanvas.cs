/*
 * Exposes the most recently awakened instance through a static property; a later Awake overwrites
 * it without any check.
 */
using UnityEngine;

namespace GARVETEC.PhotoEditor {
  public class MimicCanvas : MonoBehaviour {
    private static MimicCanvas m_instance;

    public static MimicCanvas Instance { get { return m_instance; } }

    private void Awake() {
      m_instance = this;
    }

    void Start() {
    }

    void Update() {
    }
  }
}
