using System;

namespace DrameTec.SpellChecker.Dictionary
{
	/// <summary>A suggested word; suggestions sort by edit distance, then by text.</summary>
	public class Word : IComparable
	{
		public string Text { get; set; }
		public string Language { get; set; }
		internal int Distance;

		public Word(string text, int distance)
		{
			Text = text;
			Distance = distance;
		}

		public int CompareTo(object obj)
		{
			Word w = (Word)obj;
			return Distance != w.Distance ? Distance.CompareTo(w.Distance) : string.CompareOrdinal(Text, w.Text);
		}
	}
}
