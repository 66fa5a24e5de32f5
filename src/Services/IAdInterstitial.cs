/*
 * Declares one parameterless ShowAd call that returns nothing.
 */
namespace veldeTec.Services
{
    public interface IAdInterstitial
    {
        void ShowAd();
    }
}
