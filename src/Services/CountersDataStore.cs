using System.Collections.Generic;
using System.Threading.Tasks;
using veldeTec.Models;

namespace veldeTec.Services
{
    /// <summary>
    /// The read-only verb store of the view models, over App.service.
    /// </summary>
    public class CountersDataStore : IDataStore<Counter>
    {
        public async Task<IEnumerable<Counter>> GetItemsAsync(bool forceRefresh = false, string type = "0", int mode = 0)
        {
            return await App.service.GetAllCounters(type, mode);
        }

        public async Task<IEnumerable<Counter>> GetQryResult(string qry)
        {
            return await App.service.GetQryResult(qry);
        }
    }
}
