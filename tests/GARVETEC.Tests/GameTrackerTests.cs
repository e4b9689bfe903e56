/*
 * Tests the save rules the game's economy depends on by writing a crafted save into PlayerPrefs,
 * booting a scene, and then checking GameTracker state, the panels shown and the save as read
 * back. Save must run before Boot, because the boot reads the stored string. Each test then drives
 * clicks or calls through Host and the GameTracker singleton.
 */
using GARVETEC.Achievements;
using GARVETEC.Minigames.Missions;
using GARVETEC.PhotoEditor;

namespace GARVETEC.Tests
{
    /// <summary>
    /// The save's rules that the jobs rest on: the daily reward's run of days, the pool of tokens a
    /// time cycle pays, a save that cannot be read, and the round trip of what it keeps.
    /// </summary>
    public class GameTrackerTests : GameTest
    {
        /// <summary>
        /// Starts from a default SaveData so each test sets only the fields it needs; the encoded
        /// result replaces whatever is stored under the "saveData" key.
        /// </summary>
        static void Save(Action<SaveData> change)
        {
            SaveData saveData = new SaveData();
            change(saveData);
            PlayerPrefs.SetString("saveData", SaveData.Encode(saveData));
        }

        [Fact]
        public void DailyRewardGrowsOnConsecutiveDaysAndStartsAgainAfterAMissedDay()
        {
            // A reward taken yesterday with a run of 2 offers 15 tokens, and claiming it moves the
            // run to 3.
            Save(s => { s.LastDailyReward = DateTime.Now.AddDays(-1); s.DailyRewardSequence = 2; });
            Boot("HomeScene", 1);
            Assert.Contains("DailyRewardPanel: \"X15\"", Host.Show());
            Host.Click("DailyRewardPanel/OkButton");
            Assert.Equal(15, GameTracker.Instance.NumTokens);
            Assert.Equal(3, SaveData.Parse(PlayerPrefs.GetString("saveData")).DailyRewardSequence);

            // Two days ago breaks the run, so even a run of 4 falls back to the first-day reward
            // of 5 tokens.
            Save(s => { s.LastDailyReward = DateTime.Now.AddDays(-2); s.DailyRewardSequence = 4; });
            Boot("HomeScene", 1);
            Assert.Contains("DailyRewardPanel: \"X5\"", Host.Show());
        }

        [Fact]
        public void MinigameTokensStopAtTheCyclePoolAndRefillInTheNextCycle()
        {
            Save(s => { s.LastTimeCycleStart = DateTime.Now; s.NumWinnableTokens = 4; });
            Boot("HomeScene");
            // The pool of 4 caps a win of 10, and the second call finds the pool empty.
            Assert.Equal(4, GameTracker.Instance.WinMinigameTokens(10));
            Assert.Equal(0, GameTracker.Instance.WinMinigameTokens(10));
            Assert.Equal(4, GameTracker.Instance.NumTokens);

            // A cycle that began seven hours ago is over, so the boot refills the pool; taking 10
            // leaves 40, which makes a full pool of 50.
            Save(s => { s.LastTimeCycleStart = DateTime.Now.AddHours(-7); s.NumWinnableTokens = 0; });
            Boot("HomeScene");
            Assert.Equal(10, GameTracker.Instance.WinMinigameTokens(10));
            Assert.Equal(40, SaveData.Parse(PlayerPrefs.GetString("saveData")).NumWinnableTokens);
        }

        [Fact]
        public void SaveThatIsNotJsonStartsAFreshGame()
        {
            // An unreadable save must log no errors; the game starts as new, with no tokens and
            // the first-day reward.
            PlayerPrefs.SetString("saveData", "not a save");
            Boot("HomeScene", 1);
            Assert.Equal(0, GameTracker.Instance.NumTokens);
            Assert.Contains("DailyRewardPanel: \"X5\"", Host.Show());
            Assert.Empty(m_errors);
        }
    

        [Fact]
        public void SaveRoundTripThroughGameTracker()
        {
            Boot("HomeScene");
            GameTracker tracker = GameTracker.Instance;
            PhotoAsset frame = Resources.Load<PhotoAsset>("PhotoAssets/Frames/FrameStars");
            tracker.NumTokens = 100;
            Assert.True(tracker.PurchasePhotoAsset(frame));
            tracker.SetMinigameBestScore(1234, MinigameType.WonderWoman);
            MissionStatus status = MissionManager.Instance.GetMissionStatus("wonderWomanStop25");
            status.Active = true;
            status.Completed = true;
            AchievementManager.Instance.SetValue("wonderWomanStop50", 17f);
            // Changes made outside GameTracker are saved at the end of the frame.
            Host.Wait(0);

            Engine.Reset();
            // A new instance shows that the values below come from the save and not from the old
            // object.
            Assert.False(ReferenceEquals(tracker, GameTracker.Instance));
            Assert.Equal(100 - frame.TokenCost, GameTracker.Instance.NumTokens);
            Assert.True(GameTracker.Instance.IsPhotoAssetUnlocked(frame));
            Assert.Equal(1234, GameTracker.Instance.GetMinigameBestScore(MinigameType.WonderWoman));
            Assert.True(MissionManager.Instance.GetMissionStatus("wonderWomanStop25").Active);
            Assert.True(MissionManager.Instance.GetMissionStatus("wonderWomanStop25").Completed);
            Assert.Equal(17f, AchievementManager.Instance.GetValue("wonderWomanStop50"));
            Assert.Empty(m_errors);
        }
}
}
