namespace App.Video
{
	/// <summary>
	/// RenderParams for ScaledValueHolder, whose window is in DoubleDouble; boxed in its Source.
	/// </summary>
	internal struct ScaledRenderParams
	{
		public DoubleDouble m_StartReal;
		public DoubleDouble m_StartIm;
		public DoubleDouble m_OffsetReal;
		public DoubleDouble m_OffsetIm;
		public int m_lLastRow;
		public int m_lLastColumn;
		public int m_lColumnStep;
		public ImageBuffer m_RoPiccy;

		/// <summary>
		/// The same window as RenderParams.
		/// </summary>
		public ScaledRenderParams (int aiWidthHeight)
		{
			m_RoPiccy = new ImageBuffer (aiWidthHeight);
			m_lLastRow = m_RoPiccy.Height - 1;
			m_lLastColumn = m_RoPiccy.Width - 1;
			m_lColumnStep = 1;
			m_StartReal = new DoubleDouble (1.0);
			m_OffsetReal = new DoubleDouble (-3.0) / new DoubleDouble ((double) m_RoPiccy.Width);
			m_StartIm = new DoubleDouble (-1.25);
			m_OffsetIm = new DoubleDouble (2.5) / new DoubleDouble ((double) m_RoPiccy.Height);
		}
	}
}
