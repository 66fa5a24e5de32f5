/*
 * Declares a generic item store: add, update and delete by id each report success as a bool; the
 * listing defaults to type "1"; raw queries optionally take parameter values.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace veldeTec.Services
{
    public interface IItemsDataStore<T>
    {
        Task<bool> AddItemAsync(T item);
        Task<bool> UpdateItemAsync(T item);
        Task<bool> DeleteItemAsync(int id);
        Task<IEnumerable<T>> GetItemsAsync(bool forceRefresh = false, string type = "1");

        Task<IEnumerable<T>> GetQryResult(string qry);
        Task<IEnumerable<T>> GetQryResult(string qry, params object[] args);
    }
}
