/*
 * Times string work: Render builds "item0;item1;…" for count items, splits it, finds each item by
 * text and checks it against its split part, returning true only if all of them match.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace App.Video
{
	/// <summary>
	/// Builds a list of items, cuts it apart, searches each item and compares what it finds.
	/// </summary>
	internal class StringTestRunner : BenchmarkItem
	{
		private int m_lCount;

		public StringTestRunner (int a_l)
		{
			m_lCount = a_l;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool Execute (BenchmarkRunner a_d)
		{
			return RunOnEachThread (a_d, 1000, () => new StringTestRunner (1000));
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Render ()
		{
			StringBuilder lBuilder = new StringBuilder ();
			for (int li = 0; li < m_lCount; li++)
			{
				lBuilder.Append ("item").Append (li).Append (';');
			}
			string lText = lBuilder.ToString ();
			string[] lParts = lText.Split (';');
			int lFound = 0;
			for (int li = 0; li < m_lCount; li++)
			{
				string lKey = "item" + li + ";";
				int lPos = lText.IndexOf (lKey, StringComparison.Ordinal);
				// The ';' in the key stops "item1;" from matching inside "item10;"; taking one
				// character less drops it again to compare with the split part.
				if (lPos >= 0 && 0 == string.CompareOrdinal (lText.Substring (lPos, lKey.Length - 1), lParts[li]))
				{
					lFound++;
				}
			}
			return lFound == m_lCount;
		}
	}
}
