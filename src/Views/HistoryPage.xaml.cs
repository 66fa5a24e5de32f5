/*
 * Shows the user's history of looked-up verb and tense pairs, grouped from Item rows of Type '0'.
 * The list can be sorted alphabetically, by latest access or by view count, and that choice is
 * stored in Preferences so it survives restarts. Typing in the search bar builds a query for
 * App.serviceItems and tags each hit with favourite and note markers. Tapping an entry loads
 * conjugation rows from App.service for the verb, its model verb, its gerund and participle and
 * its auxiliary, then opens a compound-tense or simple-tense detail page. The SortBy field is
 * shared by the label, the queries and the view model, and a sort change reruns the search by
 * editing the search text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using veldeTec.Models;
using veldeTec.Misc;
using veldeTec.ViewModels;
using veldeTec.Services;
using veldeTec.Views;

namespace veldeTec.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HistoryPage : ContentPage
    {
        /// <summary>
        /// Assigned once in the constructor and also used as BindingContext, so the list bound in
        /// XAML and the Items that CopyShare_Clicked reads are the same collection.
        /// </summary>
        readonly HistoryViewModel viewModel;

        /// <summary>
        /// 0 means alphabetical by Inf, 1 means LastAccess descending and 2 means Count descending.
        /// Any other value leaves the label text unchanged and makes ShowQryResults fall back to
        /// LastAccess DESC.
        /// </summary>
        public int SortBy
        {
            set {
                _SortBy = value;
                this.OnPropertyChanged("_SortBy");
            }
            get {
                return _SortBy;
            }
        }
        private int _SortBy;

        /// <summary>
        /// Holds the search text after leading spaces and the characters '_', '%' and apostrophe
        /// are removed; "*" stands for all entries.
        /// </summary>
        private string mySBStringProperty;

        public HistoryPage()
        {
            mySBStringProperty = "";
            InitializeComponent();
            BindingContext = viewModel = new HistoryViewModel();

            // Falls back to 0, alphabetical, when no sort order has ever been saved.
            SortBy = Preferences.Get("comrentetecivEs1_HistorySortBy", 0);
            switch (SortBy)
            {
                case 0:
                    { lbl.Text = "(alphabetically) "; break; }
                case 1:
                    { lbl.Text = "(by date) "; break; }
                case 2:
                    { lbl.Text = "(by views) "; break; }
            }
        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var item = args.SelectedItem as Item;
            if (item == null)
                return;
            // Clearing the selection lets the same row be tapped again; the selection event this
            // raises arrives with a null item and returns at the check above.
            ItemsListView.SelectedItem = null;

            // Invocazione ItemDetail

            var type1Rows = new List<Counter>();

            // Rows of Type "1" for this verb and tense are handed to ItemDetailViewModel as
            // type1Rows.
            foreach (Counter results in await ShowQryResults_ItemDetailView(item.Inf, item.Name, "1"))
            {
                type1Rows.Add(results);
            }

            // The infinitive ending picks the model verb whose rows are loaded as modelRows, next to
            // this verb's own rows. "rre" verbs follow the credere model.
            var infLength = item.Inf.Length;
            var tableIrreg = "(abitare)";

            // è infinito?

            var ending = item.Inf.Substring(infLength - 3);
            // Worked cases: "parlare" gives "are" and (abitare); "porre" gives "rre" and
            // (credere); "lavarsi" gives "rsi", then "arsi" gives (abitare). Any ending not listed
            // keeps the (abitare) default. Inf needs at least three characters for this Substring
            // call.
            switch (ending)
            {
                case "are":
                    tableIrreg = "(abitare)";
                    break;
                case "ere":
                case "rre":
                    tableIrreg = "(credere)";
                    break;
                case "ire":
                    tableIrreg = "(dormire)";
                    break;
                case "rsi":
                    ending = item.Inf.Substring(infLength - 4);
                    switch (ending)
                    {
                        case "arsi":
                            tableIrreg = "(abitare)";
                            break;
                        case "ersi":
                            tableIrreg = "(credere)";
                            break;
                        case "irsi":
                            tableIrreg = "(dormire)";
                            break;
                    }
                    break;
                default:
                    // A parenthesised infinitive such as "(parlare)" has length 9, so Substring(5,
                    // 3) reads "are", the three letters before the closing parenthesis.
                    if (item.Inf[0] != '(' || item.Inf[infLength - 1] != ')')
                        break;
                    switch (item.Inf.Substring(infLength - 4, 3))
                    {
                        case "are":
                            tableIrreg = "(abitare)";
                            break;
                        case "ere":
                            tableIrreg = "(credere)";
                            break;
                        case "ire":
                            tableIrreg = "(dormire)";
                            break;
                    }
                    break;
            }

            var modelRows = new List<Counter>();
            // The model verb's rows for the same tense; the simple-tense path below reads
            // modelRows[0], so at least one such row must exist.
            foreach (Counter results in await ShowQryResults_ItemDetailView(tableIrreg, item.Name, "0"))
            {
                modelRows.Add(results);
            }


            var counterelem = new Counter();
            counterelem.Inf = item.Inf;
            counterelem.Name = item.Name;

            var Gerundio = "";
            var Dict = "";

            var Participio = "";
            var Participio1 = "";
            var Meaning = "";
            var aux = "";

            // P1 holds the gerund. P6 down to P2 are joined with '|' in reverse column order, for
            // example "p6|p5|p4|p3|p2". If several rows match, the last one wins, and a leading
            // "!" marks an irregular form.
            foreach (Counter results in await ShowQryResults_ItemDetailView(item.Inf, "GERUNDIO", "0"))
            {
                Gerundio = results.P1;
                Dict = results.P6;
                Dict = Dict + "|" + results.P5; ;
                Dict = Dict + "|" + results.P4;
                Dict = Dict + "|" + results.P3;
                Dict = Dict + "|" + results.P2;
                if (results.IsIrreg == 1)
                    Gerundio = "!" + Gerundio;
            }

            // Participio may gain the "!" irregular marker for display. Participio1 keeps the bare
            // form because it is joined to auxiliary forms below. P6 carries the meaning and P5
            // the auxiliary code.
            foreach (Counter results in await ShowQryResults_ItemDetailView(item.Inf, "PARTICIPIO", "0"))
            {
                Participio = results.P1;
                Participio1 = results.P1;
                if (results.IsIrreg == 1)
                    Participio = "!" + Participio;

                Meaning = results.P6;
                aux = results.P5;
            }

            // trova l'aux utilizzato dal verbo
            var verbaux = "avere";
            // Code "0" selects avere and "1" or "2" select essere. With no code, for example when
            // no participle row was found and aux is still "", reflexive "...rsi" verbs take
            // essere and all others take avere.
            switch (aux)
            {
                case "0":
                    verbaux = "avere";
                    break;
                case "2":
                case "1":
                    verbaux = "essere";
                    break;
                default:
                    if (item.Inf.EndsWith("rsi"))
                        verbaux = "essere";
                    else
                        verbaux = "avere";
                    break;
            }

            var type = "0"; // Coniugazione semplice
            var personRowsFilter = " AND " + " (" + " Name <> 'GERUNDIO'" + " AND " + " Name <> 'PARTICIPIO'" + " )";

            // Loads the auxiliary's simple-conjugation rows (Type '0'), excluding its gerund and
            // participle rows. verbaux is always one of the two fixed literals.
            var qry = "SELECT * FROM Counter WHERE " + " (" + " (" + " Inf " + " = '" + verbaux + "' " +
              " )" + " AND " + " (" + " Type" + " =" + " '" + type + "'" + ")" + personRowsFilter + " )" + " ORDER BY Inf";

            var con = await App.service.GetQryResult(qry);
            var auxe = new Counter();
            bool IsCompoundTense = true;
            // Each compound tense is matched to the auxiliary row whose first-person form is in
            // P1. For "IND. PASSATO PROSSIMO" that is the row with "ho" (avere) or "sono"
            // (essere). A tense not listed here is treated as simple.
            switch (item.Name)
            {
                case "IND. PASSATO PROSSIMO":
                    {
                        auxe = con.Find(e => (e.P1.Equals("ho") || e.P1.Equals("sono")));
                        break;
                    }
                case "IND. TRAPASSATO PROSSIMO":
                    {
                        auxe = con.Find(e => (e.P1.Equals("avevo") || e.P1.Equals("ero")));
                        break;
                    }
                case "IND. TRAPASSATO REMOTO":
                    {
                        auxe = con.Find(e => (e.P1.Equals("ebbi") || e.P1.Equals("fui")));
                        break;
                    }
                case "IND. FUTURO ANTERIORE":
                    {
                        auxe = con.Find(e => (e.P1.Equals("avrò") || e.P1.Equals("sarò")));
                        break;
                    }
                case "IND. CONDIZIONALE PASSATO":
                    {
                        auxe = con.Find(e => (e.P1.Equals("avrei") || e.P1.Equals("sarei")));
                        break;
                    }
                case "CONG. PASSATO":
                    {
                        auxe = con.Find(e => (e.P1.Equals("abbia") || e.P1.Equals("sia")));
                        break;
                    }
                case "CONG. TRAPASSATO":
                    {
                        auxe = con.Find(e => (e.P1.Equals("avessi") || e.P1.Equals("fossi")));
                        break;
                    }
                default:
                    {
                        IsCompoundTense = false;
                        auxe.P1 = "-"; auxe.P2 = "-"; auxe.P3 = "-"; auxe.P4 = "-"; auxe.P5 = "-"; auxe.P6 = "-";
                        break;
                    }
            }

            // With auxe.P1 "ho" and participle "parlato" this gives "ho parlato". For simple
            // tenses it gives "- parlato", but counterelem is only passed to the compound page.
            counterelem.P1 = auxe.P1 + " " + Participio1;
            counterelem.P2 = auxe.P2 + " " + Participio1;
            counterelem.P3 = auxe.P3 + " " + Participio1;
            counterelem.P4 = auxe.P4 + " " + Participio1;
            counterelem.P5 = auxe.P5 + " " + Participio1;
            counterelem.P6 = auxe.P6 + " " + Participio1;

            var tenseRows = new List<Counter>();
            // The verb's own Type "0" rows for the selected tense; only the first one reaches
            // ItemDetailViewModel.
            foreach (Counter results in await ShowQryResults_ItemDetailView(item.Inf, item.Name, "0"))
            {
                tenseRows.Add(results);
            }

            // Records that navigation came from this page and keeps the current search text;
            // OnAppearing empties pageCallerSearch again on return.
            App.pageCaller = "H";
            App.pageCallerSearch = SearchContent.Text;
            if (IsCompoundTense)
            {
                await Navigation.PushAsync(new CompoundVerbsDetailPage(new CompoundVerbsDetailViewModel(counterelem, Gerundio, aux, Participio, Dict, Meaning)));
            }
            else
            {
                await Navigation.PushAsync(new ItemDetailPage(new ItemDetailViewModel(tenseRows[0], type1Rows, modelRows[0], Gerundio, Participio, Dict, Meaning, aux)));
            }
        }

        /// <summary>
        /// Hides the banner when adverts are switched off. Otherwise it shows an interstitial when
        /// minute plus second is even: at 10:15:23, 15 + 23 = 38, so the advert is shown. The list
        /// is then reloaded with the current search text and sort order, and the history count is
        /// shown as a toast.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            App.pageCallerSearch = "";

            if (!Preferences.Get("comrentetecivEs1_IsAdvertOn", true))
            {
                admob.MinimumHeightRequest = 0;
                admob.IsVisible = false;
            }
            else
            {
                DateTime t = DateTime.Now;
                if ((t.Minute + t.Second) % 2 == 0)
                    DependencyService.Get<IAdInterstitial>().ShowAd();
            }

            viewModel.searchText = MySBStringProperty;
            viewModel.SortBy = SortBy;
            viewModel.LoadItemsCommand.Execute(null);

            GetHistoryInfo();
        }

        public string MySBStringProperty
        {
            set
            {
                mySBStringProperty = value;
                this.OnPropertyChanged("mySBStringProperty");
            }
            get
            {
                return mySBStringProperty;
            }
        }

        /// <summary>
        /// Marks the label with "-", detaches the list and reloads through the view model using the
        /// stored search text.
        /// </summary>
        void SearchContent_CancelButtonClicked(System.Object sender, System.EventArgs e)
        {
            this.lbl.Text = "-";
            this.ItemsListView.ItemsSource = null;
            viewModel.searchText = MySBStringProperty;
            viewModel.LoadItemsCommand.Execute(null);
        }

        async void SearchContent_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            // Writing the trimmed text back below raises this event again whenever a leading space
            // was removed, so the search then runs on the trimmed text. An unchanged value stops
            // the loop.
            if (e.NewTextValue == e.OldTextValue)
                return;

            MySBStringProperty = SearchContent.Text.TrimStart(' ');
            SearchContent.Text = MySBStringProperty;
            var msgpref = "";
            switch (SortBy)
            {
                case 0:
                    { msgpref = "(alphabetically) " + msgpref; break; }
                case 1:
                    { msgpref = "(by date) " + msgpref; break; }
                case 2:
                    { msgpref = "(by views) " + msgpref; break; }
            }

            // Empty or whitespace-only input becomes "*", which ShowQryResults treats as matching
            // every entry.
            if (string.IsNullOrWhiteSpace(MySBStringProperty))
                MySBStringProperty = "*";
            var tip = "";
            // nessun hit
            var noHitTip = "No hit. " + tip;
            lbl.BackgroundColor = Xamarin.Forms.Color.White;
            if (!string.IsNullOrWhiteSpace(MySBStringProperty))
            {
                lbl.Text = "Please wait...";
                char[] charsToTrim = { '_', '%', '\'' };
                // Splitting on these characters and joining with "" deletes them, so "l'ama_%"
                // becomes "lama". The result is placed inside a quoted LIKE pattern, where they
                // would otherwise act as wildcards or end the literal.
                MySBStringProperty = String.Join("", MySBStringProperty.Split(charsToTrim));
                var searchText = MySBStringProperty;
                ItemsListView.BeginRefresh();
                var liveItemsList = await ShowQryResults(searchText.ToLower(), "0");
                if (liveItemsList.Count != 0)
                {
                    // Pro users see the sort prefix. In assert mode Pro users also see the hit
                    // count, while non-Pro users get the count appended to "Please wait...".
                    if (App.IsPro)
                    {
                        lbl.Text = msgpref;
                        if (App.IsAssert)
                            this.lbl.Text = msgpref + "History hits: " + liveItemsList.Count;
                    }
                    else
                    {
                        if (App.IsAssert)
                            this.lbl.Text += " " + liveItemsList.Count;
                    }
                    this.ItemsListView.ItemsSource = null;
                    var Util = new util();
                    // Favourites and notes are fetched once with empty filters and matched to each
                    // hit in memory by Inf and Name.
                    var lstfavourite = await Util.GetFavourite("", "", "");
                    var lstnotes = await Util.GetNotes("", "");
                    viewModel.Items.Clear();
                    foreach (var p in liveItemsList)
                    {
                        var item = p;
                        // Type and Views are reused as display lines: the latest access time
                        // formatted as text, and the grouped row count.
                        item.Type = "Last on " + String.Format("{0:ddd MMM dd, yyyy HH:mm:ss}", item.LastAccess);
                        item.Views = "" + item.Count;

                        if (lstfavourite.Count >= 1)
                        {
                            // Only the first matching favourite counts: Type "1" shows "❤" and any
                            // other type shows "❣".
                            foreach (var t in lstfavourite.Where(o => o.Inf.Equals(item.Inf) && o.Name.Equals(item.Name)))
                            {
                                if (t.Type == "1")
                                {
                                    item.Marker = "❤";
                                }
                                else
                                {
                                    item.Marker = "❣";
                                }
                                break;
                            }
                        }

                        if (lstnotes.Count >= 1)
                        {
                            foreach (var t in lstnotes.Where(o => o.Inf.Equals(item.Inf) && o.Name.Equals(item.Name)))
                            {
                                item.IconNotes = "✐";
                                break;
                            }
                        }

                        viewModel.Items.Add(item);
                    }
                    this.ItemsListView.ItemsSource = viewModel.Items;
                }
                else
                {
                    // With no hits the label shows the prefix and "No hit.", and the view model
                    // reloads its own list for the same text.
                    this.lbl.Text = msgpref + noHitTip;
                    ItemsListView.EndRefresh();
                    viewModel.searchText = MySBStringProperty;
                    viewModel.LoadItemsCommand.Execute(null);
                }
                ItemsListView.EndRefresh();
                // Clears the waiting text when no branch replaced it, for example for a non-Pro
                // user outside assert mode.
                if (this.lbl.Text.Equals("Please wait..."))
                    this.lbl.Text = "";
            }
            else
            {
                lbl.Text = msgpref + tip;
            }
        }

        /// <summary>
        /// Groups Item rows per Inf and Name, taking the latest LastAccess and using the row count
        /// as the number of views. "*" lists everything; any other text is a prefix match, so "par"
        /// becomes LIKE 'par%'. marker selects Item.Type.
        /// </summary>
        async Task<List<Item>> ShowQryResults(string searchText, string marker)
        {
            var qry = "";
            var cdtn = "";
            var addstr = "LastAccess DESC";

            switch (SortBy)
            {
                case 0:
                    { addstr = " Inf"; break; }
                case 1:
                    { addstr = " LastAccess DESC"; break; }
                case 2:
                    { addstr = " Count DESC"; break; }
            }

            if (searchText == "*")
            {
                qry = "SELECT Inf, Name, MAX(LastAccess) AS LastAccess, COUNT(*) AS Count" + " FROM " + "Item" + " WHERE " + " Type" + " = " + "'" + marker + "' GROUP BY Inf, Name " + " ORDER BY " + addstr;
            }
            else
            {
                qry = "SELECT Inf, Name, MAX(LastAccess) AS LastAccess, COUNT(*) AS Count" + " FROM " + "Item" + " WHERE " + " (" + " (" + " Inf " + " LIKE " + "'" + searchText + "%' " + cdtn + " )" + " AND " + " (" + " Type" + " = " + "'" + marker + "'" + ")" + "" + " )" + " GROUP BY Inf, Name " + " ORDER BY " + addstr;
            }

            // In Pro mode, text of two or more characters starting with '-' or '#' becomes a
            // suffix match: "-are" gives LIKE '%are'. '-' returns ungrouped rows, '#' groups by
            // Inf only, and both order by Inf whatever SortBy is.
            if (App.IsPro)
            {
                if (searchText.Length >= 2)
                {
                    if(searchText[0] == '-')
                    {
                        var tempSearchText = searchText.Substring(1);
                        qry = "SELECT * FROM Item" + " WHERE " + " (" + " (" + " Inf " + " LIKE " + "'%" + tempSearchText + "'" + " )" + " AND " + " (" + " Type" + " =" + " '" + marker + "' " + ")" + " )" + " ORDER BY Inf";
                    }

                    if (searchText[0] == '#')
                    {
                        var tempSearchText = searchText.Substring(1);
                        qry = "SELECT *" + " FROM " + "Item" + " WHERE " + " (" + " (" + " Inf" + " LIKE " + "'%" + tempSearchText + "'" + " )" + " AND " + " (" + " Type" + " = " + "'" + marker + "' " + ")" + " )" + " GROUP BY Inf" + " ORDER BY Inf";
                    }
                }
            }
            return await App.serviceItems.GetQryResult(qry);
        }

        /// <summary>
        /// Exact match on infinitive, tense name and Type. Every value goes through SqlEscape
        /// before it is placed in the quoted literals.
        /// </summary>
        async Task<List<Counter>> ShowQryResults_ItemDetailView(string searchText, string searchTense, string marker)
        {
            var qry = "SELECT * FROM " + "Counter" + " WHERE " + " (" + " (" + " Inf" + " = " + "'" + SqlEscape(searchText) + "'" + " AND " + " Name" + " = " + "'" + SqlEscape(searchTense) + "'" + " )" + " AND " + " (" + " Type" + " =" + " '" + SqlEscape(marker) + "' " + ")" + " )" + " ORDER BY Inf";

            return await App.service.GetQryResult(qry);
        }

        /// <summary>
        /// Doubles each apostrophe, so "l'aria" becomes "l''aria" inside an SQL string literal. A
        /// null input yields null.
        /// </summary>
        static string SqlEscape(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Maps the toolbar item's text to a sort order. Unrecognised text leaves SortBy unchanged,
        /// so nothing is reloaded or saved.
        /// </summary>
        void OnClick(object sender, EventArgs e)
        {
            var prevSortBy = SortBy;

            var btn = ((ToolbarItem)sender);
            var msgpref = "";
            switch (btn.Text)
            {
                case "Sort alphabetically":
                    {
                        SortBy = 0;
                        msgpref = "(alphabetically) ";
                        break;
                    }
                case "Sort by date":
                    {
                        SortBy = 1;
                        msgpref = "(by date) ";
                        break;
                    }
                case "Sort by views":
                    {
                        SortBy = 2;
                        msgpref = "(by views) ";
                        break;
                    }
            }

            if (prevSortBy != SortBy) {
                ItemsListView.BeginRefresh();
                // SortBy is already updated here, so the TextChanged handler strips this leading
                // space again and reruns ShowQryResults with the new ordering.
                SearchContent.Text = " " + SearchContent.Text;      // forza TextChanged.
                lbl.Text = msgpref;
                viewModel.SortBy = SortBy;
                ItemsListView.EndRefresh();
                Preferences.Set("comrentetecivEs1_HistorySortBy", SortBy);
            }
        }

        /// <summary>
        /// Counts distinct Inf and Name groups of Type '0' and caps the number at App.favP for Pro
        /// or App.favB otherwise. With 120 groups and a cap of 50 the toast reads "History: 50".
        /// Assert mode also shows the raw count and both caps.
        /// </summary>
        private async void GetHistoryInfo()
        {
            var type = "0";
            var cdtn = "";
            var orderby = "LastAccess";
            var qry = "SELECT Inf, Name, LastAccess, COUNT(*) AS Count" + " FROM " + "Item" + " WHERE " + " Type" + " = " + "'" + type + "'" + cdtn + " GROUP BY Inf, Name " + " ORDER BY " + orderby;
            var results = await App.serviceItems.GetQryResult(qry);
            var num = results.Count;

            var maxfav = App.IsPro ? App.favP : App.favB;
            if (num > maxfav)
                num = maxfav;

            var message = $"{"History"}: {num}";
            if (App.IsAssert)
                message = $"{"History"}: {num} ({results.Count} {App.favP} {App.favB})";

            DependencyService.Get<IMessage>().ShortAlert(message);
        }

        /// <summary>
        /// Builds one numbered three-line block per listed item, from verb, views, tense, marker,
        /// access text and notes icon. After the loop i equals the item count, which appears in the
        /// title line with the sort order. The result is placed on the clipboard under a header
        /// with the app name and version.
        /// </summary>
        private async void CopyShare_Clicked(object sender, EventArgs e)
        {
            DependencyService.Get<IMessage>().ShortAlert("Standby...");

            var i = 0;
            var copyText = "";
            foreach (var p in viewModel.Items)
            {
                i++;

                copyText += $"{i}. {p.Inf}\t{p.Views}\n{p.Name}\t{p.Marker}\n{p.Type}\t{p.IconNotes}\n\n";
            }

            var order = "";
            switch (SortBy)
            {
                case 0:
                    { order = "alphabetically"; break; }
                case 1:
                    { order = "by date"; break; }
                case 2:
                    { order = "by views"; break; }
            }
            var appHeader = "http://www.rentetec.com" + "\n" + AppInfo.Name + " " + AppInfo.VersionString + "\n";
            var title = $"{"History"}" + $" ({order} {i})\n\n";
            await Clipboard.SetTextAsync(appHeader + title + copyText);
            var msg = $"{"Copied to clipboard"}";
            DependencyService.Get<IMessage>().ShortAlert(msg);
        }
    }
}
