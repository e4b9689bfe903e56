/*
 * Fills a level-complete screen from the selected character and the current minigame's results,
 * records analytics events and routes the player onward. Start reads the GameTracker,
 * CharacterManager, Minigame and Locale singletons once, so the panel shows the values present
 * when it first starts. Both exits raise the static Close event first, then hand off to
 * HeroTransitionCanvas with the selected character. Continue reloads the current scene, while Back
 * or the Escape key goes to the activity center scene.
 */
using UnityEngine;
using UnityEngine.UI;

using GARVETEC.Minigames;

namespace GARVETEC
{
    public class LevelCompletePanel : MonoBehaviour
    {
        #region Serialized Variables

        [SerializeField] private Image m_characterPortrait;
        [SerializeField] private Image m_characterIcon;
        [SerializeField] private Image m_bioBackground;
        [SerializeField] private Text m_scoreNumber;
        [SerializeField] private Text m_level;
        [SerializeField] private Text m_itemName;
        /// <summary>
        /// One object per level: star i is shown when ItemLevel is at least i + 1.
        /// </summary>
        [SerializeField] private GameObject[] m_levelStars;

        /// <summary>
        /// Optional; Start skips them when they are not assigned.
        /// </summary>
        [SerializeField] private Image m_missionBackground;
        [SerializeField] private Image m_levelBackground;

        #endregion

        #region Events

        /// <summary>
        /// Static, so a subscriber hears Close from any instance and stays subscribed until it
        /// removes itself.
        /// </summary>
        public static event CloseHandler Close;

        #endregion

        #region Methods

        /// <summary>
        /// Start this instance.
        /// </summary>
        void Start () {
            // set up character info
            Character character = GameTracker.Instance.SelectedCharacter;
            CharacterInfo info = CharacterManager.Instance.GetCharacterInfo(character);

            // SetNativeSize after each sprite swap resizes the image to the sprite's pixel size,
            // because sprites differ from character to character.
            m_characterPortrait.sprite = info.LargeFullBodySprite;
            m_characterPortrait.SetNativeSize();

            m_characterIcon.sprite = info.LargeIcon;
            m_characterIcon.SetNativeSize();

            m_bioBackground.sprite = info.BioBackgroundSprite;
            m_bioBackground.SetNativeSize();

            if (m_missionBackground != null) {
                m_missionBackground.sprite = info.CharacterBioPlateSprite;
            }
            if (m_levelBackground != null) {
                m_levelBackground.sprite = info.CharacterBioPlateSprite;
            }

            // set up score info
            m_scoreNumber.text = Minigame.Instance.Score.ToString();
            // The localized template's %itemLevel placeholder is replaced with the level number;
            // for example, "Level %itemLevel" with ItemLevel 3 becomes "Level 3".
            string levelStr = Locale.Instance.GetString("ITEM_LEVEL");
            levelStr = levelStr.Replace("%itemLevel", Minigame.Instance.ItemLevel.ToString());

            // set up activity analytics
            if (Minigame.Instance.ItemLevel > Minigame.Instance.InitialHeroLevel)
            {
                // Recorded only when the item level rose above the hero's level at the start of
                // the minigame; the identifier embeds the character and the new level.
                string analyticsIdentifier = "MinigameHeroLevelUp: " + GameTracker.Instance.SelectedCharacter.ToString() + " : " + Minigame.Instance.ItemLevel.ToString();
                Upsight.recordCustomEvent(analyticsIdentifier, null);
            }

            if (m_level != null)
            {
                m_level.text = levelStr;
            }

            if (m_itemName != null)
            {
                m_itemName.text = Minigame.Instance.ItemName.ToString();
            }

            if (m_levelStars != null) {
                int count = m_levelStars.Length;
                for (int i = 0; i < count; ++i) {
                    if (m_levelStars[i] == null) {
                        continue;
                    }

                    // With ItemLevel 2 and four stars, i = 0 and 1 pass (1 >= 0, 1 >= 1) and are
                    // shown, and i = 2 and 3 are hidden; null slots are skipped.
                    m_levelStars[i].SetActive(Minigame.Instance.ItemLevel - 1 >= i);
                }
            }

            // track level completion
            string anyticsIdentifier = "MinigameComplete: " + GameTracker.Instance.SelectedCharacter.ToString();
            // Recorded every time the panel starts, whether or not the level went up.
            Upsight.recordCustomEvent(anyticsIdentifier, null);
        }

        void Update() {
            // Escape, which Unity also reports for the Android back key, acts like the back
            // button.
            if (Input.GetKeyDown(KeyCode.Escape)) {
                OnBackButtonClick();
            }
        }

        void OnEnable() {
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// Raises the button click event.
        /// </summary>
        public void OnContinueClick() {
            // Close fires before the transition starts, so listeners react while the current scene
            // is still loaded.
            if (Close != null) {
                Close();
            }
            // Reloading the current scene by name replays the minigame; this overload loads
            // directly, without the loading screen.
            HeroTransitionCanvas.Instance.TransitionToScene(Application.loadedLevelName, GameTracker.Instance.SelectedCharacter);
        }

        /// <summary>
        /// Raises the button click event.
        /// </summary>
        public void OnBackButtonClick() {
            if (Close != null) {
                Close();
            }
            // Leaving is also recorded as a quit event, which continuing is not.
            HeroTransitionCanvas.Instance.TransitionToScene("ActivityCenterScene", GameTracker.Instance.SelectedCharacter);

            Upsight.recordCustomEvent("MinigameQuit: " + GameTracker.Instance.SelectedCharacter.ToString(), null);
        }

        #endregion

        #region Handlers

        public delegate void CloseHandler();

        #endregion
    }
}
