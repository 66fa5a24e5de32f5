/*
 * Checks the Grammar page. The tests cover each tab's grammar text and ending table, the basic
 * edition's PRO notices, the Pro tabs after a restart, section folding, and the text-size cycle of
 * an ending table. Tabs are chosen with "tab" commands and sections are toggled with "tap". Size
 * reads the font size of a named label on the top page.
 */
using veldeTec.Platform;
using Xamarin.Forms;
using Xunit;

namespace veldeTec.Tests
{
    public class GrammarTests
    {
        /// <summary>
        /// FindByName&lt;Label&gt; gives null when no label has that name, so reading FontSize then
        /// throws.
        /// </summary>
        static double Size(string cell) => Screen.Top.FindByName<Label>(cell).FontSize;

        [Fact]
        public void EachTabShowsItsGrammarTextAndEndings()
        {
            var app = new AppSession();
            app.Do("menu Grammar");
            // Each tuple holds a tab, a fragment of its grammar text, and one ending that must
            // appear as a line of its own.
            foreach (var (tab, text, ending) in new[] {
                ("MODALI", "A modal verb is always followed", "dovere"), ("PRESENTE", "(T1) Il presente", "-iamo"),
                ("IMPERFETTO", "(T2) L'imperfetto", "-avamo"), ("PASSATO REMOTO", "(T3) Il passato remoto", "-arono"),
                ("FUTURO", "(T4) Use il futuro", "-rranno"), ("CONDIZIONALE", "(T5) Il condizionale", "-erebbero") })
            {
                // The selected tab's title appears in square brackets.
                Assert.Contains("[" + tab + "]", app.Do("tab " + tab));
                var screen = app.Do("tap LA GRAMMATICA");
                Assert.Contains(text, screen);
                // The newlines on both sides make the ending match a whole line, not part of a
                // longer one.
                Assert.Contains("\n" + ending + "\n", screen);
            }
        }

        [Fact]
        public void BasicEditionShowsProNoticesAndHidesProTabs()
        {
            var app = new AppSession();
            app.Do("menu Grammar");
            // Before any tab is chosen, LA GRAMMATICA already shows a PRO notice.
            Assert.Contains("Note that... (PRO version only)", app.Do("tap LA GRAMMATICA"));
            app.Do("tab PRESENTE");
            Assert.Contains("\n... (PRO version only)\n", app.Do("tap LA GRAMMATICA"));
            foreach (var tab in new[] { "CONG. PRESENTE", "CONG. IMPERFETTO", "IMPERATIVO" })
            {
                var screen = app.Do("tab " + tab);
                // A Pro-only tab shows its notice, spelt with a capital V, and has neither a
                // grammar section nor an ending table.
                Assert.Contains(tab + " ... (PRO Version only)", screen);
                Assert.DoesNotContain("LA GRAMMATICA", screen);
                Assert.DoesNotContain("-iamo", screen);
            }
        }

        [Fact]
        public void AfterARestoredProPurchaseTheProTabsAndTextsShow()
        {
            var app = new AppSession();
            app.BecomePro();
            // A new session on the same data folder acts as a restart, so the Pro state has to
            // come from what the first session stored.
            app = new AppSession(app.DataFolder);
            app.Do("menu Grammar");
            app.Do("tab PRESENTE");
            // Online, the vendor server's grammar blocks take the place of the shipped texts.
            Assert.Contains("indicativo presente: formazione", app.Do("tap LA GRAMMATICA"));
            foreach (var (tab, text, ending) in new[] { ("CONG. PRESENTE", "congiuntivo presente: uso", "-iate"),
                ("CONG. IMPERFETTO", "congiuntivo imperfetto: uso", "-assero"), ("IMPERATIVO", "ORDER TO SELF", "-ino") })
            {
                // None of the three Pro tabs shows the notice after the restart.
                Assert.DoesNotContain("(PRO Version only)", app.Do("tab " + tab));
                var screen = app.Do("tap LA GRAMMATICA");
                Assert.Contains(text, screen);
                Assert.Contains("\n" + ending + "\n", screen);
            }
        }

        [Fact]
        public void TappingASectionHeaderExpandsAndCollapsesIt()
        {
            var app = new AppSession();
            app.Do("menu Grammar");
            var screen = app.Do("tab IMPERFETTO");
            // Grammar sections start folded, so the (T2) text stays hidden until the header is
            // tapped.
            Assert.DoesNotContain("(T2)", screen);
            screen = app.Do("tap LA GRAMMATICA");
            Assert.Contains("  -  LA GRAMMATICA", screen);
            Assert.Contains("(T2) L'imperfetto", screen);
            screen = app.Do("tap LA GRAMMATICA");
            Assert.Contains("  +  LA GRAMMATICA", screen);
            Assert.DoesNotContain("(T2)", screen);
            // GENERAL is another section that folds. It holds the GERUNDIO ending, and a second
            // tap hides it.
            Assert.Contains("GERUNDIO\n-ando", app.Do("tap GENERAL"));
            Assert.DoesNotContain("GERUNDIO", app.Do("tap GENERAL"));
        }

        [Fact]
        public void TappingAnEndingCellCyclesThatTablesTextSizeOnce()
        {
            var app = new AppSession();
            app.Do("menu Grammar");
            // Leaving PRESENTE and coming back before the tap checks that revisiting a tab still
            // changes the size only once per tap.
            app.Do("tab PRESENTE");
            app.Do("tab IMPERFETTO");
            app.Do("tab PRESENTE");
            app.Do("tap -iamo");
            // One tap sets the whole T1 table to 18, while the T2 table keeps 16.
            Assert.Equal(18, Size("sloT1noAre"));
            Assert.Equal(18, Size("sloT1loRre"));
            Assert.Equal(16, Size("sloT2noAre"));
            app.Do("tap -ete");
            // Two more taps in the same table bring its size to 12.
            app.Do("tap -o");
            Assert.Equal(12, Size("sloT1ioAre"));
            app.Do("tab MODALI");
            app.Do("tap sapere");
            // The modal table cycles on its own, and one tap on sapere gives 18.
            Assert.Equal(18, Size("sloT0ioAre"));
        }
    }
}
