namespace GARVETEC.Achievements {
  /// <summary>
  /// The current value of one named achievement counter.
  /// </summary>
  public class AchievementValueProgress {
    private float m_value;

    public float Value {
      get { return m_value; }
      set { m_value = value; }
    }
  }
}
