/*
 * Times method calls: each Render makes m_lCount rounds of one static, one instance and one
 * virtual call, all kept from inlining, and Execute sets a million rounds per Render.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace App.Video
{
	/// <summary>
	/// Calls of small static, instance and virtual methods; none is inlined, so each is a call.
	/// </summary>
	internal class CallTestRunner : BenchmarkItem
	{
		private int m_lCount;
		private long m_lTotal;

		public CallTestRunner (int a_l)
		{
			m_lCount = a_l;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool Execute (BenchmarkRunner a_d)
		{
			return RunOnEachThread (a_d, 1000000, () => new CallTestRunner (1000000));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static long AddStatic (long a_l, int ai)
		{
			return a_l + ai;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private long AddInstance (int ai)
		{
			return m_lTotal - ai;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual long AddVirtual (long a_l, int ai)
		{
			return a_l ^ ai;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Render ()
		{
			for (int li = 0; li < m_lCount; li++)
			{
				// Order matters here: AddInstance reads m_lTotal, so it sees what AddStatic just
				// stored, and m_lTotal is never reset, so it carries over from one Render to the
				// next.
				m_lTotal = AddStatic (m_lTotal, li);
				m_lTotal = AddInstance (li);
				m_lTotal = AddVirtual (m_lTotal, li);
			}
			return true;
		}
	}
}
