/*
 * Measures indexed array access: each thread gets its own two million-element arrays, and Render
 * fills the source, turns it into running sums and copies it over.
 */
using System.Runtime.InteropServices;

namespace App.Video
{
	/// <summary>
	/// Indexed reads and writes over an int array: fill, running sums, copy by index.
	/// </summary>
	internal class ArrayTestRunner : BenchmarkItem
	{
		private int[] m_Source;
		private int[] m_Target;

		public ArrayTestRunner (int a_l)
		{
			m_Source = new int[a_l];
			m_Target = new int[a_l];
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool Execute (BenchmarkRunner a_d)
		{
			return RunOnEachThread (a_d, 1000000, () => new ArrayTestRunner (1000000));
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Render ()
		{
			int li;
			for (li = 0; li < m_Source.Length; li++)
			{
				m_Source[li] = li & 0xff;
			}
			// Each element adds its already summed predecessor, so 0,1,2,3 becomes 0,1,3,6; values
			// of at most 255 keep a million sums below int's limit.
			for (li = 1; li < m_Source.Length; li++)
			{
				m_Source[li] += m_Source[li - 1];
			}
			for (li = 0; li < m_Source.Length; li++)
			{
				m_Target[li] = m_Source[li];
			}
			return true;
		}
	}
}
