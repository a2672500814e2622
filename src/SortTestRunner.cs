using System;
using System.Runtime.InteropServices;

namespace App.Video
{
	/// <summary>
	/// Sorts a fresh copy of the same pseudo-random numbers each time.
	/// </summary>
	internal class SortTestRunner : BenchmarkItem
	{
		private int[] m_Numbers;
		private int[] m_Sorted;

		public SortTestRunner (int a_l)
		{
			// A fixed seed, so every run sorts the same numbers.
			Random lRandom = new Random (12345);
			m_Numbers = new int[a_l];
			m_Sorted = new int[a_l];
			for (int li = 0; li < a_l; li++)
			{
				m_Numbers[li] = lRandom.Next ();
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool Execute (BenchmarkRunner a_d)
		{
			return RunOnEachThread (a_d, 100000, () => new SortTestRunner (100000));
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Render ()
		{
			Array.Copy (m_Numbers, m_Sorted, m_Numbers.Length);
			Array.Sort (m_Sorted);
			return true;
		}
	}
}
