using System.Collections.ObjectModel;
using Xamarin.Forms;

using veldeTec.Models;

namespace veldeTec.ViewModels
{
    /// <summary>
    /// The compound verbs list, filled by the page's search. The list refreshes (the page's
    /// BeginRefresh on each search) by emptying, so the search's rows are the only ones shown.
    /// </summary>
    public class CompoundVerbsViewModel : BaseViewModel
    {
        public ObservableCollection<Counter> Items { get; set; }
        public Command LoadItemsCommand { get; set; }

        public CompoundVerbsViewModel()
        {
            Title = "COMPOUND VERBS";
            Items = new ObservableCollection<Counter>();
            LoadItemsCommand = new Command(() => Items.Clear());
        }
    }
}
