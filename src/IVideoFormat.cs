/*
 * Defines a plain frame-header record and an abstract base for video formats, derived from
 * BenchmarkItem, that holds static tuning values and picture sizes shared by every subclass. Its
 * one helper copies picture statistics into a benchmark runner.
 */
using System;
using System.Collections.Concurrent;
using System.IO.Ports;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
namespace App.Video
{
	internal struct FrameHeader
	{
		public int Index;
		public int PositionX;
		public int Height;
		public int Kind;
		/// <summary>
		/// Holds a reference to the format object rather than a copy, so a header can reach the
		/// shared statics through its source.
		/// </summary>
		public IVideoFormat Source;
		public int Unit;
		public int Gain;
		public int Count;
		public int Extra;
	}

	internal abstract class IVideoFormat : BenchmarkItem
	{
		/// <summary>
		/// None of these statics has an initializer here, so each reads as zero until some code
		/// assigns it.
		/// </summary>
		public static double ScaleFactor;
		public static double AspectRatio;
		public static double BlendWeight;
		public static double FadeLevel;
		public static double AgeGain;
		public static double GainAmount;
		public static double AhOffset;
		public static int c_240p_XSize;
		public static int c_240p_YSize;
		public static int c_480p_XSize;
		public static int c_480p_YSize;
		public static int Channels;
		public static int GridSize;
		public static int BufferSlots;
		public static int BatchSize;
		public static int ColorDepth;
		public static int CacheLimit;
		public static int AdjustStep;
		public static int DataRate;
		public static int ExposureLevel;
		public static int EdgeAmount;
		public static int FilterWidth;
		public static int FadeTime;

		/// <summary>
		/// Reports a_Piccy's size and mean grey, and saves it when SpecialDataText names a file;
		/// false when that save fails.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		protected static bool ReportPicture (BenchmarkRunner a_d, ImageBuffer a_Piccy)
		{
			a_d.SpecialDataValue = a_Piccy.GetPackedSize ();
			// The cast truncates toward zero, so an average of 127.9 is stored as 127.
			a_d.SpecialDataCount = (int) a_Piccy.ComputeAverage ();
			// The null check short-circuits: with no file name the method returns true and never
			// calls SaveToFile.
			return null == a_d.SpecialDataText || a_Piccy.SaveToFile (a_d.SpecialDataText);
		}
	}
}
