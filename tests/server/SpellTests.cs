/*
 * Checks spelling through Library.SpellHTML and the spell-checking classes. A single temp folder,
 * built once per process, holds a copy of en-US.dic and several small hand-written dictionaries.
 * Spell posts the text as "_ta_", with an optional cookie, through a blank Page so the request is
 * parsed. It then clears the context and passes the page to SpellHTML, and tests compare the
 * script it returns.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Web;
using System.Web.UI;
using DrameTec.SpellChecker;
using DrameTec.SpellChecker.Dictionary;
using Xunit;

namespace DrameTec.Editor.Tests {
    // Spell checking through Library, over a temp copy of web/ed_dictionaries. Spellers are cached in
    // Application by file name, so every dictionary here has its own name.
    public class SpellTests {
        static readonly string Dir = MakeDir();

        static string MakeDir([CallerFilePath] string src = "") {
            string d = Path.Combine(Path.GetTempPath(), "edspell" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(d);
            File.Copy(Path.Combine(Path.GetDirectoryName(src), "../../web/ed_dictionaries/en-US.dic"), Path.Combine(d, "en-US.dic"));
            File.WriteAllText(Path.Combine(d, "bad.dic"), "SFX S 0\nword/S\n");
            File.WriteAllText(Path.Combine(d, "a.dic"), "SFX S 0 s .\nhouse/S\nhorse\n");
            File.WriteAllText(Path.Combine(d, "b.dic"), "hose\nhouse\nmouse\n");
            // Suffix S adds "s" after a non-y letter or a vowel plus y, and turns a consonant plus
            // y into "ies". Prefix U adds "un". Paris carries no flags.
            File.WriteAllText(Path.Combine(d, "affix.dic"), "SFX S 0 s ([^y]|[aeiou]y)$\nSFX S y ies [^aeiou]y$\nPFX U 0 un .\ntry/S\nday/S\nhappy/U\nParis\n");
            return d;
        }

        static string Spell(string text, string dics = "en-US.dic", string langs = "[English(US)]", string max = "25", bool onServer = false, string cookie = null) {
            HttpContext c = HttpContext.Current = new HttpContext(new Request(Dir, "spellcheck.aspx", "_ta_=" + HttpUtility.UrlEncode(text), cookie));
            Page p = new Page();
            // Processing the blank page fills in the request's form and cookies before the context
            // is cleared.
            p.ProcessRequest(c);
            HttpContext.Current = null;
            // max and onServer travel as strings, so onServer becomes "True" or "False".
            return Library.SpellHTML(p, Dir, dics, langs, max, onServer.ToString());
        }

        const string End = "try{parent._spellCheckerScriptStoped_();}catch(e){}</script>";

        [Fact]
        public void SpellHTML_AnswersMisspeltWordsWithSuggestions() {
            // Each misspelt word is followed by its suggestions, and each suggestion is paired
            // with its language tag.
            Assert.Equal("<script>parent._answer_ = null; parent._answer_ = [[\"Ths\",[\"The\",\"English(US)\"],[\"This\",\"English(US)\"],[\"Thus\",\"English(US)\"]],[\"tst\",[\"test\",\"English(US)\"]]];" + End, Spell("Ths is a tst"));
            // The test expects names that do not resolve to a dictionary in Dir to be passed over
            // without an error.
            Assert.Equal("<script>parent._answer_ = null; " + End, Spell("This is a test, isn't it? Tests passed.", "nope.dic en-US.dic ../en-US.dic"));
        }

        [Fact]
        public void SpellHTML_BrokenDictionaryGivesError() {
            Assert.Equal("<script>parent._answer_ = null; parent._answer_ = \"Dictionary error (bad.dic line 1: bad affix rule)\";" + End, Spell("word", "bad.dic"));
        }

        [Fact]
        public void SpellHTML_MergesDictionariesSortedAndLimited() {
            // With max "3" the merged list stops at three, and each word carries the tag at the
            // position of its file.
            Assert.Contains("[[\"hosue\",[\"hose\",\"B\"],[\"house\",\"A\"],[\"horse\",\"A\"]]];", Spell("hosue", "a.dic b.dic", "[A] [B]", "3"));
            // With "0" the list is not cut at three, and it goes on to "houses", derived from
            // house/S, and to "mouse".
            Assert.Contains("[\"horse\",\"A\"],[\"houses\",\"A\"],[\"mouse\",\"B\"]]];", Spell("hosue", "a.dic b.dic", "[A] [B]", "0"));
            // A skipped dictionary does not shift the tags of the ones after it.
            Assert.Contains("[\"house\",\"A\"]", Spell("hosue", "nope.dic a.dic", "[N] [A]"));
        }

        [Fact]
        public void AddWordToCustom_OnServer_NextCheckAcceptsIt() {
            // The first check flags the word. AddWordToCustom stores it in Dir, after which an
            // on-server check accepts it.
            Assert.Contains("[[\"Zorblax\"", Spell("Zorblax", onServer: true));
            Assert.Equal("<script>parent.alert(\"'Zorblax' is added to custom dictionary\");</script>", Library.AddWordToCustom("Zorblax", Dir));
            Assert.Contains("null; try", Spell("Zorblax", onServer: true));
            // Without onServer the stored word is flagged again.
            Assert.Contains("[[\"Zorblax\"", Spell("Zorblax"));
        }

        [Fact]
        public void CookieWordsAreAccepted() {
            // The cookie holds URL-encoded words separated by "|".
            Assert.Contains("null; try", Spell("Quuxly fooz", cookie: "ed_custom_dictionary=Quuxly%7Cfooz"));
            // Without the cookie the word is flagged again, so cookie words do not persist.
            Assert.Contains("[[\"Quuxly\"", Spell("Quuxly"));
        }

        [Fact]
        public void AffixRulesAcceptFormsOfFlaggedWordsOnly() {
            WordDictionary d = new WordDictionary { DictionaryFolder = Dir, DictionaryFile = "affix.dic" };
            d.Initialize();
            Spelling s = new Spelling { Dictionary = d };
            // Capitalized and all-caps forms pass, and surrounding punctuation is ignored.
            foreach (string w in "tries days unhappy Tries TRIES PARIS (tries),".Split(' ')) Assert.True(s.TestWord(w), w);
            // "trys" breaks the y rule, day lacks the U flag, a proper noun fails in lowercase,
            // and mixed case fails.
            foreach (string w in "trys unday paris tRIES".Split(' ')) Assert.False(s.TestWord(w), w);
        }
    }
}
