/*
 * Base behaviour shared by minigames that tracks score, pause state and missions and drives a run
 * through a chain of UI events. Start resets the score, announces the minigame, fills the mission
 * slots and shows the splash dialog; closing the tutorial spawns the countdown, whose end calls
 * StartMinigame. ShowGameOver plays the game over panel animation, whose completion calls
 * EndMinigame to award tokens, best score and mission rewards before the level complete panel
 * appears. Static events broadcast pause, resume, score, start, mission and end changes, and the
 * static Instance points at the most recently awakened minigame.
 */
using UnityEngine;
using System.Collections.Generic;

using GARVETEC.CostumeCreator;
using GARVETEC.Minigames.Missions;
using GARVETEC.PhotoEditor;

namespace GARVETEC.Minigames
{
		public class Minigame : MonoBehaviour
		{
				public delegate void PauseHandler (Minigame minigame);

				public static event PauseHandler Pause;

				public delegate void ResumeHandler (Minigame minigame);

				public static event ResumeHandler Resume;

				public delegate void ScoreUpdateHandler (int score);

				public static event ScoreUpdateHandler ScoreUpdate;

				public delegate void MinigameStartHandler (MinigameType minigameType);

				public static event MinigameStartHandler MinigameStart;

				public delegate void MinigameMissionUpdate ();

				public static event MinigameMissionUpdate MissionUpdate;

				public delegate void MinigameEndHandler (bool won);

				public static event MinigameEndHandler MinigameEnd;
		
				#region Members
				int m_score;
				int m_bestScore;
		
				[SerializeField] MinigameType m_minigameType;
				[SerializeField] GameObject m_countdownPrefab;
				[SerializeField] GameObject m_scorePrefab;

				static Minigame m_instance;
		
				protected List<Mission> m_activeMissions;
				/// <summary>
				/// Number of mission slots ActivateMissions tries to fill at the start of each run.
				/// </summary>
				const int NumActiveMissions = 4;
		
		
				protected bool m_isPaused;
				protected bool m_minigameStarted;
		
				GameObject m_countdown;
		
				#endregion
		
				#region Properties
				int m_initialHeroLevel;
		
				public int LastAmountOfTokensEarned {
						get {
								return m_lastAmountOfTokensEarned;
						}
				}

				public List<Mission> MissionsCompletedThisRun {
						get {
								return m_missionsCompletedThisRun;
						}
				}

				public virtual string ItemName {
						get {
								return string.Empty;
						}
				}

				public virtual int ItemLevel {
						get {
								return 0;
						}
				}
		
				public MinigameType MinigameType {
						get {
								return m_minigameType;
						}
				}
		
				public static Minigame Instance {
						get {
								return m_instance;
						}
				}
		
				public virtual int Score {
						get {
								return m_score;
						}
						// Every assignment raises ScoreUpdate, including the reset to 0 in Start,
						// even when the value is unchanged.
						set {
								m_score = value;
								if (ScoreUpdate != null) {
										ScoreUpdate (m_score);
								}
						}
				}

				/// <summary>
				/// Reads the stored best from GameTracker rather than any field here, so it
				/// reflects what EndMinigame saved on earlier wins.
				/// </summary>
				public float BestScore {
						get {
								return GameTracker.Instance.GetMinigameStats (MinigameType).BestScore;
						}
				}

				public int InitialHeroLevel {
						get {
								return m_initialHeroLevel;
						}
				}

				public bool MinigameStarted {
						get {
								return m_minigameStarted;
						}
				}
		
				public bool Paused {
						get {
								return m_isPaused;
						}
				}
				#endregion
		
				#region Methods

				protected virtual void Awake ()
				{
						m_instance = this;

						m_missionsCompletedThisRun = new List<Mission>();
				}
		
				protected virtual void Start ()
				{
						Score = 0;
		
						if (MinigameStart != null) {
								MinigameStart (m_minigameType);
						}
		
						m_activeMissions = MissionManager.Instance.GetActiveMissionsForMinigameType (m_minigameType);
		
						ActivateMissions (NumActiveMissions);

						// Without a MinigameUiPanel Start stops here, so no splash dialog is shown
						// and the initial hero level keeps its default of 0.
						if (MinigameUiPanel.Instance == null) {
								Debug.LogError ("No MinigameUiPanel instance exists.  Please add one to the scene.");
								return;
						}
						ShowSplashDialog ();
	
						// ItemLevel is virtual and returns 0 unless a subclass overrides it; it is
						// captured once, after the splash is requested.
						m_initialHeroLevel = ItemLevel;
				}

				protected virtual void ShowSplashDialog ()
				{
						PanelManager.Instance.HidePanel (MinigameUiPanel.Instance.gameObject, true);
						PanelManager.Instance.ShowPanel ("MinigameSplashDialog");
				}

				protected virtual void OnMinigameSplashDialogClose ()
				{

				}
		
				/// <summary>
				/// Each subscription here has a matching removal in OnDisable, so a disabled
				/// minigame stops reacting to panel and mission events.
				/// </summary>
				protected virtual void OnEnable ()
				{
						MinigameCountdown.CountdownEnd += OnCountdownEnd;
						MinigameSplashDialog.Close += OnMinigameSplashDialogClose;
						GameOverPanel.AnimationComplete += OnGameOverAnimationComplete;
						TutorialPanel.Close += OnTutorialClose;
						QuitConfirmPanel.Quit += OnQuit;

						GARVETEC.Minigames.Missions.MissionManager.MissionComplete += OnMissionComplete;
				}
		
				protected virtual void OnDisable ()
				{
						MinigameCountdown.CountdownEnd -= OnCountdownEnd;
						MinigameSplashDialog.Close -= OnMinigameSplashDialogClose;
						GameOverPanel.AnimationComplete -= OnGameOverAnimationComplete;
						TutorialPanel.Close -= OnTutorialClose;
						QuitConfirmPanel.Quit -= OnQuit;
						GARVETEC.Minigames.Missions.MissionManager.MissionComplete -= OnMissionComplete;
				}

				void OnMissionComplete (Mission mission)
				{
						m_missionsCompletedThisRun.Add (mission);
				}

				void OnQuit ()
				{
						Upsight.recordCustomEvent ("MinigameQuit: " + GameTracker.Instance.SelectedCharacter.ToString (), null);
				}
		
				protected virtual void OnTutorialClose ()
				{
						StartCountdown ();
				}
		
				protected void StartCountdown ()
				{
		
						// The countdown's end event reaches OnCountdownEnd, which starts the run.
						m_countdown = (GameObject)Instantiate (m_countdownPrefab, Vector3.zero, Quaternion.identity);
						// SetParent keeps the world transform by adjusting local values, so
						// position and local scale are reset right after it.
						m_countdown.transform.SetParent (MinigameUiPanel.Instance.transform);
						m_countdown.transform.position = Vector3.zero;
						m_countdown.transform.localScale = Vector3.one;
				}

				protected virtual void Update ()
				{

				}

				private void OnCountdownEnd (MinigameCountdown minigameCountdown)
				{
						StartMinigame ();
				}

				void OnGameOverAnimationComplete ()
				{
						EndMinigame ();
				}
		
				/// <summary>
				/// SliceableObject instances listen to Pause and freeze their rigidbodies; Resume
				/// restores their motion.
				/// </summary>
				public virtual void PauseGame ()
				{
						m_isPaused = true;
						if (Pause != null) {
								Pause (this);
						}
				}
		
				public virtual void ResumeGame ()
				{
						m_isPaused = false;
						if (Resume != null) {
								Resume (this);
						}
				}
		
				/// <summary>
				/// The base version only sets the flag that ShowGameOver and OnApplicationPause
				/// check.
				/// </summary>
				public virtual void StartMinigame ()
				{
		
						m_minigameStarted = true;
				}

				void ActivateMissions (int numMissions)
				{
						// Stays true for an empty list, so with no active missions the clearing
						// loop below runs over nothing.
						bool allMissionsComplete = true;
			
			
						int i;
						int count = m_activeMissions.Count;
						for (i = count - 1; i >= 0; --i) {
								Mission mission = m_activeMissions [i];
								MissionStatus missionStatus = MissionManager.Instance.GetMissionStatus (mission);
								if (!missionStatus.Completed) {
										allMissionsComplete = false;
										break;
								}
						}
						if (allMissionsComplete) {
								// Iterating backwards keeps the remaining indices valid while
								// Remove shrinks the list.
								for (i = count - 1; i >= 0; --i) {
										Mission mission = m_activeMissions [i];
										MissionStatus missionStatus = MissionManager.Instance.GetMissionStatus (mission);
										missionStatus.Active = false;
										m_activeMissions.Remove (mission);
								}
						}
			
			
						List<Mission> missions = MissionManager.Instance.GetUncompletedMissionsForMinigameType (MinigameType);
			
						// Only free slots are filled, capped by the number of candidates: with 4
						// slots, 1 mission still active and 5 uncompleted candidates, the first 3
						// candidates are considered.
						numMissions -= m_activeMissions.Count;
						numMissions = Mathf.Min (numMissions, missions.Count);
			
						for (int j = 0; j < numMissions; ++j) {
								Mission mission = missions [j];

								// NOTE:  We need to make sure that if a mission was previously activated in a previous playthough, but the player has since over acheived it, we need to leave in completed.
								if (MissionManager.Instance.GetMissionAchievementComplete(mission.name)) 
								{
										// A skipped candidate is not replaced by a later one, so
										// fewer slots than computed may be filled.
										continue;
								}

								MissionManager.Instance.GetMissionStatus (mission).Active = true;
								m_activeMissions.Add (missions [j]);
				
						}
			
						if (MissionUpdate != null) {
								MissionUpdate ();
						}
				}
		
				void ProcessCompletedMissions ()
				{
						int i;
						int count = m_activeMissions.Count;
						// Settles each active mission whose achievement is complete, without
						// removing it from the active list.
						for (i = count - 1; i >= 0; --i) {
								Mission mission = m_activeMissions [i];
								MissionStatus missionStatus = MissionManager.Instance.GetMissionStatus (mission);

								if (MissionManager.Instance.GetMissionAchievementComplete (mission.name)) {
										// Tokens are added only when the status was not yet
										// completed, so an already completed mission pays no
										// tokens again.
										if (!missionStatus.Completed) {
												GameTracker.Instance.NumTokens += mission.TokenReward;
										}
										missionStatus.Completed = true;

										if (mission.PhotoAssetRewards != null) {
												for (int j = 0, length = mission.PhotoAssetRewards.Length; j < length; j++) {
														PhotoAsset photoAsset = mission.PhotoAssetRewards [j];

														GameTracker.Instance.PurchasePhotoAsset (photoAsset);
												}
										}

										if (mission.CostumeItemRewards != null) {
												for (int j = 0, length = mission.CostumeItemRewards.Length; j < length; j++) {
														CostumeItem costumeItem = mission.CostumeItemRewards [j];

														GameTracker.Instance.PurchaseCostumeItem (costumeItem);
												}
										}
								}    
						}
				}

		
				#region Game Over Part 2: Electric Boogaloo

				protected virtual void ShowGameOver ()
				{
		
						// The first call clears m_minigameStarted, so repeat calls return before
						// showing the panel again.
						if (!m_minigameStarted) {
								return;
						}
		
						m_minigameStarted = false;
		
						GameObject gameOverPanel = PanelManager.Instance.ShowPanel ("GameOverPanel");
						GameOverPanel gameOverPanelScript = gameOverPanel.GetComponent<GameOverPanel> ();
		
						Animator animator = gameOverPanelScript.GetComponent<Animator> ();
						// The panel's AnimationComplete event leads to OnGameOverAnimationComplete
						// and then EndMinigame with won left true.
						animator.SetTrigger ("play");
				}
		
		
				int m_lastAmountOfTokensEarned;
				private List<Mission> m_missionsCompletedThisRun;

				public virtual void EndMinigame (bool won = true)
				{

						m_minigameStarted = false;

						// Listeners hear the result before tokens and best score are recorded.
						if (MinigameEnd != null) {
								MinigameEnd (won);
						}

						if (won) {
								// Pausing first freezes every object listening to Pause while
								// rewards are handed out; nothing here resumes the game.
								PauseGame ();
			
								m_lastAmountOfTokensEarned = GameTracker.Instance.WinMinigameTokens (Config.Instance.GameConfig.NumTokensPerMinigame);
								GameTracker.Instance.SetMinigameBestScore (Score, m_minigameType);

								ProcessCompletedMissions ();
								if (MissionUpdate != null) {
										MissionUpdate ();
								}
						} else {
								// A loss earns nothing and skips best score and mission
								// processing, but the level complete panel is still shown.
								m_lastAmountOfTokensEarned = 0;
						}
		
						ShowLevelComplete ();
				}
		
				protected virtual void ShowLevelComplete ()
				{
						PanelManager.Instance.ShowPanel ("LevelCompletePanel");
				}		
		
				public void ShowScoreAtPosition (Vector3 position, int scoreNumber)
				{					
						// The popup comes from the pool; its scale is reset after reparenting
						// because SetParent keeps the world scale by changing the local scale.
						GameObject scoreInstance = PoolManager.Instance.Instantiate (m_scorePrefab, Vector3.zero);
			
						ScoreUi scoreUi = scoreInstance.GetComponent<ScoreUi> ();
						scoreUi.UpdateComboNumber (scoreNumber);
			
						scoreInstance.transform.SetParent (MinigameUiPanel.Instance.gameObject.transform);
						scoreInstance.transform.position = position;
						scoreInstance.transform.localScale = Vector3.one;
				}

				public void OnApplicationPause (bool pauseStatus)
				{
						// Acts only when the app returns from the background (pauseStatus false)
						// during a started run, and then invokes the UI's pause button handler.
						if (m_minigameStarted && pauseStatus == false && MinigameUiPanel.Instance != null) {
								MinigameUiPanel.Instance.OnPauseButtonClick ();
						}
				}

				public virtual void OnDestroy ()
				{
						// Clearing only when the reference still points here keeps a newer
						// minigame's registration from being erased by an older one's destruction.
						if (m_instance == this) {
								m_instance = null;
						}
				}

				#endregion
				#endregion
		}
}
