/*
 * Holds the player's persistent progress (token counts, purchases, daily-reward timing, minigame
 * stats, and achievement and mission data) and converts it to and from JSON text with SimpleJSON.
 * Encode writes each field under a fixed key and Parse reads the same keys back, so any key change
 * must be made in both. Save stores the encoded text in PlayerPrefs under "saveData". Parse
 * returns null when the text is not valid JSON.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using GARVETEC.Minigames;
using UnityEngine;


namespace GARVETEC
{

public class SaveData
{
	private const string CurrentVersion = "1.0";
	private int m_numTokens;
	private int m_numWinnableTokens;
	private List<string> m_purchasedCostumeItems;
	private List<string> m_purchasedPhotoAssets;
	private DateTime m_lastTimeCycleStart;
	private DateTime m_lastDailyReward;
	private int m_dailyRewardSequence;
	/// <summary>
	/// A new instance gets the current format version; Parse overwrites it with whatever version
	/// the stored text carries.
	/// </summary>
	private string m_version = CurrentVersion;

	private List<MinigameStats> m_minigameStats;

	/// <summary>
	/// Kept as raw JSON arrays and written back unchanged by Encode, so this class never interprets
	/// their contents.
	/// </summary>
	private JSONArray m_achievementProgressObject;
	private JSONArray m_missionStatusObject;

	public SaveData()
	{
		m_minigameStats = new List<MinigameStats>();
		m_achievementProgressObject = new JSONArray();
		m_missionStatusObject = new JSONArray();
	}

	public DateTime LastDailyReward {
		get { return m_lastDailyReward; }
		set { m_lastDailyReward = value; }
	}

	public DateTime LastTimeCycleStart {
		get { return m_lastTimeCycleStart; }
		set { m_lastTimeCycleStart = value; }
	}

	public int NumTokens {
		get { return m_numTokens; }
		set { m_numTokens = value; }
	}

	public int NumWinnableTokens {
		get { return m_numWinnableTokens; }
		set { m_numWinnableTokens = value; }
	}

	public int DailyRewardSequence {
		get { return m_dailyRewardSequence; }
		set { m_dailyRewardSequence = value; }
	}

	/// <summary>
	/// Created on first read so Parse and callers can Add without a null check; assigning null
	/// through the setter just makes the next read return a fresh empty list.
	/// </summary>
	public List<string> PurchasedCostumeItems {
		get {
			if (m_purchasedCostumeItems == null) {
				m_purchasedCostumeItems = new List<string>();
			}
			return m_purchasedCostumeItems;
		}
		set { m_purchasedCostumeItems = value; }
	}

	public List<string> PurchasedPhotoAssets {
		get {
			if (m_purchasedPhotoAssets == null) {
				m_purchasedPhotoAssets = new List<string>();
			}
			return m_purchasedPhotoAssets;
		}
		set { m_purchasedPhotoAssets = value; }
	}

	public string Version {
		get { return m_version; }
		set { m_version = value; }
	}

	public List<MinigameStats> MinigameStats {
		get { return m_minigameStats; }
		set { m_minigameStats = value; }
	}

	public JSONArray AchievementProgressObject {
		get { return m_achievementProgressObject; }
		set { m_achievementProgressObject = value; }
	}

	public JSONArray MissionStatusObject {
		get { return m_missionStatusObject; }
		set { m_missionStatusObject = value; }
	}

	public static SaveData Parse(string jsonString)
	{
		JSONNode jsonObject = JSON.Parse(jsonString);
		SaveData saveData = null;

		// Null input or unparseable text skips every field and leaves the result null.
		if (jsonObject != null) {
			saveData = new SaveData();

			saveData.NumTokens = jsonObject["numTokens"].AsInt;
			saveData.NumWinnableTokens = jsonObject["numWinnableTokens"].AsInt;

			// Dates are stored as tick-count strings, and Int64.Parse throws if that text is not
			// an integer, so one malformed date aborts the whole parse.
			saveData.LastTimeCycleStart = new DateTime(Int64.Parse(jsonObject["lastTimeCycleStart"]));
			saveData.LastDailyReward = new DateTime(Int64.Parse(jsonObject["lastDailyReward"]));
			saveData.DailyRewardSequence = jsonObject["dailyRewardSequence"].AsInt;

			saveData.Version = jsonObject["version"];

			JSONArray purchasedCostumeItems = jsonObject["purchasedCostumeItems"].AsArray;
			int numCostumes = purchasedCostumeItems.Count;
			// Strings are appended in stored order onto the list the getter creates.
			for (int i = 0; i < numCostumes; ++i) {
				saveData.PurchasedCostumeItems.Add(purchasedCostumeItems[i]);
			}

			JSONArray purchasedPhotoAssets = jsonObject["purchasedPhotoAssets"].AsArray;
			int numPhotoAssets = purchasedPhotoAssets.Count;
			for (int i = 0; i < numPhotoAssets; ++i) {
				saveData.PurchasedPhotoAssets.Add(purchasedPhotoAssets[i]);
			}

			JSONArray minigameStats = jsonObject["minigameStats"].AsArray;
			int numMinigameStats = minigameStats.Count;
			for (int i = 0; i < numMinigameStats; ++i) {
				// Each element is decoded as a JSON object by MinigameStats.Decode, and the stored
				// order is kept.
				saveData.MinigameStats.Add(Minigames.MinigameStats.Decode(minigameStats[i].AsObject));
			}

			// These replace the empty arrays made by the constructor with the stored ones.
			saveData.AchievementProgressObject = jsonObject["achievementProgress"].AsArray;
			saveData.MissionStatusObject = jsonObject["missionStatusObject"].AsArray;
		}
			
		return saveData;
	}

	public void Save()
	{
		PlayerPrefs.SetString("saveData", Encode(this));

	}

	public static string Encode(SaveData saveData)
	{

		JSONClass jsonObject = new JSONClass();

		jsonObject.Add("numTokens", new JSONData(saveData.NumTokens));
		jsonObject.Add("numWinnableTokens", new JSONData(saveData.NumWinnableTokens));

		// Ticks are far beyond the int range (a recent date is around 6×10^17), so they are
		// written as decimal text and read back with Int64.Parse.
		jsonObject.Add("lastTimeCycleStart", new JSONData(saveData.LastTimeCycleStart.Ticks.ToString()));
		jsonObject.Add("lastDailyReward", new JSONData(saveData.LastDailyReward.Ticks.ToString()));
		jsonObject.Add("dailyRewardSequence", new JSONData(saveData.DailyRewardSequence));

		// The version is written as is; Parse reads it back into Version without checking it
		// against CurrentVersion.
		jsonObject.Add("version", new JSONData(saveData.Version));

		JSONArray purchasedCostumeItems = new JSONArray();
		int numCostumes = saveData.PurchasedCostumeItems.Count;
		for (int i = 0; i < numCostumes; ++i) {
			purchasedCostumeItems.Add(new JSONData(saveData.PurchasedCostumeItems[i]));
		}
		jsonObject.Add("purchasedCostumeItems", purchasedCostumeItems);

		JSONArray purchasedPhotoAssets = new JSONArray();
		int numPhotoAssets = saveData.PurchasedPhotoAssets.Count;
		for (int i = 0; i < numPhotoAssets; ++i) {
			purchasedPhotoAssets.Add(new JSONData(saveData.PurchasedPhotoAssets[i]));
		}
		jsonObject.Add("purchasedPhotoAssets", purchasedPhotoAssets);

		JSONArray minigameStats = new JSONArray();
		int numMinigameStats = saveData.MinigameStats.Count;
		for (int i = 0; i < numMinigameStats; ++i) {
			// Each entry is encoded by MinigameStats.Encode in list order, the same order Parse
			// reads it back.
			minigameStats.Add(Minigames.MinigameStats.Encode(saveData.MinigameStats[i]));
		}
		jsonObject.Add("minigameStats", minigameStats);

		jsonObject.Add("achievementProgress", saveData.AchievementProgressObject);
		jsonObject.Add("missionStatusObject", saveData.MissionStatusObject);

		// The resulting text is what Save stores and Parse reads back.
		return jsonObject.ToString();
	}
}

}
