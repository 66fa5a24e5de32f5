/*
 * Drives the Compound verbs page through AppSession's text commands and checks the rendered screen
 * text. The tests cover the search rows for each compound tense, the subjunctive rows added by
 * Pro, fast typing and the no-hit message. They also cover the detail table, favourites, copy,
 * share and email, the dictionary lines after restored add-ons, and section folding. Rows keeps
 * only the result lines of a screen, and OpenDetail reaches a verb's detail page. TypeFast sets
 * the search bar's text directly instead of going through Do, and ListsTests reuses it.
 */
using System.Linq;
using Plugin.InAppBilling;
using veldeTec.Platform;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace veldeTec.Tests
{
    public class CompoundTests
    {
        /// <summary>
        /// Splits the rendered screen on newlines and keeps the lines that start with "row: ". A
        /// screen with no results gives an empty array. The prefix stays on each element, which is
        /// why the assertions compare whole "row: ..." strings.
        /// </summary>
        static string[] Rows(string screen) => screen.Split('\n').Where(l => l.StartsWith("row: ")).ToArray();

        /// <summary>
        /// Opens the Compound verbs menu, searches, then taps the named row, so the test starts on
        /// that verb's detail page. With the defaults this is parlare's IND. PASSATO PROSSIMO
        /// table.
        /// </summary>
        static AppSession OpenDetail(string search = "ho parlato", string row = "parlare")
        {
            var app = new AppSession();
            app.Do("menu Compound verbs");
            app.Do("type " + search);
            app.Do("tap " + row);
            return app;
        }

        [Fact]
        public void AuxiliaryAndParticipleGiveOneRowPerCompoundTense()
        {
            var app = new AppSession();
            app.Do("menu Compound verbs");
            var rows = Rows(app.Do("type parlato"));
            // The basic edition has no CONG. PASSATO or CONG. TRAPASSATO, and the auxiliaries' IMPERATIVO makes no row.
            var tenses = new[] { "PASSATO PROSSIMO", "TRAPASSATO PROSSIMO", "TRAPASSATO REMOTO", "FUTURO ANTERIORE", "CONDIZIONALE PASSATO" };
            // Checking the count first makes an extra or a missing row fail, even when every
            // expected tense is found below.
            Assert.Equal(tenses.Length, rows.Length);
            // The trailing space ends the tense name, so a row cannot pass just because the
            // expected tense is the start of a longer one.
            Assert.All(tenses, t => Assert.Contains(rows, r => r.StartsWith("row: parlare IND. " + t + " ")));
            Assert.Contains("row: parlare IND. PASSATO PROSSIMO ho parlato, hai parlato, ha parlato, abbiamo parlato, avete parlato, hanno parlato", rows);
            // Including the auxiliary's form in the search narrows the result to the one tense
            // that contains it. Comparing with a one-element array also proves that no other row
            // came back.
            Assert.Equal(new[] { "row: parlare IND. FUTURO ANTERIORE avrò parlato, avrai parlato, avrà parlato, avremo parlato, avrete parlato, avranno parlato" },
                Rows(app.Do("type avrò parlato")));
            // A partial participle still matches. An essere verb shows each person with both
            // gender endings, such as andato/a and andati/e.
            Assert.Equal(new[] { "row: andare IND. PASSATO PROSSIMO sono andato/a, sei andato/a, è andato/a, siamo andati/e, siete andati/e, sono andati/e" },
                Rows(app.Do("type sono andat")));
            // "aveste" is also a CONG. TRAPASSATO form, which the basic edition does not show.
            Assert.Equal(new[] { "row: parlare IND. TRAPASSATO REMOTO ebbi parlato, avesti parlato, ebbe parlato, avemmo parlato, aveste parlato, ebbero parlato" },
                Rows(app.Do("type aveste parlato")));
        }

        [Fact]
        public void ProAddsTheSubjunctiveCompoundTenses()
        {
            var app = new AppSession();
            // The edition is switched before the Compound verbs menu is visited.
            app.BecomePro();
            app.Do("menu Compound verbs");
            var rows = Rows(app.Do("type fatto"));
            // Seven rows: the five indicative compound tenses checked in the basic test, plus
            // CONG. PASSATO and CONG. TRAPASSATO.
            Assert.Equal(7, rows.Length);
            Assert.Contains("row: fare CONG. PASSATO abbia fatto, abbia fatto, abbia fatto, abbiamo fatto, abbiate fatto, abbiano fatto", rows);
            Assert.Contains("row: fare CONG. TRAPASSATO avessi fatto, avessi fatto, avesse fatto, avessimo fatto, aveste fatto, avessero fatto", rows);
        }

        /// <summary>Types into the page's search bar keystroke after keystroke, each before the last one's search ends.</summary>
        internal static string TypeFast(AppSession app, params string[] keystrokes)
        {
            // Looks for a SearchBar in the top page's navigation title view, then in its
            // ContentPage content, and takes the first one found. First throws if neither place
            // holds a search bar, and a top page that is not a ContentPage adds only its title
            // view.
            var bar = Screen.Elements(NavigationPage.GetTitleView(Screen.Top)).Concat(Screen.Elements((Screen.Top as ContentPage)?.Content)).OfType<SearchBar>().First();
            foreach (var text in keystrokes)
                bar.Text = text;
            // Only now does the loop run until it is quiet, so the returned screen shows how the
            // page resolved the overlapping searches.
            Driver.Settle();
            return app.Show();
        }

        [Fact]
        public void KeystrokesTypedDuringASearchShowTheLastSearchOnce()
        {
            var app = new AppSession();
            app.Do("menu Compound verbs");
            // The final text "parlat" must give exactly the rows of the earlier full "parlato"
            // search. No row may be left over or doubled from the superseded "parla" search.
            Assert.Equal(Rows(app.Do("type parlato")), Rows(TypeFast(app, "parla", "parlat")));
            // This time the last text matches nothing, so any row on screen would have come from
            // the earlier "parlato" search finishing late.
            var screen = TypeFast(app, "parlato", "parlatox");
            Assert.Contains("No hit.", screen);
            Assert.Empty(Rows(screen));
        }

        [Fact]
        public void ASearchWithNoHitSaysSo()
        {
            var app = new AppSession();
            app.Do("menu Compound verbs");
            var screen = app.Do("type ho xyz");
            // The no-hit message also carries the search hint, and no rows are shown.
            Assert.Contains("No hit. Type infinitive or participio to search...", screen);
            Assert.Empty(Rows(screen));
        }

        [Fact]
        public void ARowOpensItsTable()
        {
            var screen = OpenDetail("sono andat", "andare").Show();
            Assert.Contains("== andare ==", screen);
            // The table lists the infinitive, gerund and participle, then the tense header, then
            // each pronoun followed by its form, every item on its own line.
            Assert.Contains("andare\nandando\nandato\n  -  IND. PASSATO PROSSIMO\nio\nsono andato/a\ntu\nsei andato/a\nlui/lei\nè andato/a\nnoi\nsiamo andati/e\nvoi\nsiete andati/e\nloro\nsono andati/e\n", screen);
            Assert.Contains("  -  L' AUSILIARIO\nessere\n  -  IL SIGNIFICATO\nandare a casa\n", screen);
        }

        [Fact]
        public void FavouriteTogglesOnAndOff()
        {
            var app = OpenDetail();
            // The outline heart ♡ marks an untagged entry and the filled ❤ a tagged one.
            Assert.Contains("toolbar: ♡", app.Show());
            Assert.Contains("toast: Tagged as favourite", app.Do("tap ♡"));
            app.Do("back");
            // The tag survives leaving the page and reopening the row from the search results.
            Assert.Contains("toolbar: ❤", app.Do("tap parlare"));
            var screen = app.Do("tap ❤");
            Assert.Contains("toast: Untagged as favourite", screen);
            Assert.Contains("toolbar: ♡", screen);
        }

        [Fact]
        public void CopyShareAndEmailCarryTheTense()
        {
            var app = OpenDetail();
            Assert.Contains("toast: Copied to clipboard", app.Do("tap Copy to clipboard"));
            // Reads back what the Copy button wrote, blocking on the async call with .Result.
            var text = Clipboard.GetTextAsync().Result;
            Assert.Contains("\nINFINITIVO\nparlare\n\nIND. PASSATO PROSSIMO\nho parlato\nhai parlato\n", text);
            Assert.Contains("\nGERUNDIO\nparlando\n\nPARTICIPIO\nparlato\n", text);
            // Both recorders are emptied first, so Single below proves that each button made
            // exactly one request.
            Share.Requests.Clear();
            Email.Messages.Clear();
            Assert.Contains("toast: Ready to share", app.Do("tap Share"));
            Assert.Contains("toast: Ready to email", app.Do("tap Email"));
            // The share text and the email body must equal the clipboard text character for
            // character.
            Assert.Equal(text, Share.Requests.Single().Text);
            Assert.Equal(text, Email.Messages.Single().Body);
        }

        [Fact]
        public void TheDictionaryRowsAreThoseOfTheUnlockedLanguages()
        {
            var app = OpenDetail();
            // Before any purchase the meaning section holds only the Italian example line, and LA
            // GRAMMATICA follows it directly.
            Assert.Contains("  -  IL SIGNIFICATO\nparlare di musica con un amico\n  +  LA GRAMMATICA", app.Show());
            // The two dictionary products are marked owned and then restored from the Add-ons
            // page. The detail page is reopened afterwards, and it then lists one line per
            // unlocked dictionary.
            InAppBillingImplementation.MarkOwned("it_irregular_verbs_dict_de");
            InAppBillingImplementation.MarkOwned("it_irregular_verbs_dict_es");
            app.Do("menu Add-ons");
            app.Do("tap RESTORE");
            app.Do("menu Compound verbs");
            app.Do("back");
            // The page labels the Spanish unlock "IT".
            Assert.Contains("  -  IL SIGNIFICATO\nparlare di musica con un amico\nDE - sprechen\nIT - hablar\n  +  LA GRAMMATICA", app.Do("tap parlare"));
        }

        [Fact]
        public void SectionsFoldAndOpen()
        {
            var app = OpenDetail();
            // Tapping a header toggles its section. A folded section shows "+" and hides its
            // lines, and an open one shows "-".
            var screen = app.Do("tap IND. PASSATO PROSSIMO");
            Assert.Contains("  +  IND. PASSATO PROSSIMO\n", screen);
            Assert.DoesNotContain("hai parlato", screen);
            Assert.Contains("  +  L' AUSILIARIO\n  -  IL SIGNIFICATO", app.Do("tap AUSILIARIO"));
            // Folding IL SIGNIFICATO shows that LA GRAMMATICA and APPROFONDIMENTI start folded.
            // The next two taps open them.
            Assert.Contains("  +  IL SIGNIFICATO\n  +  LA GRAMMATICA\n  +  APPROFONDIMENTI\n", app.Do("tap SIGNIFICATO"));
            Assert.Contains("  -  LA GRAMMATICA\nA compound tense is formed using <avere> or <essere>", app.Do("tap GRAMMATICA"));
            Assert.Contains("  -  APPROFONDIMENTI\nAltri esempi di parlare.\n", app.Do("tap APPROFONDIMENTI"));
            // A second tap on the tense header opens it again and brings back its forms.
            Assert.Contains("hai parlato", app.Do("tap IND. PASSATO PROSSIMO"));
        }
    }
}
