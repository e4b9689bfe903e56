/*
 * Serializable settings for one puzzle: its image, a grid of rows and columns (5 by 5 by default),
 * and how many pieces start already placed.
 */
using UnityEngine;

namespace GARVETEC
{
	[System.Serializable]
	public class PuzzleDefinition
	{
		[SerializeField] private Sprite m_image;
		[SerializeField] private int m_rows = 5;
		[SerializeField] private int m_cols = 5;
		/// <summary>
		/// Must be at most rows times columns, since that many distinct cells are picked.
		/// </summary>
		[SerializeField] private int m_numInitialPieces = 4;					// how many pieces will be placed randomly

		public int NumInitialPieces
		{
			get { return m_numInitialPieces; }
		}

		public int Rows
		{
			get { return m_rows; }
		}

		public int Cols
		{
			get { return m_cols; }
		}

		public Sprite Image
		{
			get { return m_image; }
		}
	}
}
