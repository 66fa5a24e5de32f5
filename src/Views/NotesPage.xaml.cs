/*
 * Lists the saved notes, which are item rows of Type "2", lets the user search them by Inf prefix
 * or note text and edit one note, and copies the shown list to the clipboard. OnAppearing loads
 * the list through NotesViewModel and reports the note count against a limit. Each search
 * keystroke goes through SearchContent_TextChanged and ShowQryResults, which refill
 * viewModel.Items. The sort toolbar handler changes SortBy and retypes the search text so that
 * same path runs again. SortBy, MySBStringProperty and viewModel.Items are shared by these
 * handlers, and the copy handler reads whatever viewModel.Items holds at that moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using veldeTec.Misc;
using veldeTec.Models;
using veldeTec.Services;
using veldeTec.ViewModels;
using Plugin.InAppBilling;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace veldeTec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotesPage : ContentPage
    {
        NotesViewModel viewModel;

        #region Properties
        private int _SortBy;
        /// <summary>
        /// 0 sorts by Inf and then by newest access, 1 by newest access only. The value is saved
        /// under the "comrentetecivEs1_NotesSortBy" preference.
        /// </summary>
        public int SortBy
        {
            get { return _SortBy; }
            set
            {
                _SortBy = value;
                OnPropertyChanged("_SortBy");
            }
        }

        #endregion

        /// <summary>
        /// Reads the saved sort mode and sets the heading label to match it; a saved value other
        /// than 0 or 1 leaves the label as the XAML defines it.
        /// </summary>
        public NotesPage()
        {
            // Starts the search text as an empty string rather than null, since OnAppearing passes
            // it straight to the view model.
            mySBStringProperty = "";

            InitializeComponent();

            BindingContext = viewModel = new NotesViewModel();

            // INITIAL SORT
            SortBy = Preferences.Get("comrentetecivEs1_NotesSortBy", 0);

            switch (SortBy)
            {
                case 0:
                    lbl.Text = "(alphabetically) ";
                    break;
                case 1:
                    lbl.Text = "(by date) ";
                    break;
            }
        }

        /// <summary>
        /// Opens the tapped note in an input box, then saves, keeps or cancels it depending on what
        /// the box returns, and reports the result in a short toast.
        /// </summary>
        async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var item = args.SelectedItem as Item;
            if (item == null)
                return;

            // Manually deselect item.
            ItemsListView.SelectedItem = null;

            // GET NOTES INFO
            var Util = new util();
            // GetNotes returns a list and only its first entry is copied; if the list is empty,
            // thisItem keeps its default values and its Notes stays null.
            var items = await Util.GetNotes(item.Inf, item.Name);
            var thisItem = new Item();
            foreach (var info in items)
            {
                thisItem.Inf = info.Inf;
                thisItem.Name = info.Name;
                thisItem.Type = info.Type;
                thisItem.LastAccess = info.LastAccess;
                thisItem.Notes = info.Notes;
                break;
            }

            var newNotes = await veldeTec.Misc.util.InputBox(this.Navigation, thisItem.LastAccess, item.Inf, item.Name, thisItem.Notes);
            string decision = newNotes;
            bool proceed = true;

            // Blank input over blank old notes changes nothing, while blank input over non-blank
            // old notes sets proceed to false, so the blank text is saved over the old notes.
            if (String.IsNullOrEmpty(newNotes) || (String.IsNullOrEmpty(newNotes.Trim())))
            {
                if (String.IsNullOrEmpty(thisItem.Notes) || (String.IsNullOrEmpty(thisItem.Notes.Trim())))
                {
                    decision = "(no change)";
                }
                else
                {
                    if (newNotes == thisItem.Notes.Trim())
                    {
                        decision = "(data not changed)";
                    }
                    else
                    {
                        decision = "(... => blank)";
                        proceed = false;
                    }
                }
            }
            else
            {
                // Non-blank input is saved after trimming, with no comparison against the old
                // notes; only the "{{-1}}" marker is treated as a cancel and skips the save.
                newNotes = newNotes.Trim();
                if (newNotes == "{{-1}}")
                {
                    decision = "Cancelled";
                }
                else
                {
                    proceed = false;
                }
            }
            // A false proceed means save here, so the value is inverted from what its name
            // suggests; the marker check keeps a cancelled edit from being written.
            if ((!proceed) && (newNotes != "{{-1}}"))
            {
                Util.SaveNotes(item.Inf, item.Name, newNotes);
                decision = "Saved";
                // With App.IsAssert set, the toast also echoes the saved text.
                if (App.IsAssert)
                {
                    decision = $"Saved '{newNotes}'";
                }
            }

            DependencyService.Get<IMessage>().ShortAlert(decision);
        }

        /// <summary>
        /// Clears App.pageCallerSearch, then handles adverts, then reloads the list with the
        /// current search text and sort, and finally shows the note count.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            App.pageCallerSearch = "";

            bool IsAdvertOn = Preferences.Get("comrentetecivEs1_IsAdvertOn", true);
            if (!IsAdvertOn)
            {
                admob.MinimumHeightRequest = 0;
                admob.IsVisible = false;
            }
            else
            {
                DateTime now = DateTime.Now;
                // Shows an interstitial only when minute plus second is even; for example, at
                // 10:14:07 the sum is 21, so no advert is shown.
                if ((now.Minute + now.Second) % 2 == 0)
                {
                    DependencyService.Get<IAdInterstitial>().ShowAd();
                }
            }

            // INITIAL VIEW
            viewModel.searchText = MySBStringProperty;
            // The view model receives the sort mode before the load command runs, so the reload
            // uses the page's current order.
            viewModel.SortBy = SortBy;
            viewModel.LoadItemsCommand.Execute(null);

            GetNotesInfo();
        }

        #region DYNAMIC
        public string MySBStringProperty
        {
            get { return mySBStringProperty; }
            set
            {
                mySBStringProperty = value;
                OnPropertyChanged("mySBStringProperty");
            }
        }
        private string mySBStringProperty;

        /// <summary>
        /// Detaches the list and reloads it through the view model using the search text held at
        /// that moment.
        /// </summary>
        private void SearchContent_CancelButtonClicked(object sender, EventArgs e)
        {
            lbl.Text = "-";
            ItemsListView.ItemsSource = null;
            viewModel.searchText = MySBStringProperty;
            viewModel.LoadItemsCommand.Execute(null);
        }
        /// <summary>
        /// Setting SearchContent.Text inside this handler raises the event again; that pass with the
        /// trimmed text does the search, and this one returns.
        /// </summary>
        private async void SearchContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Ignores events where the text did not actually change, such as the one raised when
            // the handler writes back identical text.
            if (e.NewTextValue == e.OldTextValue) return;

            MySBStringProperty = SearchContent.Text.TrimStart(' ');
            SearchContent.Text = MySBStringProperty;
            if (e.NewTextValue != MySBStringProperty) return;

            string combostr = "";
            switch (SortBy)
            {
                case 0:
                    combostr = "(alphabetically) " + combostr;
                    break;
                case 1:
                    combostr = "(by date) " + combostr;
                    break;
            }

            if (String.IsNullOrWhiteSpace(MySBStringProperty))
            {
                // A blank search becomes "*", which ShowQryResults treats as listing every note.
                MySBStringProperty = "*";
            }

            string theTip = "";

            string noHitTip = "No hit. " + theTip;
            lbl.BackgroundColor = Color.White;

            if (!String.IsNullOrWhiteSpace(MySBStringProperty))
            {
                lbl.Text = "Please wait...";

                char[] charsToTrim = { '_', '%', '\'' };
                // Splitting on these characters and joining the pieces removes them, so "a_b%"
                // becomes "ab"; this strips the LIKE wildcards and the quote from the text before
                // it goes into the query.
                MySBStringProperty = String.Join("", MySBStringProperty.Split(charsToTrim));
                ItemsListView.BeginRefresh();

                var rec = await ShowQryResults(MySBStringProperty.ToLower(), "2");
                if (rec.Count != 0)
                {
                    if (App.IsPro)
                    {
                        lbl.Text = combostr;
                        if (App.IsAssert) lbl.Text = combostr + "Notes hits: " + rec.Count;
                    }
                    else
                    {
                        // For non-Pro users the label keeps "Please wait..." and is cleared
                        // further down; with App.IsAssert set it becomes "Please wait... 3" for 3
                        // hits and is kept.
                        if (App.IsAssert) lbl.Text += " " + rec.Count;
                    }

                    // GET FAVOURITES
                    var util = new util();
                    List<Item> favourites = await util.GetFavourite("", "", "");

                    // A later keystroke's search has replaced this one, so its rows are not shown.
                    if (SearchContent.Text != e.NewTextValue) { ItemsListView.EndRefresh(); return; }
                    // The source is detached and the items are cleared after the last await, so
                    // the list doesn't show stale rows or rows of another search.
                    ItemsListView.ItemsSource = null;
                    viewModel.Items.Clear();
                    ItemsListView.EndRefresh();
                    ItemsListView.BeginRefresh();

                    foreach (var item in rec)
                    {
                        // Type is overwritten with display text built from LastAccess: abbreviated
                        // weekday and month, day, year and 24-hour time.
                        item.Type = "Last on " + String.Format("{0:ddd MMM dd, yyyy HH:mm:ss}", item.LastAccess);

                        var ntxt = item.Notes;
                        if (!String.IsNullOrEmpty(ntxt)) {
                            // Line breaks in notes are replaced with spaces, so the list shows the
                            // notes text without line breaks.
                            ntxt = ntxt.Replace('\n', ' ');
                        }
                        item.Notes = ntxt;

                        // Only the first favourite with the same Inf and Name is used: Type "1"
                        // gives ❤, and any other type gives ❣.
                        if (favourites.Count >= 1)
                        {
                            foreach (var fav in favourites.Where(o => o.Inf.Equals(item.Inf) && o.Name.Equals(item.Name))) {
                                if (fav.Type == "1")
                                {
                                    item.IconNotes = "❤";
                                }
                                else
                                {
                                    item.IconNotes = "❣";
                                }
                                break;
                            }
                        }

                        viewModel.Items.Add(item);
                    }

                    ItemsListView.ItemsSource = viewModel.Items;
                }
                else
                {
                    // With no hits, the label shows the no-hit text and the list falls back to the
                    // view model's own load of the current search.
                    lbl.Text = noHitTip;
                    ItemsListView.EndRefresh();
                    viewModel.searchText = MySBStringProperty;
                    viewModel.LoadItemsCommand.Execute(null);
                }
                ItemsListView.EndRefresh();

                // Clears the wait message only if no branch above replaced or extended it.
                if (lbl.Text.Equals("Please wait..."))
                {
                    lbl.Text = "";
                }
            }
            else
                lbl.Text = combostr + theTip;
        }

        /// <summary>
        /// Builds the notes query as text and runs it through App.serviceItems, returning one row
        /// per Inf and Name pair of the marker type.
        /// </summary>
        private async Task<List<Item>> ShowQryResults(string searchText, String marker)
        {
            string qry;

            string viaTitle = "";
            // Sort mode 0 orders by Inf and then by newest access, and mode 1 by newest access
            // only; any other value keeps the date-only order.
            string srt = "LastAccess DESC";
            switch (SortBy)
            {
                case 0:
                    srt = (" Inf, " + srt);
                    break;
                case 1:
                    break;
            }

            if (searchText == "*")
            {
                qry = "SELECT *, MAX(LastAccess) FROM Item" + viaTitle
                    + " WHERE " + " Type = '" + marker + "'" + " GROUP BY Inf, Name "
                    + " ORDER BY " + srt;
            }
            else
            {
                searchText = searchText.Replace("'", "''");
                // The text matches either as a prefix of Inf or anywhere in Notes, and single
                // quotes are doubled before the text is placed in the query literals.
                var filter = " OR " + " (Notes LIKE '%" + searchText + "%') ";

                qry = "SELECT *, MAX(LastAccess) FROM Item" + viaTitle
                    + " WHERE " + " (" + " ( " + " Inf  " + " LIKE '" + searchText + "%' " + filter + ")" + " AND " + " (Type = '" + marker + "')" + ")" + " GROUP BY Inf, Name "
                    + " ORDER BY " + srt;
            }

            return (await App.serviceItems.GetQryResult(qry)).ToList();
        }

        /// <summary>
        /// Maps the toolbar item's text to a sort mode and, only when the mode changed, reruns the
        /// search and saves the mode.
        /// </summary>
        void OnClick(object sender, EventArgs e)
        {
            int oldSortBy = SortBy;
            var toolbarItem = (ToolbarItem)sender;

            string combostr = "";
            switch (toolbarItem.Text)
            {
                case "Sort alphabetically":
                    SortBy = 0;
                    combostr = "(alphabetically) " + combostr;
                    break;
                case "Sort by date":
                    SortBy = 1;
                    combostr = "(by date) " + combostr;
                    break;
                default:
                    break;
            }

            if (oldSortBy != SortBy)
            {
                ItemsListView.BeginRefresh();
                // Prefixing a space raises TextChanged, which trims the space back off and reruns
                // the search with the new SortBy, so no separate reload is needed here.
                SearchContent.Text = " " + SearchContent.Text;
                lbl.Text = combostr;
                viewModel.SortBy = SortBy;
                ItemsListView.EndRefresh();

                Preferences.Set("comrentetecivEs1_NotesSortBy", SortBy);
            }
        }

        /// <summary>
        /// Counts the distinct Inf and Name pairs of Type "2" and reports that count, capped at the
        /// Pro or basic limit, in a toast.
        /// </summary>
        private async void GetNotesInfo()
        {
            // GET FROM DATABASE
            string tag = "2";
            var qry = "SELECT Inf, Name, LastAccess, COUNT(*) AS Count FROM Item" + " WHERE " + " Type = '" + tag + "'" + " GROUP BY Inf, Name "
                    + " ORDER BY LastAccess";

            var rec = (await App.serviceItems.GetQryResult(qry)).ToList();
            int countItem = rec.Count;
            // For example, with a basic limit of 10 and 12 pairs, the count shows as 10 and
            // non-Pro users get the long limit message instead; a Pro user with 60 pairs and a
            // limit of 50 sees "Notes: 50".
            int maxFav = App.IsPro ? App.favP : App.favB;

            if (countItem > maxFav)
            {
                countItem = maxFav;
            }
            string decision = $"Notes: {countItem.ToString()}";

            if (App.IsAssert)
            {
                decision = $"Notes: {countItem.ToString()} ({rec.Count.ToString()} {App.favP.ToString()} {App.favB.ToString()})";
            }

            if ((!App.IsPro) && (rec.Count > maxFav))
            {
                decision = $"Notes: Limit exceeded. Get the Pro Pack today!";
                if (App.IsAssert)
                {
                    decision = $"{decision} ({rec.Count.ToString()} {App.favP.ToString()} {App.favB.ToString()})";
                }

                DependencyService.Get<IMessage>().LongAlert(decision);
            }
            else
            {
                DependencyService.Get<IMessage>().ShortAlert(decision);
            }
        }

        /// <summary>
        /// Builds a numbered text block from the rows currently in viewModel.Items, in their shown
        /// order, and puts it on the clipboard under a header giving the app name, the version, the
        /// sort mode and the row count.
        /// </summary>
        private async void CopyShare_Clicked(object sender, EventArgs e)
        {
            DependencyService.Get<IMessage>().ShortAlert("Standby...");

            int count = 0;
            string bufferText ="";
            // Each entry lists number and Inf, then Name, the notes, and the date text held in
            // Type followed by the favourite icon, with a blank line between entries.
            foreach (var item in this.viewModel.Items)
            {
                count++;
                bufferText = bufferText + String.Format("{0}. {1}\n", count, item.Inf) + item.Name + "\n" + item.Notes + "\n"
                    + item.Type + "\t" + item.IconNotes + "\n\n";
            }

            string sortText = "";
            switch (SortBy)
            {
                case 0:
                    sortText = "alphabetically";
                    break;
                case 1:
                    sortText = "by date";
                    break;
                case 2:
                    sortText = "by views";
                    break;
            }

            var appheader = $"http://www.vendor.example\n{AppInfo.Name} {AppInfo.VersionString}\n";
            var header = String.Format("Notes ({0} {1})\n\n", sortText, count);
            await Clipboard.SetTextAsync(appheader + header + bufferText);

            var message = "Copied to clipboard";
            DependencyService.Get<IMessage>().ShortAlert(message);
        }

        #endregion
    }
}
