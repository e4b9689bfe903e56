using GameFramework;
using UnityEngine;
using UnityEngine.UI;

namespace GARVETEC.Minigames.Batgirl
{
	public class PuzzlePiece : MonoBehaviour
	{
		public delegate void BringToFrontHandler(PuzzlePiece puzzlePiece);
		public delegate void SolveHandler(PuzzlePiece puzzlePiece);

		private const int NumPointsToSolve = 50;
		private const float RotationDecay = 0.1f;
		private const float RotationEpsilon = 0.001f;
		private const float MaxAxisRotation = 15f;

		public static event BringToFrontHandler BringToFrontEvent;
		public static event SolveHandler SolveEvent;

		private int m_correctCol;
		private int m_correctRow;
		private bool m_isDragging;
		private bool m_placed;
		private bool m_solved;
		private Vector3 m_trayPosition;

		private int m_numCols = 1;
		private int m_numRows = 1;

		private Vector3 m_prevPosition;

		private bool m_clickable = true;
		private Vector3 m_eulerRotation = Vector3.zero;
		private GameObject m_shadow;

		private int m_col = -1;
		private int m_row = -1;

		private bool m_canEarnPoints = true;

		public bool CanEarnPoints
		{
			get { return m_canEarnPoints; }
			set { m_canEarnPoints = value; }
		}

		public bool Clickable
		{
			get { return m_clickable; }
			set { m_clickable = value; }
		}

		// grid position
		public int Col
		{
			get { return m_col; }
			set { m_col = value; }
		}

		public int Row
		{
			get { return m_row; }
			set { m_row = value; }
		}

		public bool Placed
		{
			get { return m_placed; }
			set { m_placed = value; }
		}

		public bool Solved
		{
			get { return m_solved; }
			set { m_solved = value; }
		}

		public int CorrectCol
		{
			get { return m_correctCol; }
			set { m_correctCol = value; }
		}

		public int CorrectRow
		{
			get { return m_correctRow; }
			set { m_correctRow = value; }
		}

		public int NumCols
		{
			get { return m_numCols; }
			set { m_numCols = value; }
		}

		public int NumRows
		{
			get { return m_numRows; }
			set { m_numRows = value; }
		}

		private void Start()
		{
			m_prevPosition = transform.position;
			m_trayPosition = transform.position;
			m_shadow = transform.FindChild("Shadow").gameObject;
			UpdateShadow();
		}

		private void Update()
		{
			if (m_isDragging)
			{
				var xy = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				xy.z = transform.position.z;
				transform.position = xy;
			}

			// update rotation based on velocity
			var velocity = transform.position - m_prevPosition;

			// The tilt follows the drag speed per frame and is clamped to 15 degrees per axis.
			// FixedUpdate eases it back toward zero.
			m_eulerRotation.y -= velocity.x * 100f;
			m_eulerRotation.x += velocity.y * 100f;

			m_eulerRotation.x = Mathf.Clamp(m_eulerRotation.x, -MaxAxisRotation, MaxAxisRotation);
			m_eulerRotation.y = Mathf.Clamp(m_eulerRotation.y, -MaxAxisRotation, MaxAxisRotation);

			transform.eulerAngles = m_eulerRotation;
		}

		private void LateUpdate()
		{
			// This is recorded after all Update calls, so next frame's velocity covers the full
			// movement, tweens included.
			m_prevPosition = transform.position;
		}

		private void FixedUpdate()
		{
			// decay rotations over time
			m_eulerRotation.x = Mathf.Lerp(m_eulerRotation.x, 0f, RotationDecay);
			m_eulerRotation.y = Mathf.Lerp(m_eulerRotation.y, 0f, RotationDecay);

			transform.eulerAngles = m_eulerRotation;
		}

		private void OnMouseDown()
		{
			if (!m_clickable)
				return;

			// Picking up a piece that was correctly placed and earned points takes those points
			// back, so the score stays equal to the pieces currently solved.
			if (Solved && CanEarnPoints)
			{
				// This must match the amount added in Solve, or repeated pick-ups would drift the
				// score.
				BatgirlMinigame.Instance.Score -= NumPointsToSolve;
			}

			m_isDragging = true;
			// The piece counts as unsolved and off-grid from the moment it is grabbed, so
			// GetPieceAtSpace and completion checks ignore it.
			Solved = false;
			Col = -1;
			Row = -1;

			// fire a bring-to-front event for all pieces
			if (BringToFrontEvent != null)
				BringToFrontEvent(this);

			// fire a SFX
			UpdateShadow();
			AudioManager.Instance.PlaySfx("sfx_puzzle_piece_pickup_1");
		}

		private void OnMouseUp()
		{
			if (!m_isDragging)
				return;

			m_isDragging = false;

			// fire a SFX
			AudioManager.Instance.PlaySfx("sfx_puzzle_piece_place_1");

			var position = transform.position;

			// notify the minigame that we dropped at this position
			BatgirlMinigame.Instance.OnDropPuzzlePieceAtWorldPosition(this, position);

			// get the column and row grid info for the drop position
			var gridPoint = BatgirlMinigame.Instance.WorldToGridPosition(position);

			// check if there's another piece at this grid space
			var otherPiece = BatgirlMinigame.Instance.GetPieceAtSpace((int)gridPoint.x, (int)gridPoint.y);
			if (otherPiece != null)
			{
				// if it has a collider, we need to return it to the tray since
				// we're going to overlap it on drop
				if (otherPiece.collider.enabled)
				{
					otherPiece.ReturnToTray();
				}
				else
				{
					// bail if we can't put the piece down
					ReturnToTray();
					return;
				}
			}

			// bail if this is an invalid position
			if (gridPoint.x >= 0 && gridPoint.y >= 0)
			{
				// snap to position
				BatgirlMinigame.Instance.SnapPieceToGridSpace(this, (int)gridPoint.x, (int)gridPoint.y);
				Col = (int)gridPoint.x;
				Row = (int)gridPoint.y;
			}
			else
			{
				ReturnToTray();
			}

			// solve if we are a valid piece at a valid spot
			if (gridPoint.x == m_correctCol && gridPoint.y == m_correctRow)
			{
				Solve(true, false);

				// fire a SFX
				AudioManager.Instance.PlaySfx("sfx_puzzle_piece_place_2");
			}
			else
			{
				UpdateShadow();
			}
		}

		public void Solve(bool withTween = true, bool disableCollider = true)
		{
			BatgirlMinigame.Instance.SnapPieceToGridSpace(this, m_correctCol, m_correctRow, withTween);
			Col = m_correctCol;
			Row = m_correctRow;
			Solved = true;
			Placed = true;
			if (disableCollider)
			{
				// Hint-solved pieces lose the collider and can't be picked up again. Drop-solved
				// pieces keep it, so they can still be moved.
				collider.enabled = false;
			}
			UpdateShadow();

			// notify the minigame we solved a piece
			BatgirlMinigame.Instance.CheckForCompletion();

			// award points
			if (CanEarnPoints)
			{
				BatgirlMinigame.Instance.Score += NumPointsToSolve;
			}

			// The event fires after completion has been checked and points awarded.
			if (SolveEvent != null)
			{
				SolveEvent(this);
			}
		}

		public void ReturnToTray()
		{
			// return to the tray
			var tween = transform
				.positionTo(0.35f, m_trayPosition);

			var button = GetComponent<Button>();
			button.enabled = true;

			// A solved piece pushed off its space by another drop gives its points back, as a
			// pick-up does.
			if (Solved && CanEarnPoints)
			{
				BatgirlMinigame.Instance.Score -= NumPointsToSolve;
			}

			Placed = false;
			Solved = false;

			Col = -1;
			Row = -1;

			UpdateShadow();
		}

		private void UpdateShadow()
		{
			if (m_shadow != null)
			{
				// The shadow shows while a piece is in the tray or being dragged, and is hidden
				// once it rests on the board.
				m_shadow.SetActive(!Placed || m_isDragging);
			}
		}
	}
}
