namespace GARVETEC {
    /// <summary>
    /// The playable heroes. The names end up in analytics event names, so they must not change.
    /// </summary>
    public enum Character {
        Batgirl,
        Katana,
        WonderWoman
    }
}
