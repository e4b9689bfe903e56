/*
 * Checks the three campus buildings as reached from the home scene through the hero transition.
 * The Student Center's bio dialog is compared with each hero's CharacterInfo, read through the
 * locale, including its sprites, info buttons and particles. The Activity Center and the Dorms
 * record the picked hero and show that hero's splash, then load the next scene. Every exit asks
 * first through the quit panel.
 */
namespace GARVETEC.Tests
{
    /// <summary>
    /// The campus buildings (issue 7): Student Center bios, Activity Center and Dorms, each reached
    /// from the campus as the player reaches it.
    /// </summary>
    public class CampusBuildingsTests : GameTest
    {
        public CampusBuildingsTests()
        {
            // xUnit builds a new instance for each test, so every test starts on a freshly booted
            // campus after one second of play.
            Boot("HomeScene", 1f);
        }

        /// <summary>The hero splash on the transition canvas (art is a placeholder named after its file).</summary>
        static Sprite SplashSprite()
        {
            // The canvas is only looked up right after a click, while the transition is still
            // showing and before the scene changes.
            HeroTransitionCanvas canvas = UnityEngine.Object.FindObjectOfType<HeroTransitionCanvas>();
            return canvas.transform.FindChild("Character").GetComponent<Image>().sprite;
        }

        [Fact]
        public void StudentCenterHeroButtonsOpenTheirBio()
        {
            Enter("StudentCenterButton", "StudentCenterScene");
            // Host.Find throws on an inactive object, so the hidden dialog is reached through its
            // parent with FindChild.
            Assert.False(Host.Find("PanelManager").transform.FindChild("CharacterInfoDialog").gameObject.activeSelf);

            Assert.True(Host.Click("StudentCenterPanel/KatanaButton"));
            CharacterInfo katana = CharacterManager.Instance.GetCharacterInfo(Character.Katana);
            // The header and traits are upper-cased, while the subheader and description below use
            // the locale text unchanged.
            Assert.Equal(Locale.Instance.GetString(katana.CharacterNameId).ToUpper(), TextAt("CharacterInfoDialog/Header"));
            Assert.Equal(Locale.Instance.GetString(katana.TraitsStringId).ToUpper(), TextAt("CharacterInfoDialog/Traits"));
            Assert.Equal(Locale.Instance.GetString(katana.BioInfo[0].HeadingTextId), TextAt("CharacterInfoDialog/Subheader"));
            Assert.Equal(Locale.Instance.GetString(katana.BioInfo[0].BodyTextId), TextAt("CharacterInfoDialog/Description"));
            Assert.Same(katana.CharacterBioPlateSprite, SpriteAt("CharacterInfoDialog/PlateBackground"));
            Assert.Same(katana.CharacterBioSprite, SpriteAt("CharacterInfoDialog/CharacterImage"));
            Assert.Same(katana.CharacterBioBackgroundSprite, SpriteAt("CharacterInfoDialog/CharacterBackground"));
            // Button k shows BioInfo[k], so it carries that entry's icon.
            for (int k = 1; k <= 3; ++k)
                Assert.Same(katana.BioInfo[k].ButtonIcon, SpriteAt("CharacterInfoDialog/InfoButton" + k + "/Icon"));

            GameObject particles = GameObject.FindGameObjectWithTag("CharacterParticles");
            // Only the selected hero's child under the tagged particles object is active; the
            // other two are checked off.
            Assert.True(particles.transform.FindChild("KatanaParticles").gameObject.activeSelf);
            Assert.False(particles.transform.FindChild("BatgirlParticles").gameObject.activeSelf);
            Assert.False(particles.transform.FindChild("WonderWomanParticles").gameObject.activeSelf);

            // An info button switches the entry; pressing it again goes back to entry 0.
            Sprite selected = SpriteAt("CharacterInfoDialog/InfoButton2");
            Assert.True(Host.Click("CharacterInfoDialog/InfoButton2"));
            Assert.Equal(Locale.Instance.GetString(katana.BioInfo[2].HeadingTextId), TextAt("CharacterInfoDialog/Subheader"));
            Assert.Equal(Locale.Instance.GetString(katana.BioInfo[2].BodyTextId), TextAt("CharacterInfoDialog/Description"));
            Assert.NotSame(selected, SpriteAt("CharacterInfoDialog/InfoButton2"));
            Assert.True(Host.Click("CharacterInfoDialog/InfoButton3"));
            Assert.Equal(Locale.Instance.GetString(katana.BioInfo[3].HeadingTextId), TextAt("CharacterInfoDialog/Subheader"));
            // A second press on the button already selected switches back to entry 0 and does not
            // stay on entry 3.
            Assert.True(Host.Click("CharacterInfoDialog/InfoButton3"));
            Assert.Equal(Locale.Instance.GetString(katana.BioInfo[0].HeadingTextId), TextAt("CharacterInfoDialog/Subheader"));

            // Another hero refills the dialog and the particles.
            Assert.True(Host.Click("StudentCenterPanel/WonderWomanButton"));
            CharacterInfo wonderWoman = CharacterManager.Instance.GetCharacterInfo(Character.WonderWoman);
            Assert.Equal(Locale.Instance.GetString(wonderWoman.CharacterNameId).ToUpper(), TextAt("CharacterInfoDialog/Header"));
            // The dialog stays open, and its first info button now carries Wonder Woman's
            // BioInfo[1] icon, so the whole dialog was refilled.
            Assert.Same(wonderWoman.BioInfo[1].ButtonIcon, SpriteAt("CharacterInfoDialog/InfoButton1/Icon"));
            Assert.True(particles.transform.FindChild("WonderWomanParticles").gameObject.activeSelf);
            Assert.False(particles.transform.FindChild("KatanaParticles").gameObject.activeSelf);

            // Escape and the back button ask before going back to the campus; No keeps the bio.
            EscapeStaysAndBackLeaves("StudentCenterPanel/BackButton", "QUIT_CONFIRM", "HomeScene", "CharacterInfoDialog");
        }

        [Fact]
        public void ActivityCenterHeroGoesToItsMinigameWithItsSplash()
        {
            Enter("ActivityCenterButton", "ActivityCenterScene");
            foreach (Character c in new[] { Character.Batgirl, Character.Katana, Character.WonderWoman })
                Assert.Equal(CharacterManager.Instance.GetCharacterInfo(c).CharacterName, TextAt("ActivityCenterPanel/" + c + "Button/Name"));

            CharacterInfo wonderWoman = CharacterManager.Instance.GetCharacterInfo(Character.WonderWoman);
            // The test goes on only for a hero whose minigame is marked available.
            Assert.True(wonderWoman.MinigameAvailable);
            Assert.True(Host.Click("ActivityCenterPanel/WonderWomanButton"));
            // The selection is recorded at the click, before the transition has ended.
            Assert.Equal(Character.WonderWoman, GameTracker.Instance.SelectedCharacter);
            // The transition shows that hero's splash.
            Assert.Equal("wonder_woman", SplashSprite().name);

            // Four seconds covers the transition; the scene name then comes from the hero's own
            // info.
            Host.Wait(4f);
            Assert.Equal(wonderWoman.MinigameSceneName, Application.loadedLevelName);
        }

        [Fact]
        public void DormsHeroGoesToTheAvatarCreator()
        {
            Enter("DormsButton", "AvatarCreatorCharacterSelectScene");
            foreach (Character c in new[] { Character.Batgirl, Character.Katana, Character.WonderWoman })
                Assert.Equal(CharacterManager.Instance.GetCharacterInfo(c).CharacterName, TextAt("DormsPanel/" + c + "Button/Name"));

            Assert.True(Host.Click("DormsPanel/BatgirlButton"));
            Assert.Equal(Character.Batgirl, GameTracker.Instance.SelectedCharacter);
            // The transition shows that hero's splash.
            Assert.Equal("batgirl", SplashSprite().name);

            Host.Wait(4f);
            Assert.Equal("AvatarCreatorScene", Application.loadedLevelName);
        }

        [Fact]
        public void BackAndEscapeAskBeforeGoingHome()
        {
            Enter("ActivityCenterButton", "ActivityCenterScene");
            // No dialog has to survive the No here, so stillShown is left null.
            EscapeStaysAndBackLeaves("ActivityCenterPanel/BackButton", "QUIT_CONFIRM", "HomeScene");

            // The Dorms' back button asks the same; No stays.
            Enter("DormsButton", "AvatarCreatorCharacterSelectScene");
            Assert.True(Host.Click("DormsPanel/BackButton"));
            // The reference is kept because the panel is inactive after No, and Host.Find would
            // then throw.
            GameObject quitConfirm = Host.Find("PanelManager/QuitConfirmPanel");
            Assert.Equal(Locale.Instance.GetString("QUIT_CONFIRM_HEADING"), TextAt("QuitConfirmPanel/Heading"));
            Assert.True(Host.Click("QuitConfirmPanel/NoButton"));
            // One second lets the panel close before its state and the scene are checked.
            Host.Wait(1f);
            Assert.False(quitConfirm.activeSelf);
            Assert.Equal("AvatarCreatorCharacterSelectScene", Application.loadedLevelName);
        }
    }
}
