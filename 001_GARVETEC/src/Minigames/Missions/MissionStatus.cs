using SimpleJSON;

namespace GARVETEC.Minigames.Missions {
  /// <summary>
  /// Saved per-mission state, keyed by the Mission asset name: whether the mission is offered in
  /// its minigame now (not Mission.Active) and whether its reward has been paid.
  /// </summary>
  public class MissionStatus {
    private string m_missionName;
    private bool m_active;
    private bool m_completed;

    public MissionStatus(string missionName) {
      m_missionName = missionName;
    }

    public string MissionName {
      get { return m_missionName; }
    }
    public bool Active {
      get { return m_active; }
      set { m_active = value; }
    }
    public bool Completed {
      get { return m_completed; }
      set { m_completed = value; }
    }

    public static JSONClass Encode(MissionStatus missionStatus) {
      return new JSONClass() {
        { "missionName", missionStatus.MissionName },
        { "active", new JSONData(missionStatus.Active) },
        { "completed", new JSONData(missionStatus.Completed) }
      };
    }

    public static MissionStatus Decode(JSONClass jsonClass) {
      MissionStatus missionStatus = new MissionStatus(jsonClass["missionName"]);
      missionStatus.Active = jsonClass["active"].AsBool;
      missionStatus.Completed = jsonClass["completed"].AsBool;
      return missionStatus;
    }
  }
}
