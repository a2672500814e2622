using System;
using System.Threading;
using Xunit;

namespace App.Video
{
	/// <summary>
	/// BenchmarkRunner's settings and the scores that RunBenchmark makes.
	/// </summary>
	public class RunnerTests
	{
		/// <summary>
		/// Takes at least 5 ms a Render, so no thread scores more than 200 a second.
		/// </summary>
		private class SleepItem : BenchmarkItem
		{
			public int m_lRenders;

			public override bool Render ()
			{
				Thread.Sleep (5);
				m_lRenders++;
				return true;
			}
		}

		/// <summary>
		/// Calibrates runs to a tenth of a second instead of 30 seconds.
		/// </summary>
		private class QuickRunner : BenchmarkRunner
		{
			public QuickRunner ()
			{
				ScaleFactor = 0.1;
			}
		}

		private static SleepItem[] Run (BenchmarkRunner a_d)
		{
			a_d.SetThreadCount (2);
			SleepItem[] lItems = { new SleepItem (), new SleepItem () };
			a_d.Workers = lItems;
			Assert.True (a_d.RunBenchmark ());
			Assert.InRange (a_d.GetResultScore (), 1.0, 200.0);
			return lItems;
		}

		[Fact]
		public void SetThreadCountClampsToOneAndProcessorCount ()
		{
			BenchmarkRunner lRunner = new BenchmarkRunner ();
			lRunner.SetThreadCount (0);
			Assert.Equal (1, lRunner.ThreadCount);
			lRunner.SetThreadCount (-5);
			Assert.Equal (1, lRunner.ThreadCount);
			lRunner.SetThreadCount (Environment.ProcessorCount + 1);
			Assert.Equal (Environment.ProcessorCount, lRunner.ThreadCount);
		}

		[Fact]
		public void SetPercentageTakesOnlyOneToHundred ()
		{
			BenchmarkRunner lRunner = new BenchmarkRunner ();
			lRunner.SetPercentage (100);
			Assert.Equal (100, lRunner.Percentage);
			lRunner.SetPercentage (0);
			lRunner.SetPercentage (101);
			lRunner.SetPercentage (-1);
			Assert.Equal (100, lRunner.Percentage);
			lRunner.SetPercentage (1);
			Assert.Equal (1, lRunner.Percentage);
		}

		[Fact]
		public void SingleRunScoresItsThreeRenders ()
		{
			foreach (SleepItem lItem in Run (new BenchmarkRunner ()))
			{
				Assert.Equal (3, lItem.m_lRenders);
			}
		}

		[Fact]
		public void HighLoadScoresTheLastOfThreeCalibratedRuns ()
		{
			BenchmarkRunner lRunner = new QuickRunner ();
			lRunner.SetHighLoad (true);
			foreach (SleepItem lItem in Run (lRunner))
			{
				// 3 in the first run, then about 20 in each of the two calibrated ones.
				Assert.InRange (lItem.m_lRenders, 15, 50);
			}
		}
	}
}
