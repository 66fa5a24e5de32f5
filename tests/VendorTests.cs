/*
 * Runs app sessions against a VendorServer that records each post by file name and form fields and
 * serves version numbers and counter rows. Each test owns its server, starts a session on it,
 * usually taps [UPDATE] in Settings, and checks both the screen text and the recorded posts. The
 * tests cover the startup device report, updating with no connection, the basic edition's update
 * limit, store and oldest-supported version checks, a PRO download, the update icon, and the
 * server's extra text sections.
 */
using System.Linq;
using veldeTec.Platform;
using Xamarin.Essentials;
using Xunit;

namespace veldeTec.Tests
{
    public class VendorTests
    {
        [Fact]
        public void TheAppStartPostsTheDeviceReportWithTheToken()
        {
            // The server is disposed when the test ends.
            using var vendor = new VendorServer();
            // Constructing the session is enough to send the startup report; the instance itself
            // is not kept.
            new AppSession(vendor: vendor);
            // Single fails if the report was posted zero times or more than once.
            var report = vendor.Posts.Single(p => p.File == "DiscoverDeviceInfo.php").Form;
            Assert.Equal(App.aotk, report["AppUid"]);
            Assert.Equal("0", report["InstallVersion"]);
            Assert.Equal(DeviceInfo.Model, report["Model"]);
        }

        [Fact]
        public void UpdateWithoutConnectionSaysSo()
        {
            using var vendor = new VendorServer();
            var app = new AppSession(vendor: vendor);
            app.Do("menu Settings");
            // NetworkAccess is static, so the finally block puts it back for the tests that run
            // after this one.
            Connectivity.NetworkAccess = NetworkAccess.None;
            try { Assert.Contains("toast: No internet connection is available", app.Do("tap [UPDATE]")); }
            finally { Connectivity.NetworkAccess = NetworkAccess.Internet; }
            // No post with mode "1" means the update request never reached the server while
            // offline.
            Assert.DoesNotContain(vendor.Posts, p => p.File == "_it-IT_readTable2.php" && p.Form["mode"] == "1");
        }

        [Fact]
        public void TheBasicEditionGetsTheExpiredMessageAndTheThrottleHoldsAfterTheMaximum()
        {
            using var vendor = new VendorServer();
            var app = new AppSession(vendor: vendor);
            app.Do("menu Settings");
            // Each of the first updateTrckCountMaxB taps shows the expiry message and still posts
            // a request; with a maximum of 3, four taps give three posts.
            for (int i = 0; i < App.updateTrckCountMaxB; i++)
                Assert.Contains("Complimentary update expired\nPlease upgrade to PRO version", app.Do("tap [UPDATE]"));
            Assert.Contains("More? Upgrade to the PRO version today!", app.Do("tap [UPDATE]"));
            Assert.Equal(App.updateTrckCountMaxB, vendor.Posts.Count(p => p.File == "_it-IT_readTable2.php" && p.Form["mode"] == "1"));
        }

        [Fact]
        public void AnAppOlderThanTheStoresIsToldSoAndOneBelowTheOldestSupportedIsRefused()
        {
            using var vendor = new VendorServer();
            // The store reports version "1.1", and the basic session answers with the new-version
            // notice.
            vendor.StoreVersion = "1.1";
            var app = new AppSession(vendor: vendor);
            app.Do("menu Settings");
            Assert.Contains("* New version now in store *", app.Do("tap [UPDATE]"));
            vendor.OldestSupported = "1.1";
            app.BecomePro();
            // After the oldest supported version is also set to "1.1", the app is restarted as PRO
            // on the same folder, and the update is refused.
            app = new AppSession(app.DataFolder, vendor: vendor);
            app.Do("menu Settings");
            Assert.Contains("Version no longer supported\nContact us for more info", app.Do("tap [UPDATE]"));
        }

        [Fact]
        public void AProInstallDownloadsTheNewRows()
        {
            using var vendor = new VendorServer();
            var app = new AppSession(vendor: vendor);
            app.BecomePro();
            app.Do("menu Settings");
            Assert.Contains("Update successful", app.Do("tap [UPDATE]"));
            // Wait blocks on the asynchronous query; a row count equal to the server's counters
            // means every server row was stored.
            var rows = app.Wait(App.service.GetQryResult("SELECT * FROM Counter"));
            Assert.Equal(vendor.Counters.Count, rows.Count);
            Assert.Contains(rows, c => c.Inf == "cantare" && c.Name == "IND. PRESENTE" && c.P3 == "canta");
        }
    
        [Fact]
        public void TheUpdateIconShowsWhileTheServerHoldsMoreRowsAndPointsToSettings()
        {
            var app = new AppSession();
            Assert.Contains("toast: UPDATE available ≡ > SETTINGS", app.Do("tap baseline_update"));

            using var vendor = new VendorServer();
            vendor.Counters.RemoveAll(c => c.Inf == "cantare");
            // With the "cantare" rows removed, the server holds no more rows than the app, so the
            // icon is not shown.
            Assert.DoesNotContain("baseline_update", new AppSession(vendor: vendor).Show());
        }

        [Fact]
        public void TheServersExtrasShowAsSectionsOfTheDetailAndTabPages()
        {
            var app = new AppSession();
            app.Do("menu Settings");
            // Settings is visited before Browse, as TabMode does.
            app.Do("menu Browse");
            app.Do("type parlare");
            app.Do("tap parlare IND. PRESENTE");
            // The classic detail page and the tab page each show a different extra text under the
            // same APPROFONDIMENTI heading.
            Assert.Contains("Altri esempi di parlare.", app.Do("tap APPROFONDIMENTI"));
            app.Do("back");
            app.Do("menu Profile");
            app.Do("tap classic/multi-tab");
            app.Do("menu Browse");
            app.Do("tap parlare IND. PRESENTE");
            Assert.Contains("Una frase con parlare.", app.Do("tap APPROFONDIMENTI"));
        }
    }
}
