/*
 * Checks quadint's multiply, shifts and comparisons against Int128 on 500 seeded random pairs, and
 * checks that DoubleDouble keeps in a low part the bits a single double rounds away.
 */
using System;
using Xunit;

namespace App.Video
{
	/// <summary>
	/// quadint against System.Int128, and DoubleDouble's low part.
	/// </summary>
	public class NumberTests
	{
		private static quadint ToQuad (Int128 a)
		{
			// Low 64 bits unsigned first, then high 64 bits signed, as the two-argument quadint
			// constructor takes them.
			return new quadint ((UInt64) a, (Int64) (a >> 64));
		}

		private static Int128 RandomInt128 (Random a_Random)
		{
			// The low half is cast to unsigned so that its sign does not spread into the high half
			// when the two are joined with OR.
			return ((Int128) a_Random.NextInt64 (Int64.MinValue, Int64.MaxValue) << 64) | (UInt64) a_Random.NextInt64 (Int64.MinValue, Int64.MaxValue);
		}

		[Fact]
		public void QuadintMultipliesShiftsAndComparesAsInt128 ()
		{
			Random lRandom = new Random (7);
			for (int li = 0; li < 500; li++)
			{
				Int128 la = RandomInt128 (lRandom);
				Int128 lb = RandomInt128 (lRandom);
				long lSmall = lRandom.NextInt64 (Int64.MinValue, Int64.MaxValue);
				int lShift = 1 + li % 63;
				Assert.True (ToQuad (la * lb) == ToQuad (la) * ToQuad (lb));
				// Products of two longs need more than 64 bits, so this checks that the
				// one-argument constructor and the multiply widen correctly.
				Assert.True (ToQuad ((Int128) lSmall * (Int128) (long) lb) == new quadint (lSmall) * new quadint ((long) lb));
				Assert.True (ToQuad (la << lShift) == ToQuad (la) << lShift);
				Assert.True (ToQuad (la >> lShift) == ToQuad (la) >> lShift);
				Assert.Equal (la < lb, ToQuad (la) < ToQuad (lb));
				Assert.Equal (la > lb, ToQuad (la) > ToQuad (lb));
				Assert.Equal (la < lSmall, ToQuad (la) < lSmall);
				Assert.Equal (la > lSmall, ToQuad (la) > lSmall);
			}
			Assert.True (new quadint (-1L) < 0L);
			Assert.True (new quadint (-1L) * new quadint (-1L) == new quadint (1L));
		}

		/// <summary>
		/// What a DoubleDouble holds beyond its High part.
		/// </summary>
		private static double Low (DoubleDouble a)
		{
			return (double) (a - new DoubleDouble ((double) a));
		}

		[Fact]
		public void DoubleDoubleKeepsWhatADoubleLoses ()
		{
			// 2^-60 is far below half an ulp of 1.0 (2^-53), so as plain doubles 1.0 + lTiny would
			// be just 1.0.
			double lTiny = Math.ScaleB (1.0, -60);
			DoubleDouble lOne = new DoubleDouble (1.0);
			Assert.True (lOne + new DoubleDouble (lTiny) == new DoubleDouble (1.0, lTiny));
			Assert.True (lOne - new DoubleDouble (lTiny) == new DoubleDouble (1.0, -lTiny));

			DoubleDouble lNear = new DoubleDouble (1.0 + Math.ScaleB (1.0, -30));
			// (1 + 2^-30)^2 = 1 + 2^-29 + 2^-60: the high part holds the first two terms and 2^-60
			// goes to the low part.
			Assert.True (lNear * lNear == new DoubleDouble (1.0 + Math.ScaleB (1.0, -29), lTiny));

			DoubleDouble lThird = lOne / new DoubleDouble (3.0);
			Assert.Equal (1.0 / 3.0, (double) lThird);
			// The double keeps 1/3's bits down to 2^-54, leaving 2^-56 + 2^-58 + … = 1/(3·2^54)
			// for the low part.
			Assert.Equal (1.0 / (3.0 * Math.ScaleB (1.0, 54)), Low (lThird), 1e-32);

			Assert.True (new DoubleDouble (1.0, lTiny) < new DoubleDouble (1.0, 2 * lTiny));
			Assert.False (new DoubleDouble (1.0, 2 * lTiny) < new DoubleDouble (1.0, lTiny));
			// A larger high part wins even when its low part is negative, and against a plain
			// double the low part still counts.
			Assert.True (new DoubleDouble (1.0, lTiny) < new DoubleDouble (2.0, -lTiny));
			Assert.False (new DoubleDouble (1.0, lTiny) < 1.0);
		}
	}
}
