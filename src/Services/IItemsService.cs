/*
 * Declares the Item service used through App.serviceItems: adding returns an Item, listing filters
 * by type, and delete and two raw-query overloads complete it.
 */
using veldeTec.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace veldeTec.Services
{
    public interface IItemsService
    {
        Task<Item> AddNewItem(Item item);        
        Task<List<Item>> GetAllItems(string type);
        Task DeleteItem(Item item);
        Task<List<Item>> GetQryResult(string qry);
        Task<List<Item>> GetQryResult(string qry, params object[] args);
    }
}
