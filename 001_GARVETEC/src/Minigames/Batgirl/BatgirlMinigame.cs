/*
 * Runs a jigsaw minigame. Once a puzzle definition is chosen and the splash dialog closes, it
 * builds one textured quad per grid cell, scatters the quads over a tray, presolves a random few,
 * and makes them clickable when the minigame starts. PuzzlePiece objects handle dragging and call
 * back here to convert positions between world space and grid cells, snap to cells and check for
 * completion. Static piece events drive z-ordering and the solve particles. Update drains a time
 * bonus meter until every piece is solved, then waits a second and plays the great job panel,
 * whose completion ends the minigame.
 */
using System.Collections.Generic;
using GameFramework;
using UnityEngine;
using UnityEngine.UI;

namespace GARVETEC.Minigames.Batgirl
{
	public class BatgirlMinigame : Minigame
	{
		private const int PointsPerPiece = 50;
		public const int TimeBonusTokenYield = 5;

		// 1 second delay before the great job panel is shown after the last piece is placed
		private const float MinigameEndDelay = 1f;

		[SerializeField] private Material m_puzzlePieceMaterial;
		[SerializeField] private Material m_puzzlePieceShadowMaterial;
		[SerializeField] private Transform m_puzzleCenter;
		[SerializeField] private float m_puzzlePieceSize = 1.0f;
		[SerializeField] private float m_puzzlePieceXScatter = 0.15f;
		[SerializeField] private float m_puzzlePieceScale = 0.45f;
		[SerializeField] private RectTransform m_pieceTrayContainer;
		[SerializeField] private Image m_referenceImage;

		[SerializeField] private GameObject m_correctPieceParticlePrefab;

		private List<PuzzlePiece> m_puzzlePieces;
		private float m_timeBonusLeft;
		private float m_timeBonusDuration = 60f;
		private PuzzleDefinition m_puzzleDefinition;
		private float m_timeUntilEndMinigame;

		/// <summary>
		/// Set in Awake and cleared in OnDestroy only while it still points at this object, so
		/// destroying an older instance does not clear a newer one.
		/// </summary>
		private static BatgirlMinigame m_instance;

		private CanvasGroup m_canvasGroup;
		private Animator m_animator;

		private int m_currentLevel;

		public int CurrentLevel
		{
			get { return m_currentLevel; }
			set { m_currentLevel = value; }
		}

		public float TimeBonusLeft
		{
			get { return m_timeBonusLeft; }
		}

		public PuzzleDefinition PuzzleDefinition
		{
			get { return m_puzzleDefinition; }
			set { m_puzzleDefinition = value; }
		}

		public static BatgirlMinigame Instance
		{
			get { return m_instance; }
		}

		/// <summary>
		/// Gives the centre of cell column 0, row 0: x moves left and y moves up from the puzzle
		/// centre by half the grid span. With 5 columns and 5 rows, size 1 and scale 1, the result
		/// is the centre plus (-2, +2), with z set to 0.
		/// </summary>
		public Vector3 PuzzleLowerLeft
		{
			get
			{
				var puzzleScale = PuzzleScale;
				float xOffset = -(m_puzzleDefinition.Cols - 1) * m_puzzlePieceSize * 0.5f * puzzleScale.x;
				float yOffset = (m_puzzleDefinition.Rows - 1) * m_puzzlePieceSize * 0.5f * puzzleScale.y;

				var center = m_puzzleCenter.transform.position;
				center.x += xOffset;
				center.y += yOffset;

				return new Vector3(center.x, center.y);
			}
		}

		public Vector3 PuzzleScale
		{
			get
			{
				var x = transform.localScale.x;
				var y = transform.localScale.y;
				return new Vector3(x, y, 1f);
			}
		}

		/// <summary>
		/// The canvas group is found here because OnEnable reads it, and Awake runs before the
		/// first OnEnable.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			m_instance = this;

			m_canvasGroup = GetComponentInChildren<CanvasGroup>();
		}

		protected override void Start()
		{
			base.Start ();
			// Each run starts with the full 60-second bonus.
			m_timeBonusLeft = m_timeBonusDuration;

			AudioManager.Instance.PlayMusic("music_kick_shock");
		}

		protected override void ShowSplashDialog()
		{
			PanelManager.Instance.HidePanel(MinigameUiPanel.Instance.gameObject);
			PanelManager.Instance.ShowPanel("BatgirlMinigameSplashDialog");

		}

		/// <summary>
		/// The board starts invisible with its animator off. OnMinigameSplashDialogClose enables
		/// the animator and fires its enter trigger.
		/// </summary>
		protected override void OnEnable()
		{
			base.OnEnable();

			m_animator = GetComponentInChildren<Animator>();
			m_canvasGroup.alpha = 0f;
			m_animator.enabled = false;

			// These events are static, so every subscription here is matched in OnDisable.
			// Otherwise a disabled board would still receive calls.
			PuzzlePiece.BringToFrontEvent += OnZOrderUpdate;
			GreatJobPanel.AnimationComplete += OnGreatJobComplete;
			PuzzlePiece.SolveEvent += OnPuzzlePieceSolve;
		}

		protected override void OnDisable()
		{
			base.OnDisable();

			PuzzlePiece.BringToFrontEvent -= OnZOrderUpdate;
			GreatJobPanel.AnimationComplete -= OnGreatJobComplete;
			PuzzlePiece.SolveEvent -= OnPuzzlePieceSolve;
		}

		private void OnGreatJobComplete()
		{
			EndMinigame(true);
		}

		private void OnPuzzlePieceSolve(PuzzlePiece puzzlePiece)
		{
			// Solves that happen before the minigame starts spawn no particle.
			if (!MinigameStarted)
				return;

			var particle = (GameObject)Instantiate(m_correctPieceParticlePrefab, Vector3.zero, Quaternion.identity);
			var position = GridToWorldPosition(puzzlePiece.CorrectCol, puzzlePiece.CorrectRow);
			position.z = puzzlePiece.transform.position.z;
			// The particle sits at the centre of the piece's target cell, 2 units lower in z than
			// the piece.
			particle.transform.position = position + new Vector3(0f, 0f, -2f);
		}

		protected override void Update()
		{
			base.Update();

			if (m_minigameStarted && !m_isPaused)
			{
				// While the end delay is counting, the time bonus is frozen. Once it finishes, the
				// great job panel is shown only once, and the timer is left below zero so that the
				// bonus stays frozen while the panel plays.
				if (m_timeUntilEndMinigame > 0f)
				{
					m_timeUntilEndMinigame -= Time.deltaTime;
					if (m_timeUntilEndMinigame <= 0f)
					{
						m_timeUntilEndMinigame = -1f;
						ShowGreatJob();
					}
				}
				else if (m_timeUntilEndMinigame == 0f)
				{
					// Before completion, m_timeUntilEndMinigame stays at exactly 0, so this runs
					// on every unpaused frame until the last piece is solved.
					DecrementTimeBonus();
				}
			}

			// The meter is refreshed on every frame, paused or not. For example, 45 of 60 seconds
			// left gives a fill of 0.75.
			var fillAmount = m_timeBonusLeft / m_timeBonusDuration;
			MinigameUiPanel.Instance.MinigameMeter.SetFill(fillAmount);
		}

		/// <summary>
		/// GreatJobPanel.AnimationComplete, subscribed in OnEnable, later calls EndMinigame(true).
		/// </summary>
		private void ShowGreatJob()
		{
			var panel = PanelManager.Instance.ShowPanel("GreatJobPanel").GetComponent<GreatJobPanel>();
			var animator = panel.GetComponent<Animator>();
			animator.SetTrigger("play");
		}

		private void DecrementTimeBonus()
		{
			// Clamped at 0, so once the bonus is used up it stops changing.
			if (m_timeBonusLeft > 0f)
			{
				m_timeBonusLeft -= Time.deltaTime;
				if (m_timeBonusLeft <= 0f)
				{
					m_timeBonusLeft = 0f;
				}
			}
		}

		protected override void OnMinigameSplashDialogClose()
		{
			base.OnMinigameSplashDialogClose();

			// PuzzleDefinition must already be set, because the reference image and
			// GeneratePuzzlePieces both read it. The pieces built here stay unclickable until
			// StartMinigame.
			m_referenceImage.sprite = m_puzzleDefinition.Image;

			MinigameUiPanel.Instance.MinigameMeter.SetFill(1f);

			PanelManager.Instance.ShowPanel("BatgirlMinigameUiPanel");
			PanelManager.Instance.ShowPanel("BatgirlTutorialPanel");

			GeneratePuzzlePieces();
			m_animator.enabled = true;
			m_animator.SetTrigger("enter");
		}

		protected override void OnTutorialClose()
		{
			base.OnTutorialClose();
		}

		protected override void ShowLevelComplete()
		{
			m_animator.SetTrigger("exit");

			PanelManager.Instance.ShowPanel("BatgirlLevelCompletePanel");

			var stats = GameTracker.Instance.GetMinigameStats(MinigameType.Batgirl);
			// Unlocks the next level only when this level is the highest one open. With
			// LevelsUnlocked at 3, finishing level 3 raises it to 4, while finishing level 2
			// leaves it at 3.
			if (stats.LevelsUnlocked == m_currentLevel)
			{
				stats.LevelsUnlocked = m_currentLevel + 1;
			}
		}

		/// <summary>
		/// Requires GeneratePuzzlePieces to have run, since m_puzzlePieces is created there.
		/// </summary>
		public void SetPuzzlePiecesClickable(bool value)
		{
			var length = m_puzzlePieces.Count;
			for (int i = 0; i < length; i++)
			{
				var piece = m_puzzlePieces[i];
				piece.Clickable = value;
			}
		}

		private void GeneratePuzzlePieces()
		{
			m_puzzlePieces = new List<PuzzlePiece>();

			// Each piece covers one grid cell of the image in texture space. For example, 5
			// columns gives a colWidth of 0.2.
			float colWidth = 1f / m_puzzleDefinition.Cols;
			float rowHeight = 1f / m_puzzleDefinition.Rows;
			float halfPuzzlePieceSize = m_puzzlePieceSize * 0.5f;

			// offscreen scatter regions
			float tryRegionMarginX = 75f;
			float tryRegionMarginY = 50f;
			// Pieces are scattered inside the tray rect, inset by the margins, in the tray's local
			// units. A tray spanning x from -300 to 300 gives left -225 and right 225.
			float left = m_pieceTrayContainer.rect.xMin + tryRegionMarginX;
			float bottom = m_pieceTrayContainer.rect.yMin + tryRegionMarginY;
			float right = m_pieceTrayContainer.rect.xMax - tryRegionMarginX;
			float top = m_pieceTrayContainer.rect.yMax - tryRegionMarginY;

			List<Vector2> puzzleSpaces = new List<Vector2>();

			// Pieces are added row by row, so the list starts in row-major order, which sets the
			// initial stacking order.
			for (int row = 0; row < m_puzzleDefinition.Rows; row++)
			{
				var rowPieces = new List<PuzzlePiece>();

				for (int col = 0; col < m_puzzleDefinition.Cols; col++)
				{
					puzzleSpaces.Add(new Vector2(col, row));

					// create a new gameObject for each puzzle piece mesh
					var pieceGameObject = new GameObject();
					pieceGameObject.name = "Piece_" + col + "_" + row;

					// set up the mesh
					var mesh = new Mesh();
					// A square quad centred on the object's origin, with sides of
					// m_puzzlePieceSize.
					mesh.vertices = new Vector3[] {
						new Vector3(-halfPuzzlePieceSize, -halfPuzzlePieceSize),         // bottom-left
						new Vector3(halfPuzzlePieceSize, -halfPuzzlePieceSize),          // bottom-right
						new Vector3(halfPuzzlePieceSize, halfPuzzlePieceSize),           // top-right
						new Vector3(-halfPuzzlePieceSize, halfPuzzlePieceSize)           // top-left
					};

					float u0 = colWidth * col;
					float u1 = colWidth * col + colWidth;
					// Row 0 takes the top strip of the image because v grows upward. With 5 rows,
					// row 0 gets v from 0.8 to 1.0 and row 4 gets 0 to 0.2. This matches
					// GridToWorldPosition, which places higher rows lower on screen.
					float v0 = 1f - rowHeight * (row + 1);
					float v1 = 1f - rowHeight * (row + 1) + rowHeight;

					mesh.uv = new Vector2[] {
						new Vector2(u0, v0), // bottom left
						new Vector2(u1, v0), // bottom right
						new Vector2(u1, v1), // top right
						new Vector2(u0, v1)  // top left
					};
					mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
					mesh.RecalculateNormals();
					mesh.name = pieceGameObject.name;

					// add the mesh to the gameObject
					var meshFilter = pieceGameObject.AddComponent<MeshFilter>();
					meshFilter.mesh = mesh;

					// add the renderer
					var meshRenderer = pieceGameObject.AddComponent<MeshRenderer>();
					meshRenderer.material = m_puzzlePieceMaterial;
					meshRenderer.material.mainTexture = m_puzzleDefinition.Image.texture;

					// add the component
					var puzzlePiece = pieceGameObject.AddComponent<PuzzlePiece>();
					puzzlePiece.CorrectCol = col;
					puzzlePiece.CorrectRow = row;

					// add a collider
					var collider = pieceGameObject.AddComponent<BoxCollider>();
					// A thin box matching the quad, which lets the piece receive mouse clicks.
					// Solve disables it, which locks presolved and hinted pieces in place.
					collider.size = new Vector3(m_puzzlePieceSize, m_puzzlePieceSize, 0.1f);

					var button = pieceGameObject.AddComponent<Button>();

					// add random shadows
					var parent = pieceGameObject.transform;
					var scale = 1f;
					for (int i = 0; i < 4; i++)
					{
						var shadowObject = new GameObject();
						var shadowFilter = shadowObject.AddComponent<MeshFilter>();
						shadowFilter.mesh = mesh;
						var shadowMeshRenderer = shadowObject.AddComponent<MeshRenderer>();
						shadowMeshRenderer.material = m_puzzlePieceShadowMaterial;

						shadowObject.transform.SetParent(parent);
						if (parent == pieceGameObject.transform)
						{
							shadowObject.transform.localPosition = new Vector3(4f, -4f, 8f);
						}
						else
						{
							shadowObject.transform.localPosition = Vector3.zero;
						}
						shadowObject.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
						shadowObject.transform.localScale = new Vector3(scale, scale, 1f);
						shadowObject.name = "Shadow";
						scale -= 0.01f;

						parent = shadowObject.transform;
					}

					// set the piece's parent and position in the tray
					pieceGameObject.transform.SetParent(m_pieceTrayContainer);

					var x = Random.Range(left, right);
					var y = Random.Range(bottom, top);
					// The z of -1 is temporary; CascadePuzzlePieceZOrders overwrites it at the end
					// of generation.
					pieceGameObject.transform.localPosition = Vector3.zero + new Vector3(x, y, -1f);
					// Tray scale. SnapPieceToGridSpace resets it to 1 when the piece is placed.
					pieceGameObject.transform.localScale = new Vector3(m_puzzlePieceScale, m_puzzlePieceScale, m_puzzlePieceScale);

					m_puzzlePieces.Add(puzzlePiece);
					rowPieces.Add(puzzlePiece);
				}
			}

			// select initial pieces that player will match to decide which spots don't need to be solved
			for (int i = 0, len = m_puzzleDefinition.NumInitialPieces; i < len; i++)
			{
				// Each chosen space is removed from puzzleSpaces, so every pick is a distinct
				// cell. NumInitialPieces must not exceed Rows times Cols, or the list runs out.
				var index = Random.Range(0, puzzleSpaces.Count);
				var puzzleSpace = puzzleSpaces[index];
				puzzleSpaces.Remove(puzzleSpace);

				var piece = GetPieceByCorrectSpace((int)puzzleSpace.x, (int)puzzleSpace.y);
				piece.CanEarnPoints = false;
				// Snaps without a tween and disables the collider, so these pieces cannot be
				// dragged away. With CanEarnPoints false, they add no score.
				piece.Solve(false, true);
			}

			// Z-order is cascaded once, after every piece exists.
			this.CascadePuzzlePieceZOrders();
			SetPuzzlePiecesClickable(false);
		}

		public override void StartMinigame()
		{
			base.StartMinigame();
			SetPuzzlePiecesClickable(true);
		}

		/// <summary>
		/// Called from each PuzzlePiece.Solve. Returns at the first unsolved piece; when none
		/// remain, it arms the one-second end delay that Update counts down.
		/// </summary>
		public void CheckForCompletion()
		{
			var length = m_puzzlePieces.Count;
			for (int i = 0; i < length; i++)
			{
				var piece = m_puzzlePieces[i];
				if (!piece.Solved)
				{
					return;
				}
			}

			// all pieces solved
			m_timeUntilEndMinigame = MinigameEndDelay;
			SetPuzzlePiecesClickable(false);

			// hide the UI panel
			PanelManager.Instance.HidePanel("BatgirlMinigameUiPanel", false);
		}

		public List<PuzzlePiece> GetUnplacedPuzzlePieces()
		{
			var pieces = new List<PuzzlePiece>();

			int length = m_puzzlePieces.Count;
			for (int i = 0; i < length; i++)
			{
				var piece = m_puzzlePieces[i];
				if (!piece.Solved)
				{
					pieces.Add(piece);
				}
			}

			return pieces;
		}

		/// <summary>
		/// Hint action: solves one random unsolved piece with a tween, awards no points, and
		/// disables its collider through Solve's defaults. Does nothing when every piece is solved.
		/// </summary>
		public void SolveRandomPuzzlePiece()
		{
			var pieces = GetUnplacedPuzzlePieces();
			var len = pieces.Count;
			if (len == 0)
				return;

			var piece = pieces[Random.Range(0, len)];
			piece.CanEarnPoints = false;
			piece.Solve();

			AudioManager.Instance.PlaySfx("sfx_puzzle_piece_place_2");
		}

		/// <summary>
		/// Columns go right and rows go down from the centre of cell (0, 0). With size 1, scale 1
		/// and that centre at (-2, 2), cell (3, 1) is at (1, 1), with z 0.
		/// </summary>
		public Vector3 GridToWorldPosition(int col, int row)
		{
			var lowerLeft = PuzzleLowerLeft;
			var scale = PuzzleScale;

			return new Vector3(lowerLeft.x + col * m_puzzlePieceSize * scale.x, lowerLeft.y - row * m_puzzlePieceSize * scale.y);
		}


		/// <summary>
		/// Inverse of GridToWorldPosition, rounding to the nearest cell. Each axis becomes -1 on
		/// its own when out of range, so a point left of the grid on row 2 gives (-1, 2). With the
		/// centre at (-2, 2), size 1 and scale 1, position (0.4, 0.6) gives x = -round(-2.4) = 2
		/// and y = round(1.4) = 1.
		/// </summary>
		public Vector2 WorldToGridPosition(Vector3 position)
		{
			var lowerLeft = PuzzleLowerLeft;
			var scale = PuzzleScale;
			var rect = (RectTransform)transform;

			var xOffset = (lowerLeft.x - position.x) / rect.localScale.x / m_puzzlePieceSize;
			var yOffset = (lowerLeft.y - position.y) / rect.localScale.y / m_puzzlePieceSize;

			int x = -Mathf.RoundToInt(xOffset);
			int y = Mathf.RoundToInt(yOffset);

			// fail on out-of-bounds
			if (x < 0 || x > (this.PuzzleDefinition.Cols - 1))
			{
				x = -1;
			}

			if (y < 0 || y > (this.PuzzleDefinition.Rows - 1))
			{
				y = -1;
			}

			return new Vector2(x, y);
		}

		/// <summary>
		/// In the editor only, draws a wire box over each cell and a sphere at cell (0, 0).
		/// </summary>
		private void OnDrawGizmos()
		{
			if (m_puzzleDefinition == null)
				return;

			var lowerLeft = PuzzleLowerLeft;
			var scale = PuzzleScale;

			for (int row = 0; row < m_puzzleDefinition.Rows; row++)
			{
				for (int col = 0; col < m_puzzleDefinition.Cols; col++)
				{
					Gizmos.DrawWireCube(GridToWorldPosition(col, row), new Vector3(m_puzzlePieceSize * scale.x, m_puzzlePieceSize * scale.y, 0.1f));
				}
			}

			Gizmos.DrawWireSphere(PuzzleLowerLeft, 0.5f);
		}

		public void OnDropPuzzlePieceAtWorldPosition(PuzzlePiece puzzlePiece, Vector3 position)
		{

		}

		/// <summary>
		/// Keeps the piece's current z so the stacking from CascadePuzzlePieceZOrders survives.
		/// Scale returns to 1 and the piece moves under the puzzle centre. Col, Row and Solved are
		/// left for the callers to set.
		/// </summary>
		public void SnapPieceToGridSpace(PuzzlePiece puzzlePiece, int col, int row, bool tween = true)
		{
			var position = GridToWorldPosition(col, row);
			position.z = puzzlePiece.transform.position.z;

			if (tween)
			{
				puzzlePiece.transform
					.positionTo(0.15f, position);
			}
			else
			{
				puzzlePiece.transform.position = position;
			}

			puzzlePiece.Placed = true;
			puzzlePiece.transform.localScale = new Vector3(1f, 1f, 1f);
			puzzlePiece.transform.SetParent(m_puzzleCenter);
		}

		/// <summary>
		/// Matches each piece's current Col and Row, which are -1, -1 for pieces off the grid.
		/// Returns null when nothing matches.
		/// </summary>
		public PuzzlePiece GetPieceAtSpace(int col, int row)
		{
			var length = m_puzzlePieces.Count;
			for (int i = 0; i < length; i++)
			{
				var piece = m_puzzlePieces[i];
				if (piece.Col == col && piece.Row == row)
				{
					return piece;
				}
			}

			return null;
		}

		/// <summary>
		/// Matches each piece's target cell. Returns null for a cell outside the grid.
		/// </summary>
		public PuzzlePiece GetPieceByCorrectSpace(int col, int row)
		{
			var length = m_puzzlePieces.Count;
			for (int i = 0; i < length; i++)
			{
				var piece = m_puzzlePieces[i];
				if (piece.CorrectCol == col && piece.CorrectRow == row)
				{
					return piece;
				}
			}

			return null;
		}

		private void OnZOrderUpdate(PuzzlePiece puzzlePiece)
		{
			// Moving the piece to the end of the list gives it the last index, and so the lowest z
			// in the cascade. The list order is the stacking order.
			m_puzzlePieces.Remove(puzzlePiece);
			m_puzzlePieces.Add(puzzlePiece);

			this.CascadePuzzlePieceZOrders();
		}

		public void CascadePuzzlePieceZOrders()
		{
			var length = m_puzzlePieces.Count;
			for (int i = 0; i < length; i++)
			{
				var piece = m_puzzlePieces[i];
				var position = piece.transform.localPosition;
				// Index 0 gets a local z of -10, index 1 gets -25 and index 2 gets -40, each 15
				// lower than the last. Local x and y are left unchanged.
				position.z = -10f - 15f * i;
				piece.transform.localPosition = position;
			}
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			if (m_instance == this)
			{
				m_instance = null;
			}
		}
	}
}
