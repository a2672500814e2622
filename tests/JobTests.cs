/*
 * RunJob is the shared path: one thread, an optional picture file, a true result and a positive
 * score; the tests check each job's reported count, that the three renderers save near-identical
 * pictures, and Main's exit codes.
 */
using System;
using System.IO;
using Xunit;

namespace App.Video
{
	/// <summary>
	/// Each of the ten tests, run on one thread through BenchmarkRunner as Program runs it.
	/// </summary>
	public class JobTests
	{
		private static BenchmarkRunner RunJob (Func<BenchmarkRunner, bool> a_Run, string a_Picture = null)
		{
			BenchmarkRunner lRunner = new BenchmarkRunner ();
			lRunner.SetThreadCount (1);
			// Sets the text directly, without the char pointer that Program passes.
			lRunner.SpecialDataText = a_Picture;
			Assert.True (a_Run (lRunner));
			Assert.True (lRunner.GetResultScore () > 0.0);
			return lRunner;
		}

		[Theory]
		[InlineData ("synthetic", 64000)]
		[InlineData ("array", 1000000)]
		[InlineData ("string", 1000)]
		[InlineData ("math", 100000)]
		[InlineData ("sort", 100000)]
		[InlineData ("memory", 0x400000)]
		[InlineData ("call", 1000000)]
		public void JobScoresAndReportsItsCount (string a_Name, int aiCount)
		{
			// The default arm stands for "call", the only InlineData name left.
			Func<BenchmarkRunner, bool> lRun = a_Name switch
			{
				"synthetic" => r => r.RunSyntheticTest (),
				"array" => r => r.RunArrayTest (),
				"string" => r => r.RunStringTest (),
				"math" => r => r.RunMathTest (),
				"sort" => r => r.RunSortTest (),
				"memory" => r => r.RunMemoryTest (),
				_ => r => r.RunCallTest (),
			};
			// GetSpecialData must equal the count each Execute hands to RunOnEachThread, e.g.
			// 0x400000 for memory.
			Assert.Equal (aiCount, RunJob (lRun).GetSpecialData ());
		}

		[Fact]
		public void PictureJobsSaveTheSamePicture ()
		{
			string lFolder = Directory.CreateTempSubdirectory ().FullName;
			Func<BenchmarkRunner, bool>[] lRuns = { r => r.RunRendererTest (), r => r.RunWideRendererTest (), r => r.RunScaledTest () };
			byte[][] lFiles = new byte[lRuns.Length][];
			for (int li = 0; li < lRuns.Length; li++)
			{
				string lFile = Path.Combine (lFolder, li + ".bin");
				BenchmarkRunner lRunner = RunJob (lRuns[li], lFile);
				Assert.Equal (0x00C80140, lRunner.GetSpecialData ());
				Assert.InRange (lRunner.GetSpecialDataCount (), 1, 254);
				lFiles[li] = File.ReadAllBytes (lFile);
				// Eight header bytes, two ints, plus one byte for each of 64000 pixels.
				Assert.Equal (8 + 64000, lFiles[li].Length);
			}
			for (int li = 1; li < lRuns.Length; li++)
			{
				int lEqual = 0;
				// Starts at 8 to skip the header and compares each pixel byte with the first
				// renderer's picture.
				for (int lj = 8; lj < lFiles[0].Length; lj++)
				{
					lEqual += lFiles[0][lj] == lFiles[li][lj] ? 1 : 0;
				}
				// More than 60000 of the 64000 pixels must match, which allows up to 3999
				// differing pixels between renderers.
				Assert.True (lEqual > 60000, "equal pixels: " + lEqual);
			}
			Directory.Delete (lFolder, true);
		}

		[Fact]
		public void ProgramExitsOneOnUsageOrFalseResult ()
		{
			Assert.Equal (1, Program.Main (new[] { "bogus" }));
			Assert.Equal (1, Program.Main (new[] { "array", "1", "--unknown" }));
			// The arguments parse here, so exit code 1 means the renderer test returned false for
			// a picture path in a missing folder.
			Assert.Equal (1, Program.Main (new[] { "renderer", "1", "--picture", Path.Combine (Path.GetTempPath (), "no-such-folder", "r.bin") }));
		}
	}
}
