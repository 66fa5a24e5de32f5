using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using veldeTec.Models;
using veldeTec.Repositories;

namespace veldeTec.Services
{
    public class ItemsService : IItemsService
    {
        private readonly IItemsRepository repository;

        /// <summary>
        /// The repository comes from outside; this service only forwards to it and holds no state
        /// of its own.
        /// </summary>
        public ItemsService(IItemsRepository repository)
        {
            this.repository = repository;
        }

        /// <summary>
        ///     Add a new item to the list
        /// </summary>
        /// <param name="item">item to be added to the list</param>
        /// <returns>item added to list</returns>
        public async Task<Item> AddNewItem(Item item)
        {
            // Returns the same instance that was passed in, after it has been saved.
            await repository.Save(item);
            return item;
        }

        /// <summary>
        ///     Gets all the items
        /// </summary>
        /// <returns>return all items </returns>
        public Task<List<Item>> GetAllItems(string type)
        {
            return repository.GetAll(type);
        }
        /// <summary>
        ///     Delete item from the list
        /// </summary>
        /// <param name="item">item to be deleted</param>
        /// <returns></returns>
        public async Task DeleteItem(Item item)
        {
            // ConfigureAwait(false) lets the rest run off the UI context; nothing follows the
            // await, so no UI access is affected.
            await this.repository.Delete(item).ConfigureAwait(false);
        }

        public async Task<List<Item>> GetQryResult(string qry)
        {
            // ConfigureAwait(true) resumes on the calling context, so callers on the UI thread may
            // touch views after awaiting this.
            return await repository.GetQryResult(qry).ConfigureAwait(true);
        }

        public async Task<List<Item>> GetQryResult(string qry, params object[] args)
        {
            return await repository.GetQryResult(qry, args).ConfigureAwait(true);
        }


    }
}
