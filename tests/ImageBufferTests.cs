/*
 * Checks ImageBuffer on a picture 3 wide and 2 high, as the edge checks show: writes past an edge
 * are dropped, and files hold height, width, then columns.
 */
using System;
using System.IO;
using Xunit;

namespace App.Video
{
	public class ImageBufferTests
	{
		[Fact]
		public void SetPixelIgnoresPointsPastTheEdges ()
		{
			ImageBuffer lPiccy = new ImageBuffer (0x00020003);
			lPiccy.SetPixel (3, 0, 255);
			lPiccy.SetPixel (0, 2, 255);
			Assert.Equal (0.0, lPiccy.ComputeAverage ());
			lPiccy.SetPixel (2, 1, 60);
			// One pixel of 60 among six gives 60 / 6 = 10.
			Assert.Equal (10.0, lPiccy.ComputeAverage ());
		}

		[Fact]
		public void SaveToFileWritesHeightWidthThenColumns ()
		{
			ImageBuffer lPiccy = new ImageBuffer (0x00020003);
			lPiccy.SetPixel (1, 0, 7);
			lPiccy.SetPixel (2, 1, 9);
			string lFile = Path.GetTempFileName ();
			Assert.True (lPiccy.SaveToFile (lFile));
			// After the two header ints come the columns: 0,0 then 7,0 then 0,9.
			Assert.Equal (new byte[] { 2, 0, 0, 0, 3, 0, 0, 0, 0, 0, 7, 0, 0, 9 }, File.ReadAllBytes (lFile));
			File.Delete (lFile);
			Assert.False (lPiccy.SaveToFile (Path.Combine (lFile, "no-such-folder", "p.bin")));
		}
	}
}
