using System;
using System.Runtime.InteropServices;

namespace App.Video
{
	/// <summary>
	/// Copies a block of count bytes to a second block and back.
	/// </summary>
	internal class MemoryTestRunner : BenchmarkItem
	{
		private byte[] m_Block1;
		private byte[] m_Block2;

		public MemoryTestRunner (int a_l)
		{
			m_Block1 = new byte[a_l];
			m_Block2 = new byte[a_l];
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool Execute (BenchmarkRunner a_d)
		{
			// Four megabytes.
			return RunOnEachThread (a_d, 0x400000, () => new MemoryTestRunner (0x400000));
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Render ()
		{
			Buffer.BlockCopy (m_Block1, 0, m_Block2, 0, m_Block1.Length);
			Buffer.BlockCopy (m_Block2, 0, m_Block1, 0, m_Block2.Length);
			return true;
		}
	}
}
