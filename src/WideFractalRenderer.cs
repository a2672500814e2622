/*
 * Draws the same escape-time picture as FractalRenderer in fixed point with 48 fraction bits. Each
 * product goes through a 128-bit quadint so that it cannot overflow a long. Execute builds one
 * instance per thread and reports the first worker's picture.
 */
using System;
using System.Runtime.InteropServices;

namespace App.Video
{
	internal class WideFractalRenderer : IVideoFormat
	{
		protected System.ValueType Target;

		public WideFractalRenderer (ValueType a_d)
		{
			Target = a_d;
		}

		/// <summary>
		/// As FractalRenderer.Execute, in 48-bit fixed point.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool Execute (BenchmarkRunner a_d)
		{
			bool bOut = RunOnEachThread (a_d, 64000, () => new WideFractalRenderer (new RenderParams (0x00C80140, Get_48_BitFixedPointMode)));
			return ReportPicture (a_d, ((RenderParams) ((WideFractalRenderer) a_d.Workers[0]).Target).m_RoPiccy) && bOut;
		}

		protected static int ShiftBits = 48;
	
		private static long Get_48_BitFixedPointMode (double f) 
		{
			// Adds 0.5 before the cast truncates, which rounds non-negative values to the nearest
			// step of 2^-48; 0.5 becomes 2^47.
			return (long) (FixedOne * f + 0.5);
		}

		protected static long FixedOne = 0x1000000000000L;
		/// <summary>
		/// 4.0 on this fixed-point scale, the bound on re² + im² beyond which a point escapes.
		/// </summary>
		protected static long EscapeLimit = FixedOne * 4;

		/// <summary>
		/// Two 48-bit fractions multiply to more than 64 bits, so the product is taken in quadint.
		/// </summary>
		private static long Multiply (long a_l1, long a_l2, int aiShift)
		{
			// 1.0 times 1.0 is 2^48 · 2^48 = 2^96, and the right shift by 48 brings it back to
			// 2^48, which is 1.0; only the low 64 bits are kept.
			return (long) (UInt64) ((new quadint (a_l1) * new quadint (a_l2)) >> aiShift);
		}

		/// <summary>
		/// FractalRenderer.Render's loop in 48-bit fixed point.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Render ()
		{
			RenderParams lParams = (RenderParams) Target;
			long lIm, lRe, lre2;
			long lRe_start = lParams.m_lStartReal;
			for (int lcol = lParams.m_lLastColumn; lcol >= 0; lcol -= lParams.m_lColumnStep)
			{
				long lIm_start = lParams.m_lStartIm;
				for (int lrow = lParams.m_lLastRow; lrow >= 0; lrow--)
				{
					lRe = lRe_start;
					lIm = lIm_start;
					int lColor = 0;
					do
					{
						long lTemp = Multiply (lRe, lIm, ShiftBits - 1);
						lIm = Multiply (lIm, lIm, ShiftBits);
						lRe = Multiply (lRe, lRe, ShiftBits);
						lre2 = lRe + lIm;
						if (lre2 > EscapeLimit)
						{break;}
						lRe = lRe - lIm + lRe_start;
						lIm = lTemp + lIm_start;
						lColor++;
					}
					while (lColor < 255);
					lParams.m_RoPiccy.SetPixel (lcol, lrow, lColor);
					lIm_start = lIm_start + lParams.m_lOffsetIm;
				}
				lRe_start = lRe_start + lParams.m_lOffsetReal;
			}
			return true;
		}
	}
}
