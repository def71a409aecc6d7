using System;
using System.Collections;
using System.IO;
using System.Web;
using System.Web.UI;
using DrameTec.SpellChecker.Dictionary.Affix;

namespace DrameTec.SpellChecker.Dictionary
{
	/// <summary>
	///   A word list read from DictionaryFolder/DictionaryFile (UTF-8). Each line is
	///   "word" or "word/FLAGS", or a rule "PFX|SFX flag strip add condition" (strip or add
	///   "0" = none; condition is a regex the base word must match); '#' starts a comment.
	///   User words come from DictionaryFolder/user.dic or from the browser's cookie.</summary>
	public class WordDictionary
	{
		public const string UserFileName = "user.dic";
		public const string CookieName = "ed_custom_dictionary";

		public bool EnableUserFile { get; set; }
		public string DictionaryFolder { get; set; }
		public string DictionaryFile { get; set; }

		Hashtable words = new Hashtable();
		Hashtable userWords = new Hashtable();
		AffixEntryCollection affixes = new AffixEntryCollection();
		ArrayList forms = new ArrayList();

		string UserFile
		{
			get { return Path.Combine(DictionaryFolder ?? "", UserFileName); }
		}

		public void Initialize()
		{
			string[] lines = File.ReadAllLines(Path.Combine(DictionaryFolder ?? "", DictionaryFile));
			for (int i = 0; i < lines.Length; i++)
			{
				string[] f = lines[i].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (f.Length == 0 || f[0][0] == '#')
					continue;
				string error = f.Length > 1 ? "bad line" : null;
				if (f[0] == "PFX" || f[0] == "SFX")
				{
					error = f.Length == 5 && f[1].Length == 1 ? null : "bad affix rule";
					try
					{
						if (error == null)
							affixes.Add(new AffixEntry(f[0] == "PFX", f[1][0], f[2] == "0" ? "" : f[2], f[3] == "0" ? "" : f[3], f[4]));
					}
					catch (ArgumentException)
					{
						error = "bad condition";
					}
				}
				else
				{
					int s = f[0].IndexOf('/');
					words[s < 0 ? f[0] : f[0].Substring(0, s)] = s < 0 ? "" : f[0].Substring(s + 1);
				}
				if (error != null)
					throw new FormatException(DictionaryFile + " line " + (i + 1) + ": " + error);
			}
			foreach (DictionaryEntry e in words)
			{
				string w = (string)e.Key, flags = (string)e.Value;
				forms.Add(w);
				foreach (char c in flags)
				{
					bool known = false;
					foreach (AffixEntry a in affixes)
					{
						if (a.Flag != c)
							continue;
						known = true;
						string form = a.Apply(w);
						if (form != null)
							forms.Add(form);
					}
					if (!known)
						throw new FormatException(DictionaryFile + ": unknown affix flag '" + c + "' on '" + w + "'");
				}
			}
			if (EnableUserFile)
				LoadUserFile(false);
		}

		/// <summary>Reads the user file (a word a line), creating it when missing and create is set.</summary>
		public void LoadUserFile(bool create)
		{
			Hashtable h = new Hashtable();
			if (File.Exists(UserFile))
			{
				foreach (string l in File.ReadAllLines(UserFile))
					if (l.Trim().Length > 0)
						h[l.Trim()] = "";
			}
			else if (create)
				File.WriteAllText(UserFile, "");
			userWords = h;
		}

		/// <summary>Takes the user words from the cookie: encodeURIComponent of the words joined by "|".</summary>
		public void LoadUserCookie(Page page)
		{
			Hashtable h = new Hashtable();
			HttpCookie c = page.Request.Cookies[CookieName];
			if (c != null && c.Value != null)
				foreach (string w in Uri.UnescapeDataString(c.Value).Split('|'))
					if (w.Trim().Length > 0)
						h[w.Trim()] = "";
			userWords = h;
		}

		/// <summary>Adds a user word, kept in the user file when EnableUserFile.</summary>
		public void Add(string word)
		{
			word = (word ?? "").Trim();
			if (word.Length == 0 || word.Split((char[])null).Length > 1)
				throw new ArgumentException("'" + word + "' is not a word");
			if (userWords.ContainsKey(word))
				return;
			if (EnableUserFile)
				File.AppendAllText(UserFile, word + "\n");
			userWords[word] = "";
		}

		/// <summary>True when word is a listed word, a user word, or an affixed form of a listed word.</summary>
		internal bool Contains(string word)
		{
			if (words.ContainsKey(word) || userWords.ContainsKey(word))
				return true;
			foreach (AffixEntry a in affixes)
			{
				string b = a.Remove(word);
				if (b != null && words[b] is string flags && flags.IndexOf(a.Flag) >= 0)
					return true;
			}
			return false;
		}

		/// <summary>Every word form the dictionary accepts, user words included.</summary>
		internal ArrayList Forms
		{
			get
			{
				ArrayList l = new ArrayList(forms);
				l.AddRange(userWords.Keys);
				return l;
			}
		}
	}
}
