using System;
using System.Collections;
using DrameTec.SpellChecker.Dictionary;

namespace DrameTec.SpellChecker
{
	/// <summary>Checks words against a WordDictionary and suggests near words (edit distance).</summary>
	public class Spelling
	{
		public WordDictionary Dictionary { get; set; }
		public ArrayList Suggestions { get; private set; }

		public Spelling()
		{
			Suggestions = new ArrayList();
		}

		/// <summary>
		///   True when the word (punctuation around it ignored) is known; a capitalised or
		///   upper-case word also passes as its lower-case or capitalised form. Words with
		///   digits or no letters are not checked; hyphenated words pass when each part does.</summary>
		public bool TestWord(string word)
		{
			string pre, post, w = Core(word, out pre, out post);
			if (w.Length == 0 || w.IndexOfAny("0123456789".ToCharArray()) >= 0 || Known(w))
				return true;
			if (w.IndexOf('-') < 0)
				return false;
			foreach (string part in w.Split('-'))
				if (!TestWord(part))
					return false;
			return true;
		}

		/// <summary>
		///   Fills Suggestions with the dictionary words within edit distance 1 (2 for words of
		///   five letters or more), sorted; the word's punctuation is kept around them, and with
		///   matchCase a capitalised or upper-case word gets suggestions in the same case.</summary>
		public void Suggest(string word, bool matchCase)
		{
			Suggestions = new ArrayList();
			string pre, post, w = Core(word, out pre, out post);
			string lw = w.ToLowerInvariant();
			int max = w.Length < 5 ? 1 : 2;
			Hashtable seen = new Hashtable();
			foreach (string f in Dictionary.Forms)
			{
				string s = f;
				if (matchCase && w.Length > 1 && w == w.ToUpperInvariant())
					s = f.ToUpperInvariant();
				else if (matchCase && w.Length > 0 && char.IsUpper(w[0]))
					s = char.ToUpperInvariant(f[0]) + f.Substring(1);
				int d = Distance(lw, f.ToLowerInvariant());
				if (d <= max && !seen.ContainsKey(s))
				{
					seen[s] = s;
					Suggestions.Add(new Word(pre + s + post, d));
				}
			}
			Suggestions.Sort();
		}

		bool Known(string w)
		{
			string lo = w.ToLowerInvariant(), ti = char.ToUpperInvariant(lo[0]) + lo.Substring(1);
			return Dictionary.Contains(w) || ((w == ti || w == w.ToUpperInvariant()) && (Dictionary.Contains(lo) || Dictionary.Contains(ti)));
		}

		static string Core(string word, out string pre, out string post)
		{
			int a = 0, b = word.Length;
			while (a < b && !char.IsLetterOrDigit(word[a]))
				a++;
			while (b > a && !char.IsLetterOrDigit(word[b - 1]))
				b--;
			pre = word.Substring(0, a);
			post = word.Substring(b);
			return word.Substring(a, b - a).Replace('\u2019', '\'');
		}

		/// <summary>Edit distance counting insertion, deletion, substitution and swap of neighbours as one.</summary>
		static int Distance(string s, string t)
		{
			int[,] d = new int[s.Length + 1, t.Length + 1];
			for (int i = 0; i <= s.Length; i++)
				d[i, 0] = i;
			for (int j = 0; j <= t.Length; j++)
				d[0, j] = j;
			for (int i = 1; i <= s.Length; i++)
				for (int j = 1; j <= t.Length; j++)
				{
					d[i, j] = Math.Min(Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1), d[i - 1, j - 1] + (s[i - 1] == t[j - 1] ? 0 : 1));
					if (i > 1 && j > 1 && s[i - 1] == t[j - 2] && s[i - 2] == t[j - 1])
						d[i, j] = Math.Min(d[i, j], d[i - 2, j - 2] + 1);
				}
			return d[s.Length, t.Length];
		}
	}
}
