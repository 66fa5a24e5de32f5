/*
 * Shows one infinitive's conjugation as a tabbed page and, the first time a tab is visited, posts
 * a request to a web service and merges the returned grammar notes and extra sections into that
 * tab. The tab-change handler keeps one flag per tab index so that each tab asks at most once.
 * CheckExtraFromWebForTense turns a tense title into a short code and gathers the tab's four
 * grammar labels and rows from dictionaries keyed by infinitive, tense and slot. It hands them to
 * Check4ExtraFromWeb, which fills the labels and appends collapsible sections to the tab's
 * StackLayout. Tapping a form cycles its table's font size and, with hints on, copies and speaks
 * it. The heart and note handlers read and write rows in the Item table through SQL strings, and
 * LogFavourite removes the first favourite group in LastAccess order once the stored count passes
 * a limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using System.Threading.Tasks;
using veldeTec.ViewModels;
using System.Net.Http;
using veldeTec.Services;
using veldeTec.Models;
using static veldeTec.Misc.util;

using Plugin.TextToSpeech;
using Plugin.TextToSpeech.Abstractions;

using System.Net.NetworkInformation;
using Newtonsoft.Json;
using System.Net;
using Xamarin.Essentials;
using DeviceInfo = Xamarin.Essentials.DeviceInfo;
using veldeTec.Misc;
using static System.Net.WebRequestMethods;
using static Xamarin.Essentials.Permissions;

using Grid = Xamarin.Forms.Grid;


namespace veldeTec.Views
{
    public partial class TabbedPageBreakdown : Xamarin.Forms.TabbedPage
    {
        /* --- navigate swipe ---  */
        protected int currentPageIndex { get; set; }
        //--------------END-swipe-DECLARATIONS-----------------
        public Command LoadItemsCommand { get; set; }

        string bgrammar = "", bgrammar1 = "", bgrammar2 = "", bgrammar3 = "";
        bool isLogged;

        double _width;
        double _height;
        string _orientation = "Portrait";
        string _participio = "";

        /// <summary>
        /// One "already fetched" flag per tab index, set by the CurrentPageChanged handler; tab
        /// indexes 0 to 9 fit, and a higher index would throw IndexOutOfRangeException there.
        /// </summary>
        bool[] _isWebDownload = new bool[10];

        TabbedPageViewModelBreakdown viewModel;

        /// <summary>
        /// Shared by every instance and rebuilt on each SayItOut call with Italian as the speech
        /// language.
        /// </summary>
        static CrossLocale? locale = null;
        public List<ExCounter> exCounter = new List<ExCounter>();

        /// <summary>
        /// Eight tense titles; they match the tab titles that CheckExtraFromWebForTense maps to the
        /// codes T1 to T7 and I1.
        /// </summary>
        protected string[] tenses = new string[]
                { "IND. PRESENTE",  "IND. IMPERFETTO",
                  "IND. PASSATO REMOTO", "IND. FUTURO",
                  "IND. CONDIZIONALE", "CONG. PRESENTE",
                  "CONG. IMPERFETTO", "IMPERATIVO"};

        StackLayout slo, sloWeb;
        /// <summary>
        /// Tab content StackLayout per tense title; Check4ExtraFromWeb appends web sections to the
        /// entry for the tense being fetched.
        /// </summary>
        Dictionary<string, StackLayout> _tenseOrder = new Dictionary<string, StackLayout>();
        /// <summary>
        /// Grammar labels and their grid rows, keyed by infinitive + tense title + slot "1" to "4",
        /// for example "xIND. FUTURO3"; each tense that is fetched needs all four keys in both
        /// dictionaries.
        /// </summary>
        Dictionary<string, Label> _labelOrder = new Dictionary<string, Label>();
        Dictionary<string, RowDefinition> _rowOrder = new Dictionary<string, RowDefinition>();
        List<StackLayout> lslo = new List<StackLayout>();

        /// <summary>
        /// The constructor only wires the swipe handler; building the tense tabs is queued onto the
        /// main thread and runs after the constructor returns.
        /// </summary>
        public TabbedPageBreakdown(TabbedPageViewModelBreakdown viewModel)
        {
            InitializeComponent();
            BindingContext = this.viewModel = viewModel;
            // The page title is the infinitive being shown.
            viewModel.Title = viewModel.counter.Inf;

            /* --- navigate swipe ---  */
            currentPageIndex = this.TabIndex;

            //   Event call when tabs are swiped
            this.CurrentPageChanged += (sender, e) =>
            {
                // Resolves the page index from the visible child, because the event carries no
                // index.
                var x = Children.IndexOf(CurrentPage);
                currentPageIndex = x;
                var s = string.Format("({0} / {1} / {2})", currentPageIndex, _orientation, Children[currentPageIndex].Title);
                // In assert mode a toast such as "(2 / Portrait / IND. FUTURO)" shows the index,
                // the orientation field and the tab title.
                if (App.IsAssert)
                {
                    DependencyService.Get<IMessage>().ShortAlert(s);
                }

                // Fetches only on the first visit to an index; every branch below sets the flag,
                // so revisits never post again.
                if (!_isWebDownload[currentPageIndex])
                {
                    bool isLog = false;
                    // Only the first tab sends IsLog "1" to the server; every other tab sends "0".
                    if (currentPageIndex == 0)
                    {
                        isLog = true;
                    }

                    string pageTitle = Children[currentPageIndex].Title;
                    if (App.IsPro)
                    {
                        // The GENERAL tab has no tense of its own, so it fetches gerund and
                        // participle extras in two separate requests.
                        if (pageTitle != "GENERAL")
                        {
                            CheckExtraFromWebForTense(pageTitle, viewModel.counter.Inf, isLog: isLog);
                        }
                        else
                        {
                            CheckExtraFromWebForTense("GERUNDIO", viewModel.counter.Inf, isLog: isLog);
                            CheckExtraFromWebForTense("PARTICIPIO", viewModel.counter.Inf, isLog: isLog);
                        }
                        _isWebDownload[currentPageIndex] = true;
                    } else
                    {
                        // Without Pro only tabs 0 and 1 fetch; later tabs are still flagged below,
                        // so they are never fetched on that page.
                        if (currentPageIndex < 2)
                        {
                            if (pageTitle != "GENERAL")
                            {
                                CheckExtraFromWebForTense(pageTitle, viewModel.counter.Inf, isLog: isLog);
                            }
                            else
                            {
                                CheckExtraFromWebForTense("GERUNDIO", viewModel.counter.Inf, isLog: isLog);
                                CheckExtraFromWebForTense("PARTICIPIO", viewModel.counter.Inf, isLog: isLog);
                            }
                        }
                        _isWebDownload[currentPageIndex] = true;
                    }
                }
            };
            /* --- navigate swipe ---  */

            Device.BeginInvokeOnMainThread(async () => await BuildTenseTabs());
        }
        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal, for example
        /// O'x becomes O''x; null stays null.
        /// </summary>
        static string SqlQuote(string value)
        {
            return value?.Replace("'", "''");
        }
        /// <summary>
        /// Returns the Counter rows of Type '0' whose Inf equals the current infinitive, sorted by
        /// Inf.
        /// </summary>
        private async Task<List<Counter>> ShowQryResults_ItemDetailView()
        {
            string searchText = this.viewModel.counter.Inf;
            string marker = "0";       
            string query = "SELECT * FROM Counter " +
               "WHERE " +
               " (" +
               "  (  Inf = '" + SqlQuote(searchText) + "'  )" +
               "  AND " +
               " (  Type = '" + marker + "' )" +
               "  ) " +
               " ORDER BY Inf";
            return await App.service.GetQryResult(query);
        }
        /// <summary>
        /// Same lookup narrowed to one Name (tense) and a caller-given Type; all three values are
        /// quote-escaped.
        /// </summary>
        private async Task<List<Counter>> ShowQryResults_ItemDetailView(string searchText, string searchTense, string marker)
        {
            string query = "SELECT * FROM Counter " +
               "WHERE " +
               " (" +
               "  (  Inf = '" + SqlQuote(searchText) + "'" +
               "  AND  Name = '" + SqlQuote(searchTense) + "'" +
               "  )" +
               "  AND " +
               " (  Type = '" + SqlQuote(marker) + "' )" +
               "  ) " +
               " ORDER BY Inf";
            return await App.service.GetQryResult(query);
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Ads are on unless the preference was set false.
            if (Preferences.Get("comrentetecivEs1_IsAdvertOn", true))
            {
                var t = DateTime.Now;
                // Shows an interstitial on roughly half the appearances: at 10:15:07, 15 + 7 = 22
                // is even, so the ad shows; at 10:15:08 it does not.
                if ((t.Minute + t.Second) % 2 == 0)
                {
                    DependencyService.Get<IAdInterstitial>().ShowAd();
                }
            }
        }

        /// <summary>
        /// Steps the tapped table's label sizes through a cycle and then, if TTSCopy is set,
        /// flashes the row and sends the text to SayItOut.
        /// </summary>
        protected void OnClickExtra(ColumnDefinition c0, ColumnDefinition c1, string text,
                                    BoxView boxView, List<Label> labels = null, bool TTSCopy = true)
        {
            if (labels != null)
            {
                // Each label steps on from its own size: 12→14→16→18→20→12, and any other size is
                // left as it is.
                foreach (Label l in labels)
                {
                    var fontSize = l.FontSize;
                    switch (fontSize)
                        {
                            case 12:
                                l.FontSize = 14;
                                if (c0 != null)
                                {
                                    // Column 0 is collapsed to zero width at every step except
                                    // 14→16, where it gets 5 star units.
                                    c0.Width = new GridLength(0, GridUnitType.Absolute);
                                }
                                break;
                            case 14:
                                l.FontSize = 16;
                                if (c0 != null)
                                {
                                    c0.Width = new GridLength(5, GridUnitType.Star);
                                }
                                break;
                            case 16:
                                l.FontSize = 18;
                                if (c0 != null)
                                {
                                    c0.Width = new GridLength(0, GridUnitType.Absolute);
                                }
                                break;
                            case 18:
                                l.FontSize = 20;
                                if (c0 != null)
                                {
                                    c0.Width = new GridLength(0, GridUnitType.Absolute);
                                }
                                break;
                            case 20:
                                l.FontSize = 12;
                                if (c0 != null)
                                {
                                    c0.Width = new GridLength(0, GridUnitType.Absolute);
                                }
                                break;
                        }
                }
            }
            // With TTSCopy false only the sizes change, with no flash and no speech.
            if (TTSCopy)
            {
                boxView.Color = Color.Turquoise;
                char[] delimiterChars = { '-' };
                // Dashes are removed before speaking, so "ca-n-to" is spoken as "canto".
                string spokenText = string.Join("", text.Split(delimiterChars));
                SayItOut(spokenText);
                // Puts the row's colour back after 0.3 s; returning false runs the timer once.
                Device.StartTimer(TimeSpan.FromSeconds(0.3), () =>
                {
                    boxView.Color = Color.Default;
                    return false;
                });
            }
        }
        async void SayItOut(string word)
        {
            locale = new CrossLocale { Language = "it_IT" };
            // Nothing is copied or spoken for a blank word, a lone "-", or when the hints
            // preference is off, which is its default.
            if (!string.IsNullOrWhiteSpace(word) && word != "-" && (Preferences.Get("comrentetecivEs1_IsRegVerbConjHints", false)))
            {
                var msg = "Copied (" + word + ")";
                // Copies the word to the clipboard and shows a toast before the speech is awaited.
                await Xamarin.Essentials.Clipboard.SetTextAsync(word);
                DependencyService.Get<IMessage>().ShortAlert(msg);

                await CrossTextToSpeech.Current.Speak(word, locale);
            }
        }

        // Taps flash, copy and speak; SayItOut still asks Settings' hints switch.
        bool speakerSettings = true;

        /// <summary>
        /// A tapped form: its row flashes, the forms of its table change size and, with hints on,
        /// the form is copied and spoken. n (infinitive row) and algo0 (participle row) change nothing.
        /// </summary>
        void OnLabelClicked(Label label, List<Label> labels, bool TTSCopy, int n = 0, bool algo0 = false)
        {
            // The label must sit directly in a Grid; any other parent makes the cast throw.
            var grid = (Grid)label.Parent;
            // Takes the first BoxView in the label's row as the row to flash; First throws if that
            // row has none.
            var boxView = grid.Children.OfType<BoxView>().First(b => Grid.GetRow(b) == Grid.GetRow(label));
            // Columns 0 and 1 of the label's own grid are the ones OnClickExtra resizes.
            OnClickExtra(grid.ColumnDefinitions[0], grid.ColumnDefinitions[1], label.Text, boxView, labels, TTSCopy);
        }

        /// <summary>
        /// Opens the note editor for the current infinitive and the given tense.
        /// </summary>
        void OnEditNoteClicked(string tense)
        {
            Save_ClickedNote(viewModel.counter.Inf, tense, new veldeTec.Misc.util());
        }

        // The heart is tapped on the tab in view, whose title is its tense.
        void LoadIsFavoriteAsync(object TagFav)
        {
            Save_Clicked((Label)TagFav, viewModel.counter.Inf, CurrentPage.Title);
        }

        /// <summary>
        /// Toggles a favourite: an infinitive and tense pair with no Type "1" row is added through
        /// LogFavourite; otherwise every matching row is deleted, duplicates included.
        /// </summary>
        async void Save_Clicked(Label TagFav, string inf, string tense)
        {
            var item = new Item()
            {
                Inf = inf,
                Name = tense,
                Type = "1"
                , LastAccess = DateTime.Now
            };
            var lstItems = await ShowQryResults_Favourites(item.Inf, item.Name, "1");
            string msg = "";
            if (lstItems.Count == 0)
            {
                // A full heart marks the pair as a favourite and an empty heart marks it as not.
                TagFav.Text = "❤";
                msg = "Tagged as favourite";
                LogFavourite(item.Inf, item.Name);
            }
            else
            {
                TagFav.Text = "♡";
                msg = "Untagged as favourite";
                foreach (Item item1 in lstItems)
                {
                    await App.serviceItems.DeleteItem(item1);
                }
            }
            DependencyService.Get<IMessage>().ShortAlert(msg);
        }

        /// <summary>
        /// Loads the stored note for the infinitive and tense, shows the input box prefilled with
        /// it, and saves the reply unless it means cancel or no change.
        /// </summary>
        async void Save_ClickedNote(string inf, string tense, veldeTec.Misc.util Util)
        {
            var lstItems = await Util.GetNotes(inf, tense);

            var item = new Item();
            // Copies the first note row only; with no row, item keeps its defaults, so Notes is
            // null and LastAccess is DateTime's default.
            foreach (Item item1 in lstItems)
            {
                item.Inf = item1.Inf;
                item.Name = item1.Name;
                item.Type = item1.Type;
                item.LastAccess = item1.LastAccess;
                item.Notes = item1.Notes;
                break;  // Should be only 1 record... anyway...
            }

            // The input box returns the typed text, or "{{-1}}" when it is cancelled.
            var result = await veldeTec.Misc.util.InputBox(Navigation, item.LastAccess, inf, tense, item.Notes);

            var msg = result;
            bool isUnchanged = true;
            // A blank reply with a stored note is taken as clearing the note and is saved as
            // blank; with no stored note it changes nothing.
            if (string.IsNullOrEmpty(result) || string.IsNullOrEmpty(result.Trim()))
            {  // Save_Clicked "Cancel"
                if (string.IsNullOrEmpty(item.Notes) || string.IsNullOrEmpty(item.Notes.Trim()))
                {
                    msg = "(no change)";
                }
                else if (result == item.Notes.Trim())
                {
                    msg = "(data not changed)";
                } else
                {
                    msg = "(... => blank)";
                    isUnchanged = false;
                }
            }
            else
            {   // Save_Clicked "OK"
                // Non-blank replies are trimmed before the cancel check and before saving, so "
                // {{-1}} " also counts as cancel.
                result = result.Trim();
                if (result == "{{-1}}")
                {
                    msg = "Cancelled";
                } else
                {
                    isUnchanged = false;
                }
            }

            // Saves only when something changed and the reply is not the cancel marker; a blank
            // reply is saved as it is.
            if(!isUnchanged && result != "{{-1}}")
            {
                Util.SaveNotes(inf, tense, result);
                msg = "Saved";
                if (App.IsAssert)
                {
                    msg = "Saved '" + msg + "'";
                }
            }
            DependencyService.Get<IMessage>().ShortAlert(msg);
        }

        /// <summary>
        /// Returns the Item rows matching infinitive, tense and Type; when a label is passed it
        /// also shows an empty heart for no match and a full heart otherwise.
        /// </summary>
        async Task<List<Item>> ShowQryResults_Favourites(string searchText, string searchTense, string marker, Label TagFav = null)
        {
            string query = "SELECT * FROM Item " +
                "WHERE " +
                " (" +
                "  (  Inf = '" + SqlQuote(searchText) + "'" +
                "  AND  Name = '" + SqlQuote(searchTense) + "'" +
                "  )" +
                "  AND " +
                " (  Type = '" + SqlQuote(marker) + "' )" +
                "  ) " +
                " ORDER BY Inf";
            var lstItems = await App.serviceItems.GetQryResult(query);
            if (TagFav != null)
            {
                if (lstItems.Count == 0)
                {
                    TagFav.Text = "♡";
                }
                else
                {
                    TagFav.Text = "❤";
                }
            }
            return lstItems;
        }

        /// <summary>
        /// Enforces the favourites cap and then adds a new Type "1" row stamped with the current
        /// time.
        /// </summary>
        async void LogFavourite(string itemInf, string itemName)
        {
            var marker = "1";
            // GROUP BY Inf, Name -----------//
            string query = "SELECT Inf, Name, LastAccess, COUNT(*) AS Count FROM Item WHERE " + " Type = '" + marker + "' " +
                "GROUP BY Inf, Name" + "  ORDER BY LastAccess";
            // One row per infinitive and tense pair, sorted by LastAccess, so the first row is the
            // group to drop.
            var lstItems = await App.serviceItems.GetQryResult(query);
            // Pro and basic users have different default caps; a stored preference overrides both.
            var nLimit = App.IsPro ? App.favP : App.favB;
            // The count is taken before the new row is added; with a cap of 20 and 20 groups
            // stored, nothing is removed and the new one makes 21.
            if (lstItems.Count > Preferences.Get("comrentetecivEs1HistFav", nLimit))
            {
                string itemInf2Del = "", itemName2Del = "";
                DateTime itemLastAccess2Del = DateTime.Now;
                // Only the first group is needed, so the loop stops after one pass.
                foreach (Item item1 in lstItems)
                {   //============== The oldest will be LISTED FIRST ===============//
                    itemInf2Del = item1.Inf;
                    itemName2Del = item1.Name;
                    itemLastAccess2Del = item1.LastAccess;
                    break;
                }
                // Deletes every favourite row of that pair, so at most one group is removed per
                // call.
                query = "SELECT * FROM Item WHERE " + " Inf = '" + SqlQuote(itemInf2Del) + "' AND " + " Name = '" + SqlQuote(itemName2Del) +
                    "' AND " + " Type = '" + marker + "'";
                var lstItems2 = await App.serviceItems.GetQryResult(query);
                foreach (Item item1 in lstItems2)
                {
                    await App.serviceItems.DeleteItem(item1);
                }
                if (App.IsAssert)
                {
                    var msg = "FAV removed items based on LIFO: '" + itemInf2Del + "' (" + itemName2Del + ") Last on: " +
                        itemLastAccess2Del.ToString() + " (" + lstItems.Count.ToString() + " > " +
                        Preferences.Get("comrentetecivEs1HistFav", nLimit).ToString();
                    DependencyService.Get<IMessage>().LongAlert(msg);
                }
            }
            var item = new Item()
            {
                Inf = itemInf,
                Name = itemName,
                Type = marker
                , LastAccess = DateTime.Now
            };
            await App.serviceItems.AddNewItem(item);
        }

        /// <summary>
        /// Collects the request data and target controls for one tense and starts the web fetch
        /// without awaiting it, so the tab handler goes on at once.
        /// </summary>
        private void CheckExtraFromWebForTense(string tense, string inf, bool isLog)
        {
            var objs = new List<Label>();
            var rows = new List<RowDefinition>();

            // The package and version string serves as a preference key; the value stored under
            // it, or an empty string, is what gets sent as appUid.
            var appUid = AppInfo.PackageName + "_" + AppInfo.VersionString;
            string gplaystr = "";
            string mode = "5"; 
            string Version = App.IsPro ? "1" : "0";
            StackLayout idpslo = this._tenseOrder[tense];
            bool isLog4RowsTabsCount = true;

            appUid = Preferences.Get(appUid, string.Empty);
            var att = "T1";
            // Maps a tab title to its server code, for example "IND. FUTURO" to T4 and
            // "PARTICIPIO" to P1; an unknown title keeps T1.
            switch (tense) {
                case "IND. PRESENTE":
                    att = "T1";
                    break;
                case "IND. IMPERFETTO":
                    att = "T2";
                    break;
                case "IND. PASSATO REMOTO":
                    att = "T3";
                    break;
                case "IND. FUTURO":
                    att = "T4";
                    break;
                case "IND. CONDIZIONALE":
                    att = "T5";
                    break;
                case "CONG. PRESENTE":
                    att = "T6";
                    break;
                case "CONG. IMPERFETTO":
                    att = "T7";
                    break;
                case "IMPERATIVO":
                    att = "I1";
                    break;
                case "GERUNDIO":
                    att = "G1";
                    break;
                case "PARTICIPIO":
                    att = "P1";
                    break;
            }
            // The code must be the second space-separated word, since Check4ExtraFromWeb reads it
            // back by that position, as in "<lang> T4 <inf>".
            gplaystr = App.Lang + " " + att + " " + inf;
            // Lookups throw KeyNotFoundException when a slot is absent, which happens here before
            // any request is sent.
            objs.Add(this._labelOrder[inf + tense + "1"]);
            rows.Add(this._rowOrder[inf + tense + "1"]);
            objs.Add(this._labelOrder[inf + tense + "2"]);
            rows.Add(this._rowOrder[inf + tense + "2"]);
            objs.Add(this._labelOrder[inf + tense + "3"]);
            rows.Add(this._rowOrder[inf + tense + "3"]);
            objs.Add(this._labelOrder[inf + tense + "4"]);
            rows.Add(this._rowOrder[inf + tense + "4"]);

            Check4ExtraFromWeb(objs, rows, appUid, mode, Version,
                    gplaystr, idpslo, isLog, isLog4RowsTabsCount);
        }
        /// <summary>
        /// Posts device and install data to the server, keeps the returned records in exCounter,
        /// writes "LA GRAMMATICA" blocks for the current tense into the four labels, and appends
        /// every other record to idpslo under collapsible headers.
        /// </summary>
        private async Task Check4ExtraFromWeb(List<Label> objs, List<RowDefinition> rows,
                string appUid, string mode, string Version, string gplaystr, StackLayout idpslo,
                bool isLog = true, bool extraRow = false)
        {
            char[] delimiterChars = { ' ' };
            // Reads the tense code back out of gplaystr, for example "T4" from "<lang> T4 <inf>".
            string tenseCode = (gplaystr.Split(delimiterChars))[1];

            NetworkAccess accessType = Connectivity.NetworkAccess;
            try
            {
                // Without internet access nothing is sent and the tab stays as built.
                if (accessType == NetworkAccess.Internet)
                {
                    HttpClient httpClient = new HttpClient();

                    // The server base URL can be overridden through a preference; the folder and
                    // page name are appended to it.
                    var url = Preferences.Get("comrentetecivEs1_uriServer", "https://www.rentetec.example/");
                    var dir = "com.rentetec.SpanishVerbsRef/";
                    var pageName = "_readTableEx.php";

                    url += (dir + pageName);

                    // A missing date preference falls back to the current time; both dates go out
                    // as "yyyy-MM-dd HH:mm:ss".
                    DateTime x1 = Preferences.Get("comrentetecivEs1InitDbDate", DateTime.Now);
                    string dbdate = string.Format("{0:yyyy-MM-dd HH:mm:ss}", x1);
                    DateTime x2 = Preferences.Get("comrentetecivEs1UpdateLastDate", DateTime.Now);
                    string _lastupdt = string.Format("{0:yyyy-MM-dd HH:mm:ss}", x2);

                    string dictionary = Preferences.Get("comrentetecivEs1_IsUnlockDictDe", false) ? "de" : "";
                    string previousPage = App.pageCallerSearch;

                    // Adds the dictionary flag and the calling search page; with the flag off this
                    // leaves two spaces, as in "<lang> T4 <inf>  page".
                    gplaystr = gplaystr + " " + dictionary + " " + previousPage;
                    string isLogDb = isLog ? "1" : "0";
                    var nameValueCollection = new Dictionary<string, string>
                            {
                                { "InstallVersion", Version },
                                { "IsUpdate", "c4xT" },
                                { "mode", mode },
                                { "InstallDate", dbdate },
                                { "appUid", appUid },
                                { "rcount", ((App.pageCaller == null) ? "" : App.pageCaller) },

                                { "AppInfoName", AppInfo.Name },
                                { "AppInfoPackageName", AppInfo.PackageName },
                                { "AppInfoVersion", AppInfo.VersionString },
                                { "AppInfoBuildString", AppInfo.BuildString },

                                { "Name", DeviceInfo.Name },
                                { "DeviceType", DeviceInfo.DeviceType.ToString() },
                                { "Platform", DeviceInfo.Platform.ToString() },
                                { "Version", DeviceInfo.VersionString },
                                { "Idiom", DeviceInfo.Idiom.ToString() },
                                { "Model", DeviceInfo.Model },
                                { "Manufacturer", DeviceInfo.Manufacturer },

                                { "LastUpdate", _lastupdt },
                                { "gplaystr", gplaystr },
                                { "IsLog", isLogDb }
                            };
                    var content = new FormUrlEncodedContent(nameValueCollection);

                    var response = await httpClient.PostAsync(url, content);
                    string result = await response.Content.ReadAsStringAsync();

                    // Check that response was successful
                    if (response.StatusCode == System.Net.HttpStatusCode.NotAcceptable)
                    {
                        Console.Out.WriteLine("NotAcceptable: Server returned status code: {0}",
                                response.StatusCode);
                    }

                    // Any status other than 200 ends the fetch, with a log line (NotAcceptable is
                    // logged once more above).
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        Console.Out.WriteLine("Check4ExtraFromWeb(): Error fetching data. Server returned status code: {0}",
                                response.StatusCode);
                        return;
                    }

                    // An empty body ends the fetch before deserialising.
                    if (string.IsNullOrWhiteSpace(result))
                    {
                        Console.Out.WriteLine("Check4ExtraFromWeb(): Response contained empty body... // " + result + " //");
                        return;
                    }

                    // The body must be a JSON array of ExCounter; a parse error or a null list is
                    // caught by the outer catch.
                    var request0 = JsonConvert.DeserializeObject<List<ExCounter>>(result);
                    var cnt = request0.Count;
                    // Replaces the shared list on every successful fetch, so exCounter holds only
                    // the most recent response.
                    this.exCounter = new List<ExCounter>();
                    foreach (ExCounter p in request0)
                    {
                        var counter = new ExCounter
                        {
                            id = p.id,
                            Lang = p.Lang,
                            Name = p.Name,
                            Inf = p.Inf,
                            Header = p.Header,
                            Title = p.Title,
                            Subtitle = p.Subtitle,
                            Text = p.Text,
                            Block = p.Block,
                            Textlen = p.Textlen
                        };
                        this.exCounter.Add(counter);
                    }

                    Console.Out.WriteLine("Response Body: \r\n {0}", content);

                    string ex8ExtraHeader = "";
                    var _ggnotesEx8 = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Fill };
                    _ggnotesEx8.Padding = new Thickness(15, 0, 15, 0);
                    _ggnotesEx8.Margin = new Thickness(15, 0, 15, 10);
                    Grid _ex = _ggnotesEx8;

                    // c1r0 is the single column used; c0r is the last row used and is raised
                    // before each add, so rows start at 1; c1r numbers the titles "1.", "2." and
                    // so on.
                    int c1r0 = 0, c0r = 0, c1r = 1;
                    foreach (ExCounter exc in this.exCounter)
                    {
                        string tagName = exc.Name;

                        // A record belongs in the grammar slots only when its Name equals this
                        // tense's code and its Header is "LA GRAMMATICA"; all other records go
                        // down to the section layout.
                        if (tagName == tenseCode)
                        {
                            if (exc.Header == "LA GRAMMATICA")
                            {
                                switch (exc.Block)
                                {
                                    case "1":
                                        objs[0].Text = exc.Text;
                                        break;
                                    case "2":
                                        objs[1].Text = exc.Text;
                                        break;
                                    case "3":
                                        objs[2].Text = exc.Text;
                                        break;
                                    case "4":
                                        objs[3].Text = exc.Text;
                                        break;
                                    // Blocks other than "1" to "4" overwrite slot 1 with the text
                                    // marked by "! ".
                                    default:
                                        objs[0].Text = "! " + exc.Text;
                                        break;
                                }
                                // Grammar records are never added to the extra sections.
                                continue;
                            }
                        }
                        // A new Header starts a new section unless the record's Name is "KG"; KG
                        // records and records that repeat the previous header go into the current
                        // grid.
                        if (ex8ExtraHeader != exc.Header)
                        {
                            if (exc.Name != "KG")
                            {
                                ex8ExtraHeader = exc.Header;
                                var _llnotesEx8 = new Label
                                {
                                    Text = "  +  " + exc.Header.ToUpper()
                                };
                                _llnotesEx8.BackgroundColor = Color.FromHex("#2a2a2a");
                                _llnotesEx8.TextColor = Color.White;
                                _llnotesEx8.FontSize = 16;
                                _llnotesEx8.Margin = new Thickness(10, 2, 10, 2);
                                Label label = _llnotesEx8;

                                Grid _ggnotesEx8_Ext7 = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Fill };
                                _ggnotesEx8_Ext7.Padding = new Thickness(10, 0, 10, 0);
                                _ggnotesEx8_Ext7.Margin = new Thickness(15, 0, 15, 10);
                                // Each section grid starts hidden; tapping its header label shows
                                // it and switches the "+" to "-".
                                _ggnotesEx8_Ext7.IsVisible = false;
                                Grid _ggnotesEx8_Ext8 = _ggnotesEx8_Ext7;
                                _ggnotesEx8_Ext8.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                                label.GestureRecognizers.Add(new TapGestureRecognizer
                                {
                                    Command = new Command(() => OnClickExtra(_ggnotesEx8_Ext8, label, exc.Header.ToUpper()))
                                });
                                // Numbering and row index restart for each new section.
                                c1r = 1;
                                c0r = 0;
                                idpslo.Children.Add(label);
                                _ex = _ggnotesEx8_Ext8;
                            }
                        }
                        // Records with blank Text add nothing, not even their title.
                        string cEx = exc.Text;
                        if (!string.IsNullOrWhiteSpace(cEx))
                        {
                            Label _l = new Label();
                            // A title gets its own numbered row, as in "2. <title>".
                            if (!string.IsNullOrWhiteSpace(exc.Title))
                            {
                                _ex.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                                _l = new Label
                                {
                                    Text = ((c1r).ToString()) + ". " + exc.Title,
                                    Margin = new Thickness(0, 2, 0, 2),
                                    FontSize = 16,
                                    HorizontalOptions = LayoutOptions.StartAndExpand,
                                    LineBreakMode = LineBreakMode.WordWrap
                                };
                                _ex.Children.Add(_l, c1r0, ++c0r);
                                c1r++;
                            }
                            if (!string.IsNullOrWhiteSpace(exc.Subtitle) && !string.IsNullOrWhiteSpace(exc.Title))
                            {
                                String uri = exc.Subtitle;
                                // A Subtitle beginning with "http" becomes a cloud mark and a tap
                                // on the title that opens the link; any other subtitle gets its
                                // own row. Both need a non-blank Title.
                                if (uri.StartsWith("http"))
                                {
                                    _l.Text += " ☁";
                                    _l.GestureRecognizers.Add(new TapGestureRecognizer
                                    {
                                        Command = new Command(() => Device.OpenUri(new Uri(uri)))
                                    });
                                }
                                else
                                {
                                    _ex.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                                    _ex.Children.Add(new Label
                                    {
                                        Text = exc.Subtitle,
                                        Margin = new Thickness(0, 2, 0, 2),
                                        FontSize = 16,
                                        HorizontalOptions = LayoutOptions.StartAndExpand,
                                        LineBreakMode = LineBreakMode.WordWrap
                                    }, c1r0, ++c0r);
                                }
                            }
                            // The record's text always goes in the row after its title and
                            // subtitle.
                            _ex.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                            _ex.Children.Add(new Label
                            {
                                Text = cEx,
                                Margin = new Thickness(0, 2, 0, 2),
                                FontSize = 16,
                                HorizontalOptions = LayoutOptions.StartAndExpand,
                                LineBreakMode = LineBreakMode.WordWrap
                            }, c1r0, ++c0r);

                            // The current grid is added to the tab once for each record that adds
                            // rows to it.
                            idpslo.Children.Add(_ex);
                        }
                    }
                    // Set to true by CheckExtraFromWebForTense: adds a blank spacer and collapses
                    // the grammar rows whose labels are still empty after the fill.
                    if (extraRow)
                    {
                        idpslo.Children.Add(new Label
                        {
                            Text = "",
                            Margin = new Thickness(0, 2, 0, 2),
                            FontSize = 16
                        });
                        if (string.IsNullOrEmpty(objs[0].Text))
                        {
                            rows[0].Height = new GridLength(0, GridUnitType.Absolute);
                        }
                        if (string.IsNullOrEmpty(objs[1].Text))
                        {
                            rows[1].Height = new GridLength(0, GridUnitType.Absolute);
                        }
                        if (string.IsNullOrEmpty(objs[2].Text))
                        {
                            rows[2].Height = new GridLength(0, GridUnitType.Absolute);
                        }
                        if (string.IsNullOrEmpty(objs[3].Text))
                        {
                            rows[3].Height = new GridLength(0, GridUnitType.Absolute);
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Shows or hides a section grid and sets its header prefix to match: "  -  " when open, "
        /// +  " when closed.
        /// </summary>
        protected void OnClickExtra(Grid _ggnotes, Label _llnotes, string name)
        {
            _ggnotes.IsVisible = !_ggnotes.IsVisible;
            _llnotes.Text = _ggnotes.IsVisible ? "  -  " + name : "  +  " + name;
        }

    }
}
