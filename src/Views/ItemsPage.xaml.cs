/*
 * Runs the search page. Changes to the search box build an SQL query on the Counter table from the
 * match mode, the Pro flag and stored preferences; the rows are then filtered, labelled and marked
 * before going into the view model's Items. With no hits, the list gets one ONLINE row per
 * App.webDictUri entry and, in dictionary mode, a random quiz row. Tapping a row shows an alert,
 * opens an online dictionary, or loads tense, model-verb, gerund and participle rows, logs history
 * and pushes a detail page. The update check, OnAppearing and OnSizeAllocated share IsUpdate and
 * _orientation, which set the search box width.
 */
using Plugin.TextToSpeech;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

using veldeTec.Models;
using veldeTec.ViewModels;
using veldeTec.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using DeviceInfo = Xamarin.Essentials.DeviceInfo;
using System.Threading.Tasks;

namespace veldeTec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemsPage : ContentPage
    {
        /// <summary>
        /// _width and _height hold the last size seen by OnSizeAllocated, so it reacts only when
        /// the allocated size really changes.
        /// </summary>
        private double _width;
        private double _height;
        /// <summary>
        /// Either "Portrait" or "Landscape". The update-icon code reads it to pick the search box
        /// width: 350 in landscape, and 160 or 195 in portrait.
        /// </summary>
        private string _orientation;

        ItemsViewModel viewModel;
        /// <summary>
        /// The toolbar update icon. It is null whenever the icon is not on the toolbar, and that
        /// null test keeps it from being added twice.
        /// </summary>
        private ToolbarItem IsUpdate;
        private string mySBStringProperty;

        /// <summary>
        /// Sets the match mode and its label, creates the view model and restores the last search.
        /// It then starts the web update check and the extra web check, and makes sure
        /// App.webDictUri holds at least one entry.
        /// </summary>
        public ItemsPage()
        {
            InitializeComponent();

            _orientation = "Portrait";

            // Only the Pro edition restores the saved match mode; other users always start in MS.
            // TagXmatch.Text is where the mode lives, and the query builder and the match tests
            // read it from there.
            TagXmatch.Text = (App.IsPro == true)
                ? Preferences.Get("comrentetecivEs1_MatchSearchState", "MS")
                : "MS";

            // Any exception from here on lands in the empty catch. A throw therefore silently
            // skips every later step of the constructor.
            try
            {
                lbl.Text = TagXmatch.Text;

                // A mode outside ME, MS and MF leaves only the bare code in the label.
                switch (TagXmatch.Text)
                {
                    case "ME":
                        lbl.Text = lbl.Text + "=Match Exact (exact match i.e. no partial hits)";
                        break;
                    case "MS":
                        lbl.Text = lbl.Text + "=Match Start (search word like word*)";
                        break;
                    case "MF":
                        lbl.Text = lbl.Text + "=Match Fuzzy (search word like *word*; takes longer)";
                        break;
                }
            
                // The same view model serves as binding context and as the owner of Items, which
                // the list shows.
                BindingContext = viewModel = new ItemsViewModel();

                // Restores the last saved search into both the box and MySBStringProperty. The
                // value is null when no search was ever saved.
                SearchContent.Text = MySBStringProperty = Preferences.Get("comrentetecivEs1IsLastSearch", null);

                DateTime CurDate = DateTime.Now;

                // With no stored date, the default of three days ago lets the check run.
                // TimeSpan.Days truncates toward zero, so the test is true unless the stored date
                // lies at least a full day in the future. The Set call below then stores the
                // current time.
                DateTime LastCE4Update = Preferences.Get("comrentetecivEs1LastC4Update", CurDate.AddDays(-3));

                if ((CurDate - LastCE4Update).Days >= 0)
                {
                    // The web id is stored under a key made of the package name, '_' and the
                    // version string. It is an empty string when nothing was stored.
                    var nameSpaceVersion = AppInfo.PackageName + "_" + AppInfo.VersionString;
                    var id = Preferences.Get(nameSpaceVersion, string.Empty);

                    if (App.IsPro == true)
                    {
                        // Check4UpdateFromWeb is async void and is not awaited, so the check date
                        // below is stored at once, before the post completes or even when it
                        // fails. The third argument, "1" for Pro and "0" otherwise, is sent as
                        // InstallVersion.
                        Check4UpdateFromWeb(id, "3", "1");
                    }
                    else
                    {
                        Check4UpdateFromWeb(id, "3", "0");
                    }

                    Preferences.Set("comrentetecivEs1LastC4Update", DateTime.Now);
                }

                {
                    // Unlike the update check, this block runs on every construction. It uses mode
                    // 0, and s_debugString becomes App.Lang followed by OnStart twice, separated
                    // by spaces.
                    var nameSpaceVersion = AppInfo.PackageName + "_" + AppInfo.VersionString;
                    var id = Preferences.Get(nameSpaceVersion, string.Empty);

                    string s_debugString = "";
                    int mode = 5;
                    string lang = App.Lang;
                    string callLabel = "OnStart";
                    s_debugString = lang + " " + callLabel + " " + callLabel;
                    mode = 0;
                    string IsFromPehaps = "0";
                    if (App.IsPro == true) IsFromPehaps = "1";
                    // pageCaller and pageCallerSearch are shared App state that name the action
                    // behind a call. This file sets "A" here, "W" for ONLINE rows, "M" for the
                    // detail page and "T" for the tabbed page.
                    App.pageCaller = "A";
                    App.pageCallerSearch = callLabel;

                    var check4e = new veldeTec.Services.Check4ExtraFromWeb();
                    check4e.CheckExtraFromWeb(id, mode.ToString(), IsFromPehaps, s_debugString);

                    // The default entry is added only when the dictionary is empty, so entries
                    // already present are kept.
                    if (App.webDictUri.Count == 0)
                    {
                        // The stored default must contain a '|'. Without one, uriParts[1] throws and
                        // the empty catch below swallows it, which leaves the dictionary list
                        // empty.
                        string defaultDictUri = Preferences.Get("comrentetecivEs1webDictUriDefault", "translate.google.com|?op=translate&sl=it&tl=en&text=");
                        char[] delimiterChars = { '|' };
                        // A value of the form host|query gives the key from the part before the
                        // first '|' and the value from the part after it. Any further '|' pieces
                        // are dropped.
                        string[] uriParts = defaultDictUri.Split(delimiterChars);
                        App.webDictUri.Add(uriParts[0], uriParts[1]);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Cycles the match mode: ME goes to MF, MF goes to MS, and anything else, MS included,
        /// goes to ME.
        /// </summary>
        private void Xmatch_Clicked(object sender, EventArgs  e)
        {
            TagXmatch.Text = TagXmatch.Text == "ME" ? "MF" : TagXmatch.Text == "MF" ? "MS" : "ME";
            // Prefixing a space changes the box text, which raises SearchContent_TextChanged and
            // reruns the search under the new mode. That handler removes the space again with
            // TrimStart.
            this.SearchContent.Text = " " + this.SearchContent.Text;
            // The stored mode is read back at startup only in the Pro edition.
            Preferences.Set("comrentetecivEs1_MatchSearchState", TagXmatch.Text);

            // Uses the same label texts as the constructor; keep both switches in step when a mode
            // is added.
            lbl.Text = TagXmatch.Text;

            switch (TagXmatch.Text)
            {
                case "ME":
                    lbl.Text = lbl.Text + "=Match Exact (exact match i.e. no partial hits)";
                    break;
                case "MS":
                    lbl.Text = lbl.Text + "=Match Start (search word like word*)";
                    break;
                case "MF":
                    lbl.Text = lbl.Text + "=Match Fuzzy (search word like *word*; takes longer)";
                    break;
            }
        }

        /// <summary>
        /// The icon only shows a hint; it does not start anything itself.
        /// </summary>
        private void IsUpdate_Clicked(object sender, EventArgs e)
        {
            DependencyService.Get<IMessage>().LongAlert("UPDATE available ≡ > SETTINGS");
        }

        /// <summary>
        /// Counts every Counter row. COUNT(*) is aliased to Version, so sqlite-net maps it onto
        /// Counter.Version, giving a one-row list whose Version holds the total.
        /// </summary>
        private async Task<List<veldeTec.Models.Counter>> ShowQryResults()
        {
            string QryStr = "SELECT COUNT(*) AS Version FROM Counter";
            var result = await App.service.GetQryResult(QryStr);
            return result;
        }

        /// <summary>
        /// Posts install, device and purchase details to the update server and shows or hides the
        /// toolbar update icon according to the HTTP status. It is async void and its empty catch
        /// swallows every exception, so callers never learn of a failure, and the icon keeps its
        /// previous state when the request throws.
        /// </summary>
        private async void Check4UpdateFromWeb(string appUid, string mode, string Version)
        {
            // Without Internet access nothing is sent, and App.IsAppUpdate and the icon keep their
            // current values.
            NetworkAccess accessType = Connectivity.NetworkAccess;

            try
            { 
                if (accessType == NetworkAccess.Internet)
                {
                    // The endpoint is the stored server base, or a built-in default, followed by
                    // two fixed path parts. The pieces are joined as they are, so the base needs
                    // its trailing '/'.
                    var url = Preferences.Get("comrentetecivEs1_uriServer", "https://www.rentetec.example/");
                    var phpstr1 = "com.rentetec.ItalianVerbsRef/";
                    var phpstr2 = "_it-IT_readTable2.php";
                    url = url + phpstr1 + phpstr2; 

                    // Both dates fall back to the current time when never stored. They are sent as
                    // text in yyyy-MM-dd HH:mm:ss form.
                    DateTime InstalledOn = Preferences.Get("comrentetecivEs1InitDbDate", DateTime.Now);
                    string initDbDateTime = string.Format("{0:yyyy-MM-dd HH:mm:ss}", InstalledOn);

                    DateTime UpdateLastDate = Preferences.Get("comrentetecivEs1UpdateLastDate", DateTime.Now);
                    string UpdateLastDateStr = string.Format("{0:yyyy-MM-dd HH:mm:ss}", UpdateLastDate);

                    // rcount is the total Counter row count from the aliased query. It stays 0
                    // when that query returns no row.
                    var gRecords = await ShowQryResults();
                    long rcount = 0;
                    if (gRecords.Count != 0)
                    {
                        rcount = gRecords[0].Version;
                    }

                    // Six purchase flags become 0 or 1 in a fixed order: remove adverts, advanced
                    // features, then the De, Es, Fr and Pt dictionaries. Joined with spaces, a
                    // user who unlocked only Es sends "0 0 0 1 0 0".
                    var googleOrders = new List<int>() { };
                    {
                        googleOrders.Add(Preferences.Get("comrentetecivEs1_IsRemoveAdvert", false)
                            ? 1
                            : 0);

                        googleOrders.Add(Preferences.Get("comrentetecivEs1_IsUnlockAdvFeat", false)
                            ? 1
                            : 0);

                        googleOrders.Add(Preferences.Get("comrentetecivEs1_IsUnlockDictDe", false)
                             ? 1
                             : 0);

                        googleOrders.Add(Preferences.Get("comrentetecivEs1_IsUnlockDictEs", false)
                             ? 1
                             : 0);

                        googleOrders.Add(Preferences.Get("comrentetecivEs1_IsUnlockDictFr", false)
                             ? 1
                             : 0);

                        googleOrders.Add(Preferences.Get("comrentetecivEs1_IsUnlockDictPt", false)
                             ? 1
                             : 0);
                    }

                    var googleOrdersStr = string.Join(" ", googleOrders);

                    var httpClient = new HttpClient();
                    // The form has two separate version fields. InstallVersion carries the Version
                    // parameter (the Pro flag), while the Version key carries the device OS
                    // version string.
                    var content = new FormUrlEncodedContent(new Dictionary<string, string>{
  {"InstallVersion", Version}
, {"IsC4Update", "c4uw"}
, {"mode", mode}
,  {"InstallDate", initDbDateTime}
,  {"appUid", appUid}
,  {"rcount", rcount.ToString()}

,  {"AppInfoName", AppInfo.Name}
,  {"AppInfoPackageName", AppInfo.PackageName}
,  {"AppInfoVersion", AppInfo.VersionString}
,  {"AppInfoBuildString", AppInfo.BuildString}

,  {"Name" , DeviceInfo.Name}
,  {"DeviceType", DeviceInfo.DeviceType.ToString()}
,    {"Platform", DeviceInfo.Platform.ToString()}
,    {"Version", DeviceInfo.VersionString}
,    {"Idiom", DeviceInfo.Idiom.ToString()}
,    {"Model", DeviceInfo.Model}
,    {"Manufacturer", DeviceInfo.Manufacturer}
,  {"LastUpdate", UpdateLastDateStr}
,  {"gplaystr", googleOrdersStr}
                    });
                    
                    {
                        // The body is read whatever the status. Only the status code decides the
                        // icon; the body is used just for the empty-body log line.
                        HttpResponseMessage response = await httpClient.PostAsync(url, content);
                        
                        string r = await response.Content.ReadAsStringAsync();

                        // HTTP 426 (UpgradeRequired) or 201 (Created) means an update exists. Any
                        // other status clears App.IsAppUpdate and removes the icon.
                        if ((response.StatusCode == System.Net.HttpStatusCode.UpgradeRequired) 
                            || 
                            (response.StatusCode == System.Net.HttpStatusCode.Created))
                        {
                            App.IsAppUpdate = true;
                            // The null test keeps a single icon on the toolbar across repeated
                            // checks. With the icon shown, the portrait search box narrows to 160
                            // to make room, while landscape keeps 350.
                            if (IsUpdate == null)
                            {
                                IsUpdate = new ToolbarItem
                                {
                                    Text = "", 
                                    IconImageSource = "baseline_update_white_18dpx36.png"
                                };

                                IsUpdate.Clicked += IsUpdate_Clicked;

                                this.ToolbarItems.Add(IsUpdate);

                                this.SearchContent.WidthRequest = 160;
                                if (_orientation.Equals("Landscape")) this.SearchContent.WidthRequest = 350;
                            }
                        }
                        else
                        {
                            App.IsAppUpdate = false;

                            // Removing the icon restores the wider portrait box of 195, the same
                            // width OnAppearing uses when it removes the icon.
                            if (IsUpdate != null)
                            {
                                this.ToolbarItems.Remove(IsUpdate);
                                IsUpdate = null;

                                this.SearchContent.WidthRequest = 195;
                                if (_orientation.Equals("Landscape")) this.SearchContent.WidthRequest = 350;

                            }
                        }

                        // This line is written for every completed request, success or not,
                        // together with the status code.
                        Console.WriteLine("Check4UpdateFromWeb(): Error fetching data. " +
                                          "Server returned status code: {0}",
                            response.StatusCode);

                        if (string.IsNullOrWhiteSpace(r))
                        {
                            Console.WriteLine("Check4UpdateFromWeb(): Response contained empty body...");
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Handles a tap on a list row. Tense rows and DICT rows go on to the detail lookup, ONLINE
        /// ( rows open a web dictionary, and most other names only show an alert. For the detail
        /// path it loads the tense rows, the rows of a model verb with the same ending, and the
        /// gerund and participle rows. It then logs history and pushes either the tabbed page or
        /// the detail page.
        /// </summary>
        async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var item = args.SelectedItem as Counter;
            if (item == null)
                return;

            // Clearing the selection lets the same row be tapped again. It also raises this
            // handler once more with a null item, which the check above returns on.
            ItemsListView.SelectedItem = null;

            switch (item.Name)
            {
                case "IND. PRESENTE":
                case "IND. IMPERFETTO":
                case "IND. PASSATO REMOTO":
                case "IND. FUTURO":
                case "IND. CONDIZIONALE":
                case "CONG. PRESENTE":
                case "CONG. IMPERFETTO":
                case "IMPERATIVO":
                case "GERUNDIO":
                case "PARTICIPIO":
                case "DICT":
                    break;
                default:
                    // Names outside the tense list that do not start with ONLINE, such as
                    // PREPOSIZIONE rows, get only an alert. The default text is shown unless a
                    // PREPOSIZIONE phrase can be rebuilt.
                    if (item.Name.StartsWith("ONLINE") == false)
                    {
                        char[] delimiterChars = { ' ' };
                        string[] words = item.Inf.Split(delimiterChars);
                        string wordOut = "No more information";

                        // The search marked the Inf of PREPOSIZIONE rows as "verb ..." or "...
                        // verb", and Type holds the prepositions. For Inf "andare ..." with Type
                        // "a / in", words[1] is "...", so the alert reads "andare a / in ". For
                        // "... andare" it reads "a / in andare".
                        if ((words.Length > 1) && item.Name.Equals("PREPOSIZIONE"))
                        {
                            if (words[0].Equals("..."))
                                wordOut = item.Type + " " + words[1];
                            else if (words[1].Equals("..."))
                                wordOut = words[0] + " " + item.Type + " ";
                        }
                        DependencyService.Get<IMessage>().LongAlert(wordOut);

                        return;
                    }
                    break;
            }
             
            // ONLINE ( rows come from the no-hit branch of the search. Their Inf holds the typed
            // text as it was before cleanup.
            if (item.Name.StartsWith("ONLINE ("))
            {
                var nameSpaceVersion = AppInfo.PackageName + "_" + AppInfo.VersionString;
                nameSpaceVersion = Preferences.Get(nameSpaceVersion, string.Empty);

                string s_debugString = "";
                int mode = 5;
                string lang = App.Lang;
                string callLabel = "?UNK";
                // The debug string joins App.Lang, ?UNK, the match mode and the status bar words
                // linked by '_'. So MS with status bar "R+I AF" ends in "MS_R+I_AF". The mode sent
                // is 6.
                s_debugString = lang + " " + callLabel + " " + TagXmatch.Text + "_" + string.Join("_", lblstatusbar.Text.Split(' '));
                mode = 6;
                string IsFromPehaps = "0";
                if (App.IsPro == true) IsFromPehaps = "1";
                App.pageCaller = "W";
                App.pageCallerSearch = item.Inf;

                var check4e = new veldeTec.Services.Check4ExtraFromWeb();
                check4e.CheckExtraFromWeb(nameSpaceVersion, mode.ToString(), IsFromPehaps, s_debugString);

                // The row index doubles as an index into App.webDictUri because the ONLINE rows
                // are the first rows of the list and were added in the dictionary's own order.
                // Keys.ElementAt and Values.ElementAt at the same index give one matching pair.
                int index = args.SelectedItemIndex;
                // Keys are stored as bare host names, so the scheme and the '/' are added here.
                // The search text is appended, escaped, after the query part.
                string webDictUri_in = "http://" + App.webDictUri.Keys.ElementAt(index)
                                                  + "/" + App.webDictUri.Values.ElementAt(index);
                Device.OpenUri(new Uri(webDictUri_in + Uri.EscapeDataString(item.Inf)));
  
                return;  
            }

            // A DICT row has no tense of its own, so it is swapped for the verb's IND. PRESENTE
            // row. presentRows[0] throws if that row is missing.
            if (item.Name == "DICT")
            {
                var gInfo = await ShowQryResults_ItemDetailView(item.Inf, "IND. PRESENTE", "0");
                List<veldeTec.Models.Counter> presentRows = new List<veldeTec.Models.Counter>();
                foreach (var row in gInfo)
                { presentRows.Add(row); }

                item = presentRows[0];
            }

            // Type 1 rows for the same verb and tense are collected separately and handed to the
            // detail view model together with the type 0 row.
            var gloResult = await ShowQryResults_ItemDetailView(item.Inf, item.Name, "1");
            List<veldeTec.Models.Counter> type1Rows = new List<veldeTec.Models.Counter>();
            foreach (var row in gloResult)
            { type1Rows.Add(row); }

            // The last three letters of the infinitive pick a model verb of the same group, whose
            // forms are loaded for comparison: abitare for -are, credere for -ere and -rre,
            // dormire for -ire. Inf needs at least three characters, since Substring throws
            // otherwise. Any other ending keeps abitare.
            int infLength = item.Inf.Length;

            var itemsRefName = "(abitare)";

            var ends = item.Inf.Substring(infLength - 3);

            switch (ends)
            {
                case "are":
                    itemsRefName = "(abitare)";
                    break;

                case "ere":
                case "rre":
                    itemsRefName = "(credere)";
                    break;

                case "ire":
                    itemsRefName = "(dormire)";
                    break;

                // Reflexive infinitives are read by four letters: lavarsi gives arsi and abitare.
                // An ending such as orsi in porsi falls to the default and is handled like -rre,
                // with credere.
                case "rsi":
                    ends = item.Inf.Substring(infLength - 4);
                    switch (ends)
                    {
                        case "arsi":
                            ends = "arsi";
                            itemsRefName = "(abitare)";
                            break;
                        case "ersi":
                            ends = "ersi";
                            itemsRefName = "(credere)";
                            break;
                        case "irsi":
                            ends = "irsi";
                            itemsRefName = "(dormire)";
                            break;
                        default:
                            ends = "rrsi";
                            itemsRefName = "(credere)";
                            break;
                    }
                    break;

                // An Inf written in parentheses is matched on the three letters before the closing
                // bracket, so (parlare) gives are and abitare. Any other form keeps abitare.
                default:
                    if (item.Inf[0] == '(' && item.Inf[infLength - 1] == ')')
                    {
                        switch (item.Inf.Substring(infLength - 4, 3))
                        {

                            case "are":
                                itemsRefName = "(abitare)";
                                break;

                            case "ere":
                                itemsRefName = "(credere)";
                                break;

                            case "ire":
                                itemsRefName = "(dormire)";
                                break;
                        }
                    }
                    break;
            }

            // Loads the model verb's row for the same tense. modelRows[0] assumes that row exists.
            var gloResultRef = await ShowQryResults_ItemDetailView(itemsRefName, item.Name, "0");

            List<veldeTec.Models.Counter> modelRows = new List<veldeTec.Models.Counter>();
            foreach (var row in gloResultRef)
            { modelRows.Add(row); }

            var itemsRef = modelRows[0];

            // Dict joins the gerund row's P6, P5, P4, P3 and P2 with '|'. With P6 "to live" and
            // the rest empty, it is "to live||||". A leading '!' marks an irregular gerund or
            // participle. If several rows come back, the last one wins.
            var Dict = "";
            {
                var gloResultGER = await ShowQryResults_ItemDetailView(item.Inf, "GERUNDIO", "0");

                string aux = "";
                string Meaning = "";
                string Participio = "";
                string Gerundio = "";

                foreach (var gerundio in gloResultGER)
                {
                    {
                        Gerundio = gerundio.P1;
                        Dict = gerundio.P6;
                        Dict = Dict + "|" + gerundio.P5 + "|" + gerundio.P4 + "|" + gerundio.P3 + "|" + gerundio.P2;
                        if (gerundio.IsIrreg == 1)
                        {
                            Gerundio = "!" + Gerundio;
                        }
                    }
                }

                // From the participle row, P1 is the participle, P6 is passed on as Meaning and P5
                // as aux. All three stay empty strings when no participle row exists.
                var gloResultPAR = await ShowQryResults_ItemDetailView(item.Inf, "PARTICIPIO", "0");
                foreach (var participio in gloResultPAR)
                {
                    Participio = participio.P1;
                    if (participio.IsIrreg == 1)
                    {
                        Participio = "!" + Participio;
                    }
                    Meaning = participio.P6;
                    aux = participio.P5;
                }

                // LogHistory is async void and is not awaited, so the history write runs alongside
                // the navigation below.
                LogHistory(item.Inf, item.Name);

                // pageCallerSearch records the box text so the pushed page sees the search that
                // led to it. Tab mode then overrides pageCaller with T.
                App.pageCaller = "M";
                App.pageCallerSearch = this.SearchContent.Text;

                // The tabbed page receives only the selected row. The standard detail page also
                // receives the tense rows, the model verb row, the gerund, the participle, Dict,
                // Meaning and aux gathered above.
                if (Preferences.Get("comrentetecivEs1_IsTabMode", false))
                {
                    App.pageCaller = "T";
                    await Navigation.PushAsync(
                        new TabbedPageBreakdown(
                            new TabbedPageViewModelBreakdown(item)));
                }
                else
                {
                    await Navigation.PushAsync(
                        new ItemDetailPage(
                            new ItemDetailViewModel(item, type1Rows, itemsRef, Gerundio, Participio, Dict, Meaning, aux)));
                }
            }

        }

        /// <summary>
        /// Runs each time the page shows. It sets up adverts, drops the update icon once the update
        /// was accepted, rebuilds the status bar codes and reloads lists.
        /// </summary>
        protected override void OnAppearing()
        {      
            base.OnAppearing();

            // Cleared on every appearance, so a value left by another page does not carry over.
            // The search handler sets it again after a saved search.
            App.pageCallerSearch = "";

            {
                // With adverts turned off, the banner view is hidden and given no minimum height.
                // Otherwise an interstitial shows when minute plus second is a multiple of 3: at
                // 10 minutes 5 seconds (15) it shows, and at 10 minutes 6 seconds (16) it does
                // not.
                if (Preferences.Get("comrentetecivEs1_IsAdvertOn", true) == false)
                {
                    admob.MinimumHeightRequest = 0;
                    admob.IsVisible = false;
                }
                else
                {
                    DateTime now = DateTime.Now;
                    if ((now.Minute + now.Second) % 3 == 0)
                    { DependencyService.Get<IAdInterstitial>().ShowAd(); }
                }
            }

            // App.IsClickUpdateOK is set outside this page. When it is true, the icon is removed
            // once and the portrait box width goes back to 195.
            if (App.IsClickUpdateOK && IsUpdate != null)
            {
                this.ToolbarItems.Remove(IsUpdate);
                IsUpdate = null;

                this.SearchContent.WidthRequest = 195;
                if (_orientation.Equals("Landscape")) this.SearchContent.WidthRequest = 350;
            }

            lblstatusbar.Text = "";
            if (Preferences.Get("comrentetecivEs1_IsVerbGroup", false) ||
                Preferences.Get("comrentetecivEs1_IsTenses", false))
                lblstatusbar.Text = lblstatusbar.Text + "AF";

            if (Preferences.Get("comrentetecivEs1_IsSearchRegVerbForms", false))
                lblstatusbar.Text = "R+I " + lblstatusbar.Text;
            else
                lblstatusbar.Text = "I " + lblstatusbar.Text;

            // The list loads only when empty, so a search result survives a return from a detail
            // page.
            if (viewModel.Items.Count == 0)
                viewModel.LoadItemsCommand.Execute(null);

            // mIsInitConstructor is true only for the first appearance after the view model was
            // built. That appearance clears it and skips LoadItemsFHCommand; later appearances run
            // it.
            if (viewModel.mIsInitConstructor == true)
            {
                viewModel.mIsInitConstructor = false;
            }
            else
            { 
                viewModel.LoadItemsFHCommand.Execute(null);
            }
        }

        /// <summary>
        /// Holds the search text the handler works on. The setter raises PropertyChanged with the
        /// name "mySBStringProperty".
        /// </summary>
        public string MySBStringProperty
        {
            get
            {
                return mySBStringProperty;
            }

            set
            {
                mySBStringProperty = value;
                this.OnPropertyChanged("mySBStringProperty");
            }
        }

        /// <summary>
        /// Cancelling resets the label to "-", detaches the list and reloads the default items
        /// through LoadItemsCommand.
        /// </summary>
        private void SearchContent_CancelButtonClicked(object sender, EventArgs e)
        {
            lbl.Text = "-";
            ItemsListView.ItemsSource = null;
            viewModel.LoadItemsCommand.Execute(null);
        }

        /// <summary>
        /// Runs the search when the box text changes. It cleans the text, queries verbs and,
        /// optionally, translations, then filters and labels the rows and fills viewModel.Items.
        /// With no hits it shows a hint, ONLINE rows for each web dictionary and, in dictionary
        /// mode, a random quiz row. The original text is saved as the last search unless it is "*".
        /// </summary>
        private async void SearchContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Identical old and new text means nothing changed, so no search runs.
            if (e.NewTextValue == e.OldTextValue)
                return;

            // A blank new text whose trimmed form equals the old text is ignored, for example ""
            // becoming " ".
            if ((string.IsNullOrWhiteSpace(e.NewTextValue)) &&
                (e.NewTextValue.Trim() == e.OldTextValue)
            )
                return;

            // A blank, non-null old text whose trimmed form equals the trimmed new text is ignored
            // too, for example " " becoming "".
            if ((string.IsNullOrWhiteSpace(e.OldTextValue)) &&
                (e.OldTextValue != null) &&
                (e.NewTextValue.Trim() == e.OldTextValue.Trim())
            )
                return;


            // Both dictionary settings are read once here, so a change made during the awaits
            // below applies from the next text change.
            var IsSearchInDictionary = Preferences.Get("comrentetecivEs1_IsSearchInDictionary", false);
            var IsDictionaryMode = Preferences.Get("comrentetecivEs1_IsDictionaryMode", false);

            {
                // Leading spaces, including the one added by Xmatch_Clicked, are dropped. A lone
                // "*" is kept in MySBStringProperty but shown as an empty box. Assigning a
                // different Text raises this handler again.
                MySBStringProperty = this.SearchContent.Text.TrimStart();
                this.SearchContent.Text = (MySBStringProperty == "*") ? "" : MySBStringProperty;

                // The text as it was before the cleanup below is kept for saving as the last
                // search and for the ONLINE rows.
                string MySBStringPropertyOrg = MySBStringProperty;

                if (!(string.IsNullOrWhiteSpace(MySBStringProperty)))
                {
                    string wordxT = MySBStringProperty.ToLower();
                    // Non-Pro users who start with one of the advanced prefix characters - # > ? +
                    // get a short alert, and no search runs.
                    if (App.IsPro == false)
                        if (wordxT.Length >= 1 && (wordxT[0] == '-' || wordxT[0] == '#' || wordxT[0] == '>' || wordxT[0] == '?' || wordxT[0] == '+'))
                        {
                            const string LR = "Advanced filters - Pro version only";
                            DependencyService.Get<IMessage>().ShortAlert(LR);
                            lbl.Text = LR;
                            return;
                        }
                }


                // An empty box with an empty list becomes "*", which lists all type 0 rows instead
                // of showing a hint.
                if (string.IsNullOrWhiteSpace(MySBStringProperty) && viewModel.Items.Count == 0)
                {
                    MySBStringProperty = "*";
                }


                {
                    string tip = "Type something to search...";
                    string noHitTip = "No hit. " + tip;

                    {
                        lbl.BackgroundColor = Xamarin.Forms.Color.White;

                        int iRegVerb = 0;
                        int iIrregVerb = 0;


                        // With the optimise option on, the handler polls every 50 ms until the
                        // page's IsBusy is false before searching.
                        if (Preferences.Get("comrentetecivEs1_IsOptimiseSearch", false))
                            while (IsBusy)
                                await Task.Delay(50);


                        try
                        {
                            if (!(string.IsNullOrWhiteSpace(MySBStringProperty)))
                            {
                                lbl.Text = "Please wait...";
                                {
                                    // % and _ are removed because they are LIKE wildcards in the
                                    // queries built from this text, and a single quote is doubled
                                    // to stay inside the SQL string literals. So "l'ann%" becomes
                                    // "l''ann".
                                    MySBStringProperty = MySBStringProperty.Replace("%", "");
                                    MySBStringProperty = MySBStringProperty.Replace("_", "");
                                    MySBStringProperty = MySBStringProperty.Replace("'", "''");
                                }

                                // The lowercase copy goes to both queries and to the DICT label
                                // checks. The match tests on split words and PREPOSIZIONE columns
                                // use MySBStringProperty as it is.
                                var mySBStringPropertyxt = MySBStringProperty.ToLower();

                                {
                                    ItemsListView.BeginRefresh();

                                    var p = 0;
                                    // Marker "0" and mode 0 ask for the main verb rows; mode 1
                                    // would instead list every gerund.
                                    var result = await ShowQryResults(mySBStringPropertyxt, "0", p);

                                    int rdictcount = 0;
                                    // A translation row joins the results if any piece of its six
                                    // columns, split on / , space - ( ) and |, equals (ME), starts
                                    // with (MS) or contains (MF) the search text.
                                    if (IsSearchInDictionary)
                                    {
                                        var dictResults = await ShowQryResultsSearchTranslations(mySBStringPropertyxt);

                                        char[] delimiterChars1 = { '/', ',', ' ', '-', '(', ')', '|'};

                                        bool matchedItem = false;
                                        foreach (var kvp in dictResults)
                                        { 
                                            // matchedItem is reset for each row, so a match does
                                            // not carry over to the next row.
                                            matchedItem = false;
                                            var vp1 = kvp.P1.Split(delimiterChars1);

                                            var vp2 = kvp.P2.Split(delimiterChars1);

                                            var vp3 = kvp.P3.Split(delimiterChars1);

                                            var vp4 = kvp.P4.Split(delimiterChars1);

                                            var vp5 = kvp.P5.Split(delimiterChars1);

                                            var vp6 = kvp.P6.Split(delimiterChars1);
                                             
                                            if (TagXmatch.Text == "MS")
                                            {
                                                foreach (var vp00 in vp1) if (vp00.StartsWith(MySBStringProperty)) matchedItem = true;
                                                foreach (var vp00 in vp2) if (vp00.StartsWith(MySBStringProperty)) matchedItem = true;
                                                foreach (var vp00 in vp3) if (vp00.StartsWith(MySBStringProperty)) matchedItem = true;
                                                foreach (var vp00 in vp4) if (vp00.StartsWith(MySBStringProperty)) matchedItem = true;
                                                foreach (var vp00 in vp5) if (vp00.StartsWith(MySBStringProperty)) matchedItem = true;
                                                foreach (var vp00 in vp6) if (vp00.StartsWith(MySBStringProperty)) matchedItem = true;
                                            }

                                            if (TagXmatch.Text == "ME")
                                            {
                                                foreach (var vp00 in vp1) if (vp00.Equals(MySBStringProperty)) matchedItem = true;
                                                foreach (var vp00 in vp2) if (vp00.Equals(MySBStringProperty)) matchedItem = true;
                                                foreach (var vp00 in vp3) if (vp00.Equals(MySBStringProperty)) matchedItem = true;
                                                foreach (var vp00 in vp4) if (vp00.Equals(MySBStringProperty)) matchedItem = true;
                                                foreach (var vp00 in vp5) if (vp00.Equals(MySBStringProperty)) matchedItem = true;
                                                foreach (var vp00 in vp6) if (vp00.Equals(MySBStringProperty)) matchedItem = true;
                                            }

                                            if (TagXmatch.Text == "MF")
                                            {
                                                foreach (var vp00 in vp1) if (vp00.Contains(MySBStringProperty)) matchedItem = true;
                                                foreach (var vp00 in vp2) if (vp00.Contains(MySBStringProperty)) matchedItem = true;
                                                foreach (var vp00 in vp3) if (vp00.Contains(MySBStringProperty)) matchedItem = true;
                                                foreach (var vp00 in vp4) if (vp00.Contains(MySBStringProperty)) matchedItem = true;
                                                foreach (var vp00 in vp5) if (vp00.Contains(MySBStringProperty)) matchedItem = true;
                                                foreach (var vp00 in vp6) if (vp00.Contains(MySBStringProperty)) matchedItem = true;
                                            }

                                            // Matched rows are renamed GDICT and appended after
                                            // the verb rows. They are never listed directly, but
                                            // each may yield a DICT row in the display loop.
                                            if (matchedItem == true)
                                            {
                                                kvp.Name = "GDICT";
                                                result.Add(kvp);
                                            }
                                        }

                                        // rdictcount counts every translation row returned,
                                        // matched or not. Later code only tests whether it is
                                        // above zero.
                                        rdictcount = rdictcount + dictResults.Count;
                                    }



                                    // Pro shows "Hits: n" or "Hits: *", depending on App.IsAssert.
                                    // Non-Pro appends the count to the current label, and only
                                    // under App.IsAssert. The final count is written after the
                                    // display loop.
                                    if (result.Count != 0)
                                    {
                                        if (App.IsPro)
                                        {
                                            if (App.IsAssert) lbl.Text = "Hits: " + result.Count;
                                            else lbl.Text = "Hits: *";
                                        }
                                        else
                                            if (App.IsAssert) lbl.Text = lbl.Text + " " + result.Count;

                                        // The ListView is detached while Items is rebuilt and
                                        // reattached after the loop.
                                        ItemsListView.ItemsSource = null;

                                        var isRVisible = Preferences.Get("comrentetecivEs1_IsSearchRegVerbForms"
                                            , false);
                                        var regVCnt = 0;

                                        {
                                            var isVerbGroup =
                                                 Preferences.Get("comrentetecivEs1_IsVerbGroup", false);
                                            var isTense =
                                                 Preferences.Get("comrentetecivEs1_IsTenses", false);

                                            // These two filters apply in both editions. With the
                                            // verb-group filter on and the -are option off, rows
                                            // whose Inf ends in are are dropped. With the tense
                                            // filter on and the T1 option off, IND. PRESENTE rows
                                            // are dropped.
                                            if (isVerbGroup == true
                                                && Preferences.Get("comrentetecivEs1_IsVerbAR", false) == false)
                                                result = result.Where(o => !o.Inf.EndsWith("are")).ToList();

                                            if (isTense == true
                                                && Preferences.Get("comrentetecivEs1_IsT1", false) == false)
                                                result = result.Where(o => !o.Name.Equals("IND. PRESENTE")).ToList();
                                        }

                                        // Pro adds group filters for -ere, -ire, -rsi and -rre,
                                        // and tense options T2 to T7, G1 and P1. Each option that
                                        // is off removes its rows. For example, with the tense
                                        // filter on and only T3 off, IND. PASSATO REMOTO rows
                                        // disappear.
                                        if (App.IsPro)
                                        {
                                            var isVerbGroup =
                                                 Preferences.Get("comrentetecivEs1_IsVerbGroup", false);
                                            var isTense =
                                                 Preferences.Get("comrentetecivEs1_IsTenses", false);

                                            if (isVerbGroup == true)
                                            {
                                                bool isVerbERvisible =
                                                        Preferences.Get("comrentetecivEs1_IsVerbER", false);
                                                bool isVerbIRvisible =
                                                        Preferences.Get("comrentetecivEs1_IsVerbIR", false);
                                                bool isVerbSEvisible =
                                                        Preferences.Get("comrentetecivEs1_IsVerbSE", false);
                                                bool isVerbREvisible =
                                                        Preferences.Get("comrentetecivEs1_IsVerbRE", false);

                                                if (isVerbERvisible == false)
                                                    result = result.Where(o => !o.Inf.EndsWith("ere")).ToList();

                                                if (isVerbIRvisible == false)
                                                    result = result.Where(o => !o.Inf.EndsWith("ire")).ToList();

                                                if (isVerbSEvisible == false)
                                                    result = result.Where(o => !o.Inf.EndsWith("rsi")).ToList();

                                                if (isVerbREvisible == false)
                                                    result = result.Where(o => !o.Inf.EndsWith("rre")).ToList();
                                            }

                                            if (isTense == true)
                                            {
                                                bool isTenseT2visible =
                                                        Preferences.Get("comrentetecivEs1_IsT2", false);
                                                bool isTenseT3visible =
                                                        Preferences.Get("comrentetecivEs1_IsT3", false);
                                                bool isTenseT4visible =
                                                        Preferences.Get("comrentetecivEs1_IsT4", false);
                                                bool isTenseT5visible =
                                                        Preferences.Get("comrentetecivEs1_IsT5", false);
                                                bool isTenseT6visible =
                                                        Preferences.Get("comrentetecivEs1_IsT6", false);
                                                bool isTenseT7visible =
                                                        Preferences.Get("comrentetecivEs1_IsT7", false);
                                                bool isTenseG1visible =
                                                        Preferences.Get("comrentetecivEs1_IsG1", false);
                                                bool isTenseP1visible =
                                                        Preferences.Get("comrentetecivEs1_IsP1", false);

                                                if (isTenseT2visible == false)
                                                    result = result.Where(o => !o.Name.Equals("IND. IMPERFETTO")).ToList();

                                                if (isTenseT3visible == false)
                                                    result = result.Where(o => !o.Name.Equals("IND. PASSATO REMOTO")).ToList();

                                                if (isTenseT4visible == false)
                                                    result = result.Where(o => !o.Name.Equals("IND. FUTURO")).ToList();

                                                if (isTenseT5visible == false)
                                                    result = result.Where(o => !o.Name.Equals("IND. CONDIZIONALE")).ToList();

                                                if (isTenseT6visible == false)
                                                    result = result.Where(o => !o.Name.Equals("CONG. PRESENTE")).ToList();

                                                if (isTenseT7visible == false)
                                                    result = result.Where(o => !o.Name.Equals("CONG. IMPERFETTO")).ToList();

                                                if (isTenseG1visible == false)
                                                    result = result.Where(o => !o.Name.Equals("GERUNDIO")).ToList();

                                                if (isTenseP1visible == false)
                                                    result = result.Where(o => !o.Name.Equals("PARTICIPIO")).ToList();
                                            }
                                        }

                                        // Sorting by Inf mixes translation rows alphabetically
                                        // among the verbs. Without it, the query's Inf order
                                        // holds, with translation rows after the verb rows.
                                        if (IsSearchInDictionary || IsDictionaryMode)
                                        {
                                            result = result.OrderBy(o => o.Inf).ToList();
                                        }

                                        // Each row is shaped for display by its Name, then either
                                        // added to Items, turned into a DICT row, or skipped with
                                        // continue.
                                        viewModel.Items.Clear();
                                        foreach (var kvp in result)
                                        {

                                            var item = kvp;
                                            // Gerund and participle rows show their form P1 in
                                            // Type, or "-" when P1 is blank.
                                            if (item.Name == "GERUNDIO" || item.Name == "PARTICIPIO")
                                            {
                                                if (item.Name == "PARTICIPIO")
                                                {
                                                    // A "+" search looks for verbs by preposition.
                                                    // Participle rows are relabelled PREPOSIZIONE, and
                                                    // Type becomes the part of P6 before the first '|',
                                                    // with '/' shown as " / ". P6 "a/in|..." gives "a /
                                                    // in". P6 must contain '|', since Substring with an
                                                    // IndexOf of -1 throws.
                                                    if ((string.IsNullOrWhiteSpace(MySBStringProperty) == false)
                                                    && MySBStringProperty.Length >= 1
                                                    && MySBStringProperty[0] == '+')
                                                    {
                                                        char[] delimiterChars = {  '/' };

                                                        var barIndex = item.P6.IndexOf("|");
                                                        var prepositions = item.P6.Substring(0, barIndex);

                                                        item.Name = "PREPOSIZIONE";

                                                        prepositions = string.Join(" / ", prepositions.Split(delimiterChars));

                                                        item.Type = prepositions;
                                                    }
                                                    else
                                                    {
                                                        if (!String.IsNullOrWhiteSpace(item.P1))
                                                            item.Type = item.P1;
                                                        else item.Type = "-";

                                                    }

                                                }
                                                else
                                                {
                                                    if (!String.IsNullOrWhiteSpace(item.P1))
                                                        item.Type = item.P1;
                                                    else item.Type = "-";

                                                }
                                            }
                                            else
                                               if ((item.Name != "GDICT") &&
                                                !(item.Name.StartsWith("NOTE"))
                                                    )
                                            {
                                                var trimmedP5 = item.P5.Trim();
                                                if (item.Name == "PREPOSIZIONE")
                                                {
                                                    // PREPOSIZIONE rows are listed only in the Pro
                                                    // edition with dictionary mode on. Otherwise they
                                                    // are skipped and not counted.
                                                    if (!(App.IsPro && Preferences.Get("comrentetecivEs1_IsDictionaryMode", false)))
                                                        continue;
                                                    
                                                    var xtout = "";
                                                    var xt1 = xtout;
                                                    var xt2 = xtout;
                                                    var xt3 = xtout;
                                                    var xt4 = xtout;
                                                    var xt5 = xtout;


                                                    List<string> output = new List<string>();

                                                    // Only the columns that match the search text under
                                                    // the current mode are kept and joined with " / "
                                                    // into Type. A row with no matching column is
                                                    // skipped.
                                                    if (TagXmatch.Text == "MS")
                                                    {
                                                        xt1 = (item.P1.StartsWith(MySBStringProperty)) ? item.P1 : "";
                                                        xt2 = (item.P2.StartsWith(MySBStringProperty)) ? item.P2 : "";
                                                        xt3 = (item.P3.StartsWith(MySBStringProperty)) ? item.P3 : "";
                                                        xt4 = (item.P4.StartsWith(MySBStringProperty)) ? item.P4 : "";
                                                        xt5 = (item.P5.StartsWith(MySBStringProperty)) ? item.P5 : "";
                                                        xtout = (item.P6.StartsWith(MySBStringProperty)) ? item.P6 : "";
                                                    }

                                                    if (TagXmatch.Text == "ME")
                                                    {
                                                        xt1 = (item.P1.Equals(MySBStringProperty)) ? item.P1 : "";
                                                        xt2 = (item.P2.Equals(MySBStringProperty)) ? item.P2 : "";
                                                        xt3 = (item.P3.Equals(MySBStringProperty)) ? item.P3 : "";
                                                        xt4 = (item.P4.Equals(MySBStringProperty)) ? item.P4 : "";
                                                        xt5 = (item.P5.Equals(MySBStringProperty)) ? item.P5 : "";
                                                        xtout = (item.P6.Equals(MySBStringProperty)) ? item.P6 : "";
                                                    }

                                                    if (TagXmatch.Text == "MF")
                                                    {
                                                        xt1 = (item.P1.Contains(MySBStringProperty)) ? item.P1 : "";
                                                        xt2 = (item.P2.Contains(MySBStringProperty)) ? item.P2 : "";
                                                        xt3 = (item.P3.Contains(MySBStringProperty)) ? item.P3 : "";
                                                        xt4 = (item.P4.Contains(MySBStringProperty)) ? item.P4 : "";
                                                        xt5 = (item.P5.Contains(MySBStringProperty)) ? item.P5 : "";
                                                        xtout = (item.P6.Contains(MySBStringProperty)) ? item.P6 : "";
                                                    }

                                                    // Inf becomes "verb ..." when IsIrreg is 0 and "...
                                                    // verb" when it is 1. OnItemSelected splits it on
                                                    // spaces to rebuild the phrase.
                                                    if (item.IsIrreg == 0) item.Inf = item.Inf + " ...";
                                                    if (item.IsIrreg == 1) item.Inf = "... " + item.Inf;

                                                    if (!string.IsNullOrEmpty(xt1)) output.Add(xt1);
                                                    if (!string.IsNullOrEmpty(xt2)) output.Add(xt2);
                                                    if (!string.IsNullOrEmpty(xt3)) output.Add(xt3);
                                                    if (!string.IsNullOrEmpty(xt4)) output.Add(xt4);
                                                    if (!string.IsNullOrEmpty(xt5)) output.Add(xt5);
                                                    if (!string.IsNullOrEmpty(xtout)) output.Add(xtout);

                                                    item.Type = string.Join(" / ", output);
                                                    if (string.IsNullOrEmpty(item.Type))
                                                        continue;
                                                }
                                                else
                                                {
                                                    // Other tenses show all six forms joined by ", ",
                                                    // with an empty form shown as "~". With P1 "parlo"
                                                    // and P4 empty, Type starts "parlo, " and has "~" in
                                                    // fourth place. Only an exactly empty string becomes
                                                    // "~"; a blank one stays blank after Trim.
                                                    item.Type =
                                                    (item.P1 == "" ? "~" : item.P1.Trim()) + ", " +
                                                    (item.P2 == "" ? "~" : item.P2.Trim()) + ", " +
                                                    (item.P3 == "" ? "~" : item.P3.Trim()) + ", " +
                                                    (item.P4 == "" ? "~" : item.P4.Trim()) + ", " +
                                                    (item.P5 == "" ? "~" : trimmedP5) + ", " +
                                                    (item.P6 == "" ? "~" : item.P6.Trim());
                                                }
                                            }

                                            // avere in IND. IMPERFETTO is always counted and shown
                                            // as regular, whatever its stored flag.
                                            if (item.Inf.Equals("avere") && (item.Name.Equals("IND. IMPERFETTO")))
                                                item.IsIrreg = 0;

                                            // Regular rows add to iRegVerb. When regular forms are
                                            // not searched, they are counted in regVCnt and left
                                            // out of the list. Otherwise their Type gets a "*"
                                            // prefix, except PREPOSIZIONE rows, which keep theirs.
                                            if (item.IsIrreg == 0)
                                            {
                                                iRegVerb++;

                                                if (isRVisible == false)
                                                {
                                                    regVCnt++;
                                                    continue;
                                                }

                                                {
                                                    var originalType = item.Type;
                                                    item.Type = "*" + item.Type;

                                                    if (item.Name.Equals("PREPOSIZIONE"))
                                                        item.Type = originalType;
                                                }


                                            }
                                            else
                                            {
                                                iIrregVerb++;
                                            }


                                            // Under App.IsAssert the row's Version goes in front
                                            // of Type, for example " v0 *parlo, ...". This runs
                                            // after the "*" prefix, so the version comes first.
                                            if (App.IsAssert)
                                                item.Type = " v" + item.Version + " " + item.Type;

                                            // The first favourite with the same Inf and Name sets
                                            // the marker: one symbol when its Type is "1", another
                                            // otherwise.
                                            if (viewModel.Favourites != null && viewModel.Favourites.Count >= 1)
                                            {
                                                foreach (var favourite in viewModel.Favourites.Where(o => o.Inf.Equals(item.Inf) && o.Name.Equals(item.Name)))
                                                {
                                                    if (favourite.Type == "1")
                                                        item.Marker = "\u2764";
                                                    else
                                                        item.Marker = "\u2763";
                                                    break;
                                                }
                                            }

                                            // Any note with the same Inf and Name gives the row
                                            // the note icon.
                                            if (viewModel.Notes != null && viewModel.Notes.Count >= 1)
                                            {
                                                foreach (var note in viewModel.Notes.Where(o => o.Inf.Equals(item.Inf) && o.Name.Equals(item.Name)))
                                                {
                                                    item.IconNotes = "\u2710";
                                                    break;
                                                }
                                            }



                                            // GDICT and NOTE rows never enter Items directly; a
                                            // GDICT row can appear only as the DICT row built
                                            // below.
                                            if (item.Name != "GDICT" && !(item.Name.StartsWith("NOTE")))
                                                viewModel.Items.Add(item);

                                            // A GDICT row yields a DICT row when a language column
                                            // contains the lowercase search text. English (P6) is
                                            // always checked. In Pro, Pt (P2), De (P3), Fr (P4)
                                            // and Es (P5) are checked only when unlocked. With P6
                                            // "live" and the search "liv", Type reads "(en) to
                                            // live".
                                            if (rdictcount > 0 && item.Name == "GDICT")
                                            {
                                                bool hasMatch = false;
                                                var event_ = new Counter();
                                                List<string> output = new List<string>();

                                                string enLabel = "(en) ";
                                                string ptLabel = "(pt) ";
                                                string deLabel = "(de) ";
                                                string frLabel = "(fr) ";
                                                string esLabel = "(es) ";

                                                // With App.IsZw set, each language label gets a
                                                // short extra tag, placed before the English "to ".
                                                if (App.IsZw)
                                                { 
                                                    enLabel = enLabel + "英 ";
                                                    ptLabel = ptLabel + "葡 ";
                                                    deLabel = deLabel + "德 ";
                                                    frLabel = frLabel + "法 ";
                                                    esLabel = esLabel + "西 ";
                                                }

                                                enLabel = enLabel + "to ";
                                                string TooltipM = "";
                                                event_.Type = TooltipM;
                                                if (!string.IsNullOrWhiteSpace(item.P6) && item.P6.ToLower().Contains(mySBStringPropertyxt))
                                                { hasMatch = true; output.Add(enLabel + item.P6); }

                                                if (App.IsPro)
                                                { 
                                                    if ((Preferences.Get("comrentetecivEs1_IsUnlockDictPt", false))
                                                        && (!string.IsNullOrWhiteSpace(item.P2)) && item.P2.ToLower().Contains(mySBStringPropertyxt))
                                                    { hasMatch = true; output.Add(ptLabel + item.P2); }

                                                    if ((Preferences.Get("comrentetecivEs1_IsUnlockDictDe", false))
                                                        && (!string.IsNullOrWhiteSpace(item.P3)) && item.P3.ToLower().Contains(mySBStringPropertyxt))
                                                    { hasMatch = true; output.Add(deLabel + item.P3); }

                                                    if ((Preferences.Get("comrentetecivEs1_IsUnlockDictFr", false))
                                                        && (!string.IsNullOrWhiteSpace(item.P4)) && item.P4.ToLower().Contains(mySBStringPropertyxt))
                                                    { hasMatch = true; output.Add(frLabel + item.P4); }

                                                    if ((Preferences.Get("comrentetecivEs1_IsUnlockDictEs", false))
                                                        && (!string.IsNullOrWhiteSpace(item.P5)) && item.P5.ToLower().Contains(mySBStringPropertyxt))
                                                    { hasMatch = true; output.Add(esLabel + item.P5); }
                                                }
                                                // The DICT row carries only Inf, Name and the joined
                                                // labels. When tapped, it is swapped for the verb's
                                                // IND. PRESENTE row.
                                                if (hasMatch)
                                                {
                                                    event_.Inf = item.Inf;
                                                    event_.Name = "DICT";
                                                    event_.Type = string.Join(", ", output);
                                                    viewModel.Items.Add(event_);
                                                }

                                            }

                                        }

                                        ItemsListView.ItemsSource = viewModel.Items;

                                        {
                                            // hits leaves out regular rows hidden from the list,
                                            // so 10 results with 4 hidden regular rows report
                                            // "Hits: 6/10". In Pro the label is cleared when hits
                                            // is not 0 and refilled only under App.IsAssert.
                                            var hits = result.Count - regVCnt;
                                            if (App.IsPro)
                                            {
                                                if (hits != 0)
                                                {
                                                    lbl.Text = "";
                                                    if (App.IsAssert) lbl.Text = "Hits: " + hits + "/" + result.Count + "  R: " + iRegVerb + "  I: " + iIrregVerb + " vM.I.C: " + viewModel.Items.Count;
                                                }
                                            }
                                            else
                                            {
                                                if (App.IsAssert) lbl.Text = lbl.Text + " " + "Hits: " + hits + "/" + result.Count + "  R: " + iRegVerb + "  I: " + iIrregVerb;

                                            }
                                        }

                                    }
                                    else
                                    {
                                        // With no rows, the no-hit tip is shown and the list is
                                        // cleared.
                                        lbl.Text = noHitTip;ItemsListView.ItemsSource = null;

                                    }

                                    ItemsListView.EndRefresh();


                                    // A result whose rows were all filtered or skipped also ends
                                    // with an empty list. Setting the no-hit tip here sends that
                                    // case into the suggestion branch further down.
                                    if (viewModel.Items.Count == 0) lbl.Text = noHitTip;

                                    if ((lbl.Text).Equals("Please wait..."))
                                        lbl.Text = "";
                                }
                            }
                            else
                            {
                                lbl.Text = tip;

                            }
                        }
                        finally
                        {
                            // Clears a leftover "Please wait..." even when a query throws.
                            if (lbl.Text.StartsWith("Please wait...")) lbl.Text = "";
                        }
                    }

                    // The text as it was before cleanup is saved as the last search and shared
                    // through pageCallerSearch, unless it or the cleaned text is "*".
                    if ((MySBStringProperty.Trim()) != "*"
                        && (MySBStringPropertyOrg.Trim() != "*")
                       )
                    {
                        Preferences.Set("comrentetecivEs1IsLastSearch", MySBStringPropertyOrg);
                        App.pageCallerSearch = MySBStringPropertyOrg;
                    }

                    {
                        if ((viewModel.Items.Count == 0) || (lbl.Text == noHitTip))
                        {
                            if (string.IsNullOrEmpty(MySBStringProperty) == false && MySBStringProperty.Length >= 1)
                            {
                                // An advanced prefix leaves a typing hint and returns without
                                // suggestions, because a short filter such as "+a" may still be
                                // incomplete.
                                if (
                                MySBStringProperty[0] == '-'
                                || MySBStringProperty[0] == '#'
                                || MySBStringProperty[0] == '>'
                                || MySBStringProperty[0] == '?'
                                || MySBStringProperty[0] == '+'
                                )
                                {
                                    lbl.Text = "TIP: keep typing... (advanced filter detected)";

                                    return;
                                }
                            }

                            // Otherwise the label names the active mode, for example "No match
                            // using quick filter MS (Match Start)", and the list is rebuilt with
                            // suggestions.
                            lbl.Text = ("No match using quick filter ") + TagXmatch.Text;
                            switch (TagXmatch.Text)
                            { 
                                case "ME":
                                    lbl.Text = lbl.Text + " (Match Exact)";
                                    break;
                                case "MS":
                                    lbl.Text = lbl.Text + " (Match Start)";
                                    break;
                                case "MF":
                                    lbl.Text = lbl.Text + " (Match Fuzzy)";
                                    break;
                            }


                            ItemsListView.BeginRefresh();
                            viewModel.Items.Clear();
                            ItemsListView.ItemsSource = null;

                            {
                                string longHint = "Spelling error, spaces, missing accent mark or active filters in Settings/My Profile? - Cycle through smart search filters (MS/ME/MF) or tap to check online ☁ ...";

                                int p = 0;
                                // Adds one ONLINE row per web dictionary, in the dictionary's
                                // enumeration order, each holding the original search text. The
                                // first carries the long hint and the rest a short one.
                                // OnItemSelected relies on this order and on these rows coming
                                // first.
                                foreach (var a in App.webDictUri)
                                {
                                    Models.Counter item = new Counter();
                                    item.Name = "ONLINE (" + a.Key + ")";

                                    item.Inf = MySBStringPropertyOrg;
                                    item.Type = p == 0 ? longHint : "☁ ...";
                                    item.IsIrreg = 0;
                                    item.Version = 0;
                                    viewModel.Items.Add(item);
                                    ++p;
                                }
                            }

                            {
                                // Dictionary mode appends a quiz row built from one random row.
                                if (Preferences.Get("comrentetecivEs1_IsDictionaryMode", false))
                                {
                                    var myData = await GetQryRandomRow();
                                    if (myData.Count != 0)
                                    {
                                        var counter = new Counter();

                                        // GetQryRandomRow returns at most one row. For gerund and
                                        // participle rows, only P1 is copied of the forms.
                                        foreach (var kvp in myData)
                                        {
                                            counter.Name = kvp.Name;
                                            counter.Inf = kvp.Inf;
                                            counter.IsIrreg = kvp.IsIrreg;
                                            counter.P1 = kvp.P1;

                                            if (!(kvp.Name == "GERUNDIO") && !(kvp.Name == "PARTICIPIO"))
                                            {
                                                counter.P2 = kvp.P2;
                                                counter.P3 = kvp.P3;
                                                counter.P4 = kvp.P4;
                                                counter.P5 = kvp.P5;
                                                counter.P6 = kvp.P6;
                                            }
                                        }

                                        // When rndNo is even, gerund and participle rows show
                                        // "..." and tense rows a random pronoun prompt, from io to
                                        // loro (Next(0, 6) gives 0 to 5). When it is odd, Type
                                        // comes from the gerund lookup below.
                                        var isTo = false;
                                        var rndNo = new Random().Next(180);
                                        if (counter.Name == "GERUNDIO" || counter.Name == "PARTICIPIO")
                                            if (rndNo % 2 == 0)
                                            {
                                                counter.Type = "...";
                                            }
                                            else isTo = true;
                                        else
                                            if (rndNo % 2 == 0)
                                        {
                                            switch (new Random().Next(0, 6))
                                            {
                                                case 0:
                                                    counter.Type = "io ...";
                                                    break;
                                                case 1:
                                                    counter.Type = "tu ...";
                                                    break;
                                                case 2:
                                                    counter.Type = "lui/\u200Blei/\u200BLei ...";
                                                    break;
                                                case 3:
                                                    counter.Type = "noi ...";
                                                    break;
                                                case 4:
                                                    counter.Type = "voi ...";
                                                    break;
                                                case 5:
                                                    counter.Type = "loro ...";
                                                    break;
                                            }
                                        }
                                        else isTo = true;

                                        if (isTo)
                                        {
                                            // The verb's gerund row supplies P6, or "..." when P6
                                            // is empty. With no gerund row, Type is left unset.
                                            var gerResults = await ShowQryResults_ItemDetailView(counter.Inf, "GERUNDIO", "0");

                                            foreach (var kvp in gerResults)
                                            {
                                                counter.Type = kvp.P6;

                                                if (string.IsNullOrEmpty(kvp.P6))
                                                    counter.Type = "...";
                                            }


                                            // The quiz hint is appended only while the label has
                                            // no '#' yet.
                                            if (lbl.Text.IndexOf('#') == -1)
                                                lbl.Text = lbl.Text + "\n" + "# mini conjugation quiz or random verb/tense/dict";
                                        }

                                        // Every quiz row's Type starts with "# ".
                                        counter.Type = "# " + counter.Type;


                                        viewModel.Items.Add(counter);
                                    }
                                }
                            }


                            ItemsListView.ItemsSource = viewModel.Items;
                            ItemsListView.EndRefresh();
                        }
                    }
                }
            } 
        }

        /// <summary>
        /// Builds and runs the main verb query. Mode 1 lists gerunds, and "*" lists all rows of the
        /// marker. Otherwise Inf is matched by equality, prefix or substring according to the match
        /// mode, and with conjugated-form search on, P1 to P6 are matched as well. In Pro, texts
        /// that start with - &gt; ? # + replace the query with an advanced one.
        /// </summary>
        private async Task<List<veldeTec.Models.Counter>> ShowQryResults(string searchText, string marker, int mode=0)
        {
            // Rows whose Inf is written in parentheses are excluded everywhere this filter is
            // used. Mode 1 and the > and ?d queries do not use it.
            var RegularVerbbbFilter 
                = " AND  INF NOT LIKE '(%)' ";

            {
                // "*" also drops PREPOSIZIONE rows from the full listing.
                if (searchText =="*") RegularVerbbbFilter = RegularVerbbbFilter + " AND  NAME != 'PREPOSIZIONE' ";
            }

            var varINF = " Inf   LIKE '" + searchText + "%' ";
            // Mode 1 ignores searchText and the marker argument. It returns all gerund rows of
            // type 0, ordered by Inf, without the non-Pro restrictions.
            if (mode == 1)
            {
                marker = "0";
                RegularVerbbbFilter = " AND NAME='GERUNDIO' ";

                var sqlDir = "SELECT  *"
                              + " FROM COUNTER"
                                       + " WHERE "
                                       + " Type = '" + marker + "'"
                                       + RegularVerbbbFilter
                                       + " ORDER BY Inf ";

                var result = await App.service.GetQryResult(sqlDir);
                return result;
            }
            else 
            { 
                // Non-Pro queries see only Version 0 rows, and never CONG. PRESENTE, CONG.
                // IMPERFETTO or IMPERATIVO rows.
                if (!App.IsPro)
                {
                    RegularVerbbbFilter = RegularVerbbbFilter
                        + " AND  Version = 0 " +
                        " AND  (NAME != 'CONG. PRESENTE'    AND   NAME != 'CONG. IMPERFETTO'  AND   NAME != 'IMPERATIVO'    ) ";
                }

                bool IsSearchConjForms =
                        Preferences.Get("comrentetecivEs1_IsSearchConjForms", false);

                string l_strSearchConjForms = "";
                // "*" returns before any match-mode or advanced query is built.
                if (searchText =="*") 
                { 
                    string sqlDir0 = "SELECT  *"
                               + " FROM COUNTER"
                               + " WHERE "
                               + " Type = '" + marker + "'"
                               + RegularVerbbbFilter
                               + " ORDER BY Inf ";

                    var result = await App.service.GetQryResult(sqlDir0);
                    return result;

                }
                else
                { 
                    string l_strSearchConjFormsInDepth = "";
                    // ME matches Inf exactly. With conjugated-form search on, it also accepts P1
                    // equal to the text on non-NOTE rows, or any of P2 to P6 equal on rows that
                    // are not GERUNDIO, PARTICIPIO or NOTE.
                    if (TagXmatch.Text.Trim() == "ME")
                    {
                        varINF = " Inf   = '" + searchText + "' ";
                        if (IsSearchConjForms == true)
                        {
                            l_strSearchConjFormsInDepth = " OR " +
                                                          " (" +
                                                          " (" +
                                                          "       (P2 = '" + searchText + "')" +
                                                          " OR   (P3 = '" + searchText + "')" +
                                                          " OR   (P4 = '" + searchText + "')" +
                                                          " OR   (P5 = '" + searchText + "')" +
                                                          " OR   (P6 = '" + searchText + "')" +
                                                          " " +
                                                          " )" +
                                                          " " +
                                                          " AND " +
                                                          " (Name != 'GERUNDIO' AND Name != 'PARTICIPIO' AND Name NOT LIKE 'NOTE%')" +
                                                          " ) ";

                            l_strSearchConjForms = " OR " +
                                                   " (" +
                                                   "   (P1 = '" + searchText + "' " +
                                                   "   AND Name NOT LIKE 'NOTE%')"
                                                   + l_strSearchConjFormsInDepth +
                                                   " )";
                        }
                    }

                    // MS uses the same pattern with prefix LIKE, so "parl" becomes Inf LIKE
                    // 'parl%'. It is also the default varINF set above, so an unknown mode behaves
                    // as MS without conjugated forms.
                    if (TagXmatch.Text.Trim() == "MS")
                    {
                        varINF = " Inf   LIKE '" + searchText + "%' ";
                        if (IsSearchConjForms == true)
                        {
                            l_strSearchConjFormsInDepth = " OR " +
                                                      " (" +
                                                      " (" +
                                                      "       (P2 LIKE '" + searchText + "%')" +
                                                      " OR   (P3 LIKE '" + searchText + "%')" +
                                                      " OR   (P4 LIKE '" + searchText + "%')" +
                                                      " OR   (P5 LIKE '" + searchText + "%')" +
                                                      " OR   (P6 LIKE '" + searchText + "%')" +
                                                      " " +
                                                      " )" +
                                                      " " +
                                                      " AND " +
                                                      " (Name != 'GERUNDIO' AND Name != 'PARTICIPIO'" +
                                                      "  AND Name NOT LIKE 'NOTE%')" +
                                                      " ) ";

                            l_strSearchConjForms = " OR " +
                                                   " (" +
                                                   "   (P1 LIKE '" + searchText + "%' " +
                                                   "   AND Name NOT LIKE 'NOTE%')" +
                                                   l_strSearchConjFormsInDepth +
                                                   " )";
                        }
                    }

                    // MF wraps the text in % on both sides, so a match can start anywhere in the
                    // value.
                    if (TagXmatch.Text.Trim() == "MF")
                    {
                        varINF = " Inf   LIKE '%" + searchText + "%' ";
                        if (IsSearchConjForms == true)
                        {
                            l_strSearchConjFormsInDepth = " OR " +
                                                      " (" +
                                                      " (" +
                                                      "       (P2 LIKE '%" + searchText + "%')" +
                                                      " OR   (P3 LIKE '%" + searchText + "%')" +
                                                      " OR   (P4 LIKE '%" + searchText + "%')" +
                                                      " OR   (P5 LIKE '%" + searchText + "%')" +
                                                      " OR   (P6 LIKE '%" + searchText + "%')" +
                                                      " " +
                                                      " )" +
                                                      " " +
                                                      " AND " +
                                                      " (Name != 'GERUNDIO' AND Name != 'PARTICIPIO'" +
                                                      "  AND Name NOT LIKE 'NOTE%')" +
                                                      " ) ";

                            l_strSearchConjForms = " OR " +
                                                   " (" +
                                                   "   (P1 LIKE '%" + searchText + "%' " +
                                                   "   AND Name NOT LIKE 'NOTE%')" +
                                                   l_strSearchConjFormsInDepth +
                                                   " )";
                        }
                    }
                }

                // The query has the shape ((Inf test OR form tests) AND Type = marker, then the
                // filter) ORDER BY Inf. The filter string begins with AND, so it attaches to the
                // marker test.
                var sqlDir = "SELECT *"
                              + " FROM COUNTER"
                              + " WHERE "
                              + " ("
                              + " (" + varINF + l_strSearchConjForms + " )"
                              + " AND "
                              + " ("
                              + " Type = '" + marker + "'"
                              + " ) "
                              + RegularVerbbbFilter
                              + " )"
                              + " ORDER BY Inf ";

                if (App.IsPro)
                {
                    // Pro "-xyz" lists rows whose Inf ends with xyz, for example "-are". "--xyz"
                    // instead matches the ending of any of P1 to P5, or of P6 on rows other than
                    // gerund and participle.
                    if (searchText.Length >= 2 && searchText[0] == '-')
                    {
                        var searchText2 = searchText.Substring(1);
                        sqlDir = "SELECT  *" + " FROM  COUNTER " +
                                " where " +
                                "    (" +
                                                "    (" +
                                                            "     Inf   LIKE '%" + searchText2 + "'" +
                                                    "  )" +
                                                    "  AND  " +
                                                    "  (" +
                                                            "  Type = '" + marker + "'" +
                                                    "  )" +
                                                " " +

                                                "  " + RegularVerbbbFilter + " " +

                                            ")" +
                                            "  ORDER BY Inf ";

                        if (searchText.Length >= 3 && searchText[1] == '-')
                        {
                            searchText2 = searchText.Substring(2);
                            sqlDir = "SELECT  *" + " FROM  COUNTER " +
                                    " where " +
                                    "    (" +
                                                    "    (" +
                                                            "    P1 LIKE '%" + searchText2 + "'" +
                                                   " OR P2 LIKE '%" + searchText2 + "'" +
                                                   " OR P3 LIKE '%" + searchText2 + "'" +
                                                   " OR P4 LIKE '%" + searchText2 + "'" +
                                                   " OR P5 LIKE '%" + searchText2 + "'" +
                                                   " OR (" + "P6 LIKE '%" + searchText2 + "'" +
                                                   " AND (Name != 'GERUNDIO' AND Name != 'PARTICIPIO')" + " )" +
                                           "  )" +
                                                    "  AND  " +
                                                    "  (" +
                                                            "  Type = '" + marker + "'" +
                                                    "  )" +
                                                " " +

                                                "  " + RegularVerbbbFilter + " " +

                                            ")" +
                                            "  ORDER BY Inf ";
                        }
                    }

                    // Pro ">t3", ">g3" or ">p3" lists each Inf with more than one type 0 row for
                    // one tense, grouped by Inf and Name. For t, the digit 1 to 7 picks the tense,
                    // so ">t3" gives IND. PASSATO REMOTO. For g and p the digit must still be 1 to
                    // 7, but the tense is GERUNDIO or PARTICIPIO.
                    if (searchText.Length == 3 && searchText[0] == '>')
                    {
                        if (searchText[1] == 't' || searchText[1] == 'g' || searchText[1] == 'p')
                        {
                            if (Char.IsDigit(searchText[2]))
                            {
                                int j = int.Parse(searchText[2] + "\0");
                                // Digits 0, 8 and 9 leave the normal query in place.
                                if (j > 0 && j < 8)
                                {
                                    j = j - 1;
                                    string[] tenseNames = new string[7]
                                {
                                                              "IND. PRESENTE"
                                                          ,   "IND. IMPERFETTO"
                                                          ,   "IND. PASSATO REMOTO"
                                                          ,   "IND. FUTURO"
                                                          ,   "IND. CONDIZIONALE"
                                                          ,   "CONG. PRESENTE"
                                                          ,   "CONG. IMPERFETTO"
                                };

                                    {
                                        string tlabel = tenseNames[j];

                                        if (searchText[1] == 'g')
                                            tlabel = "GERUNDIO";

                                        if (searchText[1] == 'p')
                                            tlabel = "PARTICIPIO";

                                        sqlDir = "SELECT  *, Count(Inf) as c" +
                                            " FROM COUNTER" +
                                             " where " +
                                                  "Name = '" + tlabel + "'" +
                                                  "  AND  Type = '0'" +
                                                  "  GROUP BY Inf, Name HAVING c > 1";
                                    }
                                }
                            }
                        }
                    }

                    // Pro "?d" lists irregular type 0 rows whose Inf also has a type 1 row with
                    // "-" in one of P1 to P6. "?d#" keeps only IND. PRESENTE rows, and any other
                    // third character acts like "?d".
                    if (searchText.Length >= 2 && searchText[0] == '?' && searchText[1] == 'd')
                    {
                        var tenseFilter = "";

                        char thirdChar = ' ';
                        if (searchText.Length >= 3)
                            thirdChar = searchText[2];

                        if (thirdChar == '#')
                        {
                            tenseFilter = " AND Name = 'IND. PRESENTE'";
                        }

                        {
                            sqlDir = "SELECT *" +
                                              " FROM  COUNTER" +
                                              " WHERE Type = '0'" +
                                                    " AND  Inf IN " +
                                                    " (SELECT Inf" +
                                                    " FROM COUNTER" +
                                                    " WHERE Type = '1'" +
                                                    " AND " +
                                                    " (" +
                                                        " P1 = '-'" +
                                                        " OR P2 = '-'" +
                                                        " OR P3 = '-'" +
                                                        " OR P4 = '-'" +
                                                        " OR P5 = '-'" +
                                                        " OR P6 = '-'" +
                                                        " )" +
                                                            ")" +
                                                            " AND IsIrreg = '1'" + tenseFilter + "";
                        }
                    }

                    // Pro "#xyz" lists one IND. PRESENTE row per Inf ending with xyz.
                    if (searchText.Length >= 2 && searchText[0] == '#')
                    {
                        var searchText2 = searchText.Substring(1);
                        sqlDir = "SELECT *" + " FROM COUNTER  where " +
                                "    (" +
                                                "    ( Inf  LIKE '%" + searchText2 + "'  AND (Name != 'GERUNDIO' AND Name != 'PARTICIPIO') " +
                                                 " AND ( Name = 'IND. PRESENTE' " +
                                                ")" +
                                          "  )" +

                                                "  AND  " +
                                                "  (" +
                                                        "  Type = '" + marker + "'" +
                                                "  )" +
                                            " " +

                                            "  " + RegularVerbbbFilter + " " +

                                        ")" +
                                        " GROUP BY Inf" +
                                        "  ORDER BY Inf";
                    }

                    // Pro "+xyz" finds participle rows whose P6, before the '|', lists xyz as one
                    // of its '/'-separated prepositions. With P6 "a/in|...", "+in" matches through
                    // '%/in|%' and "+a" through 'a/%|%'. A lone preposition matches 'xyz|%'.
                    if (searchText.Length >= 2 && searchText[0] == '+')
                    {
                        var searchText2 = searchText.Substring(1);
                        sqlDir = "SELECT  *"
                                                  + " FROM  COUNTER"
                                                          + " WHERE  Name = 'PARTICIPIO' AND TYPE = '0' "
                                                                   + "AND "
                                                                   + "(P6 LIKE '" + searchText2 + "|%' "
                                                                   + "OR  P6 LIKE '%/" + searchText2 + "|%' "
                                                                   + "OR  P6 LIKE '%/" + searchText2 + "/%|%' "
                                                                   + "OR  P6 LIKE '%/%/" + searchText2 + "|%' "
                                                                   + "OR  P6 LIKE '%/%/" + searchText2 + "/%|%' "
                                                                   + "OR  P6 LIKE '" + searchText2 + "/%|%' "

                                                                   + ") "
                                                                  + "" + RegularVerbbbFilter + "  ORDER BY Inf ";
                    }
                }

                {
                    var result = await App.service.GetQryResult(sqlDir);
                    return result;
                }
            }
        }

        /// <summary>
        /// Turns a value into SQL string-literal text by doubling single quotes, so "l'anno"
        /// becomes "l''anno". Null becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Fetches the rows for one exact Inf and Name with a given marker, ordered by Inf, for the
        /// tense, model-verb, gerund and participle lookups. Inf and Name pass through SqlText; the
        /// marker is inserted as given.
        /// </summary>
        private async Task<List<veldeTec.Models.Counter>> ShowQryResults_ItemDetailView(string searchText, string searchTense, string marker)
        {
            var varINF = " (  (  Inf = '" + SqlText(searchText) + "')";
            var varINF1 = " AND  Name = '" + SqlText(searchTense) + "')";

            var sqlDir = "SELECT *" + " FROM COUNTER" + " WHERE " + "(" +  varINF  + " " + varINF1 + " " + " AND ( Type = '" + marker + "'" + ")   )  ORDER BY Inf ";

            var result = await App.service.GetQryResult(sqlDir);
            return result;
        }

        /// <summary>
        /// Adds a history row. When the distinct verb-and-tense entries exceed the limit, first
        /// removes every row of the entry whose latest LastAccess is oldest. At most one entry is evicted
        /// per call.
        /// </summary>
        private async void LogHistory(string itemInf, string itemName)
        {
            // History rows use Type "0" for the count, the deletion and the insert below.
            string marker = "0";

            // Returns one row per Inf and Name pair, ordered by its latest access, oldest first.
            // Count receives the number of rows in each group.
            var itemsHistList = "SELECT Inf, Name, MAX(LastAccess) AS LastAccess, COUNT(*) as Count FROM Item "
                                     + "WHERE " + " Type = '" + marker + "'" + " GROUP BY Inf, Name "
                        + "ORDER BY LastAccess ";

            List<veldeTec.Models.Item> items = await App.serviceItems.GetQryResult(itemsHistList);
            // The limit comes from a stored preference, defaulting to App.favP for Pro and
            // App.favB otherwise. The pairs are counted before the new row is added.
            if (items.Count > Preferences.Get("comrentetecivEs1HistFav",
                  App.IsPro ? App.favP : App.favB))
            {
                string itemInf2Del = "";
                string itemName2Del = "";
                DateTime itemLastAccess2Del = DateTime.Now;
                // The first grouped row is the pair whose latest access is oldest; the loop stops
                // after it.
                foreach (var kvp in items)
                {
                    itemInf2Del = kvp.Inf;
                    itemName2Del = kvp.Name;
                    itemLastAccess2Del = kvp.LastAccess;
                    break;
                }

                // Every row of that pair is fetched and then deleted one by one.
                itemsHistList = "SELECT * FROM Item "
                                     + "WHERE " + " Inf = '" + SqlText(itemInf2Del) + "'" + " AND " + " Name = '" +
                                     SqlText(itemName2Del) + "'" + " AND " + " Type = '" + marker + "'";

                var items2Del = await App.serviceItems.GetQryResult(itemsHistList);
                foreach (var itemToDelete in items2Del) await App.serviceItems.DeleteItem(itemToDelete);

                // Under App.IsAssert, an alert reports the removed pair, its last access and the
                // count against the limit.
                if (App.IsAssert)
                {
                    var ev = "HIST removed items based on LIFO: '" + itemInf2Del + "' (" + itemName2Del +
                         ") Last on: " + itemLastAccess2Del.ToString() + " (" + items.Count.ToString()
                         + " > " + Preferences.Get("comrentetecivEs1HistFav", 
                               App.IsPro ? App.favP : App.favB).ToString() 
                         + ")";
                    DependencyService.Get<IMessage>().LongAlert(ev);
                }
            }

            {
                // A new row is added on every call, even when the pair already exists, so repeated
                // visits add rows to the same group.
                var item = new Models.Item();
                item.Inf = itemInf;
                item.Name = itemName;
                item.Type = marker;
                item.LastAccess = System.DateTime.Now;
                await App.serviceItems.AddNewItem(item);
            }
        }

        /// <summary>
        /// Finds type 0 GERUNDIO rows whose English column P6, or any unlocked translation column,
        /// contains the text anywhere. Non-Pro adds the Version = 0 test.
        /// </summary>
        private async Task<List<veldeTec.Models.Counter>> ShowQryResultsSearchTranslations(string searchText)
        {
            var IsRegVerb
                = "";

            if (!App.IsPro)
                IsRegVerb = " AND  Version = 0 ";

            List<string> sWhereClause = new List<string> { };

            var ptClause = "";
            var deClause = "";
            var frClause = "";
            var esClause = "";

            {
                ptClause = " (P2 LIKE '%" + searchText + "%') ";
                deClause = " (P3 LIKE '%" + searchText + "%') ";
                frClause = " (P4 LIKE '%" + searchText + "%') ";
                esClause = " (P5 LIKE '%" + searchText + "%') ";
            }

            // The English clause is always added, so the clause list is never empty and the Count
            // check below always passes.
            var enClause
                = " (P6 LIKE '%" + searchText + "%') ";

            {
                sWhereClause.Add(enClause);

                if (Preferences.Get("comrentetecivEs1_IsUnlockDictEs", false))
                    sWhereClause.Add(esClause);

                if (Preferences.Get("comrentetecivEs1_IsUnlockDictFr", false))
                    sWhereClause.Add(frClause);

                if (Preferences.Get("comrentetecivEs1_IsUnlockDictDe", false))
                    sWhereClause.Add(deClause);

                if (Preferences.Get("comrentetecivEs1_IsUnlockDictPt", false))
                    sWhereClause.Add(ptClause);
            }

            string myVarINF = "";
            if (sWhereClause.Count > 0)
            {
                myVarINF = string.Join(" OR ", sWhereClause);

                myVarINF = " (  " +
                      " (Name = 'GERUNDIO' AND Type = '0')" +
                     "  AND  ( " + myVarINF + " ) " +
                     " ) ";
            }

            // With Es unlocked, the WHERE part reads ((Name = 'GERUNDIO' AND Type = '0') AND ((P6
            // ...) OR (P5 ...))), followed by the Version test for non-Pro.
            var sqlDir = "SELECT *   FROM COUNTER " + " WHERE " + myVarINF + " " + IsRegVerb +
                         " ORDER BY Inf ";

            var result = await App.service.GetQryResult(sqlDir);
            return result;
        }

        /// <summary>
        /// Picks one random row other than NOTE rows through ORDER BY RANDOM() LIMIT 1. Non-Pro
        /// leaves out non-zero Version rows, the listed names and any Inf starting with '('.
        /// </summary>
        private async Task<List<veldeTec.Models.Counter>> GetQryRandomRow()
        {
            var RegularVerbbbFilter = " AND  Version = 0  AND  (NAME != 'CONG. PRESENTE'    AND   NAME != 'CONG. IMPERFETTO'  AND   NAME != 'IMPERATIVO'        AND   NAME != 'PREPOSIZIONE'      AND   Inf NOT LIKE '(%'           AND   NAME != 'IMPERATIVO NEG.'    ) ";
            // Pro clears the whole filter, so any non-NOTE row can be picked.
            if (App.IsPro == true) RegularVerbbbFilter = "";

            var sqlDir = "SELECT *" 
                          + " FROM COUNTER"
                          + " WHERE NAME NOT LIKE 'NOTE%' " + RegularVerbbbFilter
                          + " ORDER BY RANDOM() LIMIT 1";

            var result = await App.service.GetQryResult(sqlDir);
            return result;

        }

        /// <summary>
        /// Tracks orientation: wider than tall is Landscape, otherwise Portrait. It updates _width,
        /// _height and _orientation only when the size changed, and under App.IsAssert shows the
        /// orientation as a short alert. The search box width follows only the next time the update
        /// icon is added or removed.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height); //must be called

            string orientation = width > height ? "Landscape" : "Portrait";

            if (_width != width || _height != height)
            {
                _width = width;
                _height = height;

                if (App.IsAssert)
                    DependencyService.Get<IMessage>().ShortAlert(orientation);

                if (width > height)
                {
                    _orientation = "Landscape";
                }
                else
                {
                    _orientation = "Portrait";
                }
            }
        }
    }
}
