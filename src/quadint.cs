/*
 * Holds a signed 128-bit two's-complement integer, with High as the signed upper 64 bits and Low
 * as the unsigned lower 64. Addition and subtraction carry between the halves, multiplication sums
 * 32-bit partial products, and the shifts move bits across the boundary. WideFractalRenderer uses
 * the multiply and the right shift for its fixed-point products.
 */
using System;
using System.Runtime.InteropServices;

namespace App.Video
{
	internal struct quadint
	{
		private UInt64 Low;
		private Int64 High;

		public quadint (UInt64 al, Int64 ah)
		{
			High = ah;
			Low = al;
		}

		public quadint (Int64 a)
		{
			// Sign extension: a negative value fills High with ones, so -1 is all ones in both
			// halves.
			if (a < 0)
			{
				High = -1;
			}
			else
			{
				High = 0;
			}
			Low = (UInt64) a;
		}

		public quadint (UInt64 a)
		{
			High = 0;
			Low = a;
		}

		public static explicit operator quadint (Int64 u)
		{
			quadint rv;

			rv.High = u < 0 ? -1 : 0;
			rv.Low = (UInt64) u;

			return rv;
		}

		public static explicit operator quadint (UInt64 u)
		{
			quadint rv;
			rv.High = 0;
			rv.Low = u;
			return rv;
		}

		public static explicit operator UInt64 (quadint a)
		{
			return a.Low;
		}

		public static quadint operator + (quadint a, quadint b)
		{
			quadint rv = a;
			rv.Low += b.Low;
			rv.High += b.High;
			// The unsigned addition wrapped exactly when the new Low is below the old one; Low all
			// ones plus 1 gives 0 and carries 1 into High.
			if (rv.Low < a.Low)
			{
				rv.High += 1;
			}
			return rv;
		}

		public static quadint operator - (quadint a, quadint b)
		{
			quadint rv = a;
			rv.Low -= b.Low;
			rv.High -= b.High;
			if (rv.Low > a.Low)
			{
				rv.High -= 1;
			}
			return rv;
		}

		public static quadint operator * (quadint a, quadint b)
		{
			Int64 lHighA = a.High;
			uint lA3 = (uint)(lHighA >> 32);
			uint lA2 = (uint)(lHighA);
			UInt64 lLowA = a.Low;
			uint lA1 = (uint)(lLowA >> 32);
			uint lA0 = (uint)(lLowA);
			Int64 lHighB = b.High;
			UInt64 lB3 = (UInt64)(lHighB >> 32);
			UInt64 lB2 = (UInt64)(lHighB & 0xffffffff);
			UInt64 lLowB = b.Low;
			UInt64 lB1 = lLowB >> 32;
			UInt64 lB0 = lLowB & 0xffffffff;
			UInt64 lA0Wide = lA0;
			UInt64 lA1Wide = lA1;

			// Each input splits into 32-bit digits a3..a0 and b3..b0, and pair pij weighs
			// 2^(32(i+j)). Only the ten pairs with i + j ≤ 3 are summed, because higher pairs lie
			// above bit 127, so the product is taken modulo 2^128.
			quadint p00, p10, p20, p30, p01, p11, p21, p02, p12, p03;

			p00.High = 0;
			p00.Low = lA0Wide * lB0;
			p10.High = 0;
			p10.Low = lA1Wide * lB0;
			p10 = p10 << 32;
			p20.High = lA2 * (Int64)(lB0);
			p20.Low = 0;
			p30.High = lA3 * (Int64)(lB0) << 32;
			p30.Low = 0;
			p01.High = 0;
			p01.Low = lA0Wide * lB1;
			p01 = p01 << 32;
			p11.High = lA1 * (Int64)(lB1);
			p11.Low = 0;
			p21.High = lA2 * (Int64)(lB1) << 32;
			p21.Low = 0;
			p02.High = lA0 * (Int64)(lB2);
			p02.Low = 0;
			p12.High = (Int64)(lA1Wide * lB2) << 32;
			p12.Low = 0;
			p03.High = (Int64)(lA0Wide * lB3) << 32;
			p03.Low = 0;
			return p00 + p10 + p20 + p30 + p01 + p11 + p21 + p02 + p12 + p03;
		}

		public static quadint operator << (quadint a, int n)
		{
			UInt64 lLow, lCarry;
			quadint rv = a;
			// C# masks a 64-bit shift count to six bits, so with n = 0 the carry shift 64 − n
			// would copy all of Low into High; the guard returns a unchanged instead. Shifts are
			// for n from 1 to 63.
			if (n > 0)
			{
				lLow = rv.Low;
				lCarry = lLow >> (64 - n);
				rv.Low = lLow << n;
				rv.High = (rv.High << n) | (Int64)(lCarry);
			}
			return rv;
		}

		public static quadint operator >> (quadint a, int n)
		{
			Int64 lHigh;
			UInt64 lCarry;
			quadint rv = a;
			if (n > 0)
			{
				lHigh = rv.High;
				lCarry = (UInt64)(lHigh << (64 - n));
				// >> on the signed High is arithmetic, so negative values stay negative.
				rv.High = lHigh >> n;
				rv.Low = (rv.Low >> n) | lCarry;
			}
			return rv;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool operator == (quadint lhs, quadint rhs)
		{
			return (lhs.High == rhs.High) && (lhs.Low == rhs.Low);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool operator != (quadint lhs, quadint rhs)
		{
			return ! (lhs == rhs);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool operator < (quadint lhs, Int64 rhs)
		{
			quadint lRight;
			lRight.High = rhs < 0 ? -1 : 0;
			lRight.Low = (UInt64) rhs;
			return lhs < lRight;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool operator < (quadint lhs, quadint rhs)
		{
			// High is compared signed and Low unsigned, which orders two's-complement values
			// correctly.
			return (lhs.High < rhs.High) || ((lhs.High == rhs.High) && (lhs.Low < rhs.Low));
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool operator > (quadint lhs, Int64 rhs)
		{
			quadint lRight;
			lRight.High = rhs < 0 ? -1 : 0;
			lRight.Low = (UInt64) rhs;
			return lRight < lhs;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool operator > (quadint lhs, quadint rhs)
		{
			return rhs < lhs;
		}
	}
}
