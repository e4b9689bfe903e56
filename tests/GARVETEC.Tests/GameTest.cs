namespace GARVETEC.Tests
{
    /// <summary>
    /// What every test shares: a fresh save folder with the phone's file system inside it, the
    /// engine's log, the game started on a scene (again for a restart on the same save), and the
    /// cleanup after.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string m_dataPath = Directory.CreateTempSubdirectory("garvetec-").FullName;
        protected readonly List<string> m_log = new List<string>();
        /// <summary>Errors, exceptions and the pool's warning about an object it does not hold.</summary>
        protected readonly List<string> m_errors = new List<string>();

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", m_dataPath);
            Environment.SetEnvironmentVariable("UNITY_DEVICE_ROOT", Path.Combine(m_dataPath, "device"));
            Engine.Log += OnLog;
        }

        public virtual void Dispose()
        {
            Engine.Log -= OnLog;
            Engine.Reset();
            Directory.Delete(m_dataPath, true);
        }

        void OnLog(LogType type, string text)
        {
            m_log.Add(text);
            if (type == LogType.Error || text.Contains("not found in pool"))
                m_errors.Add(text);
        }

        /// <summary>Starts the game on that scene and runs it that long; a second call is a restart on the same save.</summary>
        protected static void Boot(string scene, float seconds = 0f)
        {
            Host.Boot(scene);
            Host.Wait(seconds);
        }

        /// <summary>Starts the hero's minigame scene with that hero selected.</summary>
        protected static void BootMinigame(Character hero)
        {
            Host.Boot(hero + "MinigameScene");
            GameTracker.Instance.SelectedCharacter = hero;
            Host.Wait(0.5f);
        }

        /// <summary>Splash, tutorial and countdown of the selected hero's minigame, up to the start of play.</summary>
        protected static void StartPlay()
        {
            string hero = GameTracker.Instance.SelectedCharacter.ToString();
            Assert.Contains("MinigameSplashDialog", Host.Show());
            Assert.True(Host.Click("MinigameSplashDialog/ContinueButton"));
            Assert.Contains(hero + "TutorialPanel", Host.Show());
            Assert.True(Host.Click(hero + "TutorialPanel/ContinueButton"));
            Assert.Contains(hero + "MinigameUiPanel", Host.Show());
            Assert.False(Minigame.Instance.MinigameStarted);
            Assert.True(WaitFor(() => Minigame.Instance.MinigameStarted, 8f));
        }

        /// <summary>Clicks a button that leaves through the hero transition and waits for the next scene.</summary>
        protected static void Enter(string button, string scene)
        {
            Assert.True(Host.Click(button));
            Host.Wait(0.2f);
            Assert.Contains("HeroTransitionCanvas", Host.Show());
            Host.Wait(3f);
            Assert.Equal(scene, Application.loadedLevelName);
        }

        /// <summary>Nothing more is played: the lives run out and the results panel comes.</summary>
        protected static void WaitForLevelComplete()
        {
            Assert.True(WaitFor(() => Host.Show().Contains("LevelCompletePanel"), 90f));
            Host.Wait(0);
        }

        /// <summary>
        /// Escape asks, with the heading and body of that locale key's prefix, and No stays; the back
        /// button asks again and Yes leaves for that scene.
        /// </summary>
        protected static void EscapeStaysAndBackLeaves(string backButton, string textId, string scene, string stillShown = null)
        {
            string here = Application.loadedLevelName;
            Host.Key("Escape");
            GameObject quitConfirm = Host.Find("PanelManager/QuitConfirmPanel");
            Assert.Equal(Locale.Instance.GetString(textId + "_HEADING"), TextAt("QuitConfirmPanel/Heading"));
            Assert.Equal(Locale.Instance.GetString(textId + "_BODY"), TextAt("QuitConfirmPanel/Body"));
            Assert.True(Host.Click("QuitConfirmPanel/NoButton"));
            Host.Wait(1f);
            Assert.False(quitConfirm.activeSelf);
            Assert.Equal(here, Application.loadedLevelName);
            if (stillShown != null)
                Host.Find(stillShown); // throws unless it is still active

            Assert.True(Host.Click(backButton));
            Assert.True(quitConfirm.activeSelf);
            Assert.True(Host.Click("QuitConfirmPanel/YesButton"));
            Host.Wait(4f);
            Assert.Equal(scene, Application.loadedLevelName);
        }

        protected static bool WaitFor(Func<bool> condition, float seconds)
        {
            for (float t = 0f; t < seconds; t += Host.FrameTime)
            {
                if (condition())
                    return true;
                Host.Wait(0);
            }
            return condition();
        }

        protected static string TextAt(string path)
        {
            return Host.Find(path).GetComponent<Text>().text;
        }

        protected static Sprite SpriteAt(string path)
        {
            return Host.Find(path).GetComponent<Image>().sprite;
        }
    }
}
