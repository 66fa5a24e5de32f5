/*
 * Declares an asynchronous Discover call that takes appUid and a mode.
 */
using System.Threading.Tasks;

namespace veldeTec.Services
{
    public interface IDeviceInfo
    {
        Task Discover(string appUid, int mode);
    }
}
