using System;

namespace App.Video
{
	internal class ScaledValueHolder : IVideoFormat
	{
		/// <summary>
		/// A boxed value; reading it needs an unboxing cast to its exact struct type.
		/// </summary>
		protected System.ValueType Source;

		public ScaledValueHolder (ValueType a_d)
		{
			Source = a_d;
		}

		protected static double Scale = 4.0;
	}
}
