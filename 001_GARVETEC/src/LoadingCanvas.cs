/*
 * Shows a persistent loading screen whose fill bar tracks an asynchronous scene load. LoadScene
 * activates the lazily created instance, stores the target scene and sets an animator trigger. The
 * animator then calls OnEntryComplete, which starts the async load; once loading ends, the "exit"
 * trigger plays, and OnExitComplete hides the canvas and unloads unused assets. Update eases the
 * bar toward the load's progress every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace GARVETEC {
    public class LoadingCanvas : MonoBehaviour {
        #region Private Variables

        /// <summary>
        /// Fraction of the remaining gap the bar closes per eased call; at 0.1, a bar at 0 heading
        /// for 296 reaches 29.6 after one frame.
        /// </summary>
        private const float LoadingBarFillSlack = 0.1f;

        private static LoadingCanvas m_instance;

        [SerializeField] private Image m_fillMask;
        [SerializeField] private Image m_logoImage;
        /// <summary>
        /// Mask height that stands for full fill; SetFillPercentage scales it by the fraction.
        /// </summary>
        [SerializeField] private float m_baseMaskHeight = 296.0f;
	
        private string m_sceneToLoad;
        private AsyncOperation m_levelLoadAsync;
        private float m_targetFill;

        #endregion

        #region Private Properties

        public static LoadingCanvas Instance {
            get {
                if (m_instance == null) {
                    // This getter assigns m_instance itself, taken from the instantiated prefab's
                    // component.
                    GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/LoadingCanvas"));
                    m_instance = obj.GetComponent<LoadingCanvas>();
                }

                return m_instance;
            }
        }

        public string SceneToLoad {
            get { return m_sceneToLoad; }
            set { m_sceneToLoad = value; }
        }

        #endregion

        #region Private Methods

        void Awake() {
            GameObject.DontDestroyOnLoad(gameObject);
        }

        // Use this for initialization
        void Start() { }

        void OnEnable() {
            // Each activation resets the bar to empty at once rather than easing it.
            SetFillPercentage(0.0f);
            m_targetFill = 0.0f;
        }

        void Update() {
            if (m_levelLoadAsync != null) {
                // AsyncOperation.progress runs from 0 toward 1; after the operation is cleared,
                // the target keeps its last value.
                m_targetFill = m_levelLoadAsync.progress;
            }

            SetFillPercentage(m_targetFill, true);
        }

        /// <summary>
        /// Called by animator to trigger scene load once loading screen has been displayed.
        /// </summary>
        public void OnEntryComplete() {
            StartCoroutine(LoadNextLevel());
        }

        private IEnumerator LoadNextLevel() {
            // The coroutine resumes once the scene load has finished, and this canvas survives it
            // because Awake marked it DontDestroyOnLoad.
            m_levelLoadAsync = Application.LoadLevelAsync(m_sceneToLoad);
            yield return m_levelLoadAsync;

            // trigger animation exit once loaded
            Animator animator = Instance.GetComponent<Animator>();
            animator.SetTrigger("exit");

            // Clearing the operation stops Update from polling it while the exit animation plays.
            m_levelLoadAsync = null;
        }

        /// <summary>
        /// Called by animator once exist animation is complete.
        /// </summary>
        public void OnExitComplete() {
            gameObject.SetActive(false);
            // Frees assets the previous scene left unreferenced, once the screen is out of the
            // way.
            Resources.UnloadUnusedAssets();
        }

        #endregion

        #region Public Methods


        /// <summary>
        /// value is a fraction of m_baseMaskHeight, so 0.5 gives 148 at the default height. With
        /// lerp, each call moves only LoadingBarFillSlack of the way, so repeated calls from Update
        /// approach the target gradually.
        /// </summary>
        public void SetFillPercentage(float value, bool lerp = false) {
            Vector2 sizeDelta = m_fillMask.rectTransform.sizeDelta;

            if (lerp) {
                sizeDelta.y = Mathf.Lerp(sizeDelta.y, m_baseMaskHeight * value, LoadingBarFillSlack);
            }
            else {
                sizeDelta.y = m_baseMaskHeight * value;
            }

            m_fillMask.rectTransform.sizeDelta = sizeDelta;
        }

        public static void LoadScene(string sceneName, bool skipEntryTransition = false) {
            Instance.gameObject.SetActive(true);

            Animator animator = Instance.GetComponent<Animator>();

            // SceneToLoad is read later by LoadNextLevel; the load itself starts only when the
            // animator calls OnEntryComplete.
            Instance.SceneToLoad = sceneName;

            if (skipEntryTransition) {
                // Chosen when skipEntryTransition is set, as HeroTransitionCanvas does from its
                // fade midpoint.
                animator.SetTrigger("idle");
            }
            else {
                animator.SetTrigger("enter");
            }
        }

        #endregion
    }
}
