/*
 * Declares storage calls for Counter records: save, delete, fetch by type and mode, and run raw
 * query text.
 */
using veldeTec.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace veldeTec.Repositories
{
    public interface ICountersRepository
    {
        Task Save(Counter counter);
        Task<List<Counter>> GetAll(string type, int mode);        
        Task Delete(Counter counter);
        Task<List<Counter>> GetQryResult(string qry);
    }
}
