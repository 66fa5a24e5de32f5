/*
 * Exercises the detail page for a single tense reached from Browse. The tests cover the table and
 * the label spans that split each form, folding sections, irregular forms, and the gerund and
 * participle pages. They also cover favourites at tense and form level with the basic limit,
 * notes, copy, share and email, and the view count shown from History. Browse visits Settings
 * before Browse, and Open searches for a verb and taps its "infinitive tense" row. Parts reads the
 * span texts of a named label on the top page, so a test can check which piece of a form is
 * regular and which is irregular.
 */
using System.Linq;
using Plugin.InAppBilling;
using veldeTec.Platform;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace veldeTec.Tests
{
    public class DetailTests
    {
        /// <summary>Settings visited once (it writes Browse's search switches), then Browse.</summary>
        static AppSession Browse(AppSession app = null)
        {
            // A caller may pass a session it has already set up, as the Pro test does, so its
            // Profile changes are in place before Settings and Browse run.
            app = app ?? new AppSession();
            app.Do("menu Settings");
            app.Do("menu Browse");
            return app;
        }

        /// <summary>In Browse, types the verb and taps its tense row.</summary>
        static string Open(AppSession app, string inf, string tense)
        {
            app.Do("type " + inf);
            // Rows in Browse are labelled by the infinitive and the tense, so the tap text joins
            // the two with a space.
            return app.Do("tap " + inf + " " + tense);
        }

        /// <summary>
        /// Casts the named element to Label and returns the text of each span in its FormattedText.
        /// It throws when the top page has no label of that name.
        /// </summary>
        static string[] Parts(string label) =>
            ((Label)Screen.Top.FindByName(label)).FormattedText.Spans.Select(s => s.Text).ToArray();

        [Fact]
        public void ARegularTenseShowsItsTableAndSections()
        {
            var app = new AppSession();
            // The Spanish dictionary is owned from the start, so the meaning section can show its
            // ES line later.
            InAppBillingImplementation.MarkOwned("it_irregular_verbs_dict_es");
            app.BecomePro();
            app.Do("menu Profile");
            // Both Profile switches are tapped before Browse opens the tense, so their new state
            // governs how the detail page first folds its sections.
            app.Do("tap Toggle l'ausiliario");
            app.Do("tap Toggle il significato");
            var screen = Open(Browse(app), "parlare", "IND. PRESENTE");
            Assert.Contains("== parlare ==", screen);
            // Each pronoun is followed by its full form, then by its ending on a separate line,
            // for example io, parlo, o.
            Assert.Contains("INFINITIVO\nparlare\nGERUNDIO\nparlando\nPARTICIPIO\nparlato\n  - IND. PRESENTE\nio\nparlo\no\ntu\nparli\ni\n", screen);
            // For a regular form the stem and the ending fill the first two spans and the last two
            // stay empty. The irregular test below shows the opposite layout.
            Assert.Equal(new[] { "parl", "o", "", "" }, Parts("lp1a"));
            // Profile's switches, both off, fold the auxiliary and the meaning.
            Assert.Contains("  +  L' AUSILIARIO\n  +  IL SIGNIFICATO\n  +  LA PREPOSIZIONE\n", screen);
            app.Do("tap L' AUSILIARIO");
            // Opening both sections shows the auxiliary, the English meaning and the line from the
            // owned ES dictionary.
            Assert.Contains("  -  L' AUSILIARIO\navere\n  -  IL SIGNIFICATO\nto speak\nES - hablar\n", app.Do("tap IL SIGNIFICATO"));
            Assert.Contains("  -  LA PREPOSIZIONE\ndi / con / a\n", app.Do("tap LA PREPOSIZIONE"));
            Assert.Contains("L' ESEMPIO\nparlare di musica con un amico\n", app.Do("tap L' ESEMPIO"));
            // Pro and online, the vendor server's grammar blocks stand for the shipped text.
            Assert.Contains("  -  LA GRAMMATICA\nindicativo presente: formazione\n", app.Do("tap LA GRAMMATICA"));
        }

        [Fact]
        public void AnIrregularTenseShowsItsIrregularPartsAndForms()
        {
            var app = Browse();
            var screen = Open(app, "fare", "IND. PRESENTE");
            Assert.Contains("GERUNDIO\nfacendo\nPARTICIPIO\nfatto\n", screen);
            Assert.Contains("io\nfaccio\no\n", screen);
            // Irregular forms fill the last two spans. "facci" takes the ending "o", while "fanno"
            // is irregular as a whole and has no separate ending.
            Assert.Equal(new[] { "", "", "facci", "o" }, Parts("lp1a"));
            Assert.Equal(new[] { "", "", "fanno", "" }, Parts("lp6a"));
            // Checks that the first span of the gerund label is set in italics.
            Assert.Equal(FontAttributes.Italic, ((Label)Screen.Top.FindByName("lbGGerundio")).FormattedText.Spans[0].FontAttributes);
            // Without Pro, tapping LA PREPOSIZIONE gives a toast instead of opening the section.
            Assert.Contains("toast: PRO version only", app.Do("tap LA PREPOSIZIONE"));
            // The basic edition shows the grammar text that ships with the app, starting "(T1) Il
            // presente".
            Assert.Contains("LA GRAMMATICA\n(T1) Il presente", app.Do("tap LA GRAMMATICA"));
        }

        [Fact]
        public void GerundioAndParticipioShowOneFormAndTheirGrammar()
        {
            var app = Browse();
            var screen = Open(app, "parlare", "GERUNDIO");
            // A gerund page shows one form and its ending instead of six persons, and it has no
            // example section.
            Assert.Contains("  - GERUNDIO\nparlando\nando\n  -  L' AUSILIARIO\navere\n", screen);
            Assert.DoesNotContain("L' ESEMPIO", screen);
            Assert.Contains("compound tense = avere/essere + participio\nprogressive tense = stare + gerundio", app.Do("tap LA GRAMMATICA"));

            app.Do("back");
            // "back" returns to the Browse results, so the essere search replaces the earlier one.
            screen = Open(app, "essere", "PARTICIPIO");
            Assert.Contains("  - PARTICIPIO\nstato\nuto\n", screen);
            // stato is irregular as a whole, so it sits in the third span alone.
            Assert.Equal(new[] { "", "", "stato", "" }, Parts("lp1a"));
            Assert.Contains("L' AUSILIARIO\nessere\n", screen);
        }

        [Fact]
        public void TheHeartTagsATenseAndTheOldestFavouriteGoesOverTheLimit()
        {
            var app = Browse();
            Open(app, "parlare", "IND. PRESENTE");
            // The toolbar heart tags the whole tense.
            var screen = app.Do("tap ♡");
            Assert.Contains("toolbar: ❤\n", screen);
            Assert.Contains("toast: Tagged as favourite", screen);
            app.Do("back");
            Assert.Contains("toolbar: ❤\n", app.Do("tap parlare IND. PRESENTE"));
            screen = app.Do("tap ❤");
            Assert.Contains("toolbar: ♡\n", screen);
            Assert.Contains("toast: Untagged as favourite", screen);
            app.Do("back");

            // The basic edition keeps six favourites: the seventh tag drops the oldest.
            var tenses = new[] { "IND. PRESENTE", "IND. IMPERFETTO", "IND. PASSATO REMOTO", "IND. FUTURO", "IND. CONDIZIONALE", "GERUNDIO", "PARTICIPIO" };
            // The earlier tag was removed, so these seven become the only favourites. The seventh
            // tag pushes out IND. PRESENTE, the first of them.
            foreach (var tense in tenses)
                foreach (var c in new[] { "tap parlare " + tense, "tap ♡", "back" })
                    app.Do(c);
            screen = app.Do("menu Favourites");
            Assert.DoesNotContain("row: parlare IND. PRESENTE", screen);
            // Each remaining row reads "Tagged on" followed by its date.
            Assert.All(tenses.Skip(1), t => Assert.Contains("row: parlare " + t + " Tagged on", screen));
        }

        [Fact]
        public void TappingAPronounOrCaptionTagsThatFormAsAFavourite()
        {
            var app = Browse();
            Open(app, "parlare", "IND. PRESENTE");
            // Tapping a pronoun tags only that form. A ❤ line then appears after the form's
            // ending.
            var screen = app.Do("tap noi");
            Assert.Contains("toast: Tagged as favourite: parliamo", screen);
            Assert.Contains("noi\nparliamo\niamo\n❤\n", screen);
            // Tapping the GERUNDIO caption tags the gerund form in the same way.
            app.Do("tap GERUNDIO");

            app.Do("back");
            // Reopening the tense shows that both marks were stored and are not only drawn on the
            // page.
            screen = app.Do("tap parlare IND. PRESENTE");
            Assert.Contains("GERUNDIO\nparlando\n❤\n", screen);
            Assert.Contains("noi\nparliamo\niamo\n❤\n", screen);
            screen = app.Do("tap noi");
            Assert.Contains("toast: Untagged as favourite: parliamo", screen);
            // After the untag the ❤ line is gone, and voi follows the ending directly.
            Assert.Contains("noi\nparliamo\niamo\nvoi", screen);
            screen = app.Do("menu Favourites");
            // The caption tag is listed in Favourites as a GERUNDIO row, and the untagged parliamo
            // no longer appears.
            Assert.Contains("row: parlare GERUNDIO Tagged on ", screen);
            Assert.DoesNotContain("parliamo", screen);
        }

        [Fact]
        public void TheNoteOfATenseIsSavedCancelledAndBlanked()
        {
            var app = Browse();
            Open(app, "parlare", "IND. PRESENTE");
            // The editor opens empty for a tense with no note. Ok with unchanged text reports "(no
            // change)" instead of saving.
            Assert.Contains("editor: \n", app.Do("tap ✐"));
            Assert.Contains("toast: (no change)", app.Do("tap Ok"));
            app.Do("tap ✐");
            app.Do("type ricordare -iamo");
            Assert.Contains("toast: Saved", app.Do("tap Ok"));
            // The saved note is listed in Notes together with its tense and a "Last on" date.
            Assert.Contains("row: parlare IND. PRESENTE ricordare -iamo Last on ", app.Do("menu Notes"));
            app.Do("menu Browse");
            // Back on the parlare page, the editor holds the saved note.
            Assert.Contains("editor: ricordare -iamo\n", app.Do("tap ✐"));
            Assert.Contains("toast: Cancelled", app.Do("tap Cancel"));
            app.Do("tap ✐");
            // Empty text followed by Ok saves a blank note, and the editor then reopens empty.
            app.Do("type ");
            Assert.Contains("toast: Saved", app.Do("tap Ok"));
            Assert.Contains("editor: \n", app.Do("tap ✐"));
        }

        [Fact]
        public void TheTenseIsCopiedSharedAndEmailed()
        {
            var app = Browse();
            Open(app, "parlare", "IND. PRESENTE");
            Assert.Contains("toast: Copied to clipboard", app.Do("tap Copy to clipboard"));
            var text = Clipboard.GetTextAsync().Result;
            // The copied text ends with blocks for the infinitive, the tense, the gerund and the
            // participle. Each block is a heading, its forms and a blank line. Anything before
            // these blocks is not checked.
            Assert.EndsWith("\nINFINITIVO\nparlare\n\nIND. PRESENTE\nparlo\nparli\nparla\nparliamo\nparlate\nparlano\n\nGERUNDIO\nparlando\n\nPARTICIPIO\nparlato\n", text);
            Assert.Contains("toast: Ready to share", app.Do("tap Share"));
            // Last is used here because the recorded requests are not cleared in this test.
            Assert.Equal(text, Share.Requests.Last().Text);
            Assert.Contains("toast: Ready to email", app.Do("tap Email"));
            Assert.Equal(text, Email.Messages.Last().Body);
            // The email subject ends with the infinitive.
            Assert.EndsWith(" parlare", Email.Messages.Last().Subject);
        }

        [Fact]
        public void TheViewsCountComesFromHistory()
        {
            var app = Browse();
            app.Do("type parlare");
            // Three visits to the same tense, each opened from the results and left with back.
            for (int k = 0; k < 3; k++)
            {
                app.Do("tap parlare IND. PRESENTE");
                app.Do("back");
            }
            app.Do("menu History");
            // The detail page opened from History shows the count of those three visits.
            Assert.Contains("Views: 3", app.Do("tap parlare IND. PRESENTE"));
        }
    }
}
