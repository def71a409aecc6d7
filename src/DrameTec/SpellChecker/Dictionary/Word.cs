/*
 * Holds a suggestion's text and its edit distance; the constructor leaves Language unset.
 */
using System;

namespace DrameTec.SpellChecker.Dictionary
{
	/// <summary>A suggested word; suggestions sort by edit distance, then by text.</summary>
	public class Word : IComparable
	{
		private string _text;
		public string Text
		{
			get
			{
				return _text;
			}
			set
			{
				_text = value;
			}
		}

		private string _language;
		public string Language
		{
			get
			{
				return _language;
			}
			set
			{
				_language = value;
			}
		}

		internal int Distance;

		public Word(string text, int distance)
		{
			Text = text;
			Distance = distance;
		}

		public int CompareTo(object obj)
		{
			Word other = (Word)obj;
			// Lower distance comes first, then ordinal text order: ("bat",1) before ("cat",1)
			// before ("act",2).
			return Distance != other.Distance ? Distance.CompareTo(other.Distance) : string.CompareOrdinal(Text, other.Text);
		}
	}
}
