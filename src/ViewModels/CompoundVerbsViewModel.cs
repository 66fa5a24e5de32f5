using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

using veldeTec.Models;

namespace veldeTec.ViewModels
{
    /// <summary>
    /// The compound verbs list. Its default list is the participles, which the page's search turns
    /// into compound tenses.
    /// </summary>
    public class CompoundVerbsViewModel : BaseViewModel
    {
        public ObservableCollection<Counter> Items { get; set; }
        public Command LoadItemsCommand { get; set; }

        public CompoundVerbsViewModel()
        {
            Title = "COMPOUND VERBS";
            Items = new ObservableCollection<Counter>();
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());
        }

        async Task ExecuteLoadItemsCommand()
        {
            if (IsBusy)
                return;

            try
            {
                IsBusy = true;
                Items.Clear();
                foreach (var item in await DataStore.GetItemsAsync(true, "0", 0))
                {
                    if (item.Name != "PARTICIPIO" || string.IsNullOrEmpty(item.P1))
                        continue;
                    item.Type = item.P1;
                    Items.Add(item);
                }
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
