/*
 * Declares one member that returns an IP address as a string.
 */
namespace veldeTec.Interfaces
{
    public interface IIpAddressManager
    {
        string GetIpAddress();
    }
}
