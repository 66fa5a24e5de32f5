/*
 * Wraps the cross-platform in-app billing plugin for three jobs: reporting which of a fixed list
 * of add-on products the store account already owns, buying one product, and checking whether one
 * product is owned. Each method connects to the billing service, does its store queries inside a
 * try block and disconnects in a finally block, so the disconnect runs whether the store calls
 * succeed or throw. MakePurchase reports only through toast alerts from the IMessage dependency
 * service. PurchaseItem and WasItemPurchased instead reset and then append to the static
 * AddOnsPage.billingStatus string, so calling either one clears the trace left by the other.
 */
using System.Linq;
using Xamarin.Forms;

namespace veldeTec.Services
{
    public class InAppBillingProduct
    {
        /// <summary>
        /// Not read by any method here; PurchaseItem and WasItemPurchased take the product id as a
        /// parameter, and MakePurchase uses its own fixed list.
        /// </summary>
        public string ProductId { get; set; }

        /// <summary>
        /// Buys nothing: it asks the store for the products in the list below and, for each one
        /// returned, shows an alert saying whether the account already owns it. It returns false on
        /// every path, including when every step succeeds.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> MakePurchase()
        {
            // Leaves before CrossInAppBilling.Current is read when the platform has no billing
            // support.
            if (!Plugin.InAppBilling.CrossInAppBilling.IsSupported)
            {
                DependencyService.Get<IMessage>().LongAlert("MakePurchase: !CrossInAppBilling.IsSupported");
                return false;
            }
            // An id reaches the loop below only if GetProductInfoAsync returns details for it.
            var productIds = new[] {
                "it_irregular_verbs_remove_advert",
                "it_irregular_verbs_unlock_adv_features",
                "it_irregular_verbs_dict_de",
                "it_irregular_verbs_dict_es",
                "it_irregular_verbs_dict_fr"
            };
            var billing = Plugin.InAppBilling.CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync();
                if (!connected)
                {
                    DependencyService.Get<IMessage>().LongAlert("MakePurchase: couldn't connect");
                    return false;
                }

                var prodids = await billing.GetProductInfoAsync(Plugin.InAppBilling.Abstractions.ItemType.InAppPurchase, productIds);

                // Loop through ALL products you have configured
                foreach (Plugin.InAppBilling.Abstractions.InAppBillingProduct itemToPurchase in prodids)
                {
                    // The purchase list is fetched again on each pass, once per product; a product
                    // counts as owned when any returned purchase has an exactly equal ProductId.
                    var prods = await billing.GetPurchasesAsync(Plugin.InAppBilling.Abstractions.ItemType.InAppPurchase);
                    if ((prods != null) && (prods.Any(p => p.ProductId == itemToPurchase.ProductId)))
                    {
                        DependencyService.Get<IMessage>().LongAlert("MakePurchase: Purchase restored " + itemToPurchase.ProductId);
                    }
                    else
                    {
                        DependencyService.Get<IMessage>().LongAlert("MakePurchase: no purchases found " + itemToPurchase.ProductId);
                    }
                    
                }
            }
            catch (Plugin.InAppBilling.Abstractions.InAppBillingPurchaseException pEx)
            {
                // msg stays empty for any PurchaseError value other than the four handled below,
                // and that case ends with the generic unknown-error alert.
                string msg = string.Empty;

                switch (pEx.PurchaseError)
                {
                    case Plugin.InAppBilling.Abstractions.PurchaseError.AppStoreUnavailable:
                        msg = "Currently the app store seems to be unavailble. Try again later.";
                        break;
                    case Plugin.InAppBilling.Abstractions.PurchaseError.BillingUnavailable:
                        msg = "Billing seems to be unavailable, please try again later.";
                        break;
                    case Plugin.InAppBilling.Abstractions.PurchaseError.PaymentInvalid:
                        msg = "Payment seems to be invalid, please try again.";
                        break;
                    case Plugin.InAppBilling.Abstractions.PurchaseError.PaymentNotAllowed:
                        msg = "Payment does not seem to be enabled/allowed, please try again.";
                        break;
                }

                // If no message, Fall back to default message
                if (string.IsNullOrWhiteSpace(msg))
                {
                    DependencyService.Get<IMessage>().LongAlert("MakePurchase: unknown error ");
                    return false;
                }
                else
                    DependencyService.Get<IMessage>().LongAlert("MakePurchase: " + msg);
            }
            catch (System.Exception e)
            {
                // Any other exception, including one thrown by ConnectAsync, is shown with its
                // full text.
                DependencyService.Get<IMessage>().LongAlert("MakePurchase: Issue connecting: " + e.ToString());
                return false;
            }
            finally
            {
                // Runs on every exit, including the early returns after a failed connect or an
                // error, so each call disconnects.
                await billing.DisconnectAsync();
            }
            // Reached after the loop finishes or after one of the four known purchase errors was
            // shown; the result is false here too.
            return false;
        }

        /// <summary>
        /// Buys one product and returns true only when the store reports the purchase as Purchased.
        /// A null purchase or any exception leaves false. A purchase in any other state matches
        /// neither branch, so status stays false and no text is added. Progress is appended to
        /// AddOnsPage.billingStatus; for example, a successful buy leaves " &gt; PurchaseItem():
        /// purchased!".
        /// </summary>
        public async System.Threading.Tasks.Task<bool> PurchaseItem(string productId, string payload)
        {
            bool status = false;
            string strStatus = "";
            // Clearing the shared status string first means the trace read afterwards belongs to
            // this call alone.
            Views.AddOnsPage.billingStatus = strStatus;

            if (!Plugin.InAppBilling.CrossInAppBilling.IsSupported)
            {
                strStatus = " > PurchaseItem(): !CrossInAppBilling.IsSupported";
                DependencyService.Get<IMessage>().LongAlert(strStatus);
                Views.AddOnsPage.billingStatus = strStatus;
                status = false;
            }

            var billing = Plugin.InAppBilling.CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync();
                if (!connected)
                {
                    strStatus = " > PurchaseItem(): !CrossInAppBilling.IsSupported";
                    Views.AddOnsPage.billingStatus += strStatus;
                    status = false;
                }

                // payload is passed unchanged to PurchaseAsync along with the product id.
                var purchase = await billing.PurchaseAsync(productId, Plugin.InAppBilling.Abstractions.ItemType.InAppPurchase, payload);

                //possibility that a null came through.
                if (purchase == null)
                {
                    //did not purchase
                    strStatus = " > PurchaseItem(): did not purchase";
                    Views.AddOnsPage.billingStatus += strStatus;
                    status = false;
                }
                else if (purchase.State == Plugin.InAppBilling.Abstractions.PurchaseState.Purchased)
                {
                    //purchased!
                    strStatus = " > PurchaseItem(): purchased!";
                    Views.AddOnsPage.billingStatus += strStatus;
                    status = true;
                }
            }
            catch (Plugin.InAppBilling.Abstractions.InAppBillingPurchaseException e)
            {
                //Handle a specific billing exception
                strStatus = " > PurchaseItem(): Error: " + e;
                // Concatenating the exception appends its ToString text, with type and message, to
                // the status trace.
                Views.AddOnsPage.billingStatus += strStatus;
                status = false;
            }
            catch (System.Exception e)
            {
                //Something has gone wrong
                strStatus = " > PurchaseItem(): Issue connecting: " + e;
                Views.AddOnsPage.billingStatus += strStatus;
                status = false;
            }
            finally
            {
                //Disconnect, it is okay if we never connected
                await billing.DisconnectAsync();
            }
            // status is true only if the Purchased branch ran and nothing threw afterwards.
            return status;
        }


        /// <summary>
        /// Checks whether one product is owned by listing the account's in-app purchases and
        /// matching productId exactly, so a different letter case or a stray space counts as not
        /// owned. Returns true only on a match. For example, if "it_irregular_verbs_dict_fr" is
        /// owned, the trace ends with " &gt; WasItemPurchased(): Purchase restored
        /// it_irregular_verbs_dict_fr".
        /// </summary>
        public async System.Threading.Tasks.Task<bool> WasItemPurchased(string productId)
        {
            bool status = false;
            string strStatus = "";
            Views.AddOnsPage.billingStatus = strStatus;

            if (!Plugin.InAppBilling.CrossInAppBilling.IsSupported)
            {
                strStatus = " > WasItemPurchased(): !CrossInAppBilling.IsSupported";
                DependencyService.Get<IMessage>().LongAlert(strStatus);
                Views.AddOnsPage.billingStatus = strStatus;
                status = false;
            }

            var billing = Plugin.InAppBilling.CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync();
                if (!connected)
                {
                    strStatus = " > WasItemPurchased(): couldn't connect " + productId;
                    Views.AddOnsPage.billingStatus += strStatus;
                    status = false;
                }

                // Check for purchasing...
                var purchases = await billing.GetPurchasesAsync(Plugin.InAppBilling.Abstractions.ItemType.InAppPurchase);
                // A null list and an empty list both take the else branch and report that no
                // purchases were found.
                if ((purchases != null) && (purchases.Any(p => p.ProductId == productId)))
                {
                    strStatus = " > WasItemPurchased(): Purchase restored " + productId;
                    Views.AddOnsPage.billingStatus += strStatus;
                    status = true;
                    
                }
                else
                {
                    strStatus = " > WasItemPurchased(): no purchases found " + productId;
                    Views.AddOnsPage.billingStatus += strStatus;
                    status = false;

                }
            }
            catch (Plugin.InAppBilling.Abstractions.InAppBillingPurchaseException e)
            {
                //Handle a specific billing exception
                strStatus = " > WasItemPurchased(): catch Error: " + productId + " " + e;
                Views.AddOnsPage.billingStatus += strStatus;
                status = false;
            }
            catch (System.Exception e)
            {
                //Something has gone wrong
                strStatus = " > WasItemPurchased: Something has gone wrong: " + e + " " + productId;
                Views.AddOnsPage.billingStatus += strStatus;
                status = false;
            }
            finally
            {
                //Disconnect, it is okay if we never connected
                await billing.DisconnectAsync();
            }
            // The finally block has already disconnected by the time status is returned.
            return status;
        }
    }
}
