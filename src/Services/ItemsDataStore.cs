using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using veldeTec.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace veldeTec.Services
{
    /// <summary>
    /// Adds, updates, deletes and reads through App.serviceItems.
    /// </summary>
    public class ItemsDataStore : IItemsDataStore<Item>
    {
        public ItemsDataStore()
        {
            // LoadDataSet writes the flag once its copy is done, so an interrupted or failed first
            // load runs again at the next start.
            if (Preferences.Get("comrentetecivEs1IsInitDbItems", false) == false)
            {
                // Initialise user database.
                DependencyService.Get<IMessage>().ShortAlert("Initialising user database...");

                LoadDataSet();
            }
        }

        /// <summary>
        /// async void: the caller cannot wait for the copy to finish, so its exceptions are
        /// caught here.
        /// </summary>
        private async void LoadDataSet()
        {
            try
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

                Preferences.Set("comrentetecivEs1IsInitDbItems", true);
            }
            catch (Exception)
            {
                // The flag stays unset, so the load runs again at the next start.
            }
        }

        public async Task<bool> AddItemAsync(Item item)
        {
            await App.serviceItems.AddNewItem(item);

            return await Task.FromResult(true);
        }

        public async Task<bool> UpdateItemAsync(Item item)
        {
            // The save replaces the row with the item's Id; if no row matches, the item is simply
            // added.
            await App.serviceItems.AddNewItem(item);

            return await Task.FromResult(true);
        }

        public async Task<bool> DeleteItemAsync(int id)
        {
            await App.serviceItems.DeleteItem(new Item { Id = id.ToString() });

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
