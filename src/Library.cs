/*
 * Builds small HTML script blocks that a hidden frame sends back to its parent page. One picks a
 * UI language from the browser's Accept-Language header, one adds a word to the user dictionary
 * and alerts the result, and one spell-checks posted text and writes the findings to
 * parent._answer_. SpellHTML keeps one Spelling per dictionary file in Application state under
 * keys prefixed "oboutSpeller", and reloads user words into it on each request. Text placed inside
 * JavaScript string literals is escaped with JsString or the same replacements written inline.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web;
using System.Text.RegularExpressions;
using System.Text;
using System.Collections;

using DrameTec.SpellChecker;
using DrameTec.SpellChecker.Dictionary;

using System.IO;

namespace DrameTec.Editor {
    public class Library {

        #region AccessibleLanguage
        /// <summary>
        /// Tries the header's tags in the order they are written, ignoring q weights, and returns
        /// the first one for which a Localization can be built. Example: "en-US, en;q=0.9" is
        /// lowercased and stripped of spaces, then "en-us" is tried, then "en". With no page, no
        /// header or no match the result is "en".
        /// </summary>
        public static string AccessibleLanguage(Page page, string path) {
            string al = "en";
            if (page != null && page.Request.ServerVariables["HTTP_ACCEPT_LANGUAGE"] != null) {
                string s = page.Request.ServerVariables["HTTP_ACCEPT_LANGUAGE"].ToLower().Replace(" ", "");
                foreach (string lan in s.Split(',')) {
                    string clan = lan;
                    int idx = clan.IndexOf(';');
                    if (idx >= 0) {
                        clan = clan.Substring(0, idx);
                    }
                    try {
                        // The object is built only as a probe: a throwing constructor skips the
                        // tag, and success reaches the break.
                        new Localization(path, clan, page, false, false);
                        al = clan;
                    } catch {
                        continue;
                    }
                    break;
                }
            }

            return al;
        }
        #endregion

        #region AddWordToCustom
        /// <summary>
        /// Returns a script that makes the parent alert either a confirmation quoting the word or
        /// the exception message. The dictionary is pointed at the folder and its user file is
        /// loaded before Add is called.
        /// </summary>
        public static string AddWordToCustom(string word, string path) {
            string p = path.Replace("\\", "/");
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Escapes the word for a double-quoted JavaScript literal. "<" becomes \x3c so a
            // "</script>" inside the word cannot end the block. A null word becomes "".
            string safeWord = word == null ? "" : word.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", " ").Replace("\r", " ").Replace("<", "\\x3c");
            string info = "'" + safeWord + "' is added to custom dictionary";
            sb.Append("<script>");
            try {
                DrameTec.SpellChecker.Dictionary.WordDictionary wd = new WordDictionary();
                wd.EnableUserFile = true;
                wd.DictionaryFolder = p;
                wd.LoadUserFile(true);
                wd.Add(word);
            } catch (Exception ex) {
                // The message replaces the confirmation and is escaped for the same literal.
                info = ex.Message.Replace("\n", " ").Replace("\\", "\\\\").Replace("\r", " ").Replace("\"", "\\\"");
            }

            sb.Append("parent.alert(\"" + info + "\");");

            sb.Append("</script>");
            return sb.ToString();
        }
        #endregion

        #region SpellHTML
        /// <summary>
        /// list holds whitespace-separated dictionary file names, and langslist holds tags in
        /// matching positions. A _maxsugg of 0 or an unparsable value means no cap on suggestions.
        /// _customonserver selects user words from the server file or from a cookie. _answer_ ends
        /// up null, an error string, or an array such as [["teh",["the","en"],...],...].
        /// </summary>
        public static string SpellHTML(Page p, string path, string list, string langslist, string _maxsugg, string _customonserver) {
            string pa = path.Replace("\\", "/");

            string text = p.Request.Form["_ta_"];
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("<script>");

            // Set first so that empty text, or text with no unknown words, leaves the answer null.
            sb.Append("parent._answer_ = null; ");
            if (text != null && text.Length > 0) {
                Regex re = new Regex(@"[^\s]+", RegexOptions.Compiled);

                //split on words
                MatchCollection words = re.Matches(list);

                //split langs
                MatchCollection langs = re.Matches(langslist);
                ArrayList langSpell = new ArrayList();

                int maxsug = 0;
                bool cusonserver = false;

                // Parse failures keep the defaults of 0 and false.
                try {
                    maxsug = int.Parse(_maxsugg);
                } catch {
                }

                try {
                    cusonserver = bool.Parse(_customonserver);
                } catch {
                }

                bool ok = true;
                ArrayList list_spell = new ArrayList();
                ArrayList list_lang = new ArrayList();
                for (int i = 0; i < langs.Count; i++) {
                    // Language tags are stripped of brackets; list_lang keeps, for each loaded speller,
                    // the index of its dictionary and so of its tag.
                    langSpell.Add(JsString(langs[i].Value.Replace("[", "").Replace("]", "")));
                }


                // The lock is held across dictionary loading so two requests cannot both build and
                // store a speller for the same file, and across checking, as the cached spellers,
                // their user words and suggestions are shared by all requests. Every path reaches
                // UnLock because exceptions are caught inside.
                p.Application.Lock();
                // A cached speller is reused, and a failed cast or user-word load falls back to
                // building a new one. A name rejected by IsInsideFolder or missing on disk is
                // skipped with ok still true, so checking continues with fewer spellers.
                for (int i = 0; i < words.Count; i++) {
                    ok = false;

                    //first try to get from application variable
                    if (p.Application["oboutSpeller" + words[i].Value] != null) {
                        ok = true;
                        try {
                            Spelling s = (Spelling)p.Application["oboutSpeller" + words[i].Value];
                            list_spell.Add(s);
                            list_lang.Add(i);

                            s.Dictionary.EnableUserFile = cusonserver;
                            if (cusonserver) {
                                s.Dictionary.LoadUserFile(false);
                            } else {
                                s.Dictionary.LoadUserCookie(p);
                            }
                        } catch {
                            ok = false;
                        }
                    }
                    if (!ok) {
                        //still not ok
                        ok = true;
                        try {
                            // Names such as "../x.dic" that resolve outside the folder are never
                            // opened.
                            if (IsInsideFolder(pa, words[i].Value) && System.IO.File.Exists(pa + "/" + words[i].Value)) {
                                // Cleared first, so if building throws the entry stays null
                                // instead of holding an old speller.
                                p.Application["oboutSpeller" + words[i].Value] = null;                                
                                DrameTec.SpellChecker.Dictionary.WordDictionary cur = new DrameTec.SpellChecker.Dictionary.WordDictionary();

                                cur.EnableUserFile = cusonserver;
                                cur.DictionaryFolder = pa;
                                cur.DictionaryFile = words[i].Value;
                                cur.Initialize();

                                // In server mode the user file is enabled before Initialize;
                                // otherwise the cookie words are loaded explicitly.
                                if (!cusonserver) {
                                    cur.LoadUserCookie(p);
                                }
                                Spelling s = new DrameTec.SpellChecker.Spelling();
                                s.Dictionary = cur;

                                p.Application["oboutSpeller" + words[i].Value] = s;
                                list_spell.Add(s);
                                list_lang.Add(i);
                            }
                        } catch (Exception e) {
                            // Stops loading further dictionaries, and because ok is false checking
                            // is skipped, so only this error string is returned.
                            ok = false;
                            sb.Append("parent._answer_ = \"Dictionary error (" + JsString(e.Message) + ")\";");
                            break;
                        }
                    }
                }

                if (ok) {

                    try {
                        System.Text.StringBuilder result = new System.Text.StringBuilder();
                        // Splits on single spaces; the empty pieces that repeated spaces produce
                        // are skipped below.
                        string[] spellwords = text.Split(' ');
                        int count = 0;
                        for (int i = 0; i < spellwords.Length; i++) {
                            if (spellwords[i].Length > 0) {
                                // A word counts as correct if any loaded dictionary accepts it.
                                // With no spellers loaded, nothing is written and the answer stays
                                // null.
                                bool unknownToAll = true;
                                for (int j = 0; j < list_spell.Count; j++) {
                                    if (((Spelling)list_spell[j]).TestWord(spellwords[i])) {
                                        unknownToAll = false;
                                        break;
                                    }
                                }

                                bool add = false;
                                if (unknownToAll) {
                                    ArrayList suggestions = new ArrayList();
                                    for (int j = 0; j < list_spell.Count; j++) {
                                        Spelling s = ((Spelling)list_spell[j]);
                                        s.Suggest(spellwords[i], true);
                                        // count grows once per speller queried, not per word. It
                                        // is used only to open the array once and to put commas
                                        // between word entries.
                                        if (count == 0) {
                                            result.Append("parent._answer_ = [");
                                        }
                                        if (!add) {
                                            if (count > 0) {
                                                result.Append(",");
                                            }

                                            result.Append("[\"" + JsString(spellwords[i]) + "\"");
                                            add = true;
                                        }

                                        if (s.Suggestions.Count > 0) {
                                            for (int ii = 0; ii < s.Suggestions.Count; ii++) {
                                                string tmp = ((Word)s.Suggestions[ii]).Text;
                                                bool duplicate = false;
                                                for (int k = 0; k < suggestions.Count; k++) {
                                                    if (((Word)suggestions[k]).Text == tmp) {
                                                        duplicate = true;
                                                        break;
                                                    }
                                                }
                                                // Duplicates are matched on text, so the first
                                                // speller to offer a word supplies its language tag,
                                                // taken through list_lang from that dictionary's
                                                // position.
                                                if (!duplicate) {
                                                    ((DrameTec.SpellChecker.Dictionary.Word)s.Suggestions[ii]).Language = (string)langSpell[(int)list_lang[j]];
                                                    suggestions.Add(s.Suggestions[ii]);
                                                }
                                            }
                                        }

                                        count++;
                                    }

                                    // Orders by the Word type's own comparison before the cap is
                                    // applied.
                                    suggestions.Sort();
                                    for (int j = 0; j < suggestions.Count; j++) {

                                        string w = JsString(((Word)suggestions[j]).Text);
                                        string lg = ((Word)suggestions[j]).Language;
                                        result.Append(",[\"" + w + "\",\"" + lg + "\"]");
                                        // With maxsug 3, the loop breaks after j = 2, so three
                                        // suggestions are written; with 0 all are written.
                                        if (j + 1 >= maxsug && maxsug > 0) {
                                            break;
                                        }
                                    }
                                }
                                if (add) {
                                    result.Append("]");
                                }
                            }
                        }
                        // The closing bracket is written only when the array was opened.
                        if (count > 0) {
                            result.Append("];");
                        }
                        sb.Append(result.ToString());
                    } catch (Exception e) {
                        sb.Append("parent._answer_ = \"SpellChecker run error (" + JsString(e.Message) + ")\";");
                    
                    }
                }
                p.Application.UnLock();
            }
            // Runs whether or not text was posted, so the parent is always signalled.
            sb.Append("try{parent._spellCheckerScriptStoped_();}catch(e){}</script>");

            return sb.ToString();
        }

        /// <summary>
        /// Applies the same escaping as AddWordToCustom; null becomes "".
        /// </summary>
        private static string JsString(string s) {
            if (s == null) {
                return "";
            }
            return s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", " ").Replace("\r", " ").Replace("<", "\\x3c");
        }

        /// <summary>
        /// Both paths are made absolute and the result must start with the folder plus a separator,
        /// so "dicts2/a" does not match folder "dicts". Example: folder "C:/d" and name "..\\x.dic"
        /// give "C:\\x.dic", which fails the prefix "C:\\d\\". An empty folder means the current
        /// directory. Any path exception returns false.
        /// </summary>
        private static bool IsInsideFolder(string folder, string name) {
            try {
                string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
                string full = Path.GetFullPath(Path.Combine(root, name));
                return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            } catch {
                return false;
            }
        }

        #endregion
    }
}
