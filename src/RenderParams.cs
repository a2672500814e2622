using System;

namespace App.Video
{
	/// <summary>
	/// The window and picture of one fixed-point renderer, boxed in its Target. Render walks the
	/// columns from m_lLastColumn and the rows from m_lLastRow down to 0.
	/// </summary>
	internal struct RenderParams
	{
		public long m_lStartReal;
		public long m_lStartIm;
		public long m_lOffsetReal;
		public long m_lOffsetIm;
		public int m_lLastRow;
		public int m_lLastColumn;
		public int m_lColumnStep;
		public ImageBuffer m_RoPiccy;

		/// <summary>
		/// The whole set, real part -2.0 to 1.0 and imaginary part -1.25 to 1.25, in the fixed
		/// point that a_ToFixed makes. The last column is real 1.0 and the last row imaginary
		/// -1.25, so the picture comes out the right way round.
		/// </summary>
		public RenderParams (int aiWidthHeight, Func<double, long> a_ToFixed)
		{
			m_RoPiccy = new ImageBuffer (aiWidthHeight);
			m_lLastRow = m_RoPiccy.Height - 1;
			m_lLastColumn = m_RoPiccy.Width - 1;
			m_lColumnStep = 1;
			m_lStartReal = a_ToFixed (1.0);
			m_lOffsetReal = a_ToFixed (-3.0 / m_RoPiccy.Width);
			m_lStartIm = a_ToFixed (-1.25);
			m_lOffsetIm = a_ToFixed (2.5 / m_RoPiccy.Height);
		}
	}
}
