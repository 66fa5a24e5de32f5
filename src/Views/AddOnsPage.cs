/*
 * Shows one buy button for each store product and a restore button. Each true answer from
 * InAppBillingProduct becomes app preferences through Unlock, and the status label shows
 * billingStatus after each call. The preferences set here are read elsewhere: the dictionary flags
 * by the verb detail view models, and App.IsPro by CountersRepository.GetAll to include Pro-only
 * rows.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace veldeTec.Views
{
    /// <summary>
    /// The store's products: buy one (PurchaseItem) or restore all (WasItemPurchased); a true answer
    /// sets the preferences the rest of the app reads for that product.
    /// </summary>
    public class AddOnsPage : ContentPage
    {
        /// <summary>
        /// Read after each billing call as its status text; nothing on this page writes it.
        /// </summary>
        public static string billingStatus = "";

        static readonly string[] productIds = {
            "it_irregular_verbs_remove_advert",
            "it_irregular_verbs_unlock_adv_features",
            "it_irregular_verbs_dict_de",
            "it_irregular_verbs_dict_es",
            "it_irregular_verbs_dict_fr"
        };

        readonly Services.InAppBillingProduct billing = new Services.InAppBillingProduct();
        readonly Label lbStatus = new Label { FontSize = 14 };

        public AddOnsPage()
        {
            Title = "ADD-ONS";
            var layout = new StackLayout { Padding = 10 };
            foreach (var productId in productIds)
            {
                // ClassId carries the product id to Buy_Clicked, so the handler does not parse the
                // button text.
                var btBuy = new Button { Text = "BUY " + productId, ClassId = productId };
                btBuy.Clicked += Buy_Clicked;
                layout.Children.Add(btBuy);
            }
            var btRestore = new Button { Text = "RESTORE PURCHASES" };
            btRestore.Clicked += Restore_Clicked;
            layout.Children.Add(btRestore);
            layout.Children.Add(lbStatus);
            Content = new ScrollView { Content = layout };
        }

        async void Buy_Clicked(object sender, EventArgs e)
        {
            var productId = ((Button)sender).ClassId;
            // A false answer changes no preference; billingStatus is shown either way.
            if (await billing.PurchaseItem(productId, App.aotk))
                Unlock(productId);
            lbStatus.Text = billingStatus;
        }

        async void Restore_Clicked(object sender, EventArgs e)
        {
            string status = "";
            // Products are checked one after another. Each one adds a status line, and TrimEnd
            // drops the last newline.
            foreach (var productId in productIds)
            {
                if (await billing.WasItemPurchased(productId))
                    Unlock(productId);
                status += billingStatus + "\n";
            }
            lbStatus.Text = status.TrimEnd();
        }

        static void Unlock(string productId)
        {
            // An id not listed here changes nothing.
            switch (productId)
            {
                case "it_irregular_verbs_unlock_adv_features":
                    Preferences.Set("comrentetecivEs1_IsUnlockAdvFeat", true);
                    // App.IsPro is set as well, so the running app includes Pro rows without
                    // reading the preference again.
                    App.IsPro = true;
                    break;
                case "it_irregular_verbs_remove_advert":
                    Preferences.Set("comrentetecivEs1_IsRemoveAdvert", true);
                    // Removing adverts also switches IsAdvertOn off.
                    Preferences.Set("comrentetecivEs1_IsAdvertOn", false);
                    break;
                case "it_irregular_verbs_dict_de":
                    Preferences.Set("comrentetecivEs1_IsUnlockDictDe", true);
                    break;
                case "it_irregular_verbs_dict_es":
                    Preferences.Set("comrentetecivEs1_IsUnlockDictEs", true);
                    break;
                case "it_irregular_verbs_dict_fr":
                    Preferences.Set("comrentetecivEs1_IsUnlockDictFr", true);
                    break;
            }
        }
    }
}
