/*
 * Draws the same escape-time picture as FractalRenderer, with DoubleDouble coordinates in place of
 * fixed point. Execute builds one instance per thread around a ScaledRenderParams and reports the
 * first worker's picture.
 */
using System;
using System.Runtime.InteropServices;

namespace App.Video
{
	internal class ScaledValueHolder : IVideoFormat
	{
		protected System.ValueType Source;

		public ScaledValueHolder (ValueType a_d)
		{
			Source = a_d;
		}

		protected static double Scale = 4.0;

		/// <summary>
		/// As FractalRenderer.Execute, in DoubleDouble.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool Execute (BenchmarkRunner a_d)
		{
			bool bOut = RunOnEachThread (a_d, 64000, () => new ScaledValueHolder (new ScaledRenderParams (0x00C80140)));
			return ReportPicture (a_d, ((ScaledRenderParams) ((ScaledValueHolder) a_d.Workers[0]).Source).m_RoPiccy) && bOut;
		}

		/// <summary>
		/// FractalRenderer.Render's loop in DoubleDouble; a point escapes once the squared
		/// magnitude passes Scale.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Render ()
		{
			ScaledRenderParams lParams = (ScaledRenderParams) Source;
			DoubleDouble lIm, lRe, lTemp;
			DoubleDouble lRe_start = lParams.m_StartReal;
			for (int lcol = lParams.m_lLastColumn; lcol >= 0; lcol -= lParams.m_lColumnStep)
			{
				DoubleDouble lIm_start = lParams.m_StartIm;
				for (int lrow = lParams.m_lLastRow; lrow >= 0; lrow--)
				{
					lRe = lRe_start;
					lIm = lIm_start;
					int lColor = 0;
					do
					{
						// lRe and lIm are squared in place, so the escape test sees re² + im².
						// Then re² − im² and 2·re·im (lTemp added to itself) form the next point.
						lTemp = lRe * lIm;
						lIm = lIm * lIm;
						lRe = lRe * lRe;
						if (lRe + lIm > Scale)
						{break;}
						lRe = lRe - lIm + lRe_start;
						lIm = lTemp + lTemp + lIm_start;
						lColor++;
					}
					while (lColor < 255);
					// The count stops at 255, so it fits the byte that SetPixel stores.
					lParams.m_RoPiccy.SetPixel (lcol, lrow, lColor);
					lIm_start = lIm_start + lParams.m_OffsetIm;
				}
				lRe_start = lRe_start + lParams.m_OffsetReal;
			}
			return true;
		}
	}
}
