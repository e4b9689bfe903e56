/*
 * Runs the minigame's heads-up display: the score and best-score texts, the pause and back
 * controls, and a mission-complete alert. Awake registers the static instance and builds the alert
 * hidden under its transform. Start reads the stored best score for the current minigame type, so
 * the tracker and minigame singletons must exist by then. Score events from the minigame only set
 * target values; Update eases the shown numbers toward them and writes the text. Opening the
 * options or quit-confirm panel pauses the game, and those panels' Close and Cancel events resume
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARVETEC
{
	public class MinigameUiPanel : MonoBehaviour
	{
		/// <summary>
		/// This is a lerp rate per second. At a deltaTime of 0.016, each frame closes about 16% of
		/// the remaining gap, so a jump from 0 to 100 shows about 16 after one frame.
		/// </summary>
		private const float ScoreIncrementSpeed = 10f;
		
		[SerializeField] private GameObject m_missionCompleteAlertPrefab;
		[SerializeField] private Transform m_missionCompleteTransform;
		[SerializeField] private Text m_timeText;
		[SerializeField] private Text m_scoreText;
		[SerializeField] private Text m_titleText;
		[SerializeField] private Text m_bestScoreText;

		[SerializeField] private MinigameMeter m_minigameMeter;

		/// <summary>
		/// Awake sets this with no duplicate check, so Instance returns the last panel to wake.
		/// </summary>
		private static MinigameUiPanel m_instance;
		private GARVETEC.Minigames.MissionCompleteAlert m_missionCompleteAlert;

		/// <summary>
		/// These hold the shown values, which are fractional while easing; the two int fields below
		/// hold the whole-number targets they ease toward.
		/// </summary>
		private float m_currentScore;
		private float m_currentBestScore;
		private int m_targetScore;
		private int m_targetBestScore;
		
		public static MinigameUiPanel Instance { get { return m_instance; } }
		
		public MinigameMeter MinigameMeter { get { return m_minigameMeter; } }
		public Text TimeText { get { return m_timeText; } }
		public Text ScoreText { get { return m_scoreText; } }
		public Text BestScoreText { get { return m_bestScoreText; } }
		public Text TitleText { get { return m_titleText; } }

		public void HideTime()
		{
			if(m_timeText != null)
				m_timeText.gameObject.SetActive(false);
		}

		public void ShowTime()
		{
			if(m_timeText != null)
				m_timeText.gameObject.SetActive(true);
		}

		void Awake()
		{
			m_instance = this;
			// The alert is created once per panel and stays inactive until a mission completes.
			// OnMissionComplete needs m_missionCompleteAlert to be set here.
			GameObject missionCompleteObject = (GameObject)Instantiate(m_missionCompleteAlertPrefab);
			missionCompleteObject.transform.SetParent(m_missionCompleteTransform);
			missionCompleteObject.transform.localPosition = Vector3.zero;
			missionCompleteObject.transform.localScale = Vector3.one;
			missionCompleteObject.SetActive(false);
			m_missionCompleteAlert = missionCompleteObject.GetComponent<GARVETEC.Minigames.MissionCompleteAlert>();
		}

		void Start()
		{
			OnScoreUpdate(0);
			// The best score is read after OnScoreUpdate(0) and copied straight into the shown
			// value, so the display starts at the stored best instead of easing up from zero.
			m_targetBestScore = GameTracker.Instance.GetMinigameBestScore(GARVETEC.Minigames.Minigame.Instance.MinigameType);
			m_currentBestScore = m_targetBestScore;
		}

		void Update()
		{
			m_currentScore = Mathf.Lerp(m_currentScore, m_targetScore, Time.deltaTime * ScoreIncrementSpeed);
			// The best score only eases upward; a lower target leaves the shown value where it is.
			if(m_currentBestScore < m_targetBestScore)
				m_currentBestScore = Mathf.Lerp(m_currentBestScore, m_targetBestScore, Time.deltaTime * ScoreIncrementSpeed);
			
			// Both texts are rewritten every frame from the eased values, so the next Update
			// replaces the text that OnMinigameStart writes.
			ScoreText.text = Mathf.RoundToInt(m_currentScore).ToString();
			BestScoreText.text = Locale.Instance.GetString("MINIGAME_BEST_SCORE").Replace("%value", Mathf.RoundToInt(m_currentBestScore).ToString());

			// Escape opens the quit confirmation only when the panel manager counts exactly one
			// active panel, so it doesn't fire while options or another panel is up.
			if(Input.GetKeyDown(KeyCode.Escape) && PanelManager.Instance.GetNumActivePanels() == 1)
				OnBackButtonClick();
		}

		void OnEnable()
		{
			// These are static events, so OnDisable removes each handler to stop calls reaching a
			// disabled or destroyed panel.
			GARVETEC.Minigames.Minigame.ScoreUpdate += OnScoreUpdate;
			GARVETEC.Minigames.Minigame.MinigameStart += OnMinigameStart;
			OptionsPanel.Close += OnOptionsPanelClose;
			QuitConfirmPanel.Cancel += OnQuitConfirmCancel;

			GARVETEC.Minigames.Missions.MissionManager.MissionComplete += OnMissionComplete;
		}

		void OnDisable()
		{
			GARVETEC.Minigames.Minigame.ScoreUpdate -= OnScoreUpdate;
			GARVETEC.Minigames.Minigame.MinigameStart -= OnMinigameStart;
			OptionsPanel.Close -= OnOptionsPanelClose;
			QuitConfirmPanel.Cancel -= OnQuitConfirmCancel;

			GARVETEC.Minigames.Missions.MissionManager.MissionComplete -= OnMissionComplete;
		}

		void OnMissionComplete(GARVETEC.Minigames.Missions.Mission mission)
		{
			m_missionCompleteAlert.Mission = mission;
			m_missionCompleteAlert.PlaySequence();
		}

		void OnScoreUpdate(int score)
		{
			if(ScoreText != null)
			{
				m_targetScore = score;

				// This only raises the target; the stored best isn't written here. Example: stored
				// best 40 and score 55 gives a target best of 55 that the display eases up to; a
				// score of 30 leaves it at 40.
				int bestScore = GameTracker.Instance.GetMinigameBestScore(GARVETEC.Minigames.Minigame.Instance.MinigameType);
				if(score > bestScore)
					m_targetBestScore = score;
			}
		}

		void OnMinigameStart(GARVETEC.Minigames.MinigameType minigameType)
		{
			if(BestScoreText != null)
				BestScoreText.text = Locale.Instance.GetString("MINIGAME_BEST_SCORE").Replace("%value", GameTracker.Instance.GetMinigameBestScore(minigameType).ToString());
		}

		void OnQuitConfirmCancel()
		{
			// Cancelling the quit dialog undoes the pause set in OnBackButtonClick.
			GARVETEC.Minigames.Minigame.Instance.ResumeGame();
		}

		// BUTTONS

		public void OnPauseButtonClick()
		{
			GameObject optionsPanel = PanelManager.Instance.ShowPanel("OptionsPanel");
			optionsPanel.transform.SetAsLastSibling();

			// The matching ResumeGame runs in OnOptionsPanelClose, when the options panel raises
			// its Close event.
			GARVETEC.Minigames.Minigame.Instance.PauseGame();
		}

		void OnOptionsPanelClose()
		{
			GARVETEC.Minigames.Minigame.Instance.ResumeGame();
		}

		public void OnBackButtonClick()
		{
			// The third argument is the scene passed to the confirm panel. The game stays paused
			// until the dialog resolves, and cancel resumes it through OnQuitConfirmCancel.
			QuitConfirmPanel.Show(Locale.Instance.GetString("QUIT_CONFIRM_ACTIVITY_CENTER_HEADING"), Locale.Instance.GetString("QUIT_CONFIRM_ACTIVITY_CENTER_BODY"), "ActivityCenterScene");
			GARVETEC.Minigames.Minigame.Instance.PauseGame();
		}
	}
}
