using UnityEngine;

namespace GARVETEC.Achievements {
  /// <summary>
  /// Achievement data asset: reached when the AchievementManager value named ValueName is at or
  /// above Goal. Missions point at these assets and are matched by reference.
  /// </summary>
  public class Achievement : ScriptableObject {
    [SerializeField] private string m_nameId;
    [SerializeField] private string m_valueName;
    [SerializeField] private float m_goal;

    public string NameId {
      get { return m_nameId; }
    }
    public string ValueName {
      get { return m_valueName; }
    }
    public float Goal {
      get { return m_goal; }
    }
  }
}
