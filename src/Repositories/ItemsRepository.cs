/*
 * Stores user rows (Item) in the same SQLite file that Database.Open creates and seeds; each
 * repository instance opens its own connection when it is constructed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SQLite;
using veldeTec.Models;

namespace veldeTec.Repositories
{
    public class ItemsRepository : IItemsRepository
    {
        /// <summary>
        /// Opening here also creates the Counter and Item tables when the data folder is new.
        /// </summary>
        readonly SQLiteAsyncConnection db = Database.Open();

        /// <summary>
        /// A new Item (no Id yet) gets one and is inserted; one with an Id replaces its row.
        /// </summary>
        public Task Save(Item item)
        {
            if (string.IsNullOrEmpty(item.Id))
                item.Id = Guid.NewGuid().ToString();
            return db.InsertOrReplaceAsync(item);
        }

        public Task<List<Item>> GetAll(string type)
        {
            return db.QueryAsync<Item>("SELECT * FROM Item WHERE Type = ?", type);
        }

        public Task Delete(Item item)
        {
            return db.DeleteAsync(item);
        }

        public Task<List<Item>> GetQryResult(string qry)
        {
            return db.QueryAsync<Item>(qry);
        }

        /// <summary>
        /// The values bind to the query's ? placeholders in order, as FavouritesViewModel does with
        /// its search patterns.
        /// </summary>
        public Task<List<Item>> GetQryResult(string qry, params object[] args)
        {
            return db.QueryAsync<Item>(qry, args);
        }
    }
}
