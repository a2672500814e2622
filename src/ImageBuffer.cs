/*
 * Stores a greyscale picture as one byte per pixel, sized from a packed int with the height in the
 * upper 16 bits and the width in the lower 16. Renderers write it through SetPixel, and it can
 * then be averaged or saved as height, width and raw bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace App.Video
{
	internal class ImageBuffer
	{
		public ImageBuffer(int aiWidthHeight)
		{
			int lHeight;
			int lWidth = aiWidthHeight & 0xffff;
			Width = lWidth;
			// 0x00020003 gives width 3 and height 2, so six bytes; GetPackedSize packs them back
			// the same way.
			lHeight = (aiWidthHeight >> 16) & 0xffff;
			Height = lHeight;
			int lSize = lWidth * lHeight;
			Pixels = new byte[lSize];
		}

		public int GetPackedSize ()
		{
			return Height << 16 | Width;
		}
		
		public void SetPixel (int x, int y, int aiGrey)
		{
			if (x < Width)
			{
				if (y < Height)
				{
					// Pixels are stored column by column, Height bytes per column; coordinates at
					// or past Width or Height are dropped.
					Pixels[Height * x + y] = (byte) aiGrey;
				}
			}
		}

		public double ComputeAverage ()
		{
			int li, lj, lHelp;
			double ldGrey;
			int lHeight = Height;
			int lWidth = Width;
			byte[] lPixels = Pixels;
			double ldNumberPixels = lWidth * lHeight;
			ldGrey = 0.0;
			for (li = 0; li < lHeight; li++)
			{
				lHelp = li * lWidth;
				for (lj = 0; lj < lWidth; lj++)
				{
					ldGrey += lPixels[lHelp + lj];
				}
			}
			// An empty picture gives 0 / 0, which is NaN.
			return ldGrey / ldNumberPixels;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool SaveToFile (string sOutFileName)
		{
			System.IO.FileStream sw = null;
			bool bOut = true;
			try
			{
				sw = System.IO.File.Create (sOutFileName);
				byte[] bWidth = BitConverter.GetBytes (Width);
				byte[] bHeight = BitConverter.GetBytes (Height);
				sw.Write (bHeight, 0, bHeight.Length);
				sw.Write (bWidth, 0, bWidth.Length);
				sw.Write (Pixels, 0, Pixels.Length);
			}

			catch (System.Exception)
			{
				bOut = false;
			}
			finally
			{
				if (null != sw)
				{
					sw.Dispose ();
				}
			}
			return bOut;
		}

		/// <summary> Binary piccy data </summary>
		protected byte[] Pixels;

		public int Width;
		public int Height;
	}
}
