/*
 * Holds a number as the unevaluated sum High + Low of two doubles, where High is the rounded value
 * and Low is what it could not hold. Addition and subtraction recover each rounding error exactly
 * and fold it into Low. Multiplication gets the product's error from a fused multiply-add, and
 * division refines a double quotient with the remainder. Converting to double, or comparing with a
 * double, uses High only.
 */
using System.Runtime.InteropServices;

namespace App.Video
{
	internal struct DoubleDouble
	{
		private double Low;
		private double High;

		private static double Add (double a, double b)
		{
			return a + b;
		}

		private static double Subtract (double a, double b)
		{
			return a - b;
		}

		private static double Multiply (double a, double b)
		{
			return a * b;
		}

		private static double MultiplyAdd (double a, double b, double c)
		{
			return Add (Multiply (a, b), c);
		}

		private static double MultiplySubtract (double a, double b, double c)
		{
			return Subtract (Multiply (a, b), c);
		}

		public DoubleDouble (double h, double b)
		{
			High = h;
			Low = b;
		}

		public DoubleDouble (float h)
		{
			High = h;
			Low = 0;
		}

		public DoubleDouble (double h)
		{
			High = h;
			Low = 0;
		}

		public static explicit operator double (DoubleDouble a)
		{
			return a.High;
		}

		public static DoubleDouble operator + (DoubleDouble a, DoubleDouble b)
		{
			DoubleDouble rv;
			double d, e, f, s;
			double highReal_a = a.High;
			double highReal_b = b.High;
			double highReal_res;
			double lowReal_a = a.Low;
			double lowReal_b = b.Low;
			double highReal;

			/* Compute dh. */
			highReal = Add (highReal_b, highReal_a);

			// e is how much of highReal_b the rounded sum took in, and d is exactly what rounding
			// lost: 1 + 2^-60 rounds to 1, e is 0 and d is 2^-60.
			e = Subtract (highReal, highReal_a);

			d = Subtract (e, highReal) + highReal_a + (highReal_b - e);

			s = Add (lowReal_b, lowReal_a);

			e = Subtract (s, lowReal_a);
			f = Subtract (e, s) + lowReal_a + (lowReal_b - e);
			d = Add (s, d);
			s = Add (d, highReal);
			d = Subtract (highReal, s) + d + f;

			// Renormalizes so that High is the rounded total and Low is what it dropped; the
			// example above ends with High 1 and Low 2^-60.
			highReal_res = s + d;
			rv.High = highReal_res;

			rv.Low = s - highReal_res + d;
			return rv;
		}

		public static DoubleDouble operator - (DoubleDouble a, DoubleDouble b)
		{
			double d, e, f, s;
			double highReal_a = a.High;
			double highReal_b = b.High;
			double highReal_res;
			double lowReal_a = a.Low;
			double lowReal_b = b.Low;

			DoubleDouble rv;
			double highReal;

			/* Compute dh. */
			highReal = Subtract (highReal_a, highReal_b);
			e = Subtract (highReal, highReal_a);
			d = Subtract (e, highReal) + highReal_a - (highReal_b + e);
			/* Compute dl.  */
			s = Subtract (lowReal_a, lowReal_b);
			e = Subtract (s, lowReal_a);
			f = Subtract (e, s) + lowReal_a - (lowReal_b + e);

			d = Add (s, d);
			s = Add (d, highReal);
			d = Subtract (highReal, s) + d + f;

			highReal_res = s + d;
			rv.High = highReal_res;

			rv.Low = s - highReal_res + d;
			return rv;
		}

		public static DoubleDouble operator * (DoubleDouble a, DoubleDouble b)
		{
			double e, tt;
			double lowReal_a = a.Low;
			double highReal_a = a.High;
			double highReal_res;
			double lowReal_b = b.Low;
			double highReal_b = b.High;
			DoubleDouble rv;

			/* Compute dh.  */
			tt = highReal_b * highReal_a;

			/* Compute dl: the fused multiply-add gives the rounding error of tt exactly.  */
			e = System.Math.FusedMultiplyAdd (highReal_b, highReal_a, -tt) + lowReal_b * lowReal_a + lowReal_b * highReal_a + lowReal_a * highReal_b;

			// The exact error of tt and the cross terms are collected in e; High is e + tt
			// rounded, and Low keeps what that rounding dropped.
			highReal_res = e + tt;
			rv.High = highReal_res;
			rv.Low = tt - highReal_res + e;
			return rv;
		}

		public static DoubleDouble operator / (DoubleDouble a, DoubleDouble b)
		{
			double c, d, e, f;
			double ahi = a.High, alo = a.Low;
			double bhi = b.High, blo = b.Low;

			/* Compute approximate quotient */
			f = 1.0 / bhi;
			c = Multiply (ahi, f);

			// One correction step: the residual ahi − bhi·c, scaled by f, moves c nearer to a.High
			// / b.High.
			c = (ahi - bhi * c) * f + c;

			// The remainder is taken fused, or it rounds to 0 and the quotient keeps no low part.
			e = alo + System.Math.FusedMultiplyAdd (-bhi, c, ahi) - blo * c;
			d = e * f;
			// The remainder's quotient d gets the same correction, and High and Low are
			// renormalized from c + e.
			e = (e - bhi * d) * f + d;
			d = e + c;

			DoubleDouble rv;
			rv.High = d;
			rv.Low = c - d + e;
			return rv;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool operator == (DoubleDouble lhs, DoubleDouble rhs)
		{
			return (lhs.High == rhs.High) && (lhs.Low == rhs.Low);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool operator != (DoubleDouble lhs, DoubleDouble rhs)
		{
			return ! (lhs == rhs);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool operator < (DoubleDouble lhs, double rhs)
		{
			// Comparisons with a double use High only, so High 4 with Low 1e-20 is neither < 4.0
			// nor > 4.0.
			return lhs.High < rhs;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool operator < (DoubleDouble lhs, DoubleDouble rhs)
		{
			// Between two DoubleDouble values, Low breaks ties between equal Highs.
			return (lhs.High < rhs.High) || ((lhs.High == rhs.High) && (lhs.Low < rhs.Low));
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool operator > (DoubleDouble lhs, DoubleDouble rhs)
		{
			return rhs < lhs;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool operator > (DoubleDouble lhs, double rhs)
		{
			return lhs.High > rhs;
		}
	}
}
