/*
 * Fills the favourites list from Item rows of Type '1' and '3', filtered by searchText and ordered
 * by SortBy, then turns each row's fields into display text and marks the rows that have a note.
 * While a load is running, a further LoadItemsCommand returns at once until IsBusy clears.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

using veldeTec.Models;
using veldeTec.Services;
using veldeTec.Misc;

namespace veldeTec.ViewModels
{
    public class FavouritesViewModel : BaseViewModel
    {
        public ObservableCollection<Item> Items { get; set; }
        public Command LoadItemsCommand { get; set; }
        public int SortBy = 0; // 0=inf 1=rct
        public string searchText = "*";

        public FavouritesViewModel()
        {
            Title = "Favourites";
            Items = new ObservableCollection<Item>();
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());
        }

        async Task ExecuteLoadItemsCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                if (App.IsAssert)
                    DependencyService.Get<IMessage>().ShortAlert("(FavouritesViewModel) Loading...");

                Items.Clear();

                var qry = "";
                object[] args = { };
                var sby = " LastAccess DESC";

                // Any SortBy other than 0 or 1 keeps the LastAccess DESC default.
                switch (SortBy)
                {
                    case 0:
                        sby = " Inf";
                        break;
                    case 1:
                        sby = " LastAccess DESC";
                        break;
                }

                // "*", null or blank text lists every row. Otherwise Type '1' rows match by Inf
                // prefix, and Type '3' rows match by a substring of Inf or IconNotes. Example:
                // "and" gives the arguments "and%", "%and%", "%and%".
                if ((searchText=="*")||(String.IsNullOrWhiteSpace(searchText)))
                    qry = "SELECT * FROM Item WHERE (Type = '1' OR Type = '3') ORDER BY "+sby;
                else {
                    qry = "SELECT * FROM Item WHERE " +
                            " ( (Inf LIKE ? AND Type = '1') " +
                            " OR ( (Inf LIKE ? OR IconNotes LIKE ?) AND Type = '3') )" +
                            " ORDER BY "+sby;
                    args = new object[] { searchText+"%", "%"+searchText+"%", "%"+searchText+"%" };
                }

                var items = await ItemsDataStore.GetQryResult(qry, args);

                var bc = new util();
                List<Item> notes = await bc.GetNotes("","");

                foreach (var item in items)
                {
                    // Type, Notes and IconNotes are rewritten on the loaded objects for display.
                    // Type becomes the tag time, and Notes gets the short code followed by the old
                    // IconNotes text.
                    item.Type="Tagged on "+String.Format("{0:ddd MMM dd, yyyy HH:mm:ss}", item.LastAccess);

                    var templstr = item.Notes;
                    if (templstr == "G0") templstr = "G";
                    if (templstr == "P0") templstr = "P";
                    item.Notes = templstr+" "+item.IconNotes;
                    item.IconNotes = "";

                    // The pencil marks a row whose Inf and Name both match one of the notes loaded
                    // above.
                    if (notes.Any(o => o.Inf.Equals(item.Inf)&&o.Name.Equals(item.Name)))
                        item.IconNotes = "✐";

                    Items.Add(item);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs even when the query or a row throws. The exception is dropped, and the rows
                // added so far stay in the list.
                IsBusy = false;
            }
        }
    }
}
