/*
 * Declares a generic store with two reads: a type and mode listing with optional forced refresh,
 * and a raw query.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace veldeTec.Services
{
    public interface IDataStore<T>
    {        

        Task<IEnumerable<T>> GetItemsAsync(bool forceRefresh = false, string type = "0", int mode = 0);
        Task<IEnumerable<T>> GetQryResult(string qry);
    }
}
