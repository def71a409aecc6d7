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

		private bool _enableUserFile;
		public bool EnableUserFile
		{
			get
			{
				return _enableUserFile;
			}
			set
			{
				_enableUserFile = value;
			}
		}

		private string _dictionaryFolder;
		public string DictionaryFolder
		{
			get
			{
				return _dictionaryFolder;
			}
			set
			{
				_dictionaryFolder = value;
			}
		}

		private string _dictionaryFile;
		public string DictionaryFile
		{
			get
			{
				return _dictionaryFile;
			}
			set
			{
				_dictionaryFile = value;
			}
		}

		Hashtable words = new Hashtable();
		Hashtable userWords = new Hashtable();
		AffixEntryCollection affixes = new AffixEntryCollection();
		ArrayList forms = new ArrayList();

		string UserFile
		{
			get { return Path.Combine(DictionaryFolder == null ? "" : DictionaryFolder, UserFileName); }
		}

		public void Initialize()
		{
			string[] lines = File.ReadAllLines(Path.Combine(DictionaryFolder == null ? "" : DictionaryFolder, DictionaryFile));
			for (int i = 0; i < lines.Length; i++)
			{
				string[] fields = lines[i].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (fields.Length == 0 || fields[0][0] == '#')
					continue;
				string error = fields.Length > 1 ? "bad line" : null;
				if (fields[0] == "PFX" || fields[0] == "SFX")
				{
					error = fields.Length == 5 && fields[1].Length == 1 ? null : "bad affix rule";
					try
					{
						if (error == null)
							affixes.Add(new AffixEntry(fields[0] == "PFX", fields[1][0], fields[2] == "0" ? "" : fields[2], fields[3] == "0" ? "" : fields[3], fields[4]));
					}
					catch (ArgumentException)
					{
						error = "bad condition";
					}
				}
				else
				{
					int slash = fields[0].IndexOf('/');
					words[slash < 0 ? fields[0] : fields[0].Substring(0, slash)] = slash < 0 ? "" : fields[0].Substring(slash + 1);
				}
				if (error != null)
					throw new FormatException(DictionaryFile + " line " + (i + 1) + ": " + error);
			}
			foreach (DictionaryEntry entry in words)
			{
				string word = (string)entry.Key, flags = (string)entry.Value;
				forms.Add(word);
				foreach (char flag in flags)
				{
					bool known = false;
					foreach (AffixEntry affix in affixes)
					{
						if (affix.Flag != flag)
							continue;
						known = true;
						string form = affix.Apply(word);
						if (form != null)
							forms.Add(form);
					}
					if (!known)
						throw new FormatException(DictionaryFile + ": unknown affix flag '" + flag + "' on '" + word + "'");
				}
			}
			if (EnableUserFile)
				LoadUserFile(false);
		}

		/// <summary>Reads the user file (a word a line), creating it when missing and create is set.</summary>
		public void LoadUserFile(bool create)
		{
			Hashtable fileWords = new Hashtable();
			if (File.Exists(UserFile))
			{
				foreach (string line in File.ReadAllLines(UserFile))
					if (line.Trim().Length > 0)
						fileWords[line.Trim()] = "";
			}
			else if (create)
				File.WriteAllText(UserFile, "");
			userWords = fileWords;
		}

		/// <summary>Takes the user words from the cookie: encodeURIComponent of the words joined by "|".</summary>
		public void LoadUserCookie(Page page)
		{
			Hashtable cookieWords = new Hashtable();
			HttpCookie cookie = page.Request.Cookies[CookieName];
			if (cookie != null && cookie.Value != null)
				foreach (string userWord in Uri.UnescapeDataString(cookie.Value).Split('|'))
					if (userWord.Trim().Length > 0)
						cookieWords[userWord.Trim()] = "";
			userWords = cookieWords;
		}

		/// <summary>Adds a user word, kept in the user file when EnableUserFile.</summary>
		public void Add(string word)
		{
			if (word == null)
				word = "";
			word = word.Trim();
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
			foreach (AffixEntry affix in affixes)
			{
				string baseWord = affix.Remove(word);
				if (baseWord == null)
					continue;
				string flags = words[baseWord] as string;
				if (flags != null && flags.IndexOf(affix.Flag) >= 0)
					return true;
			}
			return false;
		}

		/// <summary>Every word form the dictionary accepts, user words included.</summary>
		internal ArrayList Forms
		{
			get
			{
				ArrayList allForms = new ArrayList(forms);
				allForms.AddRange(userWords.Keys);
				return allForms;
			}
		}
	}
}
