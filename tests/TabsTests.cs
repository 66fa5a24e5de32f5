/*
 * Drives an app session through text commands ("menu", "tap", "type", "tab", "back") and checks
 * the screen text that comes back from the multi-tab conjugation view. TabMode prepares a session
 * and Open picks a verb and tense in Browse, so each test first builds a session, opens a verb,
 * then switches tabs and asserts on the text. The tests cover tab order and content for regular,
 * irregular and reflexive verbs, PRO-only pages, bought dictionaries, copy and speech of a tapped
 * form, per-tab favourites and notes, and opening on a gerund.
 */
using System.Linq;
using Plugin.InAppBilling;
using Plugin.TextToSpeech;
using Xamarin.Essentials;
using Xunit;

namespace veldeTec.Tests
{
    public class TabsTests
    {
        /// <summary>Settings visited once (it writes Browse's search switches), tab mode on in Profile, back on Browse.</summary>
        static AppSession TabMode(AppSession app = null)
        {
            // A caller may pass a session it has already prepared, with restored purchases or PRO
            // state, so that state survives into tab mode.
            app = app ?? new AppSession();
            app.Do("menu Settings");
            app.Do("menu Profile");
            app.Do("tap classic/multi-tab");
            app.Do("menu Browse");
            return app;
        }

        /// <summary>In Browse, types the verb and taps its tense row.</summary>
        static string Open(AppSession app, string inf, string tense)
        {
            app.Do("type " + inf);
            // The row label is the infinitive plus the tense, so the tense must match the row text
            // exactly, for example "parlare IND. FUTURO"; the screen after that tap is returned.
            return app.Do("tap " + inf + " " + tense);
        }

        [Fact]
        public void TabsOfARegularAnIrregularAndAnRsiVerb()
        {
            var app = TabMode();
            var screen = Open(app, "parlare", "IND. FUTURO");
            Assert.Contains("tabs: [IND. FUTURO] | GENERAL | IND. PRESENTE | IND. IMPERFETTO | IND. PASSATO REMOTO | IND. CONDIZIONALE | CONG. PRESENTE | CONG. IMPERFETTO | IMPERATIVO\n", screen);
            // The asterisk marks the open page; each regular form is shown as stem-dash-ending,
            // followed by the ending alone.
            Assert.Contains("IND. FUTURO *\nio\nparl-erò\n-erò\ntu\nparl-erai\n-erai\n", screen);
            Assert.Contains("IND. FUTURO ANTERIORE\navrò parlato\navrai parlato\n", screen);
            // On a basic install the GENERAL page shows the infinitive, participle, gerund,
            // auxiliary and meaning, but the preposition section is locked.
            Assert.Contains("INFINITIVO\nparl-are\n-are\nPARTICIPIO *\nparl-ato\n-ato\nGERUNDIO *\nparl-ando\n-ando\nL' AUSILIARIO\navere\nIL SIGNIFICATO\nto speak\nLA PREPOSIZIONE\n... (PRO Version only)", app.Do("tab GENERAL"));
            Assert.Contains("CONG. PRESENTE ... (PRO Version only)", app.Do("tab CONG. PRESENTE"));

            // Back returns to Browse so that Open can type the next verb.
            app.Do("back");
            screen = Open(app, "andare", "IND. PRESENTE");
            Assert.Contains("tabs: [IND. PRESENTE] | GENERAL | IND. IMPERFETTO", screen);
            // The irregular form is shown whole, with no stem dash, but its ending is still listed
            // on the next line.
            Assert.Contains("IND. PRESENTE\nio\nvado\n-o\n", screen);
            Assert.Contains("IND. PASSATO PROSSIMO\nsono andato/a\nsei andato/a\nè andato/a\nsiamo andati/e\n", screen);

            app.Do("back");
            app.Do("menu Settings");
            // The dash setting is toggled before the reflexive verb is opened; the forms checked
            // below appear without a stem dash.
            app.Do("tap Toggle dash");
            app.Do("menu Browse");
            screen = Open(app, "lavarsi", "IND. PRESENTE");
            Assert.Contains("io\nmi lavo\n-o\ntu\nti lavi\n", screen);
            // Compound reflexive forms show the essere and the avere variant side by side,
            // separated by a padded bar.
            Assert.Contains("mi sono lavato/a  |  ho lavato\n", screen);
            Assert.Contains("IMPERATIVO ... (PRO Version only)", app.Do("tab IMPERATIVO"));
        }

        [Fact]
        public void BoughtDictionariesEachBuildEveryTabAndShowUnderTheirLanguage()
        {
            var app = new AppSession();
            // Two dictionary products are marked owned; the RESTORE tap on Add-ons is what brings
            // them into the session.
            InAppBillingImplementation.MarkOwned("it_irregular_verbs_dict_es");
            InAppBillingImplementation.MarkOwned("it_irregular_verbs_dict_fr");
            app.Do("menu Add-ons");
            app.Do("tap RESTORE");
            // The restored session is handed to TabMode rather than a new one, so the purchases
            // still apply when the verb is opened.
            Assert.Contains("tabs: [IND. PRESENTE] | GENERAL | IND. IMPERFETTO | IND. PASSATO REMOTO | IND. FUTURO | IND. CONDIZIONALE | CONG. PRESENTE | CONG. IMPERFETTO | IMPERATIVO\n",
                Open(TabMode(app), "parlare", "IND. PRESENTE"));
            // Each bought dictionary adds a translation under the meaning, prefixed with its
            // language code, with ES listed before FR.
            Assert.Contains("IL SIGNIFICATO\nto speak\nES - hablar\nFR - parler\nLA PREPOSIZIONE\n", app.Do("tab GENERAL"));
        }

        [Fact]
        public void ATappedFormWithHintsOnIsCopiedAndSpokenInItalian()
        {
            var app = new AppSession();
            app.BecomePro();
            // A new session on the same data folder starts the app again, so the PRO state is read
            // back from stored data.
            app = new AppSession(app.DataFolder);
            app.Do("menu Settings");
            app.Do("tap Toggle TTS");
            Open(TabMode(app), "parlare", "CONG. PRESENTE");
            // Tapping the dashed form copies the joined word with no dash, and a toast reports it.
            Assert.Contains("toast: Copied (parliamo)", app.Do("tap parl-iamo"));
            Assert.Equal("parliamo", Clipboard.GetTextAsync().Result);
            // The last spoken entry pairs the text with the Italian locale.
            Assert.Equal(("parliamo", "it_IT"), CrossTextToSpeech.Current.Spoken.Last());
        }

        [Fact]
        public void FavouriteAndNotePerTab()
        {
            var app = TabMode();
            Open(app, "parlare", "IND. FUTURO");
            app.Do("tab IND. PRESENTE");
            // Tapping the empty heart tags the current tab; the screen then shows a filled heart
            // and the asterisk on that tense.
            var screen = app.Do("tap ♡");
            Assert.Contains("❤\nIND. PRESENTE *", screen);
            Assert.Contains("toast: Tagged as favourite", screen);
            // The first time a tab's note editor is opened it is empty.
            Assert.Contains("IND. PRESENTE\neditor: \n", app.Do("tap baseline_create"));
            app.Do("type a casa");
            Assert.Contains("toast: Saved", app.Do("tap Ok"));
            // Another tense of the same verb still shows the empty heart, so favourites are kept
            // per tab.
            Assert.Contains("♡\nIND. PASSATO REMOTO", app.Do("tab IND. PASSATO REMOTO"));

            app.Do("back");
            Open(app, "parlare", "IND. FUTURO");
            // After leaving and reopening the verb, the favourite and the note saved earlier are
            // still on IND. PRESENTE.
            Assert.Contains("❤\nIND. PRESENTE *", app.Do("tab IND. PRESENTE"));
            Assert.Contains("IND. PRESENTE\neditor: a casa\n", app.Do("tap baseline_create"));
            app.Do("tap Cancel");
            Assert.Contains("toast: Untagged as favourite", app.Do("tap ❤"));
        }

        [Fact]
        public void ASelectedGerundOpensOnGeneralAndIsBuiltOnce()
        {
            var app = TabMode();
            // GERUNDIO is not a tab, so the view opens on GENERAL; the empty error list checks
            // that building the pages raised nothing.
            Assert.Contains("tabs: [GENERAL] | IND. PRESENTE | IND. IMPERFETTO", Open(app, "parlare", "GERUNDIO"));
            Assert.Empty(app.Loop.Errors);
        }
    }
}
