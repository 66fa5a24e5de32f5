// Stand-in for Plugin.InAppBilling (the store, 1.x/2.x API): only the members the app calls. It answers
// unpaid: a purchase does not go through and the phone owns nothing, unless a test's own call marks a
// product owned (kept per data folder, one phone each).
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.InAppBilling.Abstractions;

namespace Plugin.InAppBilling
{
    public static class CrossInAppBilling
    {
        public static bool IsSupported => true;
        public static InAppBillingImplementation Current { get; } = new InAppBillingImplementation();
    }

    public class InAppBillingImplementation
    {
        static readonly Dictionary<string, List<string>> owned = new Dictionary<string, List<string>>();

        static List<string> Owned
        {
            get
            {
                var dir = Xamarin.Essentials.FileSystem.AppDataDirectory;
                if (!owned.ContainsKey(dir)) owned[dir] = new List<string>();
                return owned[dir];
            }
        }

        /// <summary>For tests only: the store now holds a purchase of this product on this phone.</summary>
        public static void MarkOwned(string productId) => Owned.Add(productId);

        public Task<bool> ConnectAsync() => Task.FromResult(true);

        public Task DisconnectAsync() => Task.CompletedTask;

        public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, string[] productIds) =>
            Task.FromResult(productIds.Select(id => new InAppBillingProduct { ProductId = id }));

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType) =>
            Task.FromResult<IEnumerable<InAppBillingPurchase>>(Owned.Select(id => new InAppBillingPurchase { ProductId = id, State = PurchaseState.Purchased }).ToList());

        /// <summary>Nothing is paid here, so the purchase does not go through.</summary>
        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload) =>
            Task.FromResult<InAppBillingPurchase>(null);
    }
}

namespace Plugin.InAppBilling.Abstractions
{
    public enum ItemType { InAppPurchase }

    public enum PurchaseState { Purchased }

    public enum PurchaseError { AppStoreUnavailable, BillingUnavailable, PaymentInvalid, PaymentNotAllowed }

    public class InAppBillingProduct
    {
        public string ProductId { get; set; }
    }

    public class InAppBillingPurchase
    {
        public string ProductId { get; set; }
        public PurchaseState State { get; set; }
    }

    public class InAppBillingPurchaseException : System.Exception
    {
        public PurchaseError PurchaseError { get; }
    }

    public interface IInAppBillingVerifyPurchase
    {
        Task<bool> VerifyPurchase(string signedData, string signature, string productId, string transactionId);
    }
}
