/*
 * Lists Italian verb participles with their compound-tense forms and opens a detail page for a
 * chosen verb. Typing in the search bar runs a prefix query over PARTICIPIO rows, optionally
 * preceded by an auxiliary word that filters the result, then crosses each participle with the
 * avere or essere conjugation rows to build one list row per compound tense. Selecting a row reads
 * the verb's gerund, auxiliary code and participle through exact-match queries, records the verb
 * in the history table through LogHistory, and pushes the detail page. All queries are SQL strings
 * built here with SqlEscape and run through App.service or App.serviceItems, and viewModel.Items
 * is shared by the initial load, the search handler and the list.
 */
using veldeTec.Models;
using veldeTec.Services;
using veldeTec.ViewModels;
using veldeTec.Views;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace veldeTec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class CompoundVerbsPage : ContentPage
    {
        /// <summary>
        /// Shared with the list: LoadItemsCommand fills viewModel.Items when it is empty, and the
        /// search handler clears and refills the same collection before assigning it as
        /// ItemsSource.
        /// </summary>
        CompoundVerbsViewModel viewModel;
        /// <summary>
        /// Each table holds the avere forms followed by the essere forms of one compound-tense
        /// auxiliary; the search handler tests the first typed word against them by substring to
        /// tell whether an auxiliary was typed, and the no-hit branch uses them to choose its tip.
        /// </summary>
        string[] T1 = { "ho", "hai", "ha", "abbiamo", "avete", "hanno", "sono", "sei", "è", "siamo", "siete","sono" };
        string[] T2 = { "avevo", "avevi", "aveva", "avevamo", "avevate", "avevano","ero","eri","era","eravamo","eravate","erano" };
        string[] T3 = { "ebbi", "avesti", "ebbe", "avemmo", "ebbimo", "aveste", "ebbero","fui","fosti","fu","fummo","foste","furono" };
        string[] T4 = { "avrò", "avrai", "avrà", "avremo", "avrete", "avranno","sarò","arai","sarà","saremo","sarete","saranno" };
        string[] T5 = { "avrei", "avresti", "avrebbe", "avremmo", "avreste", "avrebbero","sarei","saresti","sarebbe","saremmo","sareste","sarebbero" };
        string[] T6 = { "abbia", "abbia", "abbia", "abbiamo", "abbiate", "abbiano","sia","sia","sia","siamo","siate","siano" };
        string[] T7 = { "avessi", "avessi", "avesse", "avessimo", "aveste", "avessero","fossi","fossi","fosse","fossimo","foste","fossero" };

        public CompoundVerbsPage()
        {
         
            InitializeComponent();

            BindingContext = viewModel = new CompoundVerbsViewModel();

            lbl.Text = "TIP: Compound tenses = avere/essere + participio";
 
        }

        /// <summary>
        /// Reads the detail data for the tapped verb in three queries; when several rows match,
        /// each loop keeps the values of the last one.
        /// </summary>
        async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var item = args.SelectedItem as Counter;
            if (item == null)
                return;

            // Clearing the selection raises this event again with a null item, which the check
            // above returns on, and it lets the same row be tapped again.
            ItemsListView.SelectedItem = null;

            string Dict = "";
            string Meaning = "";
            string Participio = "";
            string Gerundio = "";

            var qryResult1 = await ShowQryResults_ItemDetailView(item.Inf, "GERUNDIO", "0");
            foreach (var itm in qryResult1)
            {
                Gerundio = itm.P1;
                Dict = itm.P6;
                // Dict joins P6, P5, P4, P3 and P2 of the gerund row in that order, e.g. P6 "a"
                // through P2 "e" give "a|b|c|d|e".
                Dict = Dict + "|" +  itm.P5 + "|" +  itm.P4 + "|" +  itm.P3 + "|" + itm.P2;

                // A leading "!" flags an irregular form in the string handed to the detail page.
                if (itm.IsIrreg == 1) Gerundio = "!" + Gerundio;
            }

            // The auxiliary code comes from P5 of the last PARTICIPIO row of this verb; the prefix
            // search also finds other verbs. It stays "0" when there is none.
            List<Counter> qryResult2 = await ShowQryResults_ByPrefix(item.Inf, "0", "PARTICIPIO");
            string aux = "0";
            foreach (var itm in qryResult2)
            {
                if (itm.Inf == item.Inf) aux = itm.P5;
            }


            // Meaning is taken from P6 of the participle row, while Dict above used P6 of the
            // gerund row.
            var qryResult3 = await ShowQryResults_ItemDetailView(item.Inf, "PARTICIPIO", "0");
            foreach (var itm in qryResult3)
            {
                Participio = itm.P1;
                if (itm.IsIrreg == 1) Participio = "!" + Participio;
                Meaning = itm.P6;
            }
            // LogHistory is async void and not awaited, so navigation below starts while the
            // history insert and any pruning are still running, and its errors do not reach this
            // handler.
            LogHistory(item.Inf, item.Name);

            // These statics record that this page opened the detail page and what the search bar
            // held at that moment.
            App.pageCaller = "K";
            App.pageCallerSearch = SearchContent.Text;

            await Navigation.PushAsync(new CompoundVerbsDetailPage(new CompoundVerbsDetailViewModel(item, Gerundio, aux, Participio, Dict, Meaning)));

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Cleared on every appearance, including a return from the detail page.
            App.pageCallerSearch = "";

            if (!Preferences.Get("comrentetecivEs1_IsAdvertOn", true))
            {
                admob.MinimumHeightRequest = 0;
                admob.IsVisible = false;
            }
            else
            {
                // With ads on, an interstitial is shown on roughly half of the appearances: at
                // 10:15:21 the sum 15 + 21 = 36 is even, so the ad shows; at 10:15:22 it would
                // not.
                DateTime now = DateTime.Now;
                if ((now.Minute + now.Second) % 2 == 0)
                    DependencyService.Get<IAdInterstitial>().ShowAd();
            }
            // When Items is non-empty, whatever it holds is kept, such as the results of the last
            // search.
            if (viewModel.Items.Count == 0)
                viewModel.LoadItemsCommand.Execute(null);

        }

        string mySBStringProperty;
        /// <summary>
        /// Holds the cleaned search text between the steps of the search handler; the setter raises
        /// its change notification under the field's name, "mySBStringProperty".
        /// </summary>
        public string MySBStringProperty
        {
            get { return mySBStringProperty; }
            set
            {
                mySBStringProperty = value;

                OnPropertyChanged("mySBStringProperty");
            }
        }

        /// <summary>
        /// ItemsSource is set to null here and this page only reassigns it in the search handler,
        /// so a filled collection stays detached until the next search.
        /// </summary>
        private void SearchContent_CancelButtonClicked(object sender, EventArgs e)
        {

            lbl.Text = "-";
            ItemsListView.ItemsSource = null;

            if (viewModel.Items.Count == 0)
                viewModel.LoadItemsCommand.Execute(null);
        }

        /// <summary>
        /// Each call awaits several queries, so calls from quick keystrokes can overlap; the text
        /// check after the conjugation queries drops an outdated one.
        /// </summary>
        async void SearchContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.NewTextValue == e.OldTextValue) return;

            // Only leading spaces are removed, so a trailing space still splits below: "ho " gives
            // auxh "ho" and an empty prefix, which matches every participle and then keeps only
            // rows with a person equal to "ho".
            MySBStringProperty = SearchContent.Text.TrimStart();
            // An empty box with an empty list becomes "*", which ShowQryResults_ByPrefix reads as
            // no prefix and so lists every participle; an empty box with a filled list shows the
            // keyword tip instead.
            if (String.IsNullOrWhiteSpace(MySBStringProperty))
                if (viewModel.Items.Count == 0)       MySBStringProperty = "*";


            const string keyword = "Type infinitive or participio to search...";
            const string noHitTip = "No hit. " + keyword;

            lbl.BackgroundColor = Xamarin.Forms.Color.White;

            int iRegVerb = 0;
            int iIrregVerb = 0;

            var mstr = "";
            if (!String.IsNullOrWhiteSpace(MySBStringProperty))
            {
                lbl.Text = "Please wait...";

                // With the optimise-search preference on, the handler polls IsBusy every 50 ms
                // before querying.
                if (Preferences.Get("comrentetecivEs1_IsOptimiseSearch", false))
                    while (IsBusy) await Task.Delay(50);

                // Splitting on these characters and joining the pieces removes every underscore,
                // percent sign and apostrophe, e.g. "fa%tt'o" becomes "fatto", so the typed text
                // adds no LIKE wildcard or quote to the prefix query.
                char[] charsToTrim = { '_', '%', '\'' };
                MySBStringProperty = string.Join("", MySBStringProperty.Split(charsToTrim));

                mstr = MySBStringProperty.ToLower();


                // Text with a space is read as auxiliary then participle: "avrei fatto" gives auxh
                // "avrei" and prefix "fatto"; only the first space splits.
                int k = mstr.IndexOf(' ');
                string auxh = "";
                string typedTense = "";
                if (k!=-1)
                {
                    auxh = mstr.Substring(0,k).Trim();
                    mstr = mstr.Substring(k).Trim();

                    // Later matches overwrite earlier ones because Contains tests substrings, so
                    // the last table that matches sets typedTense. "abbiamo" and "siamo" appear in
                    // both T1 and T6, "aveste" and "foste" in both T3 and T7, so each row below
                    // keeps the label of its own tense.
                    if (T1.Any(auxh.Contains)) typedTense = "IND. PASSATO PROSSIMO";

                    if (T2.Any(auxh.Contains)) typedTense = "IND. TRAPASSATO PROSSIMO";

                    if (T3.Any(auxh.Contains)) typedTense = "IND. TRAPASSATO REMOTO";

                    if (T4.Any(auxh.Contains)) typedTense = "IND. FUTURO ANTERIORE";

                    if (T5.Any(auxh.Contains)) typedTense = "IND. CONDIZIONALE PASSATO";

                    if (T6.Any(auxh.Contains)) typedTense = "CONG. PASSATO";

                    if (T7.Any(auxh.Contains)) typedTense = "CONG. TRAPASSATO";
                }

                ItemsListView.BeginRefresh();

                // Matches Inf or P1 of PARTICIPIO rows, so either the infinitive or the participle
                // can be typed.
                var qryResult = await ShowQryResults_ByPrefix(mstr, "0","PARTICIPIO");


                if (qryResult.Count != 0)
                {
                    // Interim label while the conjugation tables load; in assert mode non-Pro
                    // users see the count appended to "Please wait...".
                    if (App.IsPro) { if (App.IsAssert) lbl.Text = "Hits: " + qryResult.Count;
                        else lbl.Text = "Hits: ..."; }
                    else { if (App.IsAssert) lbl.Text += " " + qryResult.Count; }

                        ItemsListView.ItemsSource = null;


                    // Off by default; decides below whether regular verbs are left out of
                    // remainingHits.
                    bool IsSearchRegVerbForms = Preferences.Get("comrentetecivEs1_IsSearchRegVerbForms", false);

                    int regularHits = 0;
                    string _Type = "";
                    int addedRows = 0;

                    bool T1abbiamo = false;
                    bool T1siamo = false;

                    // Inside the loop it is only replaced by "avere" or "essere", since
                    // auxiliaryChoice always ends up 1 or 2.
                    string auxiliary = "avere";
                        // All avere and essere rows other than GERUNDIO and PARTICIPIO, read once
                        // per search and reused for every participle; ShowQryResults_ByPrefix
                        // drops the version filter for these two words.
                        List<Counter> qryResult5 = await ShowQryResults_ByPrefix("avere", "0");
                        List<Counter> qryResult6 = await ShowQryResults_ByPrefix("essere", "0");

                    // A later keystroke's search has replaced this one, so its rows are not shown.
                    if (SearchContent.Text != e.NewTextValue) { ItemsListView.EndRefresh(); return; }
                    // The list is rebuilt from scratch after the last await, so rows of a search
                    // still running from another keystroke never mix with these.
                    viewModel.Items.Clear();

                    foreach (var it in qryResult)
                    {
                        // Participle rows with an empty P1 produce no list rows, which also keeps
                        // the Substring below from running on an empty string.
                        if (it.P1=="") continue;
                        
                            // P5 holds the auxiliary code: "0" maps to avere, "1" and "2" to
                            // essere; any other value falls back on the infinitive, so one ending
                            // in "rsi" such as "alzarsi" takes essere and the rest avere.
                            var auxiliaryChoice = 0;
                            switch (it.P5)
                            {
                                case "0":
                                    auxiliaryChoice = 1;
                                    break;
                                case "1":
                                    auxiliaryChoice = 2;
                                    break;
                                case "2":
                                    auxiliaryChoice = 2;
                                    break;
                                default:
                                    if (it.Inf.EndsWith("rsi")) auxiliaryChoice = 2; else auxiliaryChoice = 1;
                                    break;
                            }

                        if (auxiliaryChoice == 1) auxiliary = "avere"; 
                        if (auxiliaryChoice == 2) auxiliary = "essere";

                        _Type = "";
                        List<Counter> v1 = qryResult5;
                        if (auxiliary.Equals("essere")) {
                            v1 = qryResult6;
                        }
                            foreach (var it1 in v1)
                        {
                            var m = new Counter();
                            m.Inf = it.Inf;
                            m.Name = it.Name;

                            // A conjugation row is identified by its first-person form, which sets
                            // the tense label; rows with any other first person are skipped by the
                            // default branch, as are both subjunctive tenses for non-Pro users.
                            switch (it1.P1)
                            {
                                case "ho":
                                    _Type = "IND. PASSATO PROSSIMO";
                                    if (auxh.Equals("abbiamo")) T1abbiamo = true;
                                    if (auxh.Equals("siamo")) T1siamo = true;

                                    break;
                                case "avevo":
                                    _Type = "IND. TRAPASSATO PROSSIMO";
                                    break;
                                case "ebbi":
                                    _Type = "IND. TRAPASSATO REMOTO";
                                    break;
                                case "avrò":
                                    _Type = "IND. FUTURO ANTERIORE";
                                    break;
                                case "avrei":
                                    _Type = "IND. CONDIZIONALE PASSATO";
                                    break;
                                case "abbia":
                                    _Type = "CONG. PASSATO";
                                    if (auxh.Equals("abbiamo")) T1abbiamo = false;
                                    if (auxh.Equals("siamo")) T1siamo = false;
                                    if (!App.IsPro) continue;

                                    break;
                                case "avessi":
                                    _Type = "CONG. TRAPASSATO";
                                    if (!App.IsPro) continue;
                                    break;
                                case "sono":
                                    _Type = "IND. PASSATO PROSSIMO";
                                    if (auxh.Equals("abbiamo")) T1abbiamo = true;
                                    if (auxh.Equals("siamo")) T1siamo = true;
                                    break;
                                case "ero":
                                    _Type = "IND. TRAPASSATO PROSSIMO";
                                    break;
                                case "fui":
                                    _Type = "IND. TRAPASSATO REMOTO";
                                    break;
                                case "sarò":
                                    _Type = "IND. FUTURO ANTERIORE";
                                    break;
                                case "sarei":
                                    _Type = "IND. CONDIZIONALE PASSATO";
                                    break;
                                case "sia":
                                    _Type = "CONG. PASSATO";
                                    if (auxh.Equals("abbiamo")) T1abbiamo = false;
                                    if (auxh.Equals("siamo")) T1siamo = false;
                                    if (!App.IsPro) continue;

                                    break;
                                case "fossi":
                                    _Type = "CONG. TRAPASSATO";
                                    if (!App.IsPro) continue;
                                    break;
                                default:
                                    continue;
                            }
                            m.Name = _Type;
                            string add = "";
                            string and = "";
                            // With avere the participle is unchanged in all six persons; with
                            // essere it agrees with the subject, e.g. "andato" gives "andato/a"
                            // for the three singular persons and "andat" + "i/e" = "andati/e" for
                            // the three plural ones.
                            if (auxiliary.Equals("avere")) { add = and = it.P1; }
                            else { add = it.P1 + "/a"; and = it.P1.Substring(0,it.P1.Length-1) + "i/e"; }
                            
                            m.P1 = it1.P1 + " " + add;
                            m.P2 = it1.P2 + " " + add;
                            m.P3 = it1.P3 + " " + add;
                            m.P4 = it1.P4 + " " + and;
                            m.P5 = it1.P5 + " " + and;
                            m.P6 = it1.P6 + " " + and;
                            m.Type = m.P1 + ", " + m.P2 + ", " + m.P3 + ", " + m.P4 + ", " + m.P5 + ", " + m.P6;

                            // In assert mode the list row also shows the participle row's Version.
                            if (App.IsAssert) m.Type = " v" + it.Version + " " + m.Type;


                            // typedTense only tells whether a known auxiliary was typed; its text
                            // is never shown.
                            if (typedTense == "")
                            {
                                viewModel.Items.Add(m);
                            }
                            else
                            {
                                m.Name = _Type;
                                // A typed auxiliary only keeps rows where one of the six persons
                                // matches it exactly.
                                if (it1.P1.Equals(auxh) || it1.P2.Equals(auxh) || it1.P3.Equals(auxh) || it1.P4.Equals(auxh) || it1.P5.Equals(auxh) || it1.P6.Equals(auxh))
                                {
                                    // This relies on the "ho" or "sono" row coming before the
                                    // "abbia" or "sia" row in v1. The indicative row sets the flag
                                    // and is labelled IND. PASSATO PROSSIMO. The subjunctive row
                                    // then clears the flag, so its row keeps its CONG. PASSATO
                                    // label.
                                    if ((auxh.Equals("abbiamo") & T1abbiamo) || (auxh.Equals("siamo") & T1siamo)) m.Name = "IND. PASSATO PROSSIMO";
                                    viewModel.Items.Add(m);
                                    addedRows++;
                                }
                            }

                        }
                        // regularHits counts regular verbs when regular forms are excluded, so remainingHits below
                        // is the number of remaining hits.
                        if (it.IsIrreg == 0)
                            {
                                iRegVerb++;
                                if (!IsSearchRegVerbForms)
                                    regularHits++;
                                else
                                    it.Type = "*" + it.Type;
                            }                        
                        else iIrregVerb++;
                    }
                    // Reattaches the collection once the loop has filled it.
                    ItemsListView.ItemsSource = viewModel.Items;

                    // Example: 10 participle hits of which 4 are regular give remainingHits 6 with
                    // the preference off; with it on, regularHits stays 0 and remainingHits is 10.
                    int remainingHits = (qryResult.Count - regularHits);

                    Debug.WriteLine("_idx/rr: " + addedRows + " " + remainingHits);

                    // Clears the interim text, so outside assert mode the label stays empty after
                    // a search with hits.
                    lbl.Text = "";
                    if (App.IsPro)
                    {
                        if (remainingHits != 0)
                        {
                            lbl.Text = "";
                            if (App.IsAssert) lbl.Text = "Hits: " + remainingHits + "/" + qryResult.Count + "  R: " + iRegVerb + "  I: " + iIrregVerb;

                        }

                    }
                    else
                    {

                        if (App.IsAssert) lbl.Text += "Hits: " + remainingHits + "/" + qryResult.Count + "  R: " + iRegVerb + "  I: " + iIrregVerb;
                    }
                }
                else
                {
                    // mstr is the text after the first space when there was one, otherwise the
                    // whole text; when typing "avrei" alone finds no participle, its substring
                    // match in T5 shows the typing tip.
                    if (T1.Any(mstr.Contains) || T2.Any(mstr.Contains) || T3.Any(mstr.Contains) || T4.Any(mstr.Contains) || T5.Any(mstr.Contains) || T6.Any(mstr.Contains) || T7.Any(mstr.Contains))
                        lbl.Text = "TIP: keep typing auxiliary + participio e.g. avrei fatto";
                    else lbl.Text = noHitTip;

                    ItemsListView.ItemsSource = null;
                }
                ItemsListView.EndRefresh();
                if (lbl.Text.Equals("Please wait...")) lbl.Text = "";
            }
            else
            {
                lbl.Text = keyword;
            }


        }


        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, e.g. "dell'"
        /// becomes "dell''"; a null value stays null through the ?. operator.
        /// </summary>
        static string SqlEscape(string value)
        {
            return value?.Replace("'", "''");
        }


        /// <summary>
        /// Exact match on infinitive, Name (a tense row such as GERUNDIO or PARTICIPIO) and Type;
        /// each caller here passes marker "0".
        /// </summary>
        async Task<List<Counter>> ShowQryResults_ItemDetailView(string searchText, string searchTense, string marker)
        {

            string qrystr = "SELECT * FROM Counter WHERE " +
            " (  " +
            " (  " +
                "Inf = '" + SqlEscape(searchText) + "' " +
                " AND " +
                " Name = '" + SqlEscape(searchTense) + "' " +
            " )  " +
            " AND  " +
            " (  " +
                " Type = '" + SqlEscape(marker) + "' " +
            " )  " +
            " ) " +

            " ORDER BY Inf";

            List<Counter> qryResults = await App.service.GetQryResult(qrystr);
            return qryResults;
        }


        /// <summary>
        /// Keeps the history capped at the preference limit, which defaults to favP for Pro users
        /// and favB otherwise. Once the number of distinct (Inf, Name) entries exceeds the limit,
        /// every row of the group whose latest LastAccess is oldest is deleted before the new
        /// entry is added.
        /// </summary>
        private async void LogHistory(String itemInf, String itemName)
        {
            // Only history rows with Type "0" are counted, grouped and pruned, and the new entry
            // is written with the same marker.
            var marker = "0";
            //delete first
            var qrystr = "SELECT Inf, Name, MAX(LastAccess) AS LastAccess, COUNT(*) AS Count FROM Item WHERE " +
                " Type = '" + marker + "'" +
                " GROUP BY Inf, Name " +
                " ORDER BY LastAccess";


            // One row per (Inf, Name) group, ordered so the group with the oldest latest access
            // comes first.
            List<Item> _items = await App.serviceItems.GetQryResult(qrystr);

            // The count is taken before the new entry is added, e.g. with a limit of 20 and 21
            // groups one group is removed.
            if (_items.Count > Preferences.Get("comrentetecivEs1HistFav", App.IsPro ? App.favP : App.favB))
            {
                string itemInf2Del = "";
                string itemName2Del = "";
                DateTime itemLastAccess2Del = DateTime.Now;

                // Takes only the first group, the one with the oldest latest access, and leaves
                // the loop.
                foreach (var itemm in _items)
                {

                    itemInf2Del = itemm.Inf;
                    itemName2Del = itemm.Name;
                    itemLastAccess2Del = itemm.LastAccess;
                    break;
                }



                qrystr = "SELECT * FROM Item WHERE " +
                " Inf = '" + SqlEscape(itemInf2Del) + "' " +
                " AND " +
                " Name = '" + SqlEscape(itemName2Del) + "' " +
                " AND " +
                " Type = '" + marker + "'";

                // Each row of that group is deleted in turn, since the same verb can have been
                // logged several times.
                List<Item> _items2del = await App.serviceItems.GetQryResult(qrystr);

                foreach (var it in _items2del)
                {
                    await App.serviceItems.DeleteItem(it);

                }
                if (App.IsAssert)
                {
                    string m = "HIST removed items based on LIFO: '" + itemInf2Del + "' (" + itemName2Del + ") Last on: " + itemLastAccess2Del + " (" + _items.Count + " > " + Preferences.Get("comrentetecivEs1HistFav", App.IsPro ? App.favP : App.favB) + ")";
                    DependencyService.Get<IMessage>().LongAlert(m);
                }
            }
            // The new entry is added whether or not pruning ran, and also when the same Inf and
            // Name are already logged, so repeated views add rows to one group.
            var it2log = new Item();

            it2log.Inf = itemInf;
            it2log.Name = itemName;
            it2log.Type = marker;
            it2log.LastAccess = DateTime.Now;
            await App.serviceItems.AddNewItem(it2log);
        }


        /// <summary>
        /// Builds the prefix query used by the search and by OnItemSelected; marker filters Type,
        /// and name, when given, filters Name.
        /// </summary>
        async Task<List<Counter>> ShowQryResults_ByPrefix(string searchText, string marker, string name = "")
        {
            string qrystr;



            // Non-Pro users only see rows with Version 0.
            var clpv = " AND  Version = 0";
            string _name = "";
            var err = "";

            if (!App.IsPro) { err = clpv; }

            if (name != "")
            {
                _name = " AND  (  " +
                        " Name = '" + SqlEscape(name) + "' )  ";
            }

            // For the two auxiliary verbs without a Name filter, every tense row except gerund and
            // participle is returned, whatever its version.
            if (searchText == "avere" || searchText == "essere")
            {
                if (name == "")
                {
                    _name = " AND  (  " +
                                    " Name <> 'GERUNDIO' AND " +
                                    " Name <> 'PARTICIPIO') ";
                    err = "";
                }
            }

            // "*" lists all rows for the marker with no prefix test; both queries leave out rows
            // whose Inf is wrapped in parentheses.
            if (searchText == "*")
                qrystr = "SELECT * FROM Counter WHERE " +
                  " Type = '" + SqlEscape(marker) + "' AND Inf NOT LIKE '(%)'" + _name + err +
                  " ORDER BY Inf";
            else
                qrystr = "SELECT * FROM Counter WHERE " +

                    " (  (  Inf   LIKE '" + SqlEscape(searchText) + "%'   OR  P1 LIKE '" + SqlEscape(searchText) + "%'  )  " +
                    " AND  " +
                    " (  Type = '" + SqlEscape(marker) + "' ) " + _name +

                    " AND  (  Inf NOT LIKE '(%)'  ) " + err +
                    " )  " +
                    " ORDER BY Inf";

            List<Counter> qryResults = await App.service.GetQryResult(qrystr);

            return qryResults;
        }

    }
}
