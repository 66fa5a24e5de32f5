/*
 * Tests the History, Favourites and Notes lists on the session that Filled prepares. The tests
 * cover row marks and counts, the basic favourites limit, search filtering, a sort order kept
 * across a restart, opening an entry, copying a list, note editing, Pro-only suffix filters and
 * fast typing. Rows are checked as rendered text, often with regular expressions where a date sits
 * between fixed parts.
 */
using System.Linq;
using System.Text.RegularExpressions;
using veldeTec.Platform;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace veldeTec.Tests
{
    public class ListsTests
    {
        /// <summary>
        /// avere IND. PRESENTE opened from Browse, its form "tu hai" tagged and a note written; then
        /// parlare IND. PASSATO PROSSIMO opened from Compound verbs and tagged.
        /// </summary>
        static AppSession Filled()
        {
            var app = new AppSession();
            // The commands run in order on one session, and each one acts on the page that the
            // previous one left open.
            foreach (var c in new[] { "type avere", "tap avere IND. PRESENTE", "tap tu", "tap ✐", "type aux", "tap Ok", "back",
                "menu Compound verbs", "type ho parlato", "tap parlare", "tap ♡", "back" })
                app.Do(c);
            return app;
        }

        [Fact]
        public void EachListShowsItsMarksCountAndTheBasicLimit()
        {
            var app = Filled();
            var screen = app.Do("menu History");
            // avere, tagged only at its form tu hai and given a note, carries ❣ and ✐. parlare,
            // tagged as a whole tense, carries ❤. The 1 after each tense is its view count.
            Assert.Matches("row: avere IND. PRESENTE 1 Last on .* ❣ ✐\n", screen);
            Assert.Matches("row: parlare IND. PASSATO PROSSIMO 1 Last on .* ❤\n", screen);
            Assert.Contains("toast: History: 2", screen);
            screen = app.Do("menu Favourites");
            // The form favourite is listed as "P2 hai", and ✐ shows that the tense also has a
            // note.
            Assert.Matches("row: avere IND. PRESENTE Tagged on .* P2 hai ✐\n", screen);
            Assert.Contains("toast: Favourites: 2", screen);
            screen = app.Do("menu Notes");
            // The Notes row shows the note text "aux" before the date.
            Assert.Matches("row: avere IND. PRESENTE aux Last on .* ❣\n", screen);
            Assert.Contains("toast: Notes: 1", screen);

            app.Do("menu Compound verbs");
            app.Do("type parlato");
            // Four more parlare tenses are tagged, bringing the favourites to six. The basic list
            // then shows the limit message instead of a count, and after BecomePro it counts all
            // six.
            foreach (var tense in new[] { "TRAPASSATO PROSSIMO", "TRAPASSATO REMOTO", "FUTURO ANTERIORE", "CONDIZIONALE PASSATO" })
                foreach (var c in new[] { "tap " + tense, "tap ♡", "back" })
                    app.Do(c);
            Assert.Contains("toast: Favourites: Limit exceeded. Get the Pro Pack today!", app.Do("menu Favourites"));
            app.BecomePro();
            Assert.Contains("toast: Favourites: 6", app.Do("menu Favourites"));
        }

        [Fact]
        public void SearchFiltersEachListAndNoHitEmptiesIt()
        {
            var app = Filled();
            app.Do("menu Favourites");
            // Typing filters the list in place. A term with no match shows "No hit." and leaves no
            // rows.
            var screen = app.Do("type ai");
            Assert.Contains("row: avere IND. PRESENTE", screen);
            Assert.DoesNotContain("row: parlare", screen);
            screen = app.Do("type zz");
            Assert.Contains("No hit.", screen);
            Assert.DoesNotContain("row:", screen);
            app.Do("menu Notes");
            // Notes search reaches the note text, since "ux" occurs only in the note "aux".
            Assert.Contains("row: avere", app.Do("type ux"));
            app.Do("menu History");
            screen = app.Do("type pa");
            Assert.Contains("row: parlare", screen);
            Assert.DoesNotContain("row: avere", screen);
        }

        [Fact]
        public void SortIsKeptForTheNextVisit()
        {
            var app = Filled();
            // The default order is alphabetical. Sorting by date puts parlare, tagged later,
            // first.
            Assert.Matches("\\(alphabetically\\) \nrow: avere .*\nrow: parlare .*\ntoolbar", app.Do("menu Favourites"));
            var screen = app.Do("tap Sort by date");
            Assert.Matches("\\(by date\\) \nrow: parlare .*\nrow: avere .*\ntoolbar", screen);
            // A new session on the same data folder opens Favourites already sorted by date.
            screen = new AppSession(app.DataFolder).Do("menu Favourites");
            Assert.Matches("\\(by date\\) \nrow: parlare .*\nrow: avere .*\ntoolbar", screen);
        }

        [Fact]
        public void AnEntryOpensItsTenseInTheDetailPages()
        {
            var app = Filled();
            app.Do("menu Favourites");
            var screen = app.Do("tap avere");
            Assert.Contains("== avere ==", screen);
            // Opening a form favourite shows the whole IND. PRESENTE table of avere.
            Assert.Contains("  - IND. PRESENTE\nio\nho\n", screen);
            app.Do("menu History");
            screen = app.Do("tap parlare");
            Assert.Contains("== parlare ==", screen);
            // A History entry for a compound tense opens the compound table, whose headers use "
            // -  " with surrounding spaces.
            Assert.Contains("  -  IND. PASSATO PROSSIMO\nio\nho parlato\n", screen);
        }

        [Fact]
        public void CopyPutsTheListOnTheClipboard()
        {
            var app = Filled();
            app.Do("menu History");
            Assert.Contains("toast: Copied to clipboard", app.Do("tap Copy to clipboard"));
            var text = Clipboard.GetTextAsync().Result;
            // The clipboard text starts with a header line, then the app name and version, then
            // the list title with its sort order and count. After that come numbered entries with
            // tab-separated view counts and marks.
            Assert.StartsWith("http://www.rentetec.com\n" + AppInfo.Name + " " + AppInfo.VersionString + "\nHistory (alphabetically 2)\n\n1. avere\t1\nIND. PRESENTE\t❣\nLast on ", text);
            Assert.Contains("\t✐\n\n2. parlare\t1\nIND. PASSATO PROSSIMO\t❤\nLast on ", text);
        }

        [Fact]
        public void NotesEditorSavesCancelsAndSaysNoChange()
        {
            var app = Filled();
            app.Do("menu Notes");
            Assert.Contains("editor: aux", app.Do("tap avere"));
            app.Do("type ho, hai, ha");
            Assert.Contains("toast: Saved", app.Do("tap Ok"));
            Assert.Matches("row: avere IND. PRESENTE ho, hai, ha Last on .*\n", app.Do("menu Notes"));
            Assert.Contains("editor: ho, hai, ha", app.Do("tap avere"));
            // A quick second tap on Ok while the editor closes does nothing more.
            var ok = Screen.Elements(Screen.Top).OfType<Button>().First(b => b.Text == "Ok");
            ok.SendClicked();
            ok.SendClicked();
            Driver.Settle();
            // The loop recorded no error, and the Notes list is back on screen.
            Assert.Empty(app.Loop.Errors);
            Assert.Contains("== Notes ==", app.Show());
            app.Do("tap avere");
            app.Do("type something else");
            Assert.Contains("toast: Cancelled", app.Do("tap Cancel"));
            app.Do("tap avere");
            // A "type" with no text clears the note, so Ok saves a blank one. Ok on the editor
            // that then opens empty reports "(no change)".
            app.Do("type");
            Assert.Contains("toast: Saved", app.Do("tap Ok"));
            Assert.Contains("editor: \n", app.Do("tap avere"));
            Assert.Contains("toast: (no change)", app.Do("tap Ok"));
        }

        [Fact]
        public void HistorySuffixFiltersAreRefusedForTheBasicEdition()
        {
            var app = Filled();
            app.Do("menu History");
            // In the basic edition the "-are" suffix filter gives "No hit." and no rows.
            var screen = app.Do("type -are");
            Assert.Contains("No hit.", screen);
            Assert.DoesNotContain("row:", screen);
            app.BecomePro();
            app.Do("menu History");
            // With Pro, both the "#are" and "-are" filters find parlare's row.
            Assert.Matches("row: parlare IND. PASSATO PROSSIMO .*\ntoolbar", app.Do("type #are"));
            Assert.Matches("row: parlare IND. PASSATO PROSSIMO ", app.Do("type -are"));
        }

        [Fact]
        public void KeystrokesTypedDuringASearchShowTheLastSearchOnce()
        {
            var app = Filled();
            app.Do("menu Favourites");
            var screen = CompoundTests.TypeFast(app, "pa", "par");
            Assert.Contains("row: parlare", screen);
            // Exactly one row remains after the two fast keystrokes, so the superseded "pa" search
            // added no extra rows.
            Assert.Single(Regex.Matches(screen, "row: "));
            Assert.DoesNotContain("row: ", CompoundTests.TypeFast(app, "par", "parx"));
            app.Do("menu Notes");
            // The Notes list gets the same check.
            Assert.Single(Regex.Matches(CompoundTests.TypeFast(app, "a", "av"), "row: avere"));
        }
    }
}
