namespace GARVETEC.Minigames {
	/// <summary>
	/// Kinds of thrown object, shared by the Katana (Bomb, Rare, Slow, Fast) and Wonder Woman
	/// (Normal, Small, Big, BlastFill, Multiplier, Rare, Treasure) minigames.
	/// </summary>
	public enum OrbType {
		Normal,
		Small,
		Big,
		BlastFill,
		Multiplier,
		Rare,
		Treasure,
		Slow,
		Fast,
		Bomb
	}
}
