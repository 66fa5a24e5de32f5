/*
 * Declares storage calls for Item records: save, delete, fetch by type, and raw queries, with an
 * overload that also takes parameter values.
 */
using veldeTec.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace veldeTec.Repositories
{
    public interface IItemsRepository
    {
        Task Save(Item item);
        Task<List<Item>> GetAll(string type);
        Task Delete(Item item);
        Task<List<Item>> GetQryResult(string qry);
        Task<List<Item>> GetQryResult(string qry, params object[] args);
    }
}
