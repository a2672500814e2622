/*
 * Command-line entry: picks a BenchmarkRunner test from the first argument, reads an optional
 * thread count and flags, passes the settings to the runner, runs the test and prints its result
 * and the runner's figures.
 */
using System;

namespace App.Video
{
	/// <summary>
	/// Runs one test: TEST [THREADS] [--high-load] [--priority N] [--picture FILE].
	/// </summary>
	internal class Program
	{
		private const string c_Usage = "Usage: Program TEST [THREADS] [--high-load] [--priority N] [--picture FILE]\n"
			+ "TEST is one of array, synthetic, string, math, sort, renderer, widerenderer, memory, call, scaled.";

		public static unsafe int Main (string[] a_Args)
		{
			BenchmarkRunner lRunner = new BenchmarkRunner ();
			// A missing or unknown test name gives null, which later prints the usage.
			Func<bool> lTest = (a_Args.Length > 0 ? a_Args[0] : "") switch
			{
				"array" => lRunner.RunArrayTest,
				"synthetic" => lRunner.RunSyntheticTest,
				"string" => lRunner.RunStringTest,
				"math" => lRunner.RunMathTest,
				"sort" => lRunner.RunSortTest,
				"renderer" => lRunner.RunRendererTest,
				"widerenderer" => lRunner.RunWideRendererTest,
				"memory" => lRunner.RunMemoryTest,
				"call" => lRunner.RunCallTest,
				"scaled" => lRunner.RunScaledTest,
				_ => null,
			};
			int lThreads = Environment.ProcessorCount;
			bool lbHighLoad = false;
			int lPriority = 0;
			string lPicture = null;
			int li = 1;
			// A thread count is recognised only as the second argument; if that argument is not a
			// number, flag parsing starts there instead, so "array --high-load" still works.
			if (a_Args.Length > 1 && int.TryParse (a_Args[1], out int lCount))
			{
				lThreads = lCount;
				li = 2;
			}
			// Parsing stops once lTest is null, so an unknown flag, or --priority or --picture
			// without a usable value, ends the loop and leads to the usage text.
			for (; li < a_Args.Length && null != lTest; li++)
			{
				if ("--high-load" == a_Args[li])
				{
					lbHighLoad = true;
				}
				else if ("--priority" == a_Args[li] && li + 1 < a_Args.Length && int.TryParse (a_Args[li + 1], out lPriority))
				{
					li++;
				}
				else if ("--picture" == a_Args[li] && li + 1 < a_Args.Length)
				{
					lPicture = a_Args[++li];
				}
				else
				{
					lTest = null;
				}
			}
			if (null == lTest)
			{
				Console.Error.WriteLine (c_Usage);
				return 1;
			}

			lRunner.SetThreadCount (lThreads);
			lRunner.SetHighLoad (lbHighLoad);
			lRunner.SetPriorityLevel (lPriority);
			if (null != lPicture)
			{
				// The char pointer is valid only inside this fixed block.
				fixed (char* lText = lPicture)
				{
					lRunner.SetSpecialDataText (lText);
				}
			}
			bool lbResult = lTest ();

			Console.WriteLine ("Result: " + lbResult);
			Console.WriteLine ("Score: " + lRunner.GetResultScore ());
			Console.WriteLine ("Special data: " + lRunner.GetSpecialData ());
			Console.WriteLine ("Special data count: " + lRunner.GetSpecialDataCount ());
			Console.WriteLine ("Timer frequency: " + lRunner.GetTimerFrequency ());
			Console.WriteLine ("Pointer bits: " + lRunner.GetPointerBits ());
			Console.WriteLine ("OS version: 0x" + lRunner.GetOsVersionCode ().ToString ("X8"));
			// Exit code 0 only when the test returns true; usage errors and false results both
			// give 1.
			return lbResult ? 0 : 1;
		}
	}
}
