using System.Threading;

namespace App.Video
{
	/// <summary>
	/// One benchmark thread. RunBenchmark sets the fields before it starts Run on a thread of its
	/// own.
	/// </summary>
	internal class BenchmarkWorker
	{
		public int m_lThreadNumber;
		public int m_lWeigth;
		public int m_lNoRuns;
		public BenchmarkItem m_RoAlgorithm;
		public ManualResetEvent m_WaitForStartSignal;
		public ManualResetEvent m_OperationCompleteSignal;
		public EventWaitHandle m_ReadySignal;
		public bool m_bAffinity;
		public bool m_bFirst;

		/// <summary>
		/// Each run signals ready, waits for the start, renders m_lWeigth times, signals ready
		/// again and waits until RunBenchmark has stopped the clock.
		/// </summary>
		public void Run ()
		{
			for (int lRun = 0; lRun < m_lNoRuns; lRun++)
			{
				m_ReadySignal.Set ();
				m_WaitForStartSignal.WaitOne ();
				// Read after the start signal, since RunBenchmark recalibrates it between runs.
				int lWeigth = m_lWeigth;
				for (int li = 0; li < lWeigth; li++)
				{
					m_RoAlgorithm.Render ();
				}
				m_ReadySignal.Set ();
				m_OperationCompleteSignal.WaitOne ();
			}
		}
	}
}
