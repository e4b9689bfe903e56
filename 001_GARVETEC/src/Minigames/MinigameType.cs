namespace GARVETEC.Minigames {
	/// <summary>
	/// One value per minigame. Saved by name (MinigameStats), so the names must not change.
	/// </summary>
	public enum MinigameType {
		Batgirl,
		Katana,
		WonderWoman
	}
}
