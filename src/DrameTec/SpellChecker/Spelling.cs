using System;
using System.Collections;
using DrameTec.SpellChecker.Dictionary;

namespace DrameTec.SpellChecker
{
	/// <summary>Checks words against a WordDictionary and suggests near words (edit distance).</summary>
	public class Spelling
	{
		private WordDictionary _dictionary;
		public WordDictionary Dictionary
		{
			get
			{
				return _dictionary;
			}
			set
			{
				_dictionary = value;
			}
		}

		private ArrayList _suggestions;
		public ArrayList Suggestions
		{
			get
			{
				return _suggestions;
			}
			private set
			{
				_suggestions = value;
			}
		}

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
			string pre, post, bareWord = Core(word, out pre, out post);
			if (bareWord.Length == 0 || bareWord.IndexOfAny("0123456789".ToCharArray()) >= 0 || Known(bareWord))
				return true;
			if (bareWord.IndexOf('-') < 0)
				return false;
			foreach (string part in bareWord.Split('-'))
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
			string pre, post, bareWord = Core(word, out pre, out post);
			string lowerWord = bareWord.ToLowerInvariant();
			int max = bareWord.Length < 5 ? 1 : 2;
			Hashtable seen = new Hashtable();
			foreach (string form in Dictionary.Forms)
			{
				string suggestion = form;
				if (matchCase && bareWord.Length > 1 && bareWord == bareWord.ToUpperInvariant())
					suggestion = form.ToUpperInvariant();
				else if (matchCase && bareWord.Length > 0 && char.IsUpper(bareWord[0]))
					suggestion = char.ToUpperInvariant(form[0]) + form.Substring(1);
				int distance = Distance(lowerWord, form.ToLowerInvariant());
				if (distance <= max && !seen.ContainsKey(suggestion))
				{
					seen[suggestion] = suggestion;
					Suggestions.Add(new Word(pre + suggestion + post, distance));
				}
			}
			Suggestions.Sort();
		}

		bool Known(string word)
		{
			string lower = word.ToLowerInvariant(), capitalised = char.ToUpperInvariant(lower[0]) + lower.Substring(1);
			return Dictionary.Contains(word) || ((word == capitalised || word == word.ToUpperInvariant()) && (Dictionary.Contains(lower) || Dictionary.Contains(capitalised)));
		}

		static string Core(string word, out string pre, out string post)
		{
			int start = 0, end = word.Length;
			while (start < end && !char.IsLetterOrDigit(word[start]))
				start++;
			while (end > start && !char.IsLetterOrDigit(word[end - 1]))
				end--;
			pre = word.Substring(0, start);
			post = word.Substring(end);
			return word.Substring(start, end - start).Replace('\u2019', '\'');
		}

		/// <summary>Edit distance counting insertion, deletion, substitution and swap of neighbours as one.</summary>
		static int Distance(string source, string target)
		{
			int[,] distances = new int[source.Length + 1, target.Length + 1];
			for (int i = 0; i <= source.Length; i++)
				distances[i, 0] = i;
			for (int j = 0; j <= target.Length; j++)
				distances[0, j] = j;
			for (int i = 1; i <= source.Length; i++)
				for (int j = 1; j <= target.Length; j++)
				{
					distances[i, j] = Math.Min(Math.Min(distances[i - 1, j] + 1, distances[i, j - 1] + 1), distances[i - 1, j - 1] + (source[i - 1] == target[j - 1] ? 0 : 1));
					if (i > 1 && j > 1 && source[i - 1] == target[j - 2] && source[i - 2] == target[j - 1])
						distances[i, j] = Math.Min(distances[i, j], distances[i - 2, j - 2] + 1);
				}
			return distances[source.Length, target.Length];
		}
	}
}
