using System.Linq;
using veldeTec.Platform;
using Xunit;

namespace veldeTec.Tests
{
    public class BrowseTests
    {
        /// <summary>A new phone whose Settings page was opened once (it writes the search switches), back on Browse.</summary>
        static AppSession Browse(AppSession app = null)
        {
            // Pro passes its restarted session in here. Without an argument, a new session on a
            // clean data folder is used.
            app = app ?? new AppSession();
            app.Do("menu Settings");
            app.Do("menu Browse");
            return app;
        }

        /// <summary>
        /// The vendor goes to both sessions, so the restarted app still posts to the same server.
        /// The first session only makes the purchase, and the caller browses on the second.
        /// </summary>
        static AppSession Pro(VendorServer vendor = null)
        {
            var app = new AppSession(vendor: vendor);
            app.BecomePro();
            return Browse(new AppSession(app.DataFolder, vendor: vendor));
        }

        /// <summary>
        /// Each toolbar tap cycles the quick filter MS, ME, MF and back to MS, and the toolbar then
        /// names the new mode. "parl" is the start of parlare, so it matches under MS but not ME,
        /// which needs the whole "parlare". MF then finds parlare from "rlar", a piece from inside
        /// the word.
        /// </summary>
        [Fact]
        public void SearchesInEachMatchModeAndTheToolbarCyclesIt()
        {
            var app = Browse();
            Assert.Contains("row: parlare IND. PRESENTE *parlo, parli, parla, parliamo, parlate, parlano", app.Do("type parl"));
            var screen = app.Do("tap MS");
            Assert.Contains("toolbar: ME", screen);
            Assert.Contains("No match using quick filter ME (Match Exact)", screen);
            Assert.Contains("row: parlare IND. FUTURO", app.Do("type parlare"));
            screen = app.Do("tap ME");
            Assert.Contains("MF=Match Fuzzy", screen);
            Assert.Contains("row: parlare IND. FUTURO", app.Do("type rlar"));
            Assert.Contains("toolbar: MS", app.Do("tap MF"));
        }

        /// <summary>
        /// The excluded rows (CONG. PRESENTE, bere, PREPOSIZIONE) are ones that the Pro searches in
        /// AdvancedFiltersAreRefusedForBasicAndGiveRowsForPro do return, so this pins down what a
        /// basic session hides.
        /// </summary>
        [Fact]
        public void StarListsEveryVerbTheEditionShows()
        {
            var screen = Browse().Do("type *");
            Assert.Contains("row: andare IND. PRESENTE vado", screen);
            Assert.Contains("row: vendere PARTICIPIO *venduto", screen);
            Assert.DoesNotContain("(abitare)", screen);
            Assert.DoesNotContain("PREPOSIZIONE", screen);
            Assert.DoesNotContain("CONG. PRESENTE", screen);
            Assert.DoesNotContain("row: bere", screen);
        }

        /// <summary>
        /// With the default switches, a conjugated form finds its verb: "sono" gives essere and
        /// "deve" gives dovere, and "ess" also reaches the GERUNDIO row. After both Settings
        /// switches are tapped, "sono" finds no verb and falls back to an ONLINE row, and "ess"
        /// keeps essere's rows but loses essendo.
        /// </summary>
        [Fact]
        public void ConjugatedAndRegularFormsFollowTheSettingsSwitches()
        {
            var app = Browse();
            Assert.Contains("row: essere IND. PRESENTE sono", app.Do("type sono"));
            Assert.Contains("row: dovere IND. PRESENTE devo, devi, deve", app.Do("type deve"));
            Assert.Contains("row: essere GERUNDIO *essendo", app.Do("type ess"));
            app.Do("menu Settings");
            app.Do("tap Search conjugated forms");
            app.Do("tap Include verbs with regular");
            app.Do("menu Browse");
            Assert.Contains("row: sono ONLINE", app.Do("type sono"));
            var screen = app.Do("type ess");
            Assert.Contains("row: essere IND. PRESENTE sono", screen);
            Assert.DoesNotContain("essendo", screen);
        }

        [Fact]
        public void ATranslationFindsItsVerbAsADictRow()
        {
            Assert.Contains("row: parlare DICT (en) to speak", Browse().Do("type speak"));
        }

        /// <summary>
        /// Tapping an entry in Profile switches that filter off here. With Group 1 (-are) and T1
        /// off, "*" loses parlare and every IND. PRESENTE row, while an -ere verb in another tense
        /// stays.
        /// </summary>
        [Fact]
        public void ProfileGroupAndTenseFiltersThinTheRows()
        {
            var app = Browse();
            app.Do("menu Profile");
            app.Do("tap VERB GROUP");
            app.Do("tap Group 1: -are verbs");
            app.Do("tap TENSES");
            app.Do("tap T1. IND. PRESENTE");
            app.Do("menu Browse");
            var screen = app.Do("type *");
            Assert.DoesNotContain("row: parlare", screen);
            Assert.DoesNotContain("IND. PRESENTE", screen);
            Assert.Contains("row: vendere IND. FUTURO", screen);
        }

        /// <summary>
        /// A basic session gets no rows for an advanced filter, only the refusal, shown both under
        /// the search box and as a toast. The restarted Pro session then gets rows for each prefix
        /// form in turn.
        /// </summary>
        [Fact]
        public void AdvancedFiltersAreRefusedForBasicAndGiveRowsForPro()
        {
            var screen = Browse().Do("type -are");
            Assert.Contains("search: -are\nAdvanced filters - Pro version only\n", screen);
            Assert.Contains("toast: Advanced filters - Pro version only", screen);

            var app = Pro();
            Assert.Contains("row: parlare IND. PRESENTE", app.Do("type -are"));
            Assert.Contains("row: vendere CONG. PRESENTE *venda, venda, venda, vendiamo", app.Do("type --iamo"));
            screen = app.Do("type #ere");
            Assert.Contains("row: bere IND. PRESENTE bevo", screen);
            Assert.DoesNotContain("IND. FUTURO", screen);
            screen = app.Do("type ?d");
            Assert.Contains("row: finire IND. PRESENTE finisco", screen);
            Assert.DoesNotContain("row: tradurre", screen);
            Assert.Contains("row: parlare PREPOSIZIONE di / con / a", app.Do("type +con"));
        }

        /// <summary>
        /// The vendor's table gets one row more than the shipped data plus its own cantare rows.
        /// The app lacks that row until Settings' UPDATE downloads the rows past the count it
        /// posts, so before the update "&gt;t3" only shows the tip.
        /// </summary>
        [Fact]
        public void ATenseWithTwoRowsIsFoundByItsNumberOnceDownloaded()
        {
            using var vendor = new VendorServer();
            // The new row takes the next ID after the table's highest, as the server's constructor
            // numbers its own added rows.
            var id = vendor.Counters.Max(c => c.ID);
            vendor.Counters.Add(new Models.Counter { ID = id + 1, Name = "IND. PASSATO REMOTO", Type = "0", Inf = "vendere", P1 = "vendetti", P2 = "vendesti", P3 = "vendette", P4 = "vendemmo", P5 = "vendeste", P6 = "vendettero" });
            // Pro is needed because the server sends the lacking rows only for a post with
            // InstallVersion 1, which it also treats as a Pro install, and answers 406 otherwise.
            var app = Pro(vendor);
            Assert.Contains("TIP: keep typing... (advanced filter detected)", app.Do("type >t3"));
            app.Do("menu Settings");
            app.Do("tap [UPDATE]");
            app.Do("menu Browse");
            app.Do("type >t");
            Assert.Contains("row: vendere IND. PASSATO REMOTO", app.Do("type >t3"));
        }

        /// <summary>
        /// With no hit, each entry of the vendor's Dictionaries becomes an ONLINE row. Tapping the
        /// dizionario row opens that entry's host, then its query prefix, then the typed "xyz".
        /// </summary>
        [Fact]
        public void NoHitOffersOnlineRowsThatOpenTheDictionaryWithTheWord()
        {
            var app = Browse();
            var screen = app.Do("type xyz");
            Assert.Contains("No match using quick filter MS (Match Start)", screen);
            Assert.Contains("row: xyz ONLINE (traduci.verbsref.example) ☁ ...", screen);
            Assert.Contains("opened: http://dizionario.verbsref.example/it-en/?q=xyz", app.Do("tap ONLINE (dizionario"));
        }

        /// <summary>
        /// The test turns on the Pro Pack switch in Settings and checks only that a word with no
        /// hit then gets a row containing " # ".
        /// </summary>
        [Fact]
        public void ProDictionaryModeAddsARandomRowOnNoHit()
        {
            var app = Pro();
            app.Do("menu Settings");
            app.Do("tap Advanced Features Pro Pack");
            app.Do("menu Browse");
            Assert.Contains(" # ", app.Do("type xyz"));
        }

        /// <summary>
        /// A tense row opens a page titled with the verb, showing the tense line and then pronoun
        /// and form lines. Back returns to Browse before Profile. After the classic/multi-tab
        /// switch, the same tap opens a tabbed page whose tab bar brackets the selected IND. FUTURO
        /// tab beside GENERAL.
        /// </summary>
        [Fact]
        public void ATenseRowOpensTheDetailPageOrInTabModeTheTabPage()
        {
            var app = Browse();
            app.Do("type parl");
            var screen = app.Do("tap parlare IND. FUTURO");
            Assert.Contains("== parlare ==", screen);
            Assert.Contains("  - IND. FUTURO\nio\nparlerò\n", screen);
            app.Do("back");
            app.Do("menu Profile");
            app.Do("tap classic/multi-tab");
            app.Do("menu Browse");
            Assert.Contains("tabs: [IND. FUTURO] | GENERAL", app.Do("tap parlare IND. FUTURO"));
        }

        [Fact]
        public void EachOpenIsLoggedToHistoryAndTheOldestGoesOverTheLimit()
        {
            var app = Browse();
            app.Do("type *");
            // Seven opens against a history expected to hold six, so andare, opened first, is the
            // one dropped. The list is alphabetical, so comparing it with the sorted history
            // ignores the order in which entries are stored.
            var verbs = new[] { "andare", "avere", "essere", "fare", "finire", "lavarsi", "parlare" };
            foreach (var verb in verbs)
            {
                app.Do("tap " + verb + " IND. PRESENTE");
                app.Do("back");
            }
            // GetAllItems gives a task that completes on the app's main loop, so it is awaited
            // through Wait rather than by blocking.
            var history = app.Wait(App.serviceItems.GetAllItems("0")).Select(i => i.Inf).ToList();
            Assert.Equal(verbs.Skip(1), history.OrderBy(i => i));
        }

        [Fact]
        public void TheHintLabelOpensUriA()
        {
            // A fresh session without Browse(). The hint label names the starting mode, Match
            // Start, and tapping it must open App.uriA.
            Assert.Contains("opened: " + App.uriA, new AppSession().Do("tap Match Start"));
        }

        [Fact]
        public void TheLastSearchIsRestoredAtStart()
        {
            var app = Browse();
            app.Do("type ess");
            // Show renders the restarted app without running any command, so the search text and
            // its rows come only from what the first session stored.
            var screen = new AppSession(app.DataFolder).Show();
            Assert.Contains("search: ess", screen);
            Assert.Contains("row: essere IND. PRESENTE", screen);
        }

        [Fact]
        public void CyclingTheModeKeepsAnApostropheAsTyped()
        {
            var app = Pro();
            Assert.Contains("row: andare IMPERATIVO", app.Do("type va'"));
            var screen = app.Do("tap MS");
            // Matching up to the line break checks that the search text after the mode change is
            // exactly "va'", apostrophe included, and the IMPERATIVO row is still found.
            Assert.Contains("search: va'\n", screen);
            Assert.Contains("row: andare IMPERATIVO", screen);
        }
    }
}
