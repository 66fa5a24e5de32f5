/*
 * Checks purchases made through the Add-ons page. Buying from a store that owns nothing leaves
 * every purchase flag and the advert flag at their defaults. Restoring a Pro purchase that the
 * store already owns sets only the Pro flag, unlocks the Pro switches and keeps them unlocked
 * after a restart on the same data folder.
 */
using Xamarin.Essentials;
using Xunit;

namespace veldeTec.Tests
{
    public class AddOnsTests
    {
        /// <summary>
        /// The purchase flags are read as Preferences keys with the comrentetecivEs1_ prefix, and
        /// each reads false when absent.
        /// </summary>
        static readonly string[] flags = { "IsUnlockAdvFeat", "IsRemoveAdvert", "IsUnlockDictDe", "IsUnlockDictEs", "IsUnlockDictFr" };

        [Fact]
        public void BuyingWithTheUnpaidStoreSetsNoFlagAndShowsTheStoresAnswer()
        {
            var app = new AppSession();
            app.Do("menu Add-ons");
            foreach (var product in new[] { "remove_advert", "unlock_adv_features", "dict_de", "dict_es", "dict_fr" })
                Assert.Contains("> PurchaseItem(): did not purchase", app.Do("tap BUY it_irregular_verbs_" + product));
            foreach (var flag in flags)
                Assert.False(Preferences.Get("comrentetecivEs1_" + flag, false), flag);
            // The default is true here, so the check passes both when the flag was never written
            // and when it was written as on.
            Assert.True(Preferences.Get("comrentetecivEs1_IsAdvertOn", true));
            Assert.False(App.IsPro);
        }

        [Fact]
        public void RestoringTheOwnedProPackMakesProAndLiftsTheBasicLocks()
        {
            var app = new AppSession();
            var screen = app.BecomePro();
            Assert.Contains("> WasItemPurchased(): Purchase restored it_irregular_verbs_unlock_adv_features", screen);
            Assert.Contains("> WasItemPurchased(): no purchases found it_irregular_verbs_dict_de", screen);
            Assert.True(App.IsPro);
            Assert.True(Preferences.Get("comrentetecivEs1_IsUnlockAdvFeat", false));
            Assert.False(Preferences.Get("comrentetecivEs1_IsUnlockDictDe", false));
            // Ending the expected text at the line break excludes " (locked)", which Screen.Render
            // appends before the break only for a disabled switch.
            Assert.Contains("extended filters, prepositions & more\nswitch: off\n", app.Do("menu Settings"));
            app.Do("menu Profile");
            Assert.Contains("Group 2: -ere verbs\nswitch: on\n", app.Do("tap VERB GROUP"));

            // The restarted session reads the same data folder, so the unlocked switch must come
            // from what the first session stored.
            var again = new AppSession(app.DataFolder);
            Assert.Contains("expand/collapse dictionary\nswitch: on\n", again.Do("menu Profile"));
        }
    }
}
