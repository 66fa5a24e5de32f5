using System.Linq;
using Plugin.TextToSpeech;
using veldeTec.Platform;
using veldeTec.ViewModels;
using veldeTec.Views;
using Xamarin.Essentials;
using Xunit;

namespace veldeTec.Tests
{
    public class TabsTests
    {
        // Tab mode as Browse opens it (ItemsPage), on the current NavigationPage.
        static string Open(AppSession app, string inf, string tense)
        {
            var c = app.Wait(App.service.GetQryResult("SELECT * FROM Counter WHERE Inf='" + inf + "' AND Name='" + tense + "' AND Type='0'"))[0];
            Screen.Top.Navigation.PushAsync(new TabbedPageBreakdown(new TabbedPageViewModelBreakdown(c)));
            app.Loop.WaitIdle();
            return app.Show();
        }

        [Fact]
        public void TabsOfARegularAnIrregularAndAnRsiVerb()
        {
            var app = new AppSession();
            app.Do("menu Settings");
            app.Do("menu About");
            var screen = Open(app, "parlare", "IND. FUTURO");
            Assert.Contains("tabs: [IND. FUTURO] | GENERAL | IND. PRESENTE | IND. IMPERFETTO | IND. PASSATO REMOTO | IND. CONDIZIONALE | CONG. PRESENTE | CONG. IMPERFETTO | IMPERATIVO\n", screen);
            Assert.Contains("IND. FUTURO *\nio\nparl-erò\n-erò\ntu\nparl-erai\n-erai\n", screen);
            Assert.Contains("IND. FUTURO ANTERIORE\navrò parlato\navrai parlato\n", screen);
            Assert.Contains("INFINITIVO\nparl-are\n-are\nPARTICIPIO *\nparl-ato\n-ato\nGERUNDIO *\nparl-ando\n-ando\nL' AUSILIARIO\navere\nIL SIGNIFICATO\nto speak\nLA PREPOSIZIONE\n... (PRO Version only)", app.Do("tab GENERAL"));
            Assert.Contains("CONG. PRESENTE ... (PRO Version only)", app.Do("tab CONG. PRESENTE"));

            screen = Open(app, "andare", "IND. PRESENTE");
            Assert.Contains("tabs: [IND. PRESENTE] | GENERAL | IND. IMPERFETTO", screen);
            Assert.Contains("IND. PRESENTE\nio\nvado\n-o\n", screen);
            Assert.Contains("IND. PASSATO PROSSIMO\nsono andato/a\nsei andato/a\nè andato/a\nsiamo andati/e\n", screen);

            app.Do("menu Settings");
            app.Do("tap Toggle dash");
            screen = Open(app, "lavarsi", "IND. PRESENTE");
            Assert.Contains("io\nmi lavo\n-o\ntu\nti lavi\n", screen);
            Assert.Contains("mi sono lavato/a  |  ho lavato\n", screen);
            Assert.Contains("IMPERATIVO ... (PRO Version only)", app.Do("tab IMPERATIVO"));
        }

        [Fact]
        public void ATappedFormWithHintsOnIsCopiedAndSpokenInItalian()
        {
            var app = new AppSession();
            app.BecomePro();
            app.Do("menu Settings");
            app.Do("tap Toggle TTS");
            Open(app, "parlare", "CONG. PRESENTE");
            Assert.Contains("toast: Copied (parliamo)", app.Do("tap parl-iamo"));
            Assert.Equal("parliamo", Clipboard.GetTextAsync().Result);
            Assert.Equal(("parliamo", "it_IT"), CrossTextToSpeech.Current.Spoken.Last());
        }

        [Fact]
        public void FavouriteAndNotePerTab()
        {
            var app = new AppSession();
            app.Do("menu About");
            Open(app, "parlare", "IND. FUTURO");
            app.Do("tab IND. PRESENTE");
            var screen = app.Do("tap ♡");
            Assert.Contains("❤\nIND. PRESENTE *", screen);
            Assert.Contains("toast: Tagged as favourite", screen);
            Assert.Contains("IND. PRESENTE\neditor: \n", app.Do("tap baseline_create"));
            app.Do("type a casa");
            Assert.Contains("toast: Saved", app.Do("tap Ok"));
            Assert.Contains("♡\nIND. PASSATO REMOTO", app.Do("tab IND. PASSATO REMOTO"));

            app.Do("back");
            Open(app, "parlare", "IND. FUTURO");
            Assert.Contains("❤\nIND. PRESENTE *", app.Do("tab IND. PRESENTE"));
            Assert.Contains("IND. PRESENTE\neditor: a casa\n", app.Do("tap baseline_create"));
            app.Do("tap Cancel");
            Assert.Contains("toast: Untagged as favourite", app.Do("tap ❤"));
        }

        [Fact]
        public void ASelectedGerundOpensOnGeneralAndIsBuiltOnce()
        {
            var app = new AppSession();
            app.Do("menu About");
            Assert.Contains("tabs: [GENERAL] | IND. PRESENTE | IND. IMPERFETTO", Open(app, "parlare", "GERUNDIO"));
            Assert.Empty(app.Loop.Errors);
        }
    }
}
