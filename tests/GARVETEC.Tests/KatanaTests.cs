using System.Reflection;
using GARVETEC.Achievements;
using GARVETEC.Minigames.Katana;
using GARVETEC.Minigames.Missions;

namespace GARVETEC.Tests
{
    /// <summary>
    /// The shared minigame frame and Katana, played through the host as a person does: clicks on the
    /// panels and swipes across the thrown objects.
    /// </summary>
    public class KatanaTests : GameTest
    {
        public KatanaTests()
        {
            BootMinigame(Character.Katana);
            StartPlay();
        }

        static SliceableObject[] Sliceables()
        {
            return UnityEngine.Object.FindObjectsOfType<SliceableObject>();
        }

        /// <summary>The first object in the air, once it is high enough to be sliced.</summary>
        internal static SliceableObject WaitForThrownObject()
        {
            SliceableObject found = null;
            Assert.True(WaitFor(() => (found = Sliceables().FirstOrDefault(s => s.transform.position.y > -2.5f)) != null, 10f));
            return found;
        }

        internal static GameObject Throw(string prefab)
        {
            ObjectThrowOrigin center = Host.Find("ObjectThrowOrigins/Center").GetComponent<ObjectThrowOrigin>();
            return center.ThrowObject(Resources.Load<GameObject>("Minigames/Katana/Sliceables/" + prefab));
        }

        /// <summary>
        /// A swipe across the whole screen through the object's column, the way it moves: a ray
        /// that starts inside a collider does not hit it, so a slash against the motion can pass
        /// over an object between two frames.
        /// </summary>
        internal static void SwipeThrough(Component thrown)
        {
            float x = Camera.main.WorldToScreenPoint(thrown.transform.position).x;
            if (thrown.GetComponent<Rigidbody>().velocity.y > 0f)
                Host.Swipe(x, 20, x, Screen.height - 20);
            else
                Host.Swipe(x, Screen.height - 20, x, 20);
        }

        [Fact]
        public void KatanaRunEndsOnLevelCompleteWithTokensBestScoreAndMissionProgress()
        {
            Assert.Equal(3, KatanaMinigame.Instance.NumLives);
            SwipeThrough(WaitForThrownObject());
            Assert.Equal(50, KatanaMinigame.Instance.Score);

            // Nothing else is sliced: each turn with a missed object costs a life.
            Assert.True(WaitFor(() => KatanaMinigame.Instance.NumLives < 3, 15f));
            WaitForLevelComplete();
            Assert.Equal(0, KatanaMinigame.Instance.NumLives);
            Assert.Equal(50, KatanaMinigame.Instance.Score);
            int earned = KatanaMinigame.Instance.LastAmountOfTokensEarned;
            Assert.Equal(Config.Instance.GameConfig.NumTokensPerMinigame, earned);
            Assert.Equal(earned + MissionTests.RewardsOfMissionsCompletedThisRun(), GameTracker.Instance.NumTokens);
            Assert.Equal(50, GameTracker.Instance.GetMinigameBestScore(MinigameType.Katana));
            Assert.Equal("50", TextAt("LevelCompletePanel/ScoreNumber"));
            Assert.Equal("Level 1", TextAt("LevelCompletePanel/Level"));
            // The score mission, short of its goal, keeps its progress and stays active.
            Assert.Equal(50f, AchievementManager.Instance.GetValue("katanaScore100"));
            Assert.True(MissionTests.Status("katanaScore100").Active);
            Assert.False(MissionTests.Status("katanaScore100").Completed);
            Assert.DoesNotContain(MissionManager.Instance.GetMission("katanaScore100"), KatanaMinigame.Instance.MissionsCompletedThisRun);
            MissionEntry entry = MissionTests.Entry("katanaScore100");
            Assert.Equal("50/100", MissionTests.EntryText(entry, "Description"));
            // Missions completed in the run fly their reward tokens to the counter, which counts up.
            Host.Wait(5f);
            Assert.False(MissionTests.EntryCompletedShown(entry));
            int tokens = GameTracker.Instance.NumTokens;
            Assert.Equal(tokens.ToString(), TextAt("LevelCompletePanel/TokensWidget/Tokens"));

            // Saved: a fresh start of the engine reads the same best score, tokens and progress.
            BootMinigame(Character.Katana);
            Assert.Equal(50, GameTracker.Instance.GetMinigameBestScore(MinigameType.Katana));
            Assert.Equal(tokens, GameTracker.Instance.NumTokens);
            Assert.Equal(50f, AchievementManager.Instance.GetValue("katanaScore100"));
            Assert.True(MissionTests.Status("katanaScore100").Active);
            Assert.False(MissionTests.Status("katanaScore100").Completed);
            Assert.Contains("katanaScore100", MissionTests.ActiveKatanaMissions());
            Assert.Empty(m_errors);
        }

        [Fact]
        public void PauseMenuFreezesAndResumesThrownObjects()
        {
            SliceableObject thrown = WaitForThrownObject();

            Assert.True(Host.Click("KatanaMinigameUiPanel/PauseButton"));
            Assert.Contains("OptionsPanel", Host.Show());
            Assert.True(KatanaMinigame.Instance.Paused);
            // A fuse armed by a hit (no orb in the data has one) waits out the pause too.
            typeof(SliceableObject).GetField("m_lifetime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(thrown, 0.5f);
            Vector3 frozenAt = thrown.transform.position;
            Host.Wait(1f);
            Assert.False(thrown == null);
            Assert.Equal(frozenAt, thrown.transform.position);
            Assert.True(thrown.GetComponent<Rigidbody>().isKinematic);

            Assert.True(Host.Click("OptionsPanel/Close"));
            Assert.False(KatanaMinigame.Instance.Paused);
            Assert.DoesNotContain("OptionsPanel", Host.Show());
            Assert.False(thrown.GetComponent<Rigidbody>().isKinematic);
            Host.Wait(0.2f);
            Assert.NotEqual(frozenAt, thrown.transform.position);
            Assert.True(WaitFor(() => thrown == null, 0.4f));
            Assert.Empty(m_errors);
        }

        [Fact]
        public void QuitConfirmCancelResumesAndYesLeavesForTheActivityCenter()
        {
            Assert.True(Host.Click("KatanaMinigameUiPanel/BackButton"));
            Assert.Contains("QuitConfirmPanel", Host.Show());
            Assert.True(KatanaMinigame.Instance.Paused);
            Assert.True(Host.Click("QuitConfirmPanel/NoButton"));
            Assert.DoesNotContain("QuitConfirmPanel", Host.Show());
            Assert.False(KatanaMinigame.Instance.Paused);

            Host.Key("Escape");
            Assert.Contains("QuitConfirmPanel", Host.Show());
            Assert.True(KatanaMinigame.Instance.Paused);
            Assert.True(Host.Click("QuitConfirmPanel/YesButton"));
            Assert.True(WaitFor(() => Application.loadedLevelName == "ActivityCenterScene", 10f));
            Assert.Empty(m_errors);
        }

        [Fact]
        public void SlicingABombEndsTheRun()
        {
            GameObject bomb = Throw("Bomb");
            Assert.True(WaitFor(() => bomb.transform.position.y > -2.5f, 2f));

            SwipeThrough(bomb.transform);
            Assert.True(bomb == null);
            Assert.Equal(0, KatanaMinigame.Instance.NumLives);
            Assert.False(KatanaMinigame.Instance.MinigameStarted);
            Assert.Contains("GameOverPanel", Host.Show());
            Assert.True(WaitFor(() => Host.Show().Contains("LevelCompletePanel"), 5f));
            Assert.Empty(m_errors);
        }

        [Fact]
        public void PopupsMeterBlastAndSplittingOrb()
        {
            // A hit on a tough orb that is not sliced through scores per hit with a pooled popup.
            GameObject tough = Throw("OrbTough");
            Assert.True(WaitFor(() => tough.transform.position.y > -2.5f, 2f));
            SwipeThrough(tough.transform);
            // One slice in five is critical: it cuts the orb through at once for its full score.
            bool critical = tough == null;
            Assert.Equal(critical ? 1f : 0f, AchievementManager.Instance.GetValue("katanaCriticalHit1"));
            if (critical) {
                Assert.Equal(150, KatanaMinigame.Instance.Score);
            } else {
                Assert.Equal(2, tough.GetComponent<SliceableObject>().HitPoints);
                Assert.Equal(10, KatanaMinigame.Instance.Score);
                Assert.Contains("\"+10\"", Host.Show());
                tough.GetComponent<SliceableObject>().DoExplode();
            }

            // Two objects cut in one swipe make a combo.
            GameObject first = Throw("Orb");
            GameObject second = Throw("Orb");
            Assert.True(WaitFor(() => first.transform.position.y > -2.5f && second.transform.position.y > -2.5f, 2f));
            second.transform.position = first.transform.position;
            second.GetComponent<Rigidbody>().velocity = first.GetComponent<Rigidbody>().velocity;
            SwipeThrough(first.transform);
            Assert.True(first == null && second == null);
            Assert.Contains("\"x2\"", Host.Show());
            Host.Wait(1.5f);
            Assert.DoesNotContain("\"x2\"", Host.Show());
            Assert.False(Host.Find("KatanaMinigameUiPanel/BlastButton").GetComponent<Button>().interactable);

            // A meter orb fills the meter at once.
            GameObject meterOrb = Throw("OrbMeter");
            Assert.True(WaitFor(() => meterOrb.transform.position.y > -2.5f, 2f));
            SwipeThrough(meterOrb.transform);
            Assert.True(KatanaMinigame.Instance.MeterLevel >= 15f);
            Assert.True(Host.Find("KatanaMinigameUiPanel/BlastButton").GetComponent<Button>().interactable);

            // A sliced splitting orb throws its pieces.
            GameObject splitter = Throw("OrbSplitter");
            Assert.True(WaitFor(() => splitter.transform.position.y > -2.5f, 2f));
            SwipeThrough(splitter.transform);
            Assert.True(splitter == null);
            Assert.Equal(3, Sliceables().Count(s => s.OrbType == OrbType.Fast));

            // The blast clears the screen and empties the meter.
            Assert.True(Host.Click("KatanaMinigameUiPanel/BlastButton"));
            Host.Wait(0);
            Assert.Empty(Sliceables());
            Assert.Equal(0f, KatanaMinigame.Instance.MeterLevel);
            Assert.Empty(m_errors);
        }
    }
}
