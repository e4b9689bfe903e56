/*
 * Drives the home scene the way a player does, through Host clicks, drags, keys and waits. Each
 * test checks the scene text from Host.Show, the loaded level name and singleton state. The tests
 * cover boot, campus scrolling, the daily reward, the options menu, the age gate and music muting.
 * The age gate tests share helpers that read the number words on screen and type them back as
 * digits.
 */
namespace GARVETEC.Tests
{
    /// <summary>
    /// The home jobs, each from the player's scene table and frame loop: boot, campus, daily
    /// reward, options, age gate and music.
    /// </summary>
    public class HomeTests : GameTest
    {
        [Fact]
        public void BootFadesTheLogosThenLoadsTheCampus()
        {
            // The waits that follow step through the sequence in order: publisher logo, studio
            // logo, loading canvas, then the home scene with the campus.
            Boot("Boot", 0.2f);
            Assert.Contains("PublisherLogo", Host.Show());
            Host.Wait(1);
            Assert.DoesNotContain("PublisherLogo", Host.Show());
            Assert.Contains("StudioLogo", Host.Show());
            Host.Wait(1.2f);
            Assert.Contains("LoadingCanvas", Host.Show());
            Host.Wait(2);
            Assert.Equal("HomeScene", Application.loadedLevelName);
            Assert.Contains("CampusPanel", Host.Show());
            Assert.DoesNotContain("LoadingCanvas", Host.Show());
        }

        [Fact]
        public void CampusWelcomesScrollsWrapsOpensTheTheatreAndQuits()
        {
            Boot("HomeScene", 1);
            Assert.Contains("WelcomePanel", Host.Show());
            Host.Click("WelcomePanel/CloseButton");
            Host.Click("DailyRewardPanel/OkButton");
            // A press and release dismisses the campus tutorial that follows the reward, as the
            // daily reward test shows, so the drags below move the campus freely.
            Host.Down();
            Host.Up();

            Host.Drag("CampusPanel", -500, 0);
            Host.Wait(1);
            Assert.InRange(GameTracker.Instance.LastCampusX, -801f, -790f);
            Host.Drag("CampusPanel", -1500, 0);
            Host.Wait(1);
            // -800 - 2400 wraps by one campus width (2048).
            Assert.InRange(GameTracker.Instance.LastCampusX, -1160f, -1140f);

            Host.Click("TheatreButton");
            // While the theatre is open the campus is listed without input, and closing the
            // theatre gives input back.
            Assert.Contains("CampusPanel (no input)", Host.Show());
            Assert.Contains("TheatrePanel", Host.Show());
            Host.Click("TheatrePanel/CloseButton");
            Assert.DoesNotContain("TheatrePanel", Host.Show());
            Assert.DoesNotContain("(no input)", Host.Show());

            // Escape on the campus only asks; the Yes button is what sets the engine's quit
            // request.
            Host.Key("Escape");
            Assert.Contains("\"QUIT?\" \"Do you want to quit the game?\"", Host.Show());
            Host.Click("MessageBoxYesNoPanel/YesButton");
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void DailyRewardCreditsTokensOnceADayAndShowsTheTutorial()
        {
            Boot("HomeScene", 1);
            Assert.Contains("DailyRewardPanel: \"X5\"", Host.Show());
            Host.Click("DailyRewardPanel/OkButton");
            Assert.Equal(5, GameTracker.Instance.NumTokens);
            Assert.DoesNotContain("DailyRewardPanel", Host.Show());
            Assert.Contains("CampusTutorial", Host.Show());

            // Left idle with the tutorial up, the campus scrolls by itself past -100 within five
            // seconds.
            Host.Wait(5);
            Assert.True(GameTracker.Instance.LastCampusX < -100f);
            Host.Down();
            Host.Up();
            Assert.DoesNotContain("CampusTutorial", Host.Show());

            // A second boot on the same day shows no reward, and the hud shows the 5 tokens read
            // from the save.
            Boot("HomeScene", 1);
            Assert.DoesNotContain("DailyRewardPanel", Host.Show());
            Assert.Contains("HudPanel: \"5\"", Host.Show());
        }

        [Fact]
        public void OptionsCloseMoviesAndConfirmedNavigation()
        {
            Boot("HomeScene", 1);
            Host.Click("OptionsButton");
            Assert.Contains("OptionsPanel", Host.Show());
            Host.Click("OptionsPanel/Close");
            Assert.DoesNotContain("OptionsPanel", Host.Show());

            Host.Click("OptionsButton");
            Host.Click("OptionsPanel/Movies");
            Assert.DoesNotContain("OptionsPanel", Host.Show());
            Assert.Contains("TheatrePanel", Host.Show());
            Host.Click("TheatrePanel/CloseButton");

            Host.Click("OptionsButton");
            // Games leaves the scene only after Yes in a confirm box; the three-second wait lets
            // the activity centre load.
            Host.Click("OptionsPanel/Games");
            Assert.Contains("\"GAMES\"", Host.Show());
            Host.Click("MessageBoxYesNoPanel/YesButton");
            Host.Wait(3);
            Assert.Equal("ActivityCenterScene", Application.loadedLevelName);
        }

        /// <summary>
        /// Matches each shown number word against the localized NUMBER_0 to NUMBER_9 strings. A
        /// word that matches none adds no digit, so the length check then fails.
        /// </summary>
        static string OpenAgeGate()
        {
            Boot("HomeScene", 1);
            Host.Click("OptionsButton");
            Host.Click("OptionsPanel/TermsOfUse");
            string words = TextAt("AgeGatePanel/NumbersToEnter");
            string code = "";
            foreach (string word in words.Split(", "))
            {
                for (int d = 0; d < 10; ++d)
                {
                    if (Locale.Instance.GetString("NUMBER_" + d) == word)
                        code += d;
                }
            }
            Assert.Equal(3, code.Length);
            return code;
        }

        static void EnterCode(string code)
        {
            foreach (char digit in code)
                Host.Click("AgeGatePanel/Button" + digit);
            Host.Click("AgeGatePanel/Okay");
        }

        [Fact]
        public void AgeGateRightCodeOpensTheTermsPage()
        {
            string code = OpenAgeGate();
            EnterCode(code);
            Assert.DoesNotContain("AgeGatePanel", Host.Show());
            // The right code closes the gate and starts the web activity with the terms page.
            Assert.Contains(m_log, line => line.Contains("F84WebActivity") && line.Contains("file:///android_asset/eula-google.html"));
        }

        [Fact]
        public void AgeGateWrongCodeKeepsItOpenCancelAndEscapeCloseIt()
        {
            string code = OpenAgeGate();
            // Swapping the first digit for 9, or for 0 when it already is 9, always makes a wrong
            // code.
            EnterCode((code[0] == '9' ? "0" : "9") + code.Substring(1));
            Assert.Contains("Code incorrect.", m_log);
            Assert.Contains("AgeGatePanel", Host.Show());
            Assert.DoesNotContain(m_log, line => line.Contains("F84WebActivity"));

            // Cancel closes only the gate, so the options panel is still open and its privacy
            // policy button can open the gate again.
            Host.Click("AgeGatePanel/Cancel");
            Assert.DoesNotContain("AgeGatePanel", Host.Show());
            Host.Click("OptionsPanel/PrivacyPolicy");
            Assert.Contains("AgeGatePanel", Host.Show());
            Host.Key("Escape");
            Assert.DoesNotContain("AgeGatePanel", Host.Show());
        }

        [Fact]
        public void MusicButtonMutesAndUnmutesTheCampusMusic()
        {
            Boot("HomeScene", 1);
            Assert.Contains("music_get_your_cape_on", Host.Show());
            Host.Click("OptionsButton");
            Host.Click("OptionsPanel/Music");
            // The track stays in the scene, marked muted, while the button's click sound is still
            // listed.
            Assert.True(AudioManager.Instance.IsChannelMuted(AudioTrack.ChannelType.Music));
            Assert.Contains("music_get_your_cape_on (muted)", Host.Show());
            Assert.Contains("ui_click_1", Host.Show());
            Host.Click("OptionsPanel/Music");
            Assert.False(AudioManager.Instance.IsChannelMuted(AudioTrack.ChannelType.Music));
            Assert.DoesNotContain("(muted)", Host.Show());
        }
    }
}
