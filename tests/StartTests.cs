/*
 * Starts AppSession in several setups and checks the first page, the About, Profile, Settings and
 * Verbs + prepositions pages, and what survives a restart. A restart is a new AppSession on the
 * previous session's DataFolder. The second session then reads the preferences and stored data
 * that the first one wrote.
 */
using System.Linq;
using veldeTec.Platform;
using veldeTec.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace veldeTec.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsToTheMenuWithTheTokenKeptInPreferences()
        {
            new AppSession();
            var main = Assert.IsType<MainPage>(Application.Current.MainPage);
            // MainPage's flyout is a ContentPage whose content is a ListView of HomeMenuItem. The
            // casts throw if the page is built any other way.
            var entries = ((ListView)((ContentPage)main.Flyout).Content).ItemsSource.Cast<Models.HomeMenuItem>().Select(m => m.Title).ToList();
            Assert.Contains("About", entries);
            Assert.Contains("Settings", entries);
            // The key joins the package name and the version with an underscore. App.aotk must be
            // stored under that key in both Preferences and SecureStorage.
            var key = AppInfo.PackageName + "_" + AppInfo.VersionString;
            Assert.Equal(App.aotk, Preferences.Get(key, ""));
            Assert.Equal(App.aotk, SecureStorage.GetAsync(key).Result);
        }

        [Fact]
        public void ShowsIncompatibleWhenSecureStorageThrows()
        {
            // When SecureStorage fails, the app starts on the Incompatible page instead of
            // MainPage.
            new AppSession(noSecureStorage: true);
            Assert.IsType<Incompatible>(Application.Current.MainPage);
            Assert.Contains("== WARNING ==", Screen.Render());
        }

        [Fact]
        public void AboutShowsEditionVersionInstallDateAndLearnMoreOpensUriA()
        {
            var app = new AppSession();
            var screen = app.Do("menu About");
            Assert.Contains("BASIC EDITION Version " + AppInfo.VersionString, screen);
            // The install date is read from Preferences and formatted the way the page shows it.
            // DateTime.MinValue is the fallback when the key is missing.
            Assert.Contains("Installed on " + string.Format("{0:ddd MMM dd yyyy HH:mm:ss}", Preferences.Get("comrentetecivEs1InitDbDate", System.DateTime.MinValue)), screen);
            Assert.Contains("opened: " + App.uriA, app.Do("tap Learn more"));
        }

        [Fact]
        public void ProfileSwitchesPersistAndTheBasicLocksHold()
        {
            var app = new AppSession();
            app.Do("menu Profile");
            app.Do("tap classic/multi-tab");
            app.Do("tap VERB GROUP");
            // The tab-mode preference is read straight after the taps, so the switch must write it
            // at once.
            Assert.True(Preferences.Get("comrentetecivEs1_IsTabMode", false));
            Assert.Contains("opened: " + App.uriB, app.Do("tap FEEDBACK"));

            // The second session must show the switch that the first one saved.
            var again = new AppSession(app.DataFolder);
            var screen = again.Do("menu Profile");
            Assert.Contains("shows selected or all tenses\nswitch: on\n", screen);
            // Basic edition: -are stays open under VERB GROUP, the other groups are locked on.
            Assert.Contains("Group 1: -are verbs\nswitch: on\n", screen);
            Assert.Contains("Group 2: -ere verbs\nswitch: on (locked)", screen);
            Assert.Contains("expand/collapse dictionary\nswitch: off (locked)", screen);
        }

        [Fact]
        public void SettingsSwitchesPersistAndTheUpdateLabelCopiesTheLastUpdate()
        {
            var app = new AppSession();
            app.Do("menu Settings");
            app.Do("tap Optimise");
            // This preference defaults to true when unset, so reading false proves the tap stored
            // it.
            Assert.False(Preferences.Get("comrentetecivEs1_IsOptimiseSearch", true));
            // No update yet: the count is -1.
            var screen = app.Do("tap Check for product update");
            Assert.EndsWith(" (-1)", Clipboard.GetTextAsync().Result);
            // The same copied text is also shown as the toast.
            Assert.Contains("toast: " + Clipboard.GetTextAsync().Result, screen);

            var again = new AppSession(app.DataFolder);
            Assert.Contains("improves accuracy but runs slower\nswitch: off", again.Do("menu Settings"));
            // The basic edition shows a locked switch on the Settings page.
            Assert.Contains("switch: off (locked)", again.Show());
        }

        [Fact]
        public void VerbsAndPrepositionsShowsItsHintAndLinkOpensUriA()
        {
            var app = new AppSession();
            var screen = app.Do("menu Verbs + prepositions");
            Assert.Contains("== VERBO + PREPOSIZIONE ==", screen);
            Assert.Contains("Advanced Filter plus (+) switch", screen);
            Assert.Contains("opened: " + App.uriA, app.Do("tap Tap here for features"));
        }

        [Fact]
        public void TheShippedVerbsAreListedOnceAndARestartKeepsThemAndTheInstallDate()
        {
            var app = new AppSession();
            app.Do("menu Settings");
            app.Do("menu Browse");
            // "*" lists the rows of every verb that ships with the app.
            var verbs = app.Do("type *");
            Assert.Contains("row: essere IND. PRESENTE sono, sei, è, siamo, siete, sono\nrow: essere IND. IMPERFETTO ero", verbs);
            var about = app.Do("menu About");

            var again = new AppSession(app.DataFolder);
            // After the restart the verb list and the About page render exactly as before. The
            // verbs are therefore listed once and the install date is kept.
            Assert.Equal(verbs, again.Do("type *"));
            Assert.Equal(about, again.Do("menu About"));
        }
    }
}
