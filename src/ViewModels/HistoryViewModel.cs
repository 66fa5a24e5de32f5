/*
 * Builds the history list from grouped Item rows of type 0, each annotated with when and how often
 * it was seen and with favourite and note markers. SortBy and searchText are read on each load, so
 * they should be set before LoadItemsCommand runs. ExecuteLoadItemsCommand builds SQL from them,
 * queries the data store, looks up favourites and notes, and refills the bound Items collection.
 */
using veldeTec.Models;
using veldeTec.Services;
using veldeTec.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace veldeTec.ViewModels
{
    public class HistoryViewModel : BaseViewModel
    {
        /// <summary>
        /// The same instance is refilled in place, so a view bound to it sees the changes.
        /// </summary>
        public ObservableCollection<Item> Items { get; set; }
        public Command LoadItemsCommand { get; set; }
        public int SortBy;
        /// <summary>
        /// "*", empty or whitespace means no filter; any other text is a prefix match on Inf.
        /// </summary>
        public string searchText = "*";


        public HistoryViewModel()
        {
            Title = "History";
            Items = new ObservableCollection<Item>();

            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());
        }

        async Task ExecuteLoadItemsCommand()
        {
            // Guards against overlapping loads, because a second execution while one is running
            // returns at once.
            if (IsBusy)
                return;

            IsBusy = true;

            // An exception anywhere in this block ends the load silently, leaving whatever items
            // were already added.
            try
            {
                if (App.IsAssert)
                    DependencyService.Get<IMessage>().ShortAlert("(HistoryViewModel) Loading...");

                // The list is cleared before the awaits, so it stays empty while the query runs.
                Items.Clear();
                string Type = "0";
                string Qry;
                string orderBy = " Inf";
                // 0 sorts by Inf, 1 by most recent LastAccess, 2 by highest Count, and any other
                // value keeps the Inf default set above.
                switch (SortBy)
                {
                    case 0:
                        orderBy = " Inf";
                        break;
                    case 1:
                        orderBy = " LastAccess DESC";
                        break;
                    case 2:
                        orderBy = " Count DESC";
                        break;
                    default:
                        break;
                }
                if (searchText == "*" || string.IsNullOrWhiteSpace(searchText))
                {
                    // Grouping by Inf and Name collapses repeated visits into one row carrying the
                    // latest LastAccess and the visit count.
                    Qry = "SELECT Inf, Name, MAX(LastAccess) AS LastAccess, COUNT(*) AS Count FROM Item WHERE " +
                        " Type = '" + Type + "' GROUP BY Inf, Name " +
                        " ORDER BY " + orderBy;
                }
                else
                {
                    // Doubling single quotes keeps the text inside the SQL literal, so it's
                    // becomes it''s, and the trailing % makes it a prefix match.
                    string safeSearch = searchText.Replace("'", "''");
                    Qry = "SELECT Inf, Name, MAX(LastAccess) AS LastAccess, COUNT(*) AS Count FROM Item WHERE " +
                        " Type = '" + Type + "' " +
                        " AND " +
                        " Inf " + "LIKE '" + safeSearch + "%'" + " GROUP BY Inf, Name " +
                        " ORDER BY " + orderBy;
                }
                
                var items = await ItemsDataStore.GetQryResult(Qry);
                veldeTec.Misc.util Util = new veldeTec.Misc.util();
                List<Item> favourites = await Util.GetFavourite("", "", "");
                List<Item> notes = await Util.GetNotes("", "");


                foreach (var item in items)
                {
                    item.Type = "Last on " + string.Format("{0:ddd MMM dd, yyyy HH:mm:ss}", item.LastAccess);
                    item.Views = item.Count.ToString();


                    if (favourites.Count() >= 1)
                    {
                        var matchingFavourites = favourites.Where(o => o.Inf.Equals(item.Inf) && o.Name.Equals(item.Name));
                        foreach (var x in matchingFavourites)
                        {
                            // Only the first matching favourite decides the marker: Type "1" gives
                            // ❤, anything else gives ❣.
                            if (x.Type == "1") { item.Marker = "❤"; break; }
                            else { item.Marker = "❣"; break; }
                        }
                    }
                    if (notes.Count() >= 1)
                    {
                        var matchingNotes = notes.Where(o => o.Inf.Equals(item.Inf) && o.Name.Equals(item.Name));
                        foreach (var x in matchingNotes)
                        {
                            // Any matching note sets the icon, and the loop stops after the first.
                            item.IconNotes = "✐";
                            break;
                        }
                    }

                    Items.Add(item);
                }

            }
            catch (Exception)
            {
            }
            finally
            {
                // This runs on success or failure, so a failed load does not block later ones.
                IsBusy = false;
            }
        }

    }
}
