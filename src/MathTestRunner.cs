/*
 * Times double-precision library math: each Render adds six function terms for count evenly spaced
 * values and stores the total in m_dSum.
 */
using System;
using System.Runtime.InteropServices;

namespace App.Video
{
	/// <summary>
	/// Double-precision functions over the values 1/count to 1.
	/// </summary>
	internal class MathTestRunner : BenchmarkItem
	{
		private int m_lCount;
		private double m_dSum;

		public MathTestRunner (int a_l)
		{
			m_lCount = a_l;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool Execute (BenchmarkRunner a_d)
		{
			return RunOnEachThread (a_d, 100000, () => new MathTestRunner (100000));
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Render ()
		{
			double lSum = 0.0;
			for (int li = 1; li <= m_lCount; li++)
			{
				// Since li starts at 1, ld runs from 1/count up to exactly 1, so Log never gets 0.
				double ld = (double) li / m_lCount;
				lSum += Math.Sqrt (ld) + Math.Sin (ld) * Math.Cos (ld) + Math.Exp (-ld) + Math.Log (ld) + Math.Atan (ld) + Math.Pow (ld, 1.5);
			}
			m_dSum = lSum;
			return true;
		}
	}
}
