using System.Reflection;
using GARVETEC.Achievements;
using GARVETEC.Minigames.Missions;
using GARVETEC.Minigames.WonderWoman;

namespace GARVETEC.Tests
{
    /// <summary>
    /// The Wonder Woman minigame (issue 9), played through the host: the mouse is pressed and
    /// dragged around her to turn the shield toward or away from the incoming projectiles.
    /// </summary>
    public class WonderWomanTests : GameTest
    {
        readonly List<WonderWomanProjectile> m_blocked = new List<WonderWomanProjectile>();
        /// <summary>Given to each blocked orb before it explodes: its chance to pay tokens instead of score.</summary>
        float m_chanceForTokens;
        /// <summary>Scores yielded by projectiles that were already back in the pool (inactive).</summary>
        int m_pooledScored;

        public WonderWomanTests()
        {
            WonderWomanProjectile.Block += OnBlock;
            WonderWomanProjectile.YieldScore += OnYieldScore;
            BootMinigame(Character.WonderWoman);
            StartPlay();
        }

        public override void Dispose()
        {
            WonderWomanProjectile.Block -= OnBlock;
            WonderWomanProjectile.YieldScore -= OnYieldScore;
            base.Dispose();
        }

        void OnBlock(WonderWomanProjectile projectile)
        {
            m_blocked.Add(projectile);
            typeof(WonderWomanProjectile).GetField("m_chanceForTokens", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(projectile, m_chanceForTokens);
        }

        void OnYieldScore(WonderWomanProjectile projectile, int score)
        {
            if (!projectile.gameObject.activeSelf)
                m_pooledScored++;
        }

        static GameObject s_healthDisplay;

        static ShieldBlockWonderWoman Hero
        {
            get { return UnityEngine.Object.FindObjectOfType<ShieldBlockWonderWoman>(); }
        }

        static Vector3 ShieldOffset
        {
            get { return UnityEngine.Object.FindObjectOfType<BlockArrow>().transform.position - Hero.CenterTransform.position; }
        }

        static void AssertShieldAt(float x, float y, float z)
        {
            Vector3 offset = ShieldOffset;
            Assert.True((offset - new Vector3(x, y, z)).magnitude < 0.01f, "shield at " + offset);
        }

        /// <summary>The filled hearts of the health display (kept after the panel hides).</summary>
        static int LivesShown()
        {
            if (s_healthDisplay == null)
                s_healthDisplay = Host.Find("WonderWomanMinigameUiPanel/HealthDisplay");
            return s_healthDisplay.GetComponentsInChildren<Image>(true)
                .Count(image => image.gameObject.activeSelf && image.sprite != null && image.sprite.name == "health_full");
        }

        /// <summary>The mouse, in screen pixels, at that distance from her center in that direction.</summary>
        static void MoveMouse(Vector3 direction, float distance = 3f)
        {
            Vector3 screen = Camera.main.WorldToScreenPoint(Hero.CenterTransform.position + direction.normalized * distance);
            Host.Move(screen.x, screen.y);
        }

        /// <summary>
        /// Plays with the button held, one frame at a time, until done: the mouse goes toward the
        /// nearest projectile (shield in its way) or to the opposite side (shield away from it).
        /// </summary>
        static bool PlayUntil(bool block, Func<bool> done, float seconds)
        {
            for (float t = 0f; t < seconds; t += Host.FrameTime)
            {
                if (done())
                    return true;
                Vector3 center = Hero.CenterTransform.position;
                WonderWomanProjectile nearest = UnityEngine.Object.FindObjectsOfType<WonderWomanProjectile>()
                    .OrderBy(p => (p.transform.position - center).sqrMagnitude).FirstOrDefault();
                if (nearest == null)
                    Host.Wait(0);
                else
                    MoveMouse(block ? nearest.transform.position - center : center - nearest.transform.position);
            }
            return done();
        }

        [Fact]
        public void DeflectScoresAMissCostsALifeAndTheLastLifeEndsOnLevelComplete()
        {
            Assert.Equal(3, LivesShown());
            Assert.Equal(0, WonderWomanMinigame.Instance.Score);

            // A projectile is flying: press beside her and keep the shield on the nearest one.
            WonderWomanProjectile first = null;
            Assert.True(WaitFor(() => (first = UnityEngine.Object.FindObjectOfType<WonderWomanProjectile>()) != null, 5f));
            MoveMouse(first.transform.position - Hero.CenterTransform.position);
            Host.Down();
            Assert.True(PlayUntil(true, () => m_blocked.Count > 0, 15f));
            Host.Wait(0);
            Assert.True(WonderWomanMinigame.Instance.Score >= m_blocked[0].BaseBlockScore);
            Assert.Equal(3, LivesShown());
            Assert.Contains("\"+" + m_blocked[0].BlockScore + "\"", Host.Show());

            // The shield turned away: the next one reaches her and costs a life.
            Assert.True(PlayUntil(false, () => LivesShown() < 3, 20f));
            Assert.True(WonderWomanMinigame.Instance.MinigameStarted);

            // Two more and the run is over.
            Assert.True(PlayUntil(false, () => Host.Show().Contains("GameOverPanel"), 40f));
            Assert.Equal(0, LivesShown());
            Assert.False(WonderWomanMinigame.Instance.MinigameStarted);
            Host.Up();
            Assert.True(WaitFor(() => Host.Show().Contains("LevelCompletePanel"), 5f));
            Host.Wait(0);

            int score = WonderWomanMinigame.Instance.Score;
            Assert.True(score >= m_blocked[0].BaseBlockScore);
            Assert.Equal(Config.Instance.GameConfig.NumTokensPerMinigame, WonderWomanMinigame.Instance.LastAmountOfTokensEarned);
            Assert.Equal(score, GameTracker.Instance.GetMinigameBestScore(MinigameType.WonderWoman));
            Assert.Equal(score.ToString(), TextAt("LevelCompletePanel/ScoreNumber"));
            Assert.Equal("Level 1", TextAt("LevelCompletePanel/Level"));
            Assert.Equal(Locale.Instance.GetString("WONDER_WOMAN_SHIELD_1"), TextAt("LevelCompletePanel/ItemName"));
            // The game over explodes what is still flying, not the blocked ones back in the pool.
            Assert.Equal(0, m_pooledScored);
            Assert.Empty(m_errors);
        }

        [Fact]
        public void ABlockPaysTheOrbsTokensOrItsScoreAsTheRollGoes()
        {
            // With the first sixteen missions done, the last set, with the bonus shields, is active.
            foreach (Mission mission in MissionManager.Instance.GetMissionsForMinigameType(MinigameType.WonderWoman).Take(16))
                MissionManager.Instance.GetMissionStatus(mission).Completed = true;
            Host.Wait(0);
            BootMinigame(Character.WonderWoman);
            StartPlay();
            Assert.True(MissionManager.Instance.GetMissionStatus("wonderWoman100BonusTokens").Active);
            int tokens = GameTracker.Instance.NumTokens;
            Host.Down();

            // A sure roll pays 3 tokens and no score.
            m_chanceForTokens = 1f;
            Assert.True(PlayUntil(true, () => m_blocked.Count > 0, 15f));
            Assert.Contains("WON 3 TOKENS!", m_log);
            Assert.Equal(tokens + 3, GameTracker.Instance.NumTokens);
            Assert.Equal(3f, AchievementManager.Instance.GetValue("wonderWoman100BonusTokens"));
            Assert.Equal(0, WonderWomanMinigame.Instance.Score);

            // A roll that never pays scores the block.
            m_chanceForTokens = 0f;
            Assert.True(PlayUntil(true, () => m_blocked.Count > 1, 15f));
            Host.Wait(0);
            Assert.True(WonderWomanMinigame.Instance.Score >= m_blocked[1].BaseBlockScore);
            Assert.Equal(tokens + 3, GameTracker.Instance.NumTokens);
            Host.Up();
            Assert.Empty(m_errors);
        }

        [Fact]
        public void ShieldTurnsTowardTheMouseOnlyWhilePressedOnHerOrTheCatcher()
        {
            // The shield starts above her, at its distance from her center.
            AssertShieldAt(0f, 1.5f, 0f);

            // Moving without pressing does nothing.
            MoveMouse(Vector3.right);
            Host.Wait(0.5f);
            Assert.True(ShieldOffset.y > 1.49f);

            // Pressing on the catcher beside her turns the shield toward the mouse at a limited
            // rate: part of the way after a frame, all the way soon after.
            Host.Down();
            Host.Wait(0);
            Assert.True(ShieldOffset.x > 0.1f && ShieldOffset.y > 0.1f);
            Host.Wait(0.3f);
            AssertShieldAt(1.5f, 0f, 0f);

            // Dragging around her takes it along.
            MoveMouse(new Vector3(0f, -1f, 0f));
            Host.Wait(0.3f);
            MoveMouse(new Vector3(-1f, 0f, 0f));
            Host.Wait(0.3f);
            AssertShieldAt(-1.5f, 0f, 0f);

            // Released, it stays where it is.
            Host.Up();
            MoveMouse(Vector3.up);
            Host.Wait(0.5f);
            AssertShieldAt(-1.5f, 0f, 0f);

            // Without the catcher, a press beside her does nothing; a press on her own body turns it.
            Host.Find("MouseCatcher").SetActive(false);
            Host.Down();
            Host.Wait(0.5f);
            AssertShieldAt(-1.5f, 0f, 0f);
            Host.Up();
            MoveMouse(Vector3.up, 0.3f);
            Host.Down();
            Host.Wait(0.5f);
            AssertShieldAt(0f, 1.5f, 0f);

            // While the game is paused the shield does not follow, and a splitting orb waits to
            // split until play resumes.
            GameObject splitter = PoolManager.Instance.Instantiate(Resources.Load<GameObject>("Minigames/WonderWoman/Projectiles/OrbSplitter"), Hero.CenterTransform.position + new Vector3(4f, 0f, 0f));
            Host.Wait(0);
            Assert.True(Host.Click("WonderWomanMinigameUiPanel/PauseButton"));
            Assert.True(WonderWomanMinigame.Instance.Paused);
            MoveMouse(Vector3.right);
            Host.Wait(1f);
            AssertShieldAt(0f, 1.5f, 0f);
            Assert.False(splitter == null);
            Host.Up();
            Assert.True(Host.Click("OptionsPanel/Close"));
            Assert.True(WaitFor(() => splitter == null, 1f));
            Assert.Empty(m_errors);
        }
    }
}
