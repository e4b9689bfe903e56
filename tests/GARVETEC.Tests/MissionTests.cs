using GARVETEC.Achievements;
using GARVETEC.CostumeCreator;
using GARVETEC.Minigames.Katana;
using GARVETEC.Minigames.Missions;
using GARVETEC.Minigames.WonderWoman;

namespace GARVETEC.Tests
{
    /// <summary>
    /// Missions end to end: activated at a minigame's start, moved by what the minigame reports,
    /// announced during play, paid once at the end of the run, listed by the results dialog, and
    /// kept in the save across a restart of the engine.
    /// </summary>
    public class MissionTests : GameTest
    {
        /// <summary>Slices thrown objects until the score reaches the given value.</summary>
        static void SliceUntilScore(int score, string extraPrefab = null)
        {
            for (int i = 0; i < 30 && KatanaMinigame.Instance.Score < score; ++i)
            {
                if (extraPrefab != null)
                    KatanaTests.Throw(extraPrefab);
                KatanaTests.SwipeThrough(KatanaTests.WaitForThrownObject());
            }
            Assert.True(KatanaMinigame.Instance.Score >= score);
        }

        internal static MissionStatus Status(string mission)
        {
            return MissionManager.Instance.GetMissionStatus(mission);
        }

        internal static List<string> ActiveKatanaMissions()
        {
            return MissionManager.Instance.GetActiveMissionsForMinigameType(MinigameType.Katana).Select(m => m.name).ToList();
        }

        /// <summary>Tokens paid this run by the missions completed in it (none were completed before).</summary>
        internal static int RewardsOfMissionsCompletedThisRun()
        {
            return KatanaMinigame.Instance.MissionsCompletedThisRun.Sum(m => m.TokenReward);
        }

        internal static MissionEntry Entry(string mission)
        {
            string title = Locale.Instance.GetString(MissionManager.Instance.GetMission(mission).BaseAchievement.NameId);
            MissionEntry[] entries = Host.Find("LevelCompletePanel/MissionsDialog/Grid").GetComponentsInChildren<MissionEntry>();
            Assert.Equal(4, entries.Length);
            return entries.Single(e => e.transform.FindChild("Title").GetComponent<Text>().text == title);
        }

        internal static string EntryText(MissionEntry entry, string child)
        {
            return entry.transform.FindChild(child).GetComponent<Text>().text;
        }

        internal static bool EntryCompletedShown(MissionEntry entry)
        {
            return entry.transform.FindChild("Completed").gameObject.activeSelf;
        }

        [Fact]
        public void KatanaRunCompletesAMissionPaysItOnceAndKeepsItAfterARestart()
        {
            BootMinigame(Character.Katana);
            // The first four Katana missions by sort order become active at the start.
            Assert.Equal(new[] { "katanaScore100", "katanaSwipe25", "katanaCombo6", "katanaCriticalHit1" }, ActiveKatanaMissions());
            Assert.Equal(0, GameTracker.Instance.NumTokens);
            StartPlay();

            // Two orbs make 100 points: the mission completes and the banner shows it during play
            // (read when it completes: a critical hit may complete another mission just after).
            Mission score100 = MissionManager.Instance.GetMission("katanaScore100");
            string screen = null;
            MissionManager.MissionCompleteHandler onComplete = m => { if (m == score100) screen = Host.Show(); };
            MissionManager.MissionComplete += onComplete;
            try { SliceUntilScore(100); }
            finally { MissionManager.MissionComplete -= onComplete; }
            Assert.Equal(100f, AchievementManager.Instance.GetValue("katanaScore100"));
            Assert.Contains(score100, KatanaMinigame.Instance.MissionsCompletedThisRun);
            Assert.NotNull(screen);
            Assert.Contains("KatanaMinigameUiPanel", screen);
            Assert.Contains("\"Mission Complete!\" \"Score 100 points in one game\"", screen);
            Assert.True(WaitFor(() => !Host.Show().Contains("Mission Complete!"), 6f));
            // Paid only at the end of the run.
            Assert.False(Status("katanaScore100").Completed);
            Assert.Equal(0, GameTracker.Instance.NumTokens);

            // The run goes on (lives kept up) until the game throws six big orbs at once: one swipe
            // through them is a combo of six.
            Assert.True(WaitFor(() => { KatanaMinigame.Instance.NumLives = 3; return UnityEngine.Object.FindObjectsOfType<SliceableObject>().Count(s => s.OrbType == OrbType.Slow) == 6; }, 300f));
            KatanaTests.SwipeThrough(KatanaTests.WaitForThrownObject());
            Assert.Equal(6f, AchievementManager.Instance.GetValue("katanaCombo6"));

            WaitForLevelComplete();
            Assert.True(Status("katanaCombo6").Completed);
            int earned = KatanaMinigame.Instance.LastAmountOfTokensEarned;
            int rewards = RewardsOfMissionsCompletedThisRun();
            Assert.True(rewards >= 5);
            Assert.True(Status("katanaScore100").Completed);
            Assert.True(Status("katanaScore100").Active);
            int tokens = GameTracker.Instance.NumTokens;
            Assert.Equal(earned + rewards, tokens);

            // The dialog lists the active missions; the one finished this run flies its shields to
            // the tokens widget while the counter climbs back to the balance.
            MissionEntry entry = Entry("katanaScore100");
            Assert.Equal("100/100", EntryText(entry, "Description"));
            Assert.Equal("+5", EntryText(entry, "Reward"));
            Assert.False(EntryCompletedShown(entry));
            Assert.Equal((tokens - rewards).ToString(), TextAt("LevelCompletePanel/TokensWidget/Tokens"));
            Assert.True(WaitFor(() => UnityEngine.Object.FindObjectsOfType<HorizontalArcLerp>().Length > 0, 3f));
            Assert.True(WaitFor(() => TextAt("LevelCompletePanel/TokensWidget/Tokens") == tokens.ToString() && UnityEngine.Object.FindObjectsOfType<HorizontalArcLerp>().Length == 0, 6f));
            Assert.True(EntryCompletedShown(entry));
            Assert.Contains("\"Completed\"", Host.Show());
            Assert.Equal(tokens, GameTracker.Instance.NumTokens);

            // Restart: a new engine on the same save folder.
            BootMinigame(Character.Katana);
            Assert.True(Status("katanaScore100").Completed);
            Assert.Contains("katanaScore100", ActiveKatanaMissions());

            // A run with nothing sliced: the completed mission is listed as done and not paid again.
            StartPlay();
            WaitForLevelComplete();
            Assert.Empty(KatanaMinigame.Instance.MissionsCompletedThisRun);
            Assert.Equal(tokens + KatanaMinigame.Instance.LastAmountOfTokensEarned, GameTracker.Instance.NumTokens);
            entry = Entry("katanaScore100");
            Assert.Equal("100/100", EntryText(entry, "Description"));
            Assert.True(EntryCompletedShown(entry));
            Assert.Empty(m_errors);
        }

        [Fact]
        public void RewardItemIsGrantedOnceAndPaidForByTheMissionTokens()
        {
            // The first four Katana missions are done: the next start offers the next four.
            BootMinigame(Character.Katana);
            foreach (string name in new[] { "katanaScore100", "katanaSwipe25", "katanaCombo6", "katanaCriticalHit1" })
            {
                Status(name).Active = true;
                Status(name).Completed = true;
            }
            GameTracker.Instance.NumTokens = 0;
            Host.Wait(0);
            BootMinigame(Character.Katana);
            Assert.Equal(new[] { "katanaScore500", "katanaSwipe50", "katanaSwipeRare", "katanaBlast10" }, ActiveKatanaMissions());

            Mission score500 = MissionManager.Instance.GetMission("katanaScore500");
            CostumeItem rooftop = Resources.Load<CostumeItem>("CostumeItems/Mission/MissionRooftop");
            Assert.Same(rooftop, score500.CostumeItemRewards.Single());
            Assert.True(score500.TokenReward >= rooftop.TokenCost && rooftop.TokenCost > 0);
            Assert.False(GameTracker.Instance.IsCostumeItemUnlocked(rooftop));

            StartPlay();
            SliceUntilScore(500, "OrbFast");
            WaitForLevelComplete();
            Assert.True(Status("katanaScore500").Completed);
            Assert.True(GameTracker.Instance.IsCostumeItemUnlocked(rooftop));
            int tokens = GameTracker.Instance.NumTokens;
            Assert.Equal(KatanaMinigame.Instance.LastAmountOfTokensEarned + RewardsOfMissionsCompletedThisRun() - rooftop.TokenCost, tokens);

            // Kept after a restart; the next run grants nothing again and charges nothing.
            BootMinigame(Character.Katana);
            Assert.True(GameTracker.Instance.IsCostumeItemUnlocked(rooftop));
            StartPlay();
            WaitForLevelComplete();
            Assert.Equal(tokens + KatanaMinigame.Instance.LastAmountOfTokensEarned + RewardsOfMissionsCompletedThisRun(), GameTracker.Instance.NumTokens);
            Assert.Empty(m_errors);
        }

        [Fact]
        public void CompletedMissionsRaiseTheBladeAndShieldTierOnTheNextRun()
        {
            BootMinigame(Character.Katana);
            Assert.Equal(1, KatanaMinigame.Instance.ItemLevel);
            Assert.Equal(3, KatanaMinigame.Instance.MaxLives);
            foreach (Mission mission in MissionManager.Instance.GetMissionsForMinigameType(MinigameType.Katana).Take(5))
                Status(mission.name).Completed = true;
            foreach (Mission mission in MissionManager.Instance.GetMissionsForMinigameType(MinigameType.WonderWoman).Take(5))
                Status(mission.name).Completed = true;
            Host.Wait(0);

            BootMinigame(Character.Katana);
            Assert.Equal(2, KatanaMinigame.Instance.ItemLevel);
            Assert.Equal(4, KatanaMinigame.Instance.MaxLives);

            Boot("WonderWomanMinigameScene", 0.5f);
            Assert.Equal(2, WonderWomanMinigame.Instance.ItemLevel);
            Assert.Empty(m_errors);
        }
    }
}
