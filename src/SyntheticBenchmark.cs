/*
 * Runs a fixed mix of integer arithmetic, character tests, string comparison, array writes and
 * record copies m_lNoRuns times per Render, keeping its state in instance fields. Records are
 * RecordData structs held boxed in ValueType fields. Unsafe.Unbox gives references into those
 * boxes, so writes through them change the shared records, while plain casts take copies. Execute
 * gives each worker 64000 passes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace App.Video
{
	internal class SyntheticBenchmark : BenchmarkItem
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
			// A boxed record stands for a pointer: Unbox gives a reference into the box itself.
			ref RecordData lPtr_Glob = ref Unsafe.Unbox<RecordData> (m_Ptr_Glob);
			lPtr_Glob.Link = m_Next_Ptr_Glob;
			lPtr_Glob.IntComponent = 3;
			lPtr_Glob.Counter = 139;
			lPtr_Glob.Total = 40;
			lPtr_Glob.Text = "DHRYSTONE PROGRAM, SOME STRING";
			m_Arr_2_Glob[8, 7] = 10;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool Execute (BenchmarkRunner a_d)
		{
			return RunOnEachThread (a_d, 64000, () => new SyntheticBenchmark (64000));
		}

		/// <summary>
		/// m_lNoRuns passes of the main loop, through every routine.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Render ()
		{
			long lInt_1_Loc, lInt_2_Loc, lInt_3_Loc = 0;
			long lEnum_Loc;
			string lStr_1_Loc = "DHRYSTONE PROGRAM, 1'ST STRING";
			string lStr_2_Loc;
			for (int lRun_Index = 1; lRun_Index <= m_lNoRuns; lRun_Index++)
			{
				Proc_5 ();
				Proc_4 ();
				lInt_1_Loc = 2;
				lInt_2_Loc = 3;
				lStr_2_Loc = "DHRYSTONE PROGRAM, 2'ND STRING";
				lEnum_Loc = 71;
				// With these strings Func_2 returns false, so m_Bool_Glob becomes true on each
				// pass.
				m_Bool_Glob = !Func_2 (lStr_1_Loc, lStr_2_Loc);
				// The body runs once: Proc_7(2, 3) sets lInt_3_Loc to 7 and lInt_1_Loc ends at 3,
				// so the division below never sees 0.
				while (lInt_1_Loc < lInt_2_Loc)
				{
					lInt_3_Loc = 5 * lInt_1_Loc - lInt_2_Loc;
					lInt_3_Loc = Proc_7 (lInt_1_Loc, lInt_2_Loc);
					lInt_1_Loc = lInt_1_Loc + 1;
				}
				Proc_8 (m_Arr_1_Glob, m_Arr_2_Glob, lInt_1_Loc, lInt_3_Loc);
				Proc_1 (m_Ptr_Glob);
				// m_Ch_2_Glob is 'B' from Proc_4, so the index takes only 'A' and 'B'. Neither
				// equals 'C', Func_1 returns 3, and the block below is skipped.
				for (char lCh_Index = 'A'; lCh_Index <= m_Ch_2_Glob; lCh_Index++)
				{
					if (lEnum_Loc == Func_1 (lCh_Index, 'C'))
					{
						lEnum_Loc = Proc_6 (3, lEnum_Loc);
						lStr_2_Loc = "DHRYSTONE PROGRAM, 3'RD STRING";
						lInt_2_Loc = lRun_Index;
						m_Int_Glob = lRun_Index;
					}
				}
				// Per pass: 3·3 = 9, then 9 / 7 = 1 in integer division, then 7·(9 − 7) − 1 = 13,
				// and Proc_2 turns 1 into 5.
				lInt_2_Loc = lInt_2_Loc * lInt_1_Loc;
				lInt_1_Loc = lInt_2_Loc / lInt_3_Loc;
				lInt_2_Loc = 7 * (lInt_2_Loc - lInt_3_Loc) - lInt_1_Loc;
				lInt_1_Loc = Proc_2 (lInt_1_Loc);
			}
			return true;
		}

		private void Proc_1 (System.ValueType Ptr_Val_Par)
		{
			ref RecordData lPtr_Val_Par = ref Unsafe.Unbox<RecordData> (Ptr_Val_Par);
			// lNext_Record refers into the box that Link points to, so the assignment below stores
			// a copy of the m_Ptr_Glob record there while the two boxes stay distinct.
			ref RecordData lNext_Record = ref Unsafe.Unbox<RecordData> (lPtr_Val_Par.Link);
			lNext_Record = (RecordData) m_Ptr_Glob;
			lPtr_Val_Par.Total = 5;
			lNext_Record.Total = lPtr_Val_Par.Total;
			lNext_Record.Link = lPtr_Val_Par.Link;
			// Proc_3 also sets m_Ptr_Glob's Total to 10 + 5 + 2 = 17, which replaces the 5 written
			// above.
			lNext_Record.Link = Proc_3 (lNext_Record.Link);
			// The copy keeps IntComponent 3, so this branch runs: Counter becomes Proc_6(139, …) =
			// 71 and Total becomes 6 + 10 + 2 = 18.
			if (3 == lNext_Record.IntComponent)
			{
				lNext_Record.Total = 6;
				lNext_Record.Counter = Proc_6 (lPtr_Val_Par.Counter, lNext_Record.Counter);
				lNext_Record.Link = ((RecordData) m_Ptr_Glob).Link;
				lNext_Record.Total = Proc_7 (lNext_Record.Total, 10);
			}
			else
			{
				lPtr_Val_Par = (RecordData) lPtr_Val_Par.Link;
			}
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

		private System.ValueType Proc_3 (System.ValueType Ptr_Ref_Par)
		{
			if (null != m_Ptr_Glob)
			{
				Ptr_Ref_Par = ((RecordData) m_Ptr_Glob).Link;
			}
			Unsafe.Unbox<RecordData> (m_Ptr_Glob).Total = Proc_7 (10, m_Int_Glob);
			return Ptr_Ref_Par;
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
			// Func_3 gives 211 for anything but 139, and the switch then overrides its four
			// values: 3 gives 3, 71 gives 3 only once m_Int_Glob passes 100, and an unlisted 5
			// stays 211.
			long lResult = Enum_Val_Par;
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
			// With Render's arguments 3 and 7, lInt_Loc is 8. Indices then reach 38 in Arr_1 and
			// row 28 in Arr_2, and all must stay below 64; element [8, 7] grows by one on each
			// call.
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
			// The loop ends only once the compared characters differ. With Render's strings, 'R'
			// and 'Y' differ on the first pass, leaving lCh_Loc at 'A' and lInt_Loc at 3.
			do
			{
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
			// CompareTo is culture-sensitive; the "1'ST" string sorts before the "2'ND" one, so
			// the result here is false.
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
			/// <summary>
			/// Holds another boxed RecordData, used as a pointer to the next record.
			/// </summary>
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
