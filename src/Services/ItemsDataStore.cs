using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using veldeTec.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace veldeTec.Services
{
    /// <summary>
    /// Keeps an in-memory list for add, update and delete, while reads go straight to
    /// App.serviceItems, so the two can differ.
    /// </summary>
    public class ItemsDataStore : IItemsDataStore<Item>
    {
        private readonly List<Item> items;

        public ItemsDataStore()
        {
            items = new List<Item>();

            // The flag is written straight after LoadDataSet starts and is not awaited, so an
            // interrupted first load is never retried.
            if (Preferences.Get("comrentetecivEs1IsInitDbItems", false) == false)
            {
                // Initialise user database.
                DependencyService.Get<IMessage>().ShortAlert("Initialising user database...");

                LoadDataSet();

                Preferences.Set("comrentetecivEs1IsInitDbItems", true);
            }
        }

        /// <summary>
        /// async void: exceptions here cannot be caught by the constructor and the caller cannot
        /// wait for the copy to finish.
        /// </summary>
        private async void LoadDataSet()
        {
            // Reads type "1" items through the service and saves copies back through the same
            // service, leaving Id unset on each new item.
            var items = await GetItemsAsync(false, "1");

            foreach (var item in items)
            {
                var newItem = new Models.Item
                {
                    Name = item.Name,
                    Inf = item.Inf,
                    LastAccess = item.LastAccess,
                };
                await App.serviceItems.AddNewItem(newItem);
            }
        }

        public async Task<bool> AddItemAsync(Item item)
        {
            items.Add(item);

            return await Task.FromResult(true);
        }

        public async Task<bool> UpdateItemAsync(Item item)
        {
            // If no item matches, oldItem is null, Remove does nothing and the item is simply
            // added.
            var oldItem = items.Where((Item arg) => arg.Id == item.Id).FirstOrDefault();
            items.Remove(oldItem);
            items.Add(item);

            return await Task.FromResult(true);
        }

        public async Task<bool> DeleteItemAsync(int id)
        {
            var oldItem = items.Where((Item arg) => arg.Id == id.ToString()).FirstOrDefault();
            items.Remove(oldItem);

            return await Task.FromResult(true);
        }

        public async Task<IEnumerable<Item>> GetItemsAsync(bool forceRefresh = false, string type = "1")
        {
            return await App.serviceItems.GetAllItems(type);
        }

        public async Task<IEnumerable<Item>> GetQryResult(string qry)
        {
            return await App.serviceItems.GetQryResult(qry);
        }

        public async Task<IEnumerable<Item>> GetQryResult(string qry, params object[] args)
        {
            return await App.serviceItems.GetQryResult(qry, args);
        }
    }
}
