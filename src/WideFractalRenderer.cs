using System;

namespace App.Video
{
	internal class WideFractalRenderer : IVideoFormat
	{
		protected System.ValueType Target;

		public WideFractalRenderer (ValueType a_d)
		{
			Target = a_d;
		}
		/// <summary>
		/// Fixed point with 48 fraction bits: 1.0 is 2^48 and EscapeLimit is 4.0.
		/// </summary>
		protected static int ShiftBits = 48;
	
		private static long Get_48_BitFixedPointMode (double f) 
		{
			return (long)((double)0x1000000000000 * f + 0.5);
		}

		protected static long FixedOne = 0x1000000000000L;
		protected static long EscapeLimit = FixedOne * 4;
	}
}
