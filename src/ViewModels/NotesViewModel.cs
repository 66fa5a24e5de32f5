/*
 * Loads note rows, those of Type '2', from the item store with a SQL query built from SortBy and
 * searchText, then prepares each row for display. Type is replaced by a "Last on" timestamp, line
 * breaks in the notes become spaces, and rows that are also favourites get a heart icon. IsBusy
 * blocks overlapping loads and is reset in finally; exceptions are swallowed, leaving Items with
 * whatever was added before the failure.
 */
using System;
using System.Net.Http;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;

using veldeTec.Models;
using veldeTec.Services;
using veldeTec.Misc;

namespace veldeTec.ViewModels
{
    public class NotesViewModel : BaseViewModel
    {
        public ObservableCollection<Item> Items { get; set; }
        public Command LoadItemsCommand { get; set; }
        /// <summary>
        /// Any value other than 0 or 1 keeps the default ordering of 0.
        /// </summary>
        public int SortBy = 0; // 0=inf 1=rct
        /// <summary>
        /// "*" or blank text means no search filter.
        /// </summary>
        public string searchText = "*";

        public NotesViewModel()
        {
            Title = "Notes";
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
                    DependencyService.Get<IMessage>().ShortAlert("(NotesViewModel) Loading...");

                Items.Clear();

                var mode = "2";
                var qry = "";
                var sby = " Inf, LastAccess DESC";
                var orderSuffix = "";

                switch (SortBy)
                {
                    case 0:
                        sby = " Inf, LastAccess DESC";
                        break;
                    case 1:
                        sby = " LastAccess DESC";
                        break;
                }

                // GROUP BY Inf, Name folds repeated notes into one row per infinitive and form,
                // with MAX(LastAccess) selected alongside.
                if ((searchText=="*")||(String.IsNullOrWhiteSpace(searchText)))
                    qry = "SELECT *, MAX(LastAccess) FROM Item WHERE " +
                            " Type = '"+mode+"'" +
                            " GROUP BY Inf, Name " +
                            " ORDER BY "+sby+orderSuffix;
                else {
                    // Single quotes are doubled so the text fits inside a SQL string literal:
                    // "l'acqua" becomes "l''acqua".
                    var safeText = searchText.Replace("'", "''");
                    var notesFilter = " OR " +
                                " (Notes LIKE '%"+safeText+"%') ";
                    // A row matches when its infinitive starts with the text or its notes contain
                    // the text anywhere; for example "par" finds Inf "parlare" as well as a note
                    // containing "par".
                    qry = "SELECT *, MAX(LastAccess) FROM Item WHERE " +
                            " Type = '"+mode+"'"+
                            " AND " +
                            " ( " +
                                " Inf LIKE '"+safeText+"%'"+
                                notesFilter+" )" +
                            " GROUP BY Inf, Name " +
                            " ORDER BY "+sby+orderSuffix;
                }

                var items = await ItemsDataStore.GetQryResult(qry);

                var bc = new util();
                List<Item> favourites = await bc.GetFavourite("","","");

                foreach (var item in items)
                {
                    // Type is reused as a display line showing the weekday, month, day, year and
                    // time of the last access.
                    item.Type="Last on "+String.Format("{0:ddd MMM dd, yyyy HH:mm:ss}", item.LastAccess);

                    var templstr = item.Notes;
                    if (!String.IsNullOrEmpty(templstr))
                        templstr = templstr.Replace('\n',' ');
                    item.Notes = templstr;

                    if (favourites.Count>=1)
                        foreach (var favourite in favourites.Where(o => o.Inf.Equals(item.Inf)&&o.Name.Equals(item.Name)))
                        {

                            // A favourite of Type "1" gives a solid heart and any other type gives
                            // the exclamation heart; only the first matching favourite counts.
                            if (favourite.Type=="1")
                                item.IconNotes = "❤";
                            else
                                item.IconNotes = "❣";

                            break;
                        }

                    Items.Add(item);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
