using System;
using System.Runtime.InteropServices;

namespace App.Video
{
	/// <summary>
	/// Escape-time iteration counts in fixed point with 24 fraction bits, written as grey levels.
	/// </summary>
	internal class FractalRenderer : IVideoFormat
	{
		protected System.ValueType Target;

		public FractalRenderer (ValueType a_d)
		{
			Target = a_d;
		}
	
		/// <summary>
		/// One worker per thread, each drawing its own 320 by 200 picture; the score counts pixels
		/// per second, and the first worker's picture is reported.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool Execute (BenchmarkRunner a_d)
		{
			bool bOut = RunOnEachThread (a_d, 64000, () => new FractalRenderer (new RenderParams (0x00C80140, Get_24_BitFixedPointMode)));
			return ReportPicture (a_d, ((RenderParams) ((FractalRenderer) a_d.Workers[0]).Target).m_RoPiccy) && bOut;
		}

		protected static int ShiftBits = 24;	
		private static long Get_24_BitFixedPointMode (double f) 
		{
			// Rounds by adding 0.5 before truncating. Example: 1.5 gives 0x1800000.
			return (long) (FixedOne * f + 0.5);}
		protected static long FixedOne = 0x1000000;
		/// <summary>
		/// A point escapes once the squared magnitude exceeds 4.0.
		/// </summary>
		protected static long EscapeLimit = FixedOne * 4;

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Render ()
		{
			long lIm, lRe, lre2;
			int lrow, lcol;
			long lRe_start, lIm_start;
			long lColor;
			lRe_start = ((RenderParams) Target).m_lStartReal;
			lcol = ((RenderParams) Target).m_lLastColumn;
			for (; lcol >= 0; )
			{
				lIm_start = ((RenderParams) Target).m_lStartIm;
				lrow = ((RenderParams) Target).m_lLastRow;
				for (; lrow >= 0; )
				{
					lRe = lRe_start;
					lIm = lIm_start;
					lColor = 0;
					do
					{
						// Shifting by one bit less doubles the product, giving 2·re·im.
						long lTemp = (lRe * lIm) >> (ShiftBits - 1);
						lIm = (lIm * lIm) >> ShiftBits;
						lRe = (lRe * lRe) >> ShiftBits;
						lre2 = lRe + lIm;
						if (lre2 > EscapeLimit)
						{break;}
						lRe = lRe + (lRe_start - lIm);
						lIm = lTemp + lIm_start;
						lColor++;
					}
					while (lColor < 255);
					((RenderParams) Target).m_RoPiccy.SetPixel (lcol, lrow, (int)lColor);
					lIm_start = lIm_start + ((RenderParams) Target).m_lOffsetIm;
					lrow--;
				}
				RenderParams lParams = (RenderParams) Target;

				lRe_start = lRe_start + lParams.m_lOffsetReal;
				// m_lColumnStep must be positive, or the column counter never drops below zero.
				lcol = lcol - lParams.m_lColumnStep;
			}
			return true;
		}
	}
}
