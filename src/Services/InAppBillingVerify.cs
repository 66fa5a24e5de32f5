/*
 * Gives the in-app billing plugin a purchase verifier whose VerifyPurchase completes at once with
 * true for whatever signed data and signature it receives.
 */
using System.Threading.Tasks;

using Plugin.InAppBilling.Abstractions;

namespace veldeTec.Services
{
    public class InAppBillingVerify : IInAppBillingVerifyPurchase
    {
        private const string key1 = "XOR_key1";
        private const string key2 = "XOR_key2";
        private const string key3 = "XOR_key3";

        public Task<bool> VerifyPurchase(string signedData, string signature, string dummy1, string dummy2)
        {
            return Task.FromResult(true);
        }
    }
}
