using System;
using System.Collections.Generic;
using UnityEngine;
using GARVETEC.Achievements;
using GARVETEC.CostumeCreator;
using GARVETEC.Minigames;
using GARVETEC.Minigames.Missions;
using GARVETEC.PhotoEditor;


namespace GARVETEC
{

/// <summary>
/// Owns the save game. It is read from PlayerPrefs once, when the tracker is created, and written
/// back after every change made here; changes made elsewhere (mission statuses, achievement
/// values, minigame stats) are written at the end of the frame in which they happen.
/// </summary>
public class GameTracker : MonoBehaviour
{
	private const string SaveDataKey = "saveData";
	private const string HasSeenWelcomeMessageKey = "hasSeenWelcomeMessage";

	private SaveData m_saveData;

	// Session values: the save has no field for them.
	private Character m_selectedCharacter;
	private float m_lastCampusX;

	private static GameTracker m_instance = null;

	public delegate void CostumeItemPurchaseHandler(CostumeItem costumeItem);
	public static event CostumeItemPurchaseHandler CostumeItemPurchase;

	public delegate void PhotoAssetPurchaseHandler(PhotoAsset photoAsset);
	public static event PhotoAssetPurchaseHandler PhotoAssetPurchase;

	public static GameTracker Instance {
		get {
			if (m_instance == null) {
				GameObject prefab = Resources.Load<GameObject>("Prefabs/Managers/GameTracker");
				GameObject instance = GameObject.Instantiate(prefab) as GameObject;
				instance.name = prefab.name;
			}
			return m_instance;
		}
	}

	private void Awake()
	{
		if (m_instance != null) {
			Debug.LogError("Cannot instantiate more than one GameTracker!");
			Destroy(gameObject);
		} else {
			m_instance = this;

			string saveString = PlayerPrefs.GetString(SaveDataKey);
			if (!string.IsNullOrEmpty(saveString)) {
				m_saveData = SaveData.Parse(saveString);
			}
			if (m_saveData == null) {
				m_saveData = new SaveData();
			}
			MissionManager.Instance.DecodeStatuses(m_saveData.MissionStatusObject);
			AchievementManager.Instance.DecodeProgress(m_saveData.AchievementProgressObject);

			DontDestroyOnLoad(gameObject);
		}
	}

	/// <summary>
	/// Writes the save when anything in it changed during the frame without passing through this
	/// class, e.g. MissionStatus.Completed or MinigameStats.LevelsUnlocked.
	/// </summary>
	private void LateUpdate()
	{
		UpdateSaveData();
		if (SaveData.Encode(m_saveData) != PlayerPrefs.GetString(SaveDataKey)) {
			m_saveData.Save();
		}
	}

	#region Session

	public Character SelectedCharacter {
		get { return m_selectedCharacter; }
		set { m_selectedCharacter = value; }
	}

	public float LastCampusX {
		get { return m_lastCampusX; }
		set { m_lastCampusX = value; }
	}

	/// <summary>
	/// Kept in PlayerPrefs under its own key, so the welcome message is shown once per install.
	/// </summary>
	public bool HasSeenWelcomeMessage {
		get { return PlayerPrefs.GetInt(HasSeenWelcomeMessageKey, 0) == 1; }
		set { PlayerPrefs.SetInt(HasSeenWelcomeMessageKey, value ? 1 : 0); }
	}

	#endregion

	#region Tokens

	public int NumTokens {
		get { return m_saveData.NumTokens; }
		set {
			m_saveData.NumTokens = value;
			Save();
		}
	}

	/// <summary>
	/// Pays at most what is left of the current time cycle's pool, starting a new cycle (and
	/// refilling the pool) when the last one has run out. Returns the number of tokens paid.
	/// </summary>
	public int WinMinigameTokens(int numTokens)
	{
		GameConfig gameConfig = Config.Instance.GameConfig;
		DateTime now = DateTime.Now;
		if (now >= m_saveData.LastTimeCycleStart.AddHours(gameConfig.TimeCycleHours)) {
			m_saveData.LastTimeCycleStart = now;
			m_saveData.NumWinnableTokens = gameConfig.NumWinnableTokensPerTimeCycle;
		}

		int numWon = Math.Min(numTokens, m_saveData.NumWinnableTokens);
		m_saveData.NumWinnableTokens -= numWon;
		m_saveData.NumTokens += numWon;
		Save();
		return numWon;
	}

	/// <summary>
	/// Called when the campus opens. On the first calendar day after the last reward the daily
	/// reward panel offers the tokens for this run of consecutive days; they are credited on OK.
	/// </summary>
	public void CheckDailyReward()
	{
		DateTime today = DateTime.Now.Date;
		if (m_saveData.LastDailyReward.Date >= today) {
			return;
		}

		int sequence = 1;
		if (m_saveData.LastDailyReward.Date == today.AddDays(-1)) {
			sequence = m_saveData.DailyRewardSequence + 1;
		}
		int[] dailyRewardTokens = Config.Instance.GameConfig.DailyRewardTokens;
		int numTokens = dailyRewardTokens[Math.Min(sequence, dailyRewardTokens.Length) - 1];

		DailyRewardPanel.Show(numTokens, delegate {
			m_saveData.NumTokens += numTokens;
			m_saveData.DailyRewardSequence = sequence;
			m_saveData.LastDailyReward = DateTime.Now;
			Save();
		});
	}

	#endregion

	#region Minigames

	/// <summary>
	/// Returns the stored record, creating it on first use, so changes to it are saved.
	/// </summary>
	public MinigameStats GetMinigameStats(MinigameType minigameType)
	{
		List<MinigameStats> minigameStats = m_saveData.MinigameStats;
		for (int i = 0, count = minigameStats.Count; i < count; ++i) {
			if (minigameStats[i].MinigameType == minigameType) {
				return minigameStats[i];
			}
		}

		MinigameStats stats = new MinigameStats();
		stats.MinigameType = minigameType;
		minigameStats.Add(stats);
		Save();
		return stats;
	}

	public int GetMinigameBestScore(MinigameType minigameType)
	{
		return GetMinigameStats(minigameType).BestScore;
	}

	/// <summary>
	/// Keeps the higher of the stored best score and this one.
	/// </summary>
	public void SetMinigameBestScore(int score, MinigameType minigameType)
	{
		MinigameStats stats = GetMinigameStats(minigameType);
		if (score > stats.BestScore) {
			stats.BestScore = score;
			Save();
		}
	}

	#endregion

	#region Purchases

	/// <summary>
	/// Owned (its asset name is in the save) or free.
	/// </summary>
	public bool IsCostumeItemUnlocked(CostumeItem costumeItem)
	{
		return costumeItem.TokenCost <= 0 || m_saveData.PurchasedCostumeItems.Contains(costumeItem.name);
	}

	/// <summary>
	/// True when the item is unlocked afterwards. An item already unlocked costs nothing; with too
	/// few tokens nothing changes.
	/// </summary>
	public bool PurchaseCostumeItem(CostumeItem costumeItem)
	{
		if (IsCostumeItemUnlocked(costumeItem)) {
			return true;
		}
		if (m_saveData.NumTokens < costumeItem.TokenCost) {
			return false;
		}

		m_saveData.NumTokens -= costumeItem.TokenCost;
		m_saveData.PurchasedCostumeItems.Add(costumeItem.name);
		if (CostumeItemPurchase != null) {
			CostumeItemPurchase(costumeItem);
		}
		Save();
		return true;
	}

	public bool IsPhotoAssetUnlocked(PhotoAsset photoAsset)
	{
		return photoAsset.TokenCost <= 0 || m_saveData.PurchasedPhotoAssets.Contains(photoAsset.name);
	}

	public bool PurchasePhotoAsset(PhotoAsset photoAsset)
	{
		if (IsPhotoAssetUnlocked(photoAsset)) {
			return true;
		}
		if (m_saveData.NumTokens < photoAsset.TokenCost) {
			return false;
		}

		m_saveData.NumTokens -= photoAsset.TokenCost;
		m_saveData.PurchasedPhotoAssets.Add(photoAsset.name);
		if (PhotoAssetPurchase != null) {
			PhotoAssetPurchase(photoAsset);
		}
		Save();
		return true;
	}

	#endregion

	#region Save

	private void UpdateSaveData()
	{
		m_saveData.MissionStatusObject = MissionManager.Instance.EncodeStatuses();
		m_saveData.AchievementProgressObject = AchievementManager.Instance.EncodeProgress();
	}

	private void Save()
	{
		UpdateSaveData();
		m_saveData.Save();
	}

	#endregion
}

}
