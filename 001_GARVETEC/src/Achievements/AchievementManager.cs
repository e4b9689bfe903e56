using SimpleJSON;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace GARVETEC.Achievements {
  /// <summary>
  /// Loads every Achievement resource once and owns the named counters they watch; the counters
  /// are saved and loaded as JSON by the GameTracker.
  /// </summary>
  public class AchievementManager : MonoBehaviour {
    private Achievement[] m_achievements;
    private Dictionary<string, AchievementValueProgress> m_values;

    // Singleton instance.
    private static AchievementManager m_instance = null;

    public delegate void AchievementCompleteHandler(Achievement achievement);
    public static event AchievementCompleteHandler AchievementComplete;

    // Get singleton instance.
    public static AchievementManager Instance {
      get {
        // Get instance.
        if(m_instance == null) {
          GameObject prefab = Resources.Load<GameObject>("Prefabs/Managers/AchievementManager");
          GameObject instance = GameObject.Instantiate(prefab) as GameObject;
          instance.name = prefab.name;
        }
        return m_instance;
      }
    }

    private void Awake() {
      // Set up UNITY singleton instance.
      if(m_instance != null) {
        Debug.LogError("Cannot instantiate more than one AchievementManager!");
        Destroy(gameObject);
      }
      else {
        m_instance = this;

        m_achievements = Resources.LoadAll<Achievement>("Achievements");
        m_values = new Dictionary<string, AchievementValueProgress>();

        // Do not destroy when loading new scene.
        DontDestroyOnLoad(gameObject);
      }
    }

    #region Accessor Methods

    public bool AchievementCompleted(Achievement achievement) {
      return GetValue(achievement.ValueName) >= achievement.Goal;
    }

    public AchievementValueProgress GetAchievementProgress(Achievement achievement) {
      return GetProgress(achievement.ValueName);
    }

    public float GetValue(string valueName) {
      return GetProgress(valueName).Value;
    }

    /// <summary>
    /// Raises AchievementComplete for each achievement on this value whose goal the new value
    /// reaches and the old one did not, so a goal that is already met does not fire again. A value
    /// is a record: a lower one (a new run's score or combo) leaves it as it is.
    /// </summary>
    public void SetValue(string valueName, float value) {
      AchievementValueProgress progress = GetProgress(valueName);
      float previousValue = progress.Value;
      if(value <= previousValue) {
        return;
      }
      progress.Value = value;

      for(int i = 0, count = m_achievements.Length; i < count; i++) {
        Achievement achievement = m_achievements[i];
        if(achievement.ValueName == valueName && previousValue < achievement.Goal && value >= achievement.Goal) {
          if(AchievementComplete != null) {
            AchievementComplete(achievement);
          }
        }
      }
    }

    /// <summary>
    /// Creates and stores a zero counter for any unknown name, so this never returns null.
    /// </summary>
    private AchievementValueProgress GetProgress(string valueName) {
      AchievementValueProgress progress;
      if(!m_values.TryGetValue(valueName, out progress)) {
        progress = new AchievementValueProgress();
        m_values.Add(valueName, progress);
      }
      return progress;
    }

    #endregion

    #region Encode/Decode JSON Methods

    /// <summary>
    /// Values are written as invariant text, which round-trips a float exactly.
    /// </summary>
    public JSONArray EncodeProgress() {
      JSONArray encodedObject = new JSONArray();
      foreach(KeyValuePair<string, AchievementValueProgress> pair in m_values) {
        encodedObject.Add(new JSONClass() {
          { "valueName", pair.Key },
          { "value", pair.Value.Value.ToString(CultureInfo.InvariantCulture) }
        });
      }
      return encodedObject;
    }

    /// <summary>
    /// Decoded values overwrite existing ones with the same name, without raising
    /// AchievementComplete.
    /// </summary>
    public void DecodeProgress(JSONArray encodedObject) {
      for(int i = 0, count = encodedObject.Count; i < count; i++) {
        JSONClass entry = encodedObject[i].AsObject;
        GetProgress(entry["valueName"]).Value = float.Parse(entry["value"], CultureInfo.InvariantCulture);
      }
    }

    #endregion
  }
}
