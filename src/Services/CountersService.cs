/*
 * Thin service that forwards counter operations to the injected repository; AddNewCounter waits
 * for the save and then returns the same instance it was given.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using veldeTec.Models;
using veldeTec.Repositories;

namespace veldeTec.Services
{
    public class CountersService : ICountersService
    {
        private readonly ICountersRepository repository;

        public CountersService(ICountersRepository repository)
        {
            this.repository = repository;
        }

        public async Task<Counter> AddNewCounter(Counter counter)
        {
            await repository.Save(counter);
            return counter;
        }

        public Task<List<Counter>> GetAllCounters(string type, int mode=0)
        {
            return repository.GetAll(type, mode);
        }

        /// <summary>
        /// ConfigureAwait(true) resumes on the captured context, so callers can touch UI-bound
        /// state after awaiting.
        /// </summary>
        public async Task<List<Counter>> GetQryResult(string qry)
        {
            return await repository.GetQryResult(qry).ConfigureAwait(true);
        }
    }
}
