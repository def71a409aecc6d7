using System;
using System.Text.RegularExpressions;

namespace DrameTec.SpellChecker.Dictionary.Affix
{
	/// <summary>
	///   One prefix or suffix rule: words carrying Flag take Add in place of Strip
	///   when the base word matches Condition.</summary>
	public class AffixEntry
	{
		public bool IsPrefix;
		public char Flag;
		public string Strip;
		public string Add;
		public Regex Condition;

		public AffixEntry(bool isPrefix, char flag, string strip, string add, string condition)
		{
			IsPrefix = isPrefix;
			Flag = flag;
			Strip = strip;
			Add = add;
			Condition = new Regex(condition, RegexOptions.CultureInvariant);
		}

		/// <summary>The affixed form of baseWord, or null when the rule does not fit it.</summary>
		public string Apply(string baseWord)
		{
			if (!Condition.IsMatch(baseWord) || baseWord.Length <= Strip.Length
				|| !(IsPrefix ? baseWord.StartsWith(Strip, StringComparison.Ordinal) : baseWord.EndsWith(Strip, StringComparison.Ordinal)))
				return null;
			return IsPrefix ? Add + baseWord.Substring(Strip.Length) : baseWord.Substring(0, baseWord.Length - Strip.Length) + Add;
		}

		/// <summary>The base word that word comes from under this rule, or null.</summary>
		public string Remove(string word)
		{
			if (word.Length <= Add.Length || !(IsPrefix ? word.StartsWith(Add, StringComparison.Ordinal) : word.EndsWith(Add, StringComparison.Ordinal)))
				return null;
			string b = IsPrefix ? Strip + word.Substring(Add.Length) : word.Substring(0, word.Length - Add.Length) + Strip;
			return Condition.IsMatch(b) ? b : null;
		}
	}
}
