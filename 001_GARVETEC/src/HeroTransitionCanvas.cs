/*
 * Plays a full-screen character fade between scenes. A caller picks a scene and optionally a
 * character, the canvas shows that character's sprite and gradient, waits for the end of the frame
 * and fires the animator's "fade" trigger. The animation then calls OnFadeMidpoint to load the
 * scene, and OnFadeComplete to open an optional panel and destroy the canvas. The one instance is
 * built lazily from a Resources prefab and survives the scene load while the fade runs. Because it
 * destroys itself at the end, the next Instance access after a finished transition creates a new
 * copy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace GARVETEC
{
    /// <summary>
    /// Inspector-edited pairing of a character with the two sprites the transition shows for it; it
    /// is read-only at runtime.
    /// </summary>
    [System.Serializable]
    public class HeroTransitionCharacterValues {
        [SerializeField] private Character m_character;
        [SerializeField] private Sprite m_backgroundGradient;
        [SerializeField] private Sprite m_characterSprite;

        public Character Character {
            get { return m_character; }
        }

        public Sprite BackgroundGradient {
            get { return m_backgroundGradient; }
        }

        public Sprite CharacterSprite {
            get { return m_characterSprite; }
        }
    }

    public class HeroTransitionCanvas : MonoBehaviour
    {
        #region Private Variables

        [SerializeField] private Image m_character;
        [SerializeField] private Image m_gradient;
        /// <summary>
        /// Searched front to back by SwapAssetsForCharacter, and also the pool the random overload
        /// of TransitionToScene picks from, so that overload needs at least one entry.
        /// </summary>
        [SerializeField] private HeroTransitionCharacterValues[] m_characterValues;

        /// <summary>
        /// Captured by TransitionToScene and read later by the animation-event callbacks, after the
        /// call that set them has returned.
        /// </summary>
        private string m_nextSceneName;
        private bool m_loaderNextScene;
        private string m_loaderNextPanel;

        #endregion

        #region Private Static Fields

        private static HeroTransitionCanvas m_instance;
        private static bool s_isFirstTransition = true;

        public static HeroTransitionCanvas Instance {
            get {
                // Instantiating the prefab runs its Awake at once, and Awake assigns m_instance,
                // so the getter can return it on the next line.
                if (m_instance == null) {
                    GameObject.Instantiate(Resources.Load("Prefabs/HeroTransitionCanvas"));
                }

                return m_instance;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Awake this instance.
        /// </summary>
        void Awake() {

            // The canvas starts hidden, and TransitionToScene activates it again;
            // DontDestroyOnLoad keeps it alive so the fade can finish after the new scene has
            // loaded.
            m_instance = this;
            gameObject.SetActive(false);

            GameObject.DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Start this instance.
        /// </summary>
        void Start() {}

        /// <summary>
        /// Update this instance.
        /// </summary>
        void Update() {}

        /// <summary>
        /// Takes the first entry whose Character matches. With no match, both images keep whatever
        /// sprites they had before. SetNativeSize resizes the portrait to the new sprite's pixel
        /// size.
        /// </summary>
        private void SwapAssetsForCharacter(Character character) {
            int count = m_characterValues.Length;
            for(int i = 0; i < count; ++i) {
                HeroTransitionCharacterValues charVals = m_characterValues[i];
                if(charVals.Character == character) {
                    m_character.sprite = charVals.CharacterSprite;
                    m_character.SetNativeSize();
                    m_gradient.sprite = charVals.BackgroundGradient;
                    break;
                }
            }
        }

        #endregion

        #region Public Methods

        public void TransitionToScene(string sceneName, bool withLoader = true, string panel = null) {
		
            // The int overload of Random.Range excludes its maximum, so with 3 entries the index
            // is 0, 1 or 2.
            int randomIndex = UnityEngine.Random.Range(0, m_characterValues.Length);
            Character randomCharacter = m_characterValues[randomIndex].Character;
            SwapAssetsForCharacter(randomCharacter);

            // This overload uses the loading screen by default and can name a panel to open once
            // the fade is complete.
            m_loaderNextScene = withLoader;
            m_loaderNextPanel = panel;
            // StartCoroutine fails on an inactive GameObject, so the canvas is activated before
            // the coroutine starts.
            gameObject.SetActive(true);
            m_nextSceneName = sceneName;
            StartCoroutine(TransitionToSceneOneFrameLater());
        }
	
        /// <summary>
        /// Shows the given character and loads directly by default; m_loaderNextPanel is left as it
        /// was rather than reset.
        /// </summary>
        public void TransitionToScene(string sceneName, Character character, bool withLoader = false) {
            SwapAssetsForCharacter(character);
            m_loaderNextScene = withLoader;
            gameObject.SetActive(true);
            m_nextSceneName = sceneName;
            StartCoroutine(TransitionToSceneOneFrameLater());
        }

        private IEnumerator TransitionToSceneOneFrameLater() {
            // Holds the fade trigger back until the frame in which the canvas was activated and
            // its sprites were swapped has finished.
            yield return new WaitForEndOfFrame();
            Animator animator = GetComponent<Animator>();
            animator.SetTrigger("fade");
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// Raises the fade callback event.
        /// </summary>
        public void OnFadeMidpoint() {
            // Called from the fade animation. With the loader, LoadingCanvas is told to skip its
            // entry animation, so it sets "idle" instead of "enter".
            if (m_loaderNextScene) {
                LoadingCanvas.LoadScene(m_nextSceneName, true);
            }
            else {
                Application.LoadLevel(m_nextSceneName);
            }
        }

        /// <summary>
        /// Raises the fade complete event.
        /// </summary>
        public void OnFadeComplete() {
            // The panel is opened in the newly loaded scene, before this canvas removes itself.
            if (m_loaderNextPanel != null) {
                PanelManager.Instance.ShowPanel(m_loaderNextPanel);
            }

            s_isFirstTransition = false;
            // Destroying the object runs OnDestroy, which clears m_instance.
            GameObject.Destroy(gameObject);
        }

        #endregion

        #region Overrides
        void OnDestroy()
        {
            // The static reference is cleared only if it still points here, so destroying another
            // copy leaves the live one in place.
            if (m_instance == this) {
                m_instance = null;
            }
        }
        #endregion
    }
}
