/*
 * Holds the settings for one benchmark, runs timed passes of worker threads and turns the measured
 * time into a score. Set the thread count, priority and load flags and fill Workers before calling
 * RunBenchmark. The Run...Test methods hand this runner to one test's static Execute. RunBenchmark
 * starts one thread per worker and gates them with two shared events. It waits on each worker's
 * ready event through WaitAllChunked and times the span from opening the start gate to the last
 * ready signal. On the high-load path it reweights the workers between passes, and it leaves the
 * score in ResultScore for ScaleResult and GetResultScore.
 */
namespace App.Video
{
	using System;
	using System.Diagnostics;
	using System.Linq;
	using System.Threading;
	using System.Runtime.InteropServices;

	class BenchmarkRunner
	{
		/// <summary>
		/// Target length in seconds of a recalibrated pass: RunBenchmark sets each worker's weight
		/// so that a pass at the measured speed would take about this long.
		/// </summary>
		protected static double ScaleFactor;
		protected static int DefaultWorkerCount;
		/// <summary>
		/// WaitHandle.WaitAll accepts at most 64 handles, so WaitAllChunked waits in groups of this
		/// size.
		/// </summary>
		protected static int WaitChunkSize;
		protected static int DefaultOffset;
		protected static int DefaultCount;
		/// <summary>
		/// Timeout in milliseconds for each group wait in RunBenchmark, which is five minutes.
		/// </summary>
		protected static int WaitTimeoutMs;

		/// <summary>
		/// RunBenchmark reads Workers[0] to Workers[ThreadCount - 1], so the array must hold at
		/// least ThreadCount entries before a run.
		/// </summary>
		public BenchmarkItem[] Workers;
		/// <summary>
		/// Stays 0 until SetThreadCount is called; with 0, RunBenchmark starts no threads and
		/// returns false because an empty wait yields false.
		/// </summary>
		public int ThreadCount;
		public bool HasFastPath;
		public string SpecialDataText;
		public int SpecialDataValue;
		public int SpecialDataCount;
		public bool IsHighLoad;
		public int PriorityLevel;
		public uint Threshold;
		public int Percentage;
		public double ResultScore;
		/// <summary>
		/// Stopwatch ticks per second, filled in by RunBenchmark; it is 0 before the first run.
		/// </summary>
		public long TimerFrequency;

		protected static int GetProcessorCount ()
		{
			return Environment.ProcessorCount;
		}

		public BenchmarkRunner()
		{
			ThreadCount = 0;
			Workers = null;
			SpecialDataText = null;
			HasFastPath = false;
			IsHighLoad = false;
			PriorityLevel = 0;
			Threshold = 0;
			Percentage = 0;
			TimerFrequency = 0;
			SpecialDataCount = 0;
			SpecialDataValue = 0;
			ResultScore = 0.0;
		}

		static BenchmarkRunner()
		{
			WaitTimeoutMs = 300000;
			DefaultCount = 100;
			DefaultOffset = 0;
			WaitChunkSize = 64;
			DefaultWorkerCount = 1;
			ScaleFactor = 30.0;
		}

		/// <summary>
		/// Clamps to 1..ProcessorCount: 0 or a negative count gives 1, and 64 on a machine with 8
		/// logical processors gives 8.
		/// </summary>
		public void SetThreadCount (int aiThreadCount)
		{
			if (aiThreadCount < 1)
			{
				ThreadCount = 1;
			}
			else if (aiThreadCount > Environment.ProcessorCount)
			{
				ThreadCount = Environment.ProcessorCount;
			}
			else
			{
				ThreadCount = aiThreadCount;
			}
		}

		public unsafe void SetSpecialDataText (char* a_s)
		{
			// new string(char*) copies characters up to the first null, so a_s must point to
			// null-terminated text.
			SpecialDataText = new string (a_s);
		}

		public void SetSpecialData (UInt32 a_l)
		{
			SpecialDataValue = (int) a_l;
		}

		public void SetFastPath ([MarshalAs(UnmanagedType.U1)] bool aiMulti)
		{
			HasFastPath = aiMulti;
		}

		public void SetHighLoad ([MarshalAs(UnmanagedType.U1)] bool aiHyper)
		{
			IsHighLoad = aiHyper;
		}

		public void SetPriorityLevel (int aiPriority)
		{
			PriorityLevel = aiPriority;
		}

		public void SetThreshold (UInt32 aiAffinity)
		{
			Threshold = aiAffinity;
		}

		public void SetPercentage (int aiFrequency)
		{
			// Subtracting 1 and comparing unsigned accepts only 1..100: 1 maps to 0 and 100 to 99,
			// while 0 or a negative value wraps to a large number. A rejected value leaves
			// Percentage unchanged.
			if ((unchecked((uint)(aiFrequency - 0x1)) <= 0x63))
			{
				Percentage = aiFrequency;
			}
		}

		public int GetSpecialData ()
		{
			return SpecialDataValue;
		}

		public int GetSpecialDataCount ()
		{
			return SpecialDataCount;
		}

		public string GetSpecialDataStr ()
		{
			return SpecialDataText;
		}

		public long GetTimerFrequency ()
		{
			return TimerFrequency;
		}

		/// <summary>
		/// 4-byte pointers give 32 and 8-byte pointers give 64.
		/// </summary>
		public int GetPointerBits ()
		{
			return IntPtr.Size * 8;
		}

		public int GetOsVersionCode ()
		{	
			int lMainRelease = Environment.OSVersion.Version.Major;
			int lSubRelease = Environment.OSVersion.Version.Minor;
			int lServicePack = 0;
			// An empty service-pack string skips parsing; text that still fails to parse after
			// "Service Pack " is removed is caught below and leaves 0.
			if (Environment.OSVersion.ServicePack.Length > 1)
			{
				try
				{
					lServicePack = Int32.Parse (Environment.OSVersion.ServicePack.Replace ("Service Pack ", ""));
				}
				catch (Exception)
				{}
			}
			// Puts major and minor in the top 16 bits and the service pack in bits 8 to 15, each
			// cut to a byte; version 6.1 with service pack 1 gives 0x06010100.
			return ((ushort)((byte)lMainRelease << 8) | (byte)lSubRelease) << 16 | (ushort)((byte)lServicePack << 8);
		}

		public double GetResultScore ()
		{
			return ResultScore;
		}

		public void ScaleResult (double a_d)
		{
			// Multiplies the per-thread score by the thread count: 4 threads, a_d 0.5 and a score
			// of 100 give 200.
			ResultScore = ThreadCount * a_d * ResultScore;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool RunBenchmark ()
		{
			long lTimeNeeded = 0x0;
			int lNoTestRuns;
			// High load runs three passes and recalibrates the weights after the first two;
			// otherwise one pass runs at the starting weight of 3.
			if (!IsHighLoad)
			{
				lNoTestRuns = 1;
			}
			else
			{
				lNoTestRuns = 3;
			}
			int li;
			Thread[] RoThreads;
			EventWaitHandle[] wait;
			bool lbOut;
			int lWeigth_Real = 0;
			lbOut = true;
			TimerFrequency = System.Diagnostics.Stopwatch.Frequency;

			// Disposed as RunBenchmark returns, after the threads are joined.
			using ManualResetEvent StartSignal = new ManualResetEvent (false);
			using ManualResetEvent OperationComplete = new ManualResetEvent (false);
			int lThreadCount_Local = ThreadCount;
			wait = new EventWaitHandle[lThreadCount_Local];
			BenchmarkWorker[] lWorkers = new BenchmarkWorker[lThreadCount_Local];
			RoThreads = new Thread[lThreadCount_Local];

			// The caller's priority is saved and restored after the passes. A positive
			// PriorityLevel raises this thread and the workers to Highest, and a negative one
			// lowers them to Lowest.
			ThreadPriority lSavedPriority = Thread.CurrentThread.Priority;
			ThreadPriority lPriority = ThreadPriority.Normal;
			if (PriorityLevel != 0)
			{
				if (PriorityLevel <= 0)
				{
					lPriority = ThreadPriority.Lowest;
				}
				else
				{
					lPriority = ThreadPriority.Highest;
				}
				Thread.CurrentThread.Priority = lPriority;
			}

			for (li = 0; li < ThreadCount; li++)
			{
				lWorkers[li] = new BenchmarkWorker ();
				// An AutoResetEvent clears itself when a wait consumes it, so each ready signal a
				// worker gives counts for one WaitAllChunked only.
				wait[li] = new AutoResetEvent (false);
				lWorkers[li].m_lThreadNumber = li;
				lWorkers[li].m_lWeigth = 3;
				// The sum of the weights of the run that is timed; recalibration sums it anew.
				lWeigth_Real += lWorkers[li].m_lWeigth;
				lWorkers[li].m_lNoRuns = lNoTestRuns;
				lWorkers[li].m_RoAlgorithm = Workers[li];
				lWorkers[li].m_WaitForStartSignal = StartSignal;
				lWorkers[li].m_OperationCompleteSignal = OperationComplete;
				lWorkers[li].m_ReadySignal = wait[li];
				lWorkers[li].m_bAffinity = true;
				lWorkers[li].m_bFirst = true;
				RoThreads[li] = new Thread (lWorkers[li].Run);

				if (PriorityLevel != 0)
				{
					RoThreads[li].Priority = lPriority;
				}
				RoThreads[li].Start ();
			}

			int lIterationCount = 1;
			if (1 <= lNoTestRuns)
			{
				long ls1;

				while (lbOut)
				{
					// All workers must report ready before the clock starts; the result of this
					// wait is ignored.
					WaitAllChunked (wait, WaitTimeoutMs);
					// OperationComplete is cleared before the gate opens, so it stays unset for
					// the whole timed span.
					OperationComplete.Reset ();
					ls1 = Stopwatch.GetTimestamp ();
					StartSignal.Set ();
					// The second round of ready signals ends the timed span. A timeout here makes
					// lbOut false, which ends the loop after this pass.
					lbOut = WaitAllChunked (wait, WaitTimeoutMs);
					lTimeNeeded = Stopwatch.GetTimestamp () - ls1;
					// The start gate is closed before completion is signalled, so anything woken
					// by OperationComplete already sees StartSignal reset.
					StartSignal.Reset ();
					OperationComplete.Set ();
					if (lIterationCount < lNoTestRuns)
					{
						lWeigth_Real = 0;
						for (li = 0; li < ThreadCount; li++)
						{
							// A zero measured time keeps the old weight instead of dividing by
							// zero.
							if (0L != lTimeNeeded)
							{
								// Seconds per weight unit in this pass: a 0.75 s pass at weight 3
								// gives 0.25 s, so lUnits = 30 / 0.25 = 120 and the next pass
								// should take about 30 s.
								double ldSecondsPerUnit = (double)lTimeNeeded / TimerFrequency / lWorkers[li].m_lWeigth;
								int lUnits = (int)(ScaleFactor / ldSecondsPerUnit);
								int lWeigth_Local;
								// A pass slower than ScaleFactor seconds per unit gives 0 units,
								// which becomes 1, so no weight reaches zero.
								if (lUnits >= 1)
								{
									lWeigth_Local = lUnits;
								}
								else
								{
									lWeigth_Local = 1;
								}
								lWorkers[li].m_lWeigth = lWeigth_Local;
							}
							lWeigth_Real += lWorkers[li].m_lWeigth;
						}
					}
					lIterationCount++;
					if (lIterationCount > lNoTestRuns)
					{
						break;
					}
				}
			}

			if (0 != PriorityLevel)
			{
				Thread.CurrentThread.Priority = lSavedPriority;
			}

			for (li = 0; li < ThreadCount; li++)
			{
				try
				{
					// Threads are joined before their ready events are disposed; an exception
					// while joining or disposing makes the result false.
					RoThreads[li].Join ();
					wait[li].Dispose ();
				}
				catch (System.Exception)
				{
					lbOut = false;
				}
			}

			// Weight units per second per thread: 4 workers at weight 120 (480 in all) over a 30 s
			// pass give 480 / 30 / 4 = 4. A zero time keeps the earlier ResultScore.
			if (0L != lTimeNeeded)
			{
				ResultScore = (double)TimerFrequency / lTimeNeeded * lWeigth_Real / ThreadCount;
			}

			return lbOut;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool WaitAllChunked(WaitHandle[] waitHandles, int timeOut)
		{
			bool lbResult = false;
			int li;
			int lHandleCount = waitHandles.Length;
			// Groups hold at most WaitChunkSize handles, so 130 handles are waited on as 64, 64
			// and 2, each group with the full timeout. An empty array skips the loop and returns
			// false.
			for (li = 0; li < lHandleCount; li += WaitChunkSize)
			{
				int lRemaining = lHandleCount - li;
				int lChunkSize;
				if (lRemaining >= WaitChunkSize)
				{
					lChunkSize = WaitChunkSize;
				}
				else
				{
					lChunkSize = lRemaining;
				}
				EventWaitHandle[] lChunk = new EventWaitHandle[
					lChunkSize];
				Array.Copy (waitHandles, li, lChunk, 0, lChunkSize);
				// A timeout in any chunk fails the whole wait, but every chunk is still waited for.
				lbResult = EventWaitHandle.WaitAll (lChunk, timeOut) && (0 == li || lbResult);
			}
			return lbResult;
		}

		/// <summary>
		/// Each Run...Test hands this runner to one test's static Execute and returns that method's
		/// success flag.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool RunArrayTest()
		{
			return ArrayTestRunner.Execute (this);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool RunSyntheticTest()
		{
			return SyntheticBenchmark.Execute (this);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool RunStringTest()
		{
			return StringTestRunner.Execute (this);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool RunMathTest()
		{
			return MathTestRunner.Execute (this);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool RunSortTest ()
		{
			return SortTestRunner.Execute (this);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool RunRendererTest ()
		{
			return FractalRenderer.Execute (this);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool RunWideRendererTest ()
		{
			return WideFractalRenderer.Execute (this);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool RunMemoryTest ()
		{
			return MemoryTestRunner.Execute (this);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool RunCallTest ()
		{
			return CallTestRunner.Execute (this);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool RunScaledTest ()
		{
			return ScaledValueHolder.Execute (this);
		}
	}
}
