using System;
using System.Collections.Generic;
using System.Linq;
using veldeTec.Misc;
using veldeTec.Models;
using veldeTec.Platform;
using veldeTec.ViewModels;
using veldeTec.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace veldeTec.Tests
{
    public class DetailTests
    {
        /// <summary>Opens a verb's tense as Browse does (ItemsPage.xaml.cs 400-565) and gives the screen.</summary>
        static string Open(AppSession app, string inf, string tense)
        {
            List<Counter> Rows(string i, string n, string t) =>
                app.Wait(App.service.GetQryResult("SELECT * FROM COUNTER WHERE Inf = '" + i + "' AND Name = '" + n + "' AND Type = '" + t + "' ORDER BY Inf"));
            var model = inf.EndsWith("are") ? "(abitare)" : inf.EndsWith("ire") ? "(dormire)" : "(credere)";
            var g = Rows(inf, "GERUNDIO", "0")[0];
            var p = Rows(inf, "PARTICIPIO", "0")[0];
            var vm = new ItemDetailViewModel(Rows(inf, tense, "0")[0], Rows(inf, tense, "1"), Rows(model, tense, "0")[0],
                (g.IsIrreg == 1 ? "!" : "") + g.P1, (p.IsIrreg == 1 ? "!" : "") + p.P1,
                g.P6 + "|" + g.P5 + "|" + g.P4 + "|" + g.P3 + "|" + g.P2, p.P6, p.P5);
            ((NavigationPage)((FlyoutPage)Application.Current.MainPage).Detail).PushAsync(new ItemDetailPage(vm));
            Driver.Settle();
            return app.Show();
        }

        static string[] Parts(string label) =>
            ((Label)Screen.Top.FindByName(label)).FormattedText.Spans.Select(s => s.Text).ToArray();

        static List<Item> Items(AppSession app, string where) =>
            app.Wait(App.serviceItems.GetQryResult("SELECT * FROM Item WHERE " + where));

        [Fact]
        public void ARegularTenseShowsItsTableAndSections()
        {
            var app = new AppSession();
            Preferences.Set("comrentetecivEs1_IsUnlockDictEs", true);
            Preferences.Set("comrentetecivEs1_IsVosotros", true);
            Preferences.Set("comrentetecivEs1_IsPrepo", true);
            var screen = Open(app, "parlare", "IND. PRESENTE");
            Assert.Contains("== parlare ==", screen);
            Assert.Contains("INFINITIVO\nparlare\nGERUNDIO\nparlando\nPARTICIPIO\nparlato\n  - IND. PRESENTE\nio\nparlo\no\ntu\nparli\ni\n", screen);
            Assert.Equal(new[] { "parl", "o", "", "" }, Parts("lp1a"));
            Assert.Contains("L' AUSILIARIO\navere\n  -  IL SIGNIFICATO\nto speak\nES - hablar\n", screen);
            Assert.Contains("  +  L' AUSILIARIO\n  -  IL SIGNIFICATO", app.Do("tap L' AUSILIARIO"));
            Assert.Contains("L' ESEMPIO\nparlare di musica con un amico\n", app.Do("tap L' ESEMPIO"));
            Assert.Contains("toast: PRO version only", app.Do("tap LA PREPOSIZIONE"));
            Assert.Contains("LA GRAMMATICA\n(T1) Il presente", app.Do("tap LA GRAMMATICA"));
        }

        [Fact]
        public void AnIrregularTenseShowsItsIrregularPartsAndForms()
        {
            var app = new AppSession();
            var screen = Open(app, "fare", "IND. PRESENTE");
            Assert.Contains("GERUNDIO\nfacendo\nPARTICIPIO\nfatto\n", screen);
            Assert.Contains("io\nfaccio\no\n", screen);
            Assert.Equal(new[] { "", "", "facci", "o" }, Parts("lp1a"));
            Assert.Equal(new[] { "", "", "fanno", "" }, Parts("lp6a"));
            Assert.Equal(FontAttributes.Italic, ((Label)Screen.Top.FindByName("lbGGerundio")).FormattedText.Spans[0].FontAttributes);
        }

        [Fact]
        public void GerundioAndParticipioShowOneFormAndTheirGrammar()
        {
            var app = new AppSession();
            Preferences.Set("comrentetecivEs1_IsVosotros", true);
            var screen = Open(app, "parlare", "GERUNDIO");
            Assert.Contains("  - GERUNDIO\nparlando\nando\n  -  L' AUSILIARIO\navere\n", screen);
            Assert.DoesNotContain("L' ESEMPIO", screen);
            Assert.Contains("compound tense = avere/essere + participio\nprogressive tense = stare + gerundio", app.Do("tap LA GRAMMATICA"));

            screen = Open(app, "essere", "PARTICIPIO");
            Assert.Contains("  - PARTICIPIO\nstato\nuto\n", screen);
            Assert.Equal(new[] { "", "", "stato", "" }, Parts("lp1a"));
            Assert.Contains("L' AUSILIARIO\nessere\n", screen);
        }

        [Fact]
        public void TheHeartTagsATenseAndTheOldestFavouriteGoesOverTheLimit()
        {
            var app = new AppSession();
            Open(app, "parlare", "IND. PRESENTE");
            var screen = app.Do("tap ♡");
            Assert.Contains("toolbar: ❤\n", screen);
            Assert.Contains("toast: Tagged as favourite", screen);
            app.Do("back");
            Assert.Contains("toolbar: ❤\n", Open(app, "parlare", "IND. PRESENTE"));
            screen = app.Do("tap ❤");
            Assert.Contains("toolbar: ♡\n", screen);
            Assert.Contains("toast: Untagged as favourite", screen);
            Assert.Empty(Items(app, "Type = '1'"));

            var tenses = new[] { "IND. PRESENTE", "IND. IMPERFETTO", "IND. FUTURO", "IND. CONDIZIONALE", "CONG. PRESENTE", "CONG. IMPERFETTO" };
            for (int k = 0; k < tenses.Length; k++)
                app.Wait(App.serviceItems.AddNewItem(new Item { Inf = "avere", Name = tenses[k], Type = "1", LastAccess = DateTime.Now.AddDays(k - 10) }));
            app.Do("tap ♡");
            var left = Items(app, "Type = '1'");
            Assert.DoesNotContain(left, i => i.Inf == "avere" && i.Name == "IND. PRESENTE");
            Assert.Equal(6, left.Count);
            Assert.Contains(left, i => i.Inf == "parlare");
        }

        [Fact]
        public void TappingAPronounOrCaptionTagsThatFormAsAFavourite()
        {
            var app = new AppSession();
            Open(app, "parlare", "IND. PRESENTE");
            var screen = app.Do("tap noi");
            Assert.Contains("toast: Tagged as favourite: parliamo", screen);
            Assert.Contains("noi\nparliamo\niamo\n❤\n", screen);
            app.Do("tap GERUNDIO");
            var rows = Items(app, "Type = '3' ORDER BY Notes");
            Assert.Equal(new[] { "G0 GERUNDIO parlando", "P4 IND. PRESENTE parliamo" }, rows.Select(i => i.Notes + " " + i.Name + " " + i.IconNotes));

            app.Do("back");
            screen = Open(app, "parlare", "IND. PRESENTE");
            Assert.Contains("GERUNDIO\nparlando\n❤\n", screen);
            Assert.Contains("noi\nparliamo\niamo\n❤\n", screen);
            screen = app.Do("tap noi");
            Assert.Contains("toast: Untagged as favourite: parliamo", screen);
            Assert.Contains("noi\nparliamo\niamo\nvoi", screen);
        }

        [Fact]
        public void TheNoteOfATenseIsSavedCancelledAndBlanked()
        {
            var app = new AppSession();
            Open(app, "parlare", "IND. PRESENTE");
            Assert.Contains("editor: \n", app.Do("tap ✐"));
            Assert.Contains("toast: (no change)", app.Do("tap Ok"));
            app.Do("tap ✐");
            app.Do("type ricordare -iamo");
            Assert.Contains("toast: Saved", app.Do("tap Ok"));
            Assert.Contains("editor: ricordare -iamo\n", app.Do("tap ✐"));
            Assert.Contains("toast: Cancelled", app.Do("tap Cancel"));
            app.Do("tap ✐");
            app.Do("type ");
            Assert.Contains("toast: Saved", app.Do("tap Ok"));
            var notes = app.Wait(new util().GetNotes("parlare", "IND. PRESENTE"));
            Assert.Equal(new[] { "", "ricordare -iamo" }, notes.Select(n => n.Notes));
        }

        [Fact]
        public void TheTenseIsCopiedSharedAndEmailed()
        {
            var app = new AppSession();
            Open(app, "parlare", "IND. PRESENTE");
            Assert.Contains("toast: Copied to clipboard", app.Do("tap Copy to clipboard"));
            var text = Clipboard.GetTextAsync().Result;
            Assert.EndsWith("\nINFINITIVO\nparlare\n\nIND. PRESENTE\nparlo\nparli\nparla\nparliamo\nparlate\nparlano\n\nGERUNDIO\nparlando\n\nPARTICIPIO\nparlato\n", text);
            Assert.Contains("toast: Ready to share", app.Do("tap Share"));
            Assert.Equal(text, Share.Requests.Last().Text);
            Assert.Contains("toast: Ready to email", app.Do("tap Email"));
            Assert.Equal(text, Email.Messages.Last().Body);
            Assert.EndsWith(" parlare", Email.Messages.Last().Subject);
        }

        [Fact]
        public void TheViewsCountComesFromHistory()
        {
            var app = new AppSession();
            for (int k = 0; k < 3; k++)
                app.Wait(App.serviceItems.AddNewItem(new Item { Inf = "parlare", Name = "IND. PRESENTE", Type = "0", LastAccess = DateTime.Now }));
            Assert.Contains("Views: 3", Open(app, "parlare", "IND. PRESENTE"));
        }
    }
}
