/*
 * Keeps the loaded mission assets and a table of mission statuses, and turns achievement
 * completions into mission events. Awake loads every Mission asset under Resources, sorts them and
 * drops the inactive ones. The accessors then filter that array by minigame type and status. The
 * value methods read or write progress through the AchievementManager, capped at each mission's
 * base achievement goal. Status entries are created on first lookup, so the query methods also
 * grow the table that EncodeStatuses saves and DecodeStatuses restores.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARVETEC.Minigames.Missions {
  public class MissionManager : MonoBehaviour {
    /// <summary>
    /// Holds active missions only, in the order set by Mission's own comparison, and is filled once
    /// in Awake.
    /// </summary>
    private Mission[] m_missions;
    /// <summary>
    /// Keyed by mission name; it starts empty and gains an entry whenever GetMissionStatus meets a
    /// new name or DecodeStatuses restores one.
    /// </summary>
    private Dictionary<string, MissionStatus> m_missionStatuses;

    // Singleton instance.
    private static MissionManager m_instance = null;

    public delegate void MissionCompleteHandler(Mission mission);
    public static event MissionCompleteHandler MissionComplete;

    // Get singleton instance.
    public static MissionManager Instance {
      // On first access the manager is created from a prefab. The value returned is whatever the
      // new object's Awake stored in m_instance, since Instantiate runs Awake before it returns.
      get {
        // Get instance.
        if(m_instance == null) {
          GameObject prefab = Resources.Load<GameObject>("Prefabs/Managers/MissionManager");
          GameObject instance = GameObject.Instantiate(prefab) as GameObject;
          instance.name = prefab.name;
        }
        return m_instance;
      }
    }

    public Dictionary<string, MissionStatus> MissionStatuses { get { return m_missionStatuses; } }

    /// <summary>
    /// A second instance logs an error and destroys its own GameObject, leaving the first one as
    /// the singleton.
    /// </summary>
    private void Awake() {
      // Set up UNITY singleton instance.
      if(m_instance != null) {
        Debug.LogError("Cannot instantiate more than one MissionManager!");
        Destroy(gameObject);
      }
      else {
        m_instance = this;

        // Initialize mission list.
        m_missions = Resources.LoadAll<Mission>("Missions");
        // Array.Sort uses the elements' IComparable implementation, so Mission must supply one or
        // the sort throws.
        Array.Sort(m_missions);
        List<Mission> missions = new List<Mission>(m_missions);
        int count = missions.Count;
        // Walks backwards so RemoveAt shifts only entries already visited; with three missions,
        // indices 2, 1 and 0 are each checked once.
        for (int i = count - 1; i >= 0; i--) {
          Mission mission = missions[i];
          if (!mission.Active) {
            missions.RemoveAt(i);
          }
        }
        m_missions = missions.ToArray();

        m_missionStatuses = new Dictionary<string, MissionStatus>();
        
        // Do not destroy when loading new scene.
        DontDestroyOnLoad(gameObject);
      }
    }

    void Start() {
    }

    void Update() {
    }

    #region Mission Distribution

    private void OnEnable() {
      Achievements.AchievementManager.AchievementComplete += OnAchievementComplete;
    }

    private void OnDisable() {
      Achievements.AchievementManager.AchievementComplete -= OnAchievementComplete;
    }

    /// <summary>
    /// Achievements with no matching mission are ignored. Otherwise subscribers hear of the mission
    /// before the analytics event is recorded under its asset name.
    /// </summary>
    private void OnAchievementComplete(Achievements.Achievement achievement) {
      Mission mission = GetMission(achievement);

      if(mission != null) {
        if(MissionComplete != null) {
          MissionComplete(mission);
        }

        Upsight.recordCustomEvent("MinigameComplete: " + mission.name);
      }

    }

    #endregion

    #region Accessor Methods

    public List<Mission> GetMissionsForMinigameType(MinigameType minigameType) {
      List<Mission> missions = new List<Mission>();
      for (int i = 0, count = m_missions.Length; i < count; i++) {
        Mission mission = m_missions[i];

        // Ignore any inactive missions.
        if (!mission.Active) {
          continue;
        }
        
        if(mission.MinigameType == minigameType) {
          missions.Add(mission);
        }
      }

      return missions;
    }

    /// <summary>
    /// Keeps missions whose status is neither active nor completed. Each GetMissionStatus call here
    /// adds a default entry for any mission seen for the first time.
    /// </summary>
    public List<Mission> GetUncompletedMissionsForMinigameType(MinigameType minigameType) {
      List<Mission> outMissions = new List<Mission>();
      List<Mission> missions = GetMissionsForMinigameType(minigameType);
      for(int i = 0, count = missions.Count; i < count; i++) {
        Mission mission = missions[i];
        if(!GetMissionStatus(mission).Active && !GetMissionStatus(mission).Completed) {
          outMissions.Add(mission);
        }
      }

      return outMissions;
    }

    public List<Mission> GetCompletedMissionsForMinigameType(MinigameType minigameType) {
      List<Mission> outMissions = new List<Mission>();
      List<Mission> missions = GetMissionsForMinigameType(minigameType);
      for (int i = 0, count = missions.Count; i < count; i++) {
        Mission mission = missions[i];
        if (GetMissionStatus(mission).Completed) {
          outMissions.Add(mission);
        }
      }

      return outMissions;
    }

    public List<Mission> GetActiveMissionsForMinigameType(MinigameType minigameType) {  
      List<Mission> outMissions = new List<Mission>();     
      List<Mission> missions = GetMissionsForMinigameType(minigameType);
      for (int i = 0, count = missions.Count; i < count; i++) {
        Mission mission = missions[i];
        if (GetMissionStatus(mission).Active) {
          outMissions.Add(mission);
        }
      }

      return outMissions;
    }

    public MissionStatus GetMissionStatus(Mission mission) {
      return GetMissionStatus(mission.name);
    }

    /// <summary>
    /// Never returns null: an unknown name gets a fresh MissionStatus stored under it, even if no
    /// mission has that name.
    /// </summary>
    public MissionStatus GetMissionStatus(string name) {
      if (!m_missionStatuses.ContainsKey(name)) {
        MissionStatus missionStatus = new MissionStatus(name);
        m_missionStatuses.Add(name, missionStatus);
      }
      return m_missionStatuses[name];
    }

    /// <summary>
    /// missionName must name a loaded active mission, because GetMission returns null otherwise and
    /// its BaseAchievement is read directly.
    /// </summary>
    public bool GetMissionAchievementComplete(string missionName) {
      MissionStatus missionStatus = GetMissionStatus(missionName);
      Mission mission = GetMission(missionName);
      return Achievements.AchievementManager.Instance.AchievementCompleted(mission.BaseAchievement);
    }

    public float GetMissionValue(string missionName) {
      MissionStatus missionStatus = GetMissionStatus(missionName);
      Mission mission = GetMission(missionName);
      return Achievements.AchievementManager.Instance.GetAchievementProgress(mission.BaseAchievement).Value;
    }

    /// <summary>
    /// Writes only while the mission's status is active, and caps the value from above only: with a
    /// goal of 10, a value of 14 is stored as 10 and -3 stays -3.
    /// </summary>
    public void SetMissionValue(string missionName, float value) {
      MissionStatus missionStatus = GetMissionStatus(missionName);
      if(missionStatus.Active) {
        Mission mission = GetMission(missionName);
        if(mission == null) {
          Debug.LogError("No mission by name of " + missionName + " is active or exists!");
          return;
        }
        Achievements.AchievementManager.Instance.SetValue(mission.BaseAchievement.ValueName, Mathf.Min(mission.BaseAchievement.Goal, value));
      }
    }
    /// <summary>
    /// Adds to the achievement's current value and caps the sum at the goal; current 8, increment 5
    /// and goal 10 store 10. There is no null check here, so missionName must match a loaded
    /// mission.
    /// </summary>
    public void IncrementMissionValue(string missionName, float value) {
      MissionStatus missionStatus = GetMissionStatus(missionName);
      if(missionStatus.Active) {
        Mission mission = GetMission(missionName);
        float currentValue = Achievements.AchievementManager.Instance.GetValue(mission.BaseAchievement.ValueName);
        value = Mathf.Min(currentValue + value, mission.BaseAchievement.Goal);
        Achievements.AchievementManager.Instance.SetValue(mission.BaseAchievement.ValueName, value);
      }
    }

    /// <summary>
    /// Searches active missions linearly by asset name; the first match wins, and null is returned
    /// when none matches.
    /// </summary>
    public Mission GetMission(string name) {
      for(int i = 0, count = m_missions.Length; i < count; i++) {
        Mission mission = m_missions[i];
        if(mission.name == name) {
          return mission;
        }
      }

      return null;
    }

    /// <summary>
    /// Matches by == on the base achievement; if several missions share one, only the first in
    /// sorted order is found.
    /// </summary>
    public Mission GetMission(Achievements.Achievement achievement) {
      for (int i = 0, count = m_missions.Length; i < count; i++) {
        Mission mission = m_missions[i];
        if(mission.BaseAchievement == achievement) {
          return mission;
        }
      }

      return null;
    }

    #endregion

    #region Encode/Decode JSON Methods

    /// <summary>
    /// Writes one encoded entry per status in the table, in dictionary enumeration order, including
    /// default entries created by lookups.
    /// </summary>
    public JSONArray EncodeStatuses() {
      JSONArray encodedObject = new JSONArray();

      foreach(KeyValuePair<string, MissionStatus> pair in m_missionStatuses) {
        encodedObject.Add(MissionStatus.Encode(pair.Value));
      }
      return encodedObject;
    }

    /// <summary>
    /// Each decoded status replaces any entry with the same mission name or is added as new.
    /// Entries absent from the array stay as they were, and a name repeated in the array keeps its
    /// last occurrence.
    /// </summary>
    public void DecodeStatuses(JSONArray encodedObject) {
      for (int i = 0, count = encodedObject.Count; i < count; i++) {
        MissionStatus status = MissionStatus.Decode(encodedObject[i].AsObject);
        if (m_missionStatuses.ContainsKey(status.MissionName)) {
          m_missionStatuses[status.MissionName] = status;
        }
        else {
          m_missionStatuses.Add(status.MissionName, status);
        }
      }
    }

    #endregion
  }
}
