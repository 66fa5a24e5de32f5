/*
 * Backs the settings screen. The constructor loads each search and display switch from device
 * preferences and writes the values back. For non-Pro installs it also forces three switches to
 * fixed states and locks them. Each Toggled handler stores the new value under the same preference
 * key the constructor reads. The update button runs OnClickUpdateProduct, which limits how often
 * requests go out using a stored counter and last-success date. It posts install, device and
 * purchase details as a form and stores each Counter the server returns through App.service;
 * ShowQryResults supplies the local row count sent with it.
 */
using veldeTec.Models;
using veldeTec.Services;
using veldeTec.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using DeviceInfo = Xamarin.Essentials.DeviceInfo;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace veldeTec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        /// <summary>
        /// Created at the end of the constructor and set as the BindingContext, after all switch
        /// states are settled.
        /// </summary>
        SettingsViewModel viewModel;

        public SettingsPage()
        {
            InitializeComponent();

            // The fallback for each Get is the switch's current IsToggled value, so a key that was
            // never saved keeps whatever state the page markup gave the switch.
            swIsRegVerbShowDash.IsToggled = Preferences.Get("comrentetecivEs1_IsRegVerbShowDash", swIsRegVerbShowDash.IsToggled);
            swIsRegVerbShowEndingCrossCheck.IsToggled = Preferences.Get("comrentetecivEs1_IsRegVerbShowEndingCrossCheck", swIsRegVerbShowEndingCrossCheck.IsToggled);
            swIsRegVerbConjHints.IsToggled = Preferences.Get("comrentetecivEs1_IsRegVerbConjHints", swIsRegVerbConjHints.IsToggled);//conj hints
            swIsSearchConjForms.IsToggled = Preferences.Get("comrentetecivEs1_IsSearchConjForms", swIsSearchConjForms.IsToggled);
            swIsSearchRegVerbForms.IsToggled = Preferences.Get("comrentetecivEs1_IsSearchRegVerbForms", swIsSearchRegVerbForms.IsToggled);
            swIsSearchInDictionary.IsToggled = Preferences.Get("comrentetecivEs1_IsSearchInDictionary", swIsSearchInDictionary.IsToggled);
            swIsOptimiseSearch.IsToggled = Preferences.Get("comrentetecivEs1_IsOptimiseSearch", swIsOptimiseSearch.IsToggled);
            swIsDictionaryMode.IsToggled = Preferences.Get("comrentetecivEs1_IsDictionaryMode", swIsDictionaryMode.IsToggled);

            // Writing every value straight back means each key exists in Preferences after the
            // first visit, even if the user never touches that switch.
            Preferences.Set("comrentetecivEs1_IsRegVerbShowDash", swIsRegVerbShowDash.IsToggled);
            Preferences.Set("comrentetecivEs1_IsRegVerbShowEndingCrossCheck", swIsRegVerbShowEndingCrossCheck.IsToggled);
            Preferences.Set("comrentetecivEs1_IsRegVerbConjHints", swIsRegVerbConjHints.IsToggled);//conj hints
            Preferences.Set("comrentetecivEs1_IsSearchConjForms", swIsSearchConjForms.IsToggled);
            Preferences.Set("comrentetecivEs1_IsSearchRegVerbForms", swIsSearchRegVerbForms.IsToggled);
            Preferences.Set("comrentetecivEs1_IsSearchInDictionary", swIsSearchInDictionary.IsToggled);
            Preferences.Set("comrentetecivEs1_IsOptimiseSearch", swIsOptimiseSearch.IsToggled);
            Preferences.Set("comrentetecivEs1_IsDictionaryMode", swIsDictionaryMode.IsToggled);

            // This runs after the load and save above, so for non-Pro installs the forced values
            // overwrite whatever was stored. The locked switches cannot be changed from this page.
            if (!App.IsPro)
            {
                swIsRegVerbShowEndingCrossCheck.IsToggled = true;
                swIsRegVerbShowEndingCrossCheck.IsEnabled = false;
                Preferences.Set("comrentetecivEs1_IsRegVerbShowEndingCrossCheck", true);

                swIsDictionaryMode.IsToggled = false;
                swIsDictionaryMode.IsEnabled = false;
                Preferences.Set("comrentetecivEs1_IsDictionaryMode", false);

                swIsRegVerbConjHints.IsToggled = false;
                swIsRegVerbConjHints.IsEnabled = false;
                Preferences.Set("comrentetecivEs1_IsRegVerbConjHints", false);
            }

            // Assigned last, after every switch state and preference is final.
            BindingContext = viewModel = new SettingsViewModel();
        }

        /// <summary>
        /// Each handler stores e.Value under the same key the constructor reads and writes, so the
        /// choice survives leaving the page.
        /// </summary>
        void switcher_IsSearchConjForms(object sender, ToggledEventArgs e)
        {
            swIsSearchConjForms.IsToggled = e.Value;
            Preferences.Set("comrentetecivEs1_IsSearchConjForms", e.Value);
        }

        void switcher_IsRegVerbShowDash(object sender, ToggledEventArgs e)
        {
            swIsRegVerbShowDash.IsToggled = e.Value;
            Preferences.Set("comrentetecivEs1_IsRegVerbShowDash", e.Value);
        }

        void switcher_IsRegVerbShowEndingCrossCheck(object sender, ToggledEventArgs e)
        {
            swIsRegVerbShowEndingCrossCheck.IsToggled = e.Value;
            Preferences.Set("comrentetecivEs1_IsRegVerbShowEndingCrossCheck", e.Value);
        }

        void switcher_IsRegVerbConjHints(object sender, ToggledEventArgs e)
        {
            swIsRegVerbConjHints.IsToggled = e.Value;
            Preferences.Set("comrentetecivEs1_IsRegVerbConjHints", e.Value);
        }


        void switcher_IsSearchRegVerbForms(object sender, ToggledEventArgs e)
        {
            swIsSearchRegVerbForms.IsToggled = e.Value;
            Preferences.Set("comrentetecivEs1_IsSearchRegVerbForms", e.Value);
        }

        void switcher_IsSearchInDictionary(object sender, ToggledEventArgs e)
        {
            swIsSearchInDictionary.IsToggled = e.Value;
            Preferences.Set("comrentetecivEs1_IsSearchInDictionary", e.Value);
        }

        void switcher_IsDictionaryMode(object sender, ToggledEventArgs e)
        {
            swIsDictionaryMode.IsToggled = e.Value;
            Preferences.Set("comrentetecivEs1_IsDictionaryMode", e.Value);
        }

        void switcher_IsOptimiseSearch(object sender, ToggledEventArgs e)
        {
            swIsOptimiseSearch.IsToggled = e.Value;
            Preferences.Set("comrentetecivEs1_IsOptimiseSearch", e.Value);
        }

        /// <summary>
        /// The flow runs in order: a connectivity check, then a rate-limit check, then the POST,
        /// then one branch chosen by status code. Paths that finish the request re-enable the
        /// button at the bottom. The Created and blocked paths return early, and the Created path
        /// leaves the button disabled.
        /// </summary>
        private async void OnClickUpdateProduct(object sender, EventArgs e)
        {
            var current = Connectivity.NetworkAccess;
            string strMSG = "Connection to internet is available";

            // The spinner starts and the button is disabled before any work, which stops a second
            // tap from sending another request while this one is awaited.
            activity_indicator.IsRunning = true;
            (sender as Button).IsEnabled = false;

            try
            {
                if (current == NetworkAccess.Internet)
                {
                    // The preference key is the package name plus "_" plus the version string. The
                    // value read under it is sent as appUid, and it is empty when nothing was
                    // stored under that key.
                    string appUid = AppInfo.PackageName + "_" + AppInfo.VersionString;
                    appUid = Preferences.Get(appUid, string.Empty);

                    DateTime DateutcNow = DateTime.Now;
                    string Version = "0";
                    if (App.IsPro) { Version = "1"; }
                    // With no saved date the fallback is the current time, so the day difference
                    // below is 0.
                    DateTime UpdateLastDateTemp = Preferences.Get("comrentetecivEs1UpdateLastDate", DateTime.Now);
                    string UpdateLastDate = String.Format("{0:yyyy-MM-dd HH:mm:ss}", UpdateLastDateTemp);
                    int UpdateTrckCount = Preferences.Get("comrentetecivEs1UpdateTrckCount", 0);
                    int updateSpanP = App.updateSpanP;
                    int updateSpanB = App.updateSpanB;
                    int updateTrckCountMaxP = App.updateTrckCountMaxP;
                    int updateTrckCountMaxB = App.updateTrckCountMaxB;

                    // Pro and non-Pro installs each have their own request limit and waiting span,
                    // both taken from App.
                    int updateTrckCountMax = (App.IsPro ? updateTrckCountMaxP : updateTrckCountMaxB);

                    if (App.IsAssert)
                    {
                        strMSG = UpdateTrckCount + "/" + updateTrckCountMax + " " + (DateutcNow - UpdateLastDateTemp).Days + " <=? " + ((App.IsPro) ? updateSpanP : updateSpanB);
                        DependencyService.Get<IMessage>().LongAlert(strMSG);
                    }

                    // A request is blocked when the counter has reached the limit and no more than
                    // span days have passed since the last saved date. Example: limit 3, counter
                    // 3, last date 2 days ago, span 7, and 2 <= 7, so the request is blocked.
                    if ((UpdateTrckCount >= updateTrckCountMax) && ((DateutcNow == UpdateLastDateTemp) || (((TimeSpan)(DateutcNow - UpdateLastDateTemp)).Days <= (App.IsPro ? updateSpanP : updateSpanB))))
                    {
                        //block calls
                        activity_indicator.IsRunning = false;
                        strMSG = "Please check back soon! ";
                        // This is the days left before the span runs out. Example: span 30 and
                        // last date 5 days ago gives 25, which is 7 or more, so a non-Pro install
                        // sees the upgrade text instead.
                        int datesPS = ((TimeSpan)(UpdateLastDateTemp.AddDays((App.IsPro ? updateSpanP : updateSpanB)) - DateutcNow)).Days;
                        if (datesPS >= 7)
                        {
                            if (!App.IsPro) { strMSG = "More? Upgrade to the PRO version today! "; }
                        }
                        swStart.Text = strMSG;
                        swEnd.Text = swElapse.Text = "";
                        if (App.IsAssert) { swEnd.Text = "(" + datesPS + " " + UpdateTrckCount + "/" + updateTrckCountMax + ")"; }
                        return;
                    }
                    else
                    {
                        // If the counter is at the limit here, the span has already passed, so the
                        // counter restarts at 0. Otherwise it goes up by one. Example: limit 3,
                        // counter 2 becomes 3, this request goes ahead, and the next tap within
                        // the span is blocked. The counter changes before the request is sent, so
                        // a failed request still counts.
                        if (UpdateTrckCount >= updateTrckCountMax)
                        {
                            Preferences.Set("comrentetecivEs1UpdateTrckCount", 0);
                        }
                        else
                        {
                            UpdateTrckCount++;
                            Preferences.Set("comrentetecivEs1UpdateTrckCount", UpdateTrckCount);
                        }
                    }

                    swStart.Text = "Start: " + String.Format("{0:ddd MMM dd yyyy HH:mm:ss}", DateutcNow);
                    if (App.IsAssert) { swStart.Text = swStart.Text + " " + UpdateTrckCount + "/" + updateTrckCountMax; }
                    btUpdate.Text = "WAIT...";
                    swEnd.Text = swElapse.Text = "";

                    Stopwatch stopwatch = new Stopwatch();
                    stopwatch.Start();

                    // The stored server base is expected to end with a slash, because the path
                    // segments are appended directly.
                    string url = Preferences.Get("comrentetecivEs1_uriServer", "https://www.rentetec.example/");
                    url = url + "com.rentetec.ItalianVerbsRef/";
                    url = url + "_it-IT_readTable2.php";

                    var installDate = Preferences.Get("comrentetecivEs1InitDbDate", DateTime.Now);
                    string installDateText = String.Format("{0:yyyy-MM-dd HH:mm:ss}", installDate);

                    // The COUNT(*) query returns one row whose Version field holds the number of
                    // local Counter rows. That number is sent as rcount, and it stays 0 if no row
                    // comes back.
                    var countRows = await ShowQryResults();
                    long rcount = 0;
                    if (countRows.Count != 0) { rcount = countRows[0].Version; }
                    // When advanced features are unlocked, rcount is sent as -1 exactly once. The
                    // flag saved here makes every later request send the real row count.
                    if ((Preferences.Get("comrentetecivEs1_IsUnlockAdvFeat", false)) && !(Preferences.Get("comrentetecivEs1_IsUnlockAdvFeatVerUpgrade", false)))
                    {
                        rcount = -1; Preferences.Set("comrentetecivEs1_IsUnlockAdvFeatVerUpgrade", true);
                    }

                    // Six purchase flags become 0 or 1 in a fixed order and are joined with
                    // spaces. Example: ad removal and one dictionary unlocked gives "1 0 0 1 0 0".
                    List<int> gplaystr = new List<int>();
                    gplaystr.Add(((Preferences.Get("comrentetecivEs1_IsRemoveAdvert", false)) ? 1 : 0));
                    gplaystr.Add(((Preferences.Get("comrentetecivEs1_IsUnlockAdvFeat", false)) ? 1 : 0));
                    gplaystr.Add(((Preferences.Get("comrentetecivEs1_IsUnlockDictDe", false)) ? 1 : 0));
                    gplaystr.Add(((Preferences.Get("comrentetecivEs1_IsUnlockDictEs", false)) ? 1 : 0));
                    gplaystr.Add(((Preferences.Get("comrentetecivEs1_IsUnlockDictFr", false)) ? 1 : 0));
                    gplaystr.Add(((Preferences.Get("comrentetecivEs1_IsUnlockDictPt", false)) ? 1 : 0));
                    string strplay = string.Join(" ", gplaystr);

                    HttpClient client = new HttpClient();
                    var values = new Dictionary<string, string>
                    {
                        //Install info
                        {"InstallVersion", Version},
                        {"IsUpdate", "ocup"},
                        {"mode", "1"},
                        {"InstallDate", installDateText},
                        {"appUid", appUid},
                        //db info
                        {"rcount", rcount.ToString()},
                        //AppInfo
                        {"AppInfoName", AppInfo.Name},
                        {"AppInfoPackageName", AppInfo.PackageName},
                        {"AppInfoVersion", AppInfo.VersionString},
                        {"AppInfoBuildString", AppInfo.BuildString},
                        //DeviceInfo
                        {"Name", DeviceInfo.Name},
                        {"DeviceType", DeviceInfo.DeviceType.ToString()},
                        {"Platform", DeviceInfo.Platform.ToString()},
                        {"Version", DeviceInfo.VersionString},
                        {"Idiom", DeviceInfo.Idiom.ToString()},
                        {"Model", DeviceInfo.Model},
                        {"Manufacturer", DeviceInfo.Manufacturer},
                        //Update info
                        {"LastUpdate", UpdateLastDate},
                        {"gplaystr", strplay},
                    };
                    // The dictionary is sent as form-encoded fields in the POST body.
                    var content = new FormUrlEncodedContent(values);
                    HttpResponseMessage response = new HttpResponseMessage();
                    string responseString = "";

                    try
                    {
                        // If the send or the read throws, control moves to the catch. There the
                        // response is the locally created message with status PartialContent, so
                        // the non-OK branch below handles it and shows that status name.
                        response = await client.PostAsync(url, content);
                        responseString = await response.Content.ReadAsStringAsync();
                    }
                    catch
                    {
                        response.StatusCode = HttpStatusCode.PartialContent;
                        responseString = "";
                    }

                    // A Created status means a newer app version exists. The method returns with
                    // the button still disabled, and no rows are stored.
                    if (response.StatusCode == HttpStatusCode.Created)
                    {
                        swStart.Text = "* New version now in store *";
                        swEnd.Text = swElapse.Text = "";
                        stopwatch.Stop();
                        btUpdate.Text = "UPDATE";
                        (sender as Button).IsEnabled = false;   //disable update button
                        activity_indicator.IsRunning = false;
                        return;
                    }

                    bool responseErrorText = false;
                    // NotAcceptable is only flagged here. It still goes through the non-OK branch
                    // below, which then swaps in the expiry or unsupported-version text.
                    if (response.StatusCode == HttpStatusCode.NotAcceptable)
                    {
                        responseErrorText = true;
                        Console.Out.WriteLine("NotAcceptable: Server returned status code: {0}", response.StatusCode);
                    }

                    int itemsCnt = 0;
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        Console.Out.WriteLine("Error fetching data. Server returned status code: {0}", response.StatusCode);
                        swStart.Text = response.StatusCode.ToString();
                        stopwatch.Stop();
                        var ts = stopwatch.Elapsed;
                        // The elapsed time shows as minutes'seconds"hundredths. Example: 1.234 s
                        // becomes 00'01"23.
                        string elapsedTime = String.Format("{0:00}'{1:00}\"{2:00}", ts.Minutes, ts.Seconds, ts.Milliseconds / 10);
                        Console.WriteLine("RunTime " + elapsedTime);
                        swEnd.Text = "Elapsed: " + elapsedTime;
                        swElapse.Text = "";
                        btUpdate.Text = "UPDATE";
                        (sender as Button).IsEnabled = true;    //enable update button
                        activity_indicator.IsRunning = false;
                        if (responseErrorText)
                        {
                            swStart.Text = "Complimentary update expired";
                            swEnd.Text = "Please upgrade to PRO version";
                            if (App.IsPro) { swStart.Text = "Version no longer supported"; swEnd.Text = "Contact us for more info"; }
                        }
                        return;
                    }

                    // An empty body still counts as a successful update with 0 items. The
                    // last-update date is saved below either way.
                    if (string.IsNullOrWhiteSpace(responseString))
                    {
                        Console.Out.WriteLine("Response contained empty body...");
                    }
                    else
                    {
                        // The body must be a JSON array of Counter. If parsing or storing fails,
                        // control goes to the outer catch, and the last-update date is not saved.
                        var items = JsonConvert.DeserializeObject<List<Counter>>(responseString);
                        itemsCnt = items.Count;
                        foreach (var item in items)
                        {
                            // Rows are added one at a time, each awaited in order.
                            await App.service.AddNewCounter(item);
                        }
                        Console.Out.WriteLine("Response Body: \r\n {0}", content);
                    }
                    if (App.IsAssert) { DependencyService.Get<IMessage>().ShortAlert("Product updated " + itemsCnt); }

                    stopwatch.Stop();
                    var ts2 = stopwatch.Elapsed;
                    string elapsedTime2 = String.Format("{0:00}'{1:00}\"{2:00}", ts2.Minutes, ts2.Seconds, ts2.Milliseconds / 10);
                    Console.WriteLine("RunTime " + elapsedTime2);
                    swElapse.Text = "Elapsed: " + elapsedTime2 + " Update successful ";
                    // The last-update date is saved only on this successful path. That date is
                    // where the waiting span for the next rate-limit check starts.
                    Preferences.Set("comrentetecivEs1UpdateLastDate", DateTime.Now);
                    Preferences.Set("comrentetecivEs1UpdateLastDateCount", itemsCnt);
                    if (App.IsAssert) { swElapse.Text = swElapse.Text + itemsCnt + " (" + rcount + ")"; }
                    swEnd.Text = "End: " + String.Format("{0:ddd MMM dd yyyy HH:mm:ss}", DateTime.Now);
                    btUpdate.Text = "UPDATE";
                    // Other code can read this flag to learn that an update finished successfully.
                    App.IsClickUpdateOK = true;
                }
                else
                {
                    // Without internet access nothing is counted or sent; only a toast is shown.
                    strMSG = "No internet connection is available";
                    DependencyService.Get<IMessage>().LongAlert(strMSG);
                }
            }
            // A body that does not parse or an entry that cannot be stored ends here, so the
            // button and the label say so.
            catch { btUpdate.Text = "UPDATE"; swStart.Text = "Update failed"; }

            // The callback returns false, so the timer fires once and does not repeat.
            Device.StartTimer(TimeSpan.FromSeconds(3), () =>
            {
                return false;
            });

            (sender as Button).IsEnabled = true;    //enable update button
            // This is reached after a successful update, after the no-internet toast and after the
            // catch. It is not reached on the blocked or Created paths, because those return
            // earlier.
            activity_indicator.IsRunning = false;
        }

        /// <summary>
        /// The "AS Version" alias puts the count into the Version field of the returned Counter
        /// row, which is where the update method reads it.
        /// </summary>
        private async Task<List<Counter>> ShowQryResults()
        {
            string cmd = "SELECT COUNT(*) AS Version FROM Counter";
            return await App.service.GetQryResult(cmd);
        }
    }
}
