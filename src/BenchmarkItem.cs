using System;
using System.Runtime.InteropServices;

namespace App.Video
{
	/// <summary>
	/// The unit of work that a worker thread repeats. Each thread gets its own item, so an item
	/// keeps all its state in its own fields.
	/// </summary>
	internal abstract class BenchmarkItem
	{
		[return: MarshalAs(UnmanagedType.U1)]
		public abstract bool Render ();

		/// <summary>
		/// Gives each thread its own item from a_CreateItem and times them all. aiCount is the
		/// work in one Render: it scales the result and is reported as SpecialDataValue.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		protected static bool RunOnEachThread (BenchmarkRunner a_d, int aiCount, Func<BenchmarkItem> a_CreateItem)
		{
			a_d.Workers = new BenchmarkItem[a_d.ThreadCount];
			for (int l = 0; l < a_d.ThreadCount; l++)
			{
				a_d.Workers[l] = a_CreateItem ();
			}

			bool bOut = a_d.RunBenchmark ();

			// Must follow RunBenchmark, since it multiplies the score that run produced.
			a_d.ScaleResult (aiCount);
			a_d.SpecialDataValue = aiCount;

			return bOut;
		}
	}
}
