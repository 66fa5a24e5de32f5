using System.Collections.Generic;
using System.Threading.Tasks;
using SQLite;
using veldeTec.Models;

namespace veldeTec.Repositories
{
    public class CountersRepository : ICountersRepository
    {
        readonly SQLiteAsyncConnection db = Database.Open();

        /// <summary>
        /// Replaces the row of the same ID, so rows downloaded again by an update are not doubled.
        /// </summary>
        public Task Save(Counter counter)
        {
            return db.InsertOrReplaceAsync(counter);
        }

        /// <summary>
        /// The listed rows of one Type, by Inf: no model verbs "(…)" and no PREPOSIZIONE, Pro-only
        /// rows for the Pro edition only; mode 1 gives the GERUNDIO rows alone.
        /// </summary>
        public Task<List<Counter>> GetAll(string type, int mode)
        {
            return db.QueryAsync<Counter>("SELECT * FROM Counter WHERE Type = ? AND Inf NOT LIKE '(%)' AND Name <> 'PREPOSIZIONE'"
                + (App.IsPro ? "" : " AND Version = 0") + (mode == 1 ? " AND Name = 'GERUNDIO'" : "") + " ORDER BY Inf", type);
        }

        public Task Delete(Counter counter)
        {
            return db.DeleteAsync(counter);
        }

        public Task<List<Counter>> GetQryResult(string qry)
        {
            return db.QueryAsync<Counter>(qry);
        }
    }
}
