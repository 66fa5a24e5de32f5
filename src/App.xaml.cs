/*
 * Sets up app-wide static settings and, when the app is constructed, picks its start page. Most
 * limits and links are read from Preferences when the class is first used, with the shown defaults
 * if nothing is stored. The constructor runs an async load that reads a token from SecureStorage,
 * or creates and saves one if none is found. It then copies the token into Preferences and calls
 * DeviceInfo.Discover. An empty token leads to the Incompatible page; otherwise both services are
 * created and MainPage is shown.
 */
using veldeTec.Repositories;
using veldeTec.Services;
using veldeTec.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System;
using System.Threading.Tasks;

namespace veldeTec
{
    public partial class App : Application
    {
        /// <summary>
        /// Assigned only after a token is obtained, so these stay null on the Incompatible path and
        /// until the load finishes.
        /// </summary>
        public static ICountersService service;
        public static IItemsService serviceItems;
        public static Boolean IsAppUpdate = false;
        public static Boolean IsClickUpdateOK = false;
        public static string pageCaller = "M";
        public static string pageCallerSearch = "";
        public static System.Collections.Generic.Dictionary<string, string> webDictUri = new System.Collections.Generic.Dictionary<string, string>();
        public static string Lang = "2";
        public static string aotk = "";
        public static Boolean IsAssert = false;
        public static Boolean IsPro = Preferences.Get("comrentetecivEs1_IsUnlockAdvFeat", false);
        public static Boolean IsZw = false;

        /// <summary>
        /// Each limit has a P (pro) and B (basic) variant; these are read only once per process.
        /// </summary>
        public static int updateSpanP = Preferences.Get("comrentetecivEs1_updateSpanP", 3); // pro 3 days default
        public static int updateSpanB = Preferences.Get("comrentetecivEs1_updateSpanB", 90); // basic 90 days
        public static int updateTrckCountMaxP = Preferences.Get("comrentetecivEs1_updateTrckCountMaxP", 100); // pro
        public static int updateTrckCountMaxB = Preferences.Get("comrentetecivEs1_updateTrckCountMaxB", 10); // basic
        public static int favB = Preferences.Get("comrentetecivEs1_favB", 5);
        public static int favP = Preferences.Get("comrentetecivEs1_favP", 100);
        public static string uriA = "https://" + Preferences.Get("comrentetecivEs1_uriA", "www.vendor.example/en/products/software/app");
        public static string uriB = "https://" + Preferences.Get("comrentetecivEs1_uriB", "www.vendor.example/en/company/contact/");

        public Command LoadAppCommand { get; set; }

        public App()
        {
            InitializeComponent();

            // The start page is chosen once the token load has finished.
            LoadAppCommand = new Command(async () =>
            {
                await ExecuteLoadAppCommand();
                if (aotk=="" || aotk==null)
                {
                    MainPage = new Incompatible();
                }
                else
                {
                    service = new CountersService(new CountersRepository());
                    serviceItems = new ItemsService(new ItemsRepository());
                    MainPage = new MainPage();
                }
            });
            // Execute returns at the lambda's first await, so the constructor can finish before
            // MainPage is set.
            LoadAppCommand.Execute(null);
        }

        protected override void OnStart()
        {

        }

        protected override void OnSleep()
        {
            OnState();
        }

        protected override void OnResume()
        {
            OnState();
        }

        /// <summary>
        /// OnSleep and OnResume both call this, and it does nothing.
        /// </summary>
        protected void OnState()
        {
        }
    
        private async Task ExecuteLoadAppCommand()
        {
            // Package name and version form the key, e.g. "com.x" and "2.0" give "com.x_2.0", so a
            // new version string looks up a different token.
            string appUid = AppInfo.PackageName +"_"+AppInfo.VersionString;
            if (IsAssert)
            {
                DependencyService.Get<IMessage>().ShortAlert("(ExecuteLoadAppCommand) Loading...");
            }
            
            try
            {
                // If this throws, aotk keeps its earlier value, which is "" on first use, and a
                // new token is created below.
                aotk = await SecureStorage.GetAsync(appUid);
            }
            catch (Exception ex)
            {
                // Possible that device doesn't support secure storage on device.
            }
            try
            {
                if (aotk == "" || aotk == null)
                {
                    string guid = Guid.NewGuid().ToString();
                    aotk = guid;
                    await SecureStorage.SetAsync(appUid, guid);
                }
                // The pages read the token from Preferences under the same key.
                Preferences.Set(appUid, aotk);
                new Services.DeviceInfo().Discover(appUid, 0);
            }
            catch (Exception ex)
            {
                // Any failure here resets the token, so the start page becomes Incompatible even
                // if a token was read before.
                aotk = "";
                String message = "Your device does not support secure storage => incompatible with this App";
                DependencyService.Get<IMessage>().LongAlert(message);
            }
        }
    }
}
