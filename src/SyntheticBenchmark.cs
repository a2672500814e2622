using System;
using System.Runtime.InteropServices;

namespace App.Video
{
	/// <summary>
	/// Integer, character and string routines over fixed constants. All state is per instance, so
	/// each thread gets its own object.
	/// </summary>
	internal class SyntheticBenchmark : BenchmarkBase
	{
		private int m_lNoRuns;
		private long[,] m_Arr_2_Glob;
		private long[] m_Arr_1_Glob;
		private System.ValueType m_Ptr_Glob;
		private System.ValueType m_Next_Ptr_Glob;
		private long m_Int_Glob;
		private bool m_Bool_Glob;
		private char m_Ch_1_Glob;
		private char m_Ch_2_Glob;

		public SyntheticBenchmark (int a_l)
		{
			m_lNoRuns = a_l;
			m_Int_Glob = 0;
			m_Bool_Glob = false;
			m_Ch_1_Glob = '\0';
			m_Ch_2_Glob = '\0';
			m_Arr_1_Glob = new long[64];
			m_Arr_2_Glob = new long[64, 64];
			m_Ptr_Glob = new RecordData ();
			m_Next_Ptr_Glob = new RecordData ();
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool Execute (BenchmarkRunner a_d)
		{
			int lLocal = a_d.ThreadCount;
			a_d.Workers = new SyntheticBenchmark[lLocal];
			for (int l = 0; l < a_d.ThreadCount; l++)
			{
				// The same 64000 is passed to each worker, used to scale the result and reported
				// as SpecialDataValue.
				a_d.Workers[l] = new SyntheticBenchmark (64000);
			}

			bool bOut = a_d.RunBenchmark ();

			// Must follow RunBenchmark, since it multiplies the score that run produced.
			a_d.ScaleResult (64000.0);
			a_d.SpecialDataValue = 64000;

			return bOut;
		}

		private long Proc_2 (long Int_Par_Ref)
		{
			long lInt_Loc = Int_Par_Ref + 10;
			if ('A' == m_Ch_1_Glob)
			{
				lInt_Loc = lInt_Loc - 1;
				Int_Par_Ref = lInt_Loc - m_Int_Glob;
			}
			return Int_Par_Ref;
		}

		private void Proc_4 ()
		{
			m_Bool_Glob = ('A' == m_Ch_1_Glob) || m_Bool_Glob;
			m_Ch_2_Glob = 'B';
		}

		private void Proc_5 ()
		{
			m_Ch_1_Glob = 'A';
			m_Bool_Glob = false;
		}

		private long Proc_6 (long Enum_Val_Par, long Enum_Ref_Par)
		{
			long lResult = Enum_Val_Par;
			// Func_3 is true only for 139, so any other input starts at 211. The switch then
			// overrides the known values, for example 281 gives 139, and 71 gives 3 only when
			// m_Int_Glob exceeds 100.
			if (!Func_3 (Enum_Val_Par))
			{
				lResult = 211;
			}
			switch (Enum_Val_Par)
			{
			case 139:
				lResult = 71;
				break;
			case 3:
				lResult = 3;
				break;
			case 71:
				if (m_Int_Glob > 100)
				{
					lResult = 3;
				}
				else
				{
					lResult = 211;
				}
				break;
			case 281:
				lResult = 139;
				break;
			}
			return lResult;
		}

		private long Proc_7 (long Int_1_Par_Val, long Int_2_Par_Val)
		{
			return Int_1_Par_Val + Int_2_Par_Val + 2;
		}

		private void Proc_8 (long[] Arr_1_Par_Ref, long[,] Arr_2_Par_Ref, long Int_1_Par_Val, long Int_2_Par_Val)
		{
			// The indexes reach lInt_Loc+30 and lInt_Loc+20 in 64-slot arrays, and lInt_Loc-1.
			// Int_1_Par_Val must therefore lie in -4..28.
			int lInt_Loc = (int)(Int_1_Par_Val + 5);
			Arr_1_Par_Ref[lInt_Loc] = Int_2_Par_Val;
			Arr_1_Par_Ref[lInt_Loc + 1] = Arr_1_Par_Ref[lInt_Loc];
			long lValue = lInt_Loc;
			Arr_1_Par_Ref[lInt_Loc + 30] = lValue;
			for (int lIndex = lInt_Loc; lIndex <= lInt_Loc + 1; lIndex++)
			{
				Arr_2_Par_Ref[lInt_Loc, lIndex] = lValue;
			}
			Arr_2_Par_Ref[lInt_Loc, lInt_Loc - 1] = Arr_2_Par_Ref[lInt_Loc, lInt_Loc - 1] + 1;
			Arr_2_Par_Ref[lInt_Loc + 20, lInt_Loc] = Arr_1_Par_Ref[lInt_Loc];
			m_Int_Glob = 5;
		}

		private long Func_1 ([MarshalAs(UnmanagedType.U2)] char Ch_1_Par_Val, [MarshalAs(UnmanagedType.U2)] char Ch_2_Par_Val)
		{
			if (Ch_1_Par_Val != Ch_2_Par_Val)
			{
				return 3;
			}
			m_Ch_1_Glob = Ch_1_Par_Val;
			return 71;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool Func_2 (string Str_1_Par_Ref, string Str_2_Par_Ref)
		{
			int lInt_Loc = 2;
			char lCh_Loc = '\0';
			do
			{
				// Reads index 3 of the second string and index 2 of the first, so they need at
				// least 4 and 3 characters.
				char lCh_2 = Str_2_Par_Ref[lInt_Loc + 1];
				char lCh_1 = Str_1_Par_Ref[lInt_Loc];
				if (lCh_1 == lCh_2)
				{
					m_Ch_1_Glob = lCh_1;
				}
				else
				{
					lCh_Loc = 'A';
					lInt_Loc = lInt_Loc + 1;
				}
			}
			while (lInt_Loc <= 2);

			if (lCh_Loc >= 'W' && lCh_Loc < 'Z')
			{
				lInt_Loc = 7;
			}
			if ('R' == lCh_Loc)
			{
				return true;
			}
			if (Str_1_Par_Ref.CompareTo (Str_2_Par_Ref) > 0)
			{
				m_Int_Glob = lInt_Loc + 7;
				return true;
			}
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool Func_3 (long Enum_Par_Val)
		{
			return 139 == Enum_Par_Val;
		}

		public struct RecordData
		{
			public System.ValueType Link;
			public long IntComponent;
			public long Counter;
			public long Total;
			public string Text;
			public long Value;
			public string Name;
			public char CharCodeA;
			public char CharCodeB;
		}
	}
}
