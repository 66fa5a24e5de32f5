/*
 * Declares service calls for Counter records: add one and get it back, list by type and mode, and
 * run raw queries.
 */
using veldeTec.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace veldeTec.Services
{
    public interface ICountersService
    {
        Task<Counter> AddNewCounter(Counter counter);
        Task<List<Counter>> GetAllCounters(string type, int mode);
        Task<List<Counter>> GetQryResult(string qry);
    }
}
