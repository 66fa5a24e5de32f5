/*
 * Shows a page of switches, each saved as a boolean in Xamarin.Essentials Preferences and kept
 * consistent with App.IsPro. The constructor loads every switch from its stored value and enables
 * or disables the verb-group and tense sub-switches according to their parent switches. For
 * non-pro users it then forces and locks several switches, and finally writes every value back.
 * After that, each Toggled handler stores its switch's new value under the same key. The two
 * parent handlers also enable or disable their sub-switches and relabel their section, leaving the
 * locked switches alone when IsPro is false.
 */
using veldeTec.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;

namespace veldeTec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentPage
    {
        /// <summary>
        /// Profile page. Each switch mirrors one boolean preference under a "comrentetecivEs1_"
        /// key, and the keys must match whatever reads them elsewhere.
        /// </summary>
        public ProfilePage()
        {
            // InitializeComponent must run first, because it creates the sw and lb controls that
            // every following line reads or writes.
            InitializeComponent();

            // Each Get passes the switch's current IsToggled, as laid out by the XAML, as the
            // default. A key that was never stored therefore leaves the switch as the page defines
            // it.
            swIsVosotros.IsToggled = Xamarin.Essentials.Preferences.Get("comrentetecivEs1_IsVosotros", swIsVosotros.IsToggled);
            swIsPrepo.IsToggled = Xamarin.Essentials.Preferences.Get("comrentetecivEs1_IsPrepo", swIsPrepo.IsToggled);
            swIsTabMode.IsToggled = Xamarin.Essentials.Preferences.Get("comrentetecivEs1_IsTabMode", swIsTabMode.IsToggled);

            swIsVerbGroup.IsToggled = Xamarin.Essentials.Preferences.Get("comrentetecivEs1_IsVerbGroup", swIsVerbGroup.IsToggled);
            swIsTenses.IsToggled = Xamarin.Essentials.Preferences.Get("comrentetecivEs1_IsTenses", swIsTenses.IsToggled);

            swIsVerbAR.IsToggled = Xamarin.Essentials.Preferences.Get("comrentetecivEs1_IsVerbAR", swIsVerbAR.IsToggled);
            swT1.IsToggled = Xamarin.Essentials.Preferences.Get("comrentetecivEs1_IsT1", swT1.IsToggled);

            swIsVerbER.IsToggled = Xamarin.Essentials.Preferences.Get("comrentetecivEs1_IsVerbER", swIsVerbER.IsToggled);
            swIsVerbIR.IsToggled = Xamarin.Essentials.Preferences.Get("comrentetecivEs1_IsVerbIR", swIsVerbIR.IsToggled);
            swIsVerbSE.IsToggled = Xamarin.Essentials.Preferences.Get("comrentetecivEs1_IsVerbSE", swIsVerbSE.IsToggled);
            swIsVerbRE.IsToggled = Xamarin.Essentials.Preferences.Get("comrentetecivEs1_IsVerbRE", swIsVerbRE.IsToggled);

            swT2.IsToggled = Xamarin.Essentials.Preferences.Get("comrentetecivEs1_IsT2", swT2.IsToggled);
            swT3.IsToggled = Xamarin.Essentials.Preferences.Get("comrentetecivEs1_IsT3", swT3.IsToggled);
            swT4.IsToggled = Xamarin.Essentials.Preferences.Get("comrentetecivEs1_IsT4", swT4.IsToggled);
            swT5.IsToggled = Xamarin.Essentials.Preferences.Get("comrentetecivEs1_IsT5", swT5.IsToggled);
            swT6.IsToggled = Xamarin.Essentials.Preferences.Get("comrentetecivEs1_IsT6", swT6.IsToggled);
            swT7.IsToggled = Xamarin.Essentials.Preferences.Get("comrentetecivEs1_IsT7", swT7.IsToggled);
            swG1.IsToggled = Xamarin.Essentials.Preferences.Get("comrentetecivEs1_IsG1", swG1.IsToggled);
            swP1.IsToggled = Xamarin.Essentials.Preferences.Get("comrentetecivEs1_IsP1", swP1.IsToggled);

            // The parent switch decides whether its five verb sub-switches can be changed. This
            // block runs before the non-pro block so that the non-pro locks override it.
            if (swIsVerbGroup.IsToggled)
            {
                swIsVerbAR.IsEnabled = true;
                swIsVerbER.IsEnabled = true;
                swIsVerbIR.IsEnabled = true;
                swIsVerbSE.IsEnabled = true;
                swIsVerbRE.IsEnabled = true;
            }
            else
            {
                swIsVerbAR.IsEnabled = false;
                swIsVerbER.IsEnabled = false;
                swIsVerbIR.IsEnabled = false;
                swIsVerbSE.IsEnabled = false;
                swIsVerbRE.IsEnabled = false;
            }

            // The same rule applies to the nine tense sub-switches, which are led by swIsTenses.
            if (swIsTenses.IsToggled)
            {
                swT1.IsEnabled = true;
                swT2.IsEnabled = true;
                swT3.IsEnabled = true;
                swT4.IsEnabled = true;
                swT5.IsEnabled = true;
                swT6.IsEnabled = true;
                swT7.IsEnabled = true;
                swG1.IsEnabled = true;
                swP1.IsEnabled = true;
            }
            else
            {
                swT1.IsEnabled = false;
                swT2.IsEnabled = false;
                swT3.IsEnabled = false;
                swT4.IsEnabled = false;
                swT5.IsEnabled = false;
                swT6.IsEnabled = false;
                swT7.IsEnabled = false;
                swG1.IsEnabled = false;
                swP1.IsEnabled = false;
            }

            // For non-pro users the stored values are overridden. swIsPrepo and swIsVosotros are
            // forced off and locked, and every verb sub-switch except swIsVerbAR is forced on and
            // locked. Every tense sub-switch except swT1 is also forced on and locked. swIsVerbAR
            // and swT1 keep the enabled state chosen above, so they are the only sub-switches a
            // non-pro user can change.
            if (App.IsPro == false)
            {
                swIsPrepo.IsEnabled = swIsPrepo.IsToggled = false;

                swIsVosotros.IsToggled = false; swIsVosotros.IsEnabled = false;

                // Here the labels get their plain text whatever the parent switches hold. Only the
                // parent handlers add the "(filter disabled)" suffix.
                lbIsVerbGroup.Text = "VERB GROUP";
                lbIsTenses.Text = "TENSES";

                swIsVerbSE.IsToggled = swIsVerbRE.IsToggled = true;
                swIsVerbER.IsToggled = swIsVerbIR.IsToggled = true;
                swIsVerbSE.IsEnabled = swIsVerbRE.IsEnabled = false;
                swIsVerbER.IsEnabled = swIsVerbIR.IsEnabled = false;

                swT2.IsToggled = swT3.IsToggled = true;
                swT4.IsToggled = swT5.IsToggled = swT6.IsToggled = swT7.IsToggled = true;
                swG1.IsToggled = swP1.IsToggled = true;

                swG1.IsEnabled = swP1.IsEnabled = false;
                swT7.IsEnabled = swT6.IsEnabled = false;
                swT4.IsEnabled = swT5.IsEnabled = swT6.IsEnabled = false;
                swT2.IsEnabled = swT3.IsEnabled = false;
            }

            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsVosotros", swIsVosotros.IsToggled);
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsPrepo", swIsPrepo.IsToggled);
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsTabMode", swIsTabMode.IsToggled);

            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsVerbGroup", swIsVerbGroup.IsToggled);
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsTenses", swIsTenses.IsToggled);
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsVerbAR", swIsVerbAR.IsToggled);
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsVerbER", swIsVerbER.IsToggled);
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsVerbIR", swIsVerbIR.IsToggled);
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsVerbSE", swIsVerbSE.IsToggled);
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsVerbRE", swIsVerbRE.IsToggled);

            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsT1", swT1.IsToggled);
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsT2", swT2.IsToggled);
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsT3", swT3.IsToggled);
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsT4", swT4.IsToggled);
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsT5", swT5.IsToggled);
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsT6", swT6.IsToggled);
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsT7", swT7.IsToggled);
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsG1", swG1.IsToggled);
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsP1", swP1.IsToggled);

            // The new ProfileViewModel becomes the page's binding context, and the same instance
            // is kept in viewModel.
            this.BindingContext = viewModel = new ProfileViewModel();
        }

        /// <summary>
        /// This code only assigns the field; it holds the instance that is also the BindingContext.
        /// </summary>
        private ProfileViewModel viewModel;

        /// <summary>
        /// Stores the new swIsVosotros state under the key the constructor reads. While IsPro is
        /// false, the constructor resets this key to false each time the page is created.
        /// </summary>
        void switcher_IsVosotros(System.Object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            swIsVosotros.IsToggled = e.Value;
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsVosotros", e.Value);
        }

        /// <summary>
        /// Stores swIsPrepo's state. As with swIsVosotros, a non-pro page creation overwrites the
        /// key with false.
        /// </summary>
        void switcher_IsPrepo(System.Object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            swIsPrepo.IsToggled = e.Value;
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsPrepo", e.Value);
        }

        /// <summary>
        /// swIsTabMode has no parent switch, and its IsEnabled is never changed here, so its
        /// handler only saves its state.
        /// </summary>
        void switcher_IsTabMode(System.Object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            swIsTabMode.IsToggled = e.Value;
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsTabMode", e.Value);
        }

        /// <summary>
        /// Besides saving its own state, the verb-group parent controls which sub-switches can be
        /// changed.
        /// </summary>
        void switcher_IsVerbGroup(System.Object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            swIsVerbGroup.IsToggled = e.Value;
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsVerbGroup", e.Value);

            // swIsVerbAR's enabled state follows the parent in both branches. The other four
            // sub-switches follow it only when IsPro is true, because for non-pro users they must
            // stay locked on as the constructor left them.
            if (swIsVerbGroup.IsToggled)
            {
                swIsVerbAR.IsEnabled = true;
                if (App.IsPro)
                {
                    swIsVerbER.IsEnabled = true;
                    swIsVerbIR.IsEnabled = true;
                    swIsVerbSE.IsEnabled = true;
                    swIsVerbRE.IsEnabled = true;
                }
            }
            else
            {
                swIsVerbAR.IsEnabled = false;
                if (App.IsPro)
                {
                    swIsVerbER.IsEnabled = false;
                    swIsVerbIR.IsEnabled = false;
                    swIsVerbSE.IsEnabled = false;
                    swIsVerbRE.IsEnabled = false;
                }
            }

            // The label carries the suffix while the parent is off. Turning the switch off, for
            // example, shows "VERB GROUP (filter disabled)".
            if (swIsVerbGroup.IsToggled)
                lbIsVerbGroup.Text = "VERB GROUP";
            else
                lbIsVerbGroup.Text = "VERB GROUP (filter disabled)";
        }

        /// <summary>
        /// Like the other four verb sub-switch handlers, this one only saves its state. Whether the
        /// user can reach the switch is decided by switcher_IsVerbGroup and the constructor.
        /// </summary>
        void switcher_IsVerbAR(System.Object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            swIsVerbAR.IsToggled = e.Value;
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsVerbAR", e.Value);
        }

        /// <summary>
        /// Saves swIsVerbER. For non-pro users the constructor forces this key back to true.
        /// </summary>
        void switcher_IsVerbER(System.Object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            swIsVerbER.IsToggled = e.Value;
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsVerbER", e.Value);
        }

        void switcher_IsVerbIR(System.Object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            swIsVerbIR.IsToggled = e.Value;
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsVerbIR", e.Value);
        }

        /// <summary>
        /// Saves swIsVerbSE. The key must match the one read and written in the constructor, or the
        /// saved value would not be restored.
        /// </summary>
        void switcher_IsVerbSE(System.Object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            swIsVerbSE.IsToggled = e.Value;
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsVerbSE", e.Value);
        }

        void switcher_IsVerbRE(System.Object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            swIsVerbRE.IsToggled = e.Value;
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsVerbRE", e.Value);
        }

        /// <summary>
        /// Mirrors switcher_IsVerbGroup for the tense switches.
        /// </summary>
        void switcher_IsTenses(System.Object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            swIsTenses.IsToggled = e.Value;
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsTenses", e.Value);

            // swT1 always follows swIsTenses. swT2 to swT7, swG1 and swP1 follow it only when
            // IsPro is true; otherwise they keep the locked-on state from the constructor.
            if (swIsTenses.IsToggled)
            {
                swT1.IsEnabled = true;
                if (App.IsPro)
                {
                    swT2.IsEnabled = true;
                    swT3.IsEnabled = true;
                    swT4.IsEnabled = true;
                    swT5.IsEnabled = true;
                    swT6.IsEnabled = true;
                    swT7.IsEnabled = true;
                    swG1.IsEnabled = true;
                    swP1.IsEnabled = true;
                }
            }
            else
            {
                swT1.IsEnabled = false;
                if (App.IsPro)
                {
                    swT2.IsEnabled = false;
                    swT3.IsEnabled = false;
                    swT4.IsEnabled = false;
                    swT5.IsEnabled = false;
                    swT6.IsEnabled = false;
                    swT7.IsEnabled = false;
                    swG1.IsEnabled = false;
                    swP1.IsEnabled = false;
                }
            }

            // Adds the suffix while swIsTenses is off, so turning it off shows "TENSES (filter
            // disabled)".
            if (swIsTenses.IsToggled)
                lbIsTenses.Text = "TENSES";
            else
                lbIsTenses.Text = "TENSES (filter disabled)";
        }

        /// <summary>
        /// Like the other tense sub-switch handlers, this one only stores the value under the
        /// matching key. Enabling is left to switcher_IsTenses.
        /// </summary>
        void switcher_IsT1(System.Object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            swT1.IsToggled = e.Value;
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsT1", e.Value);
        }

        /// <summary>
        /// Saves swT2. For non-pro users the constructor forces this key back to true on each page
        /// creation.
        /// </summary>
        void switcher_IsT2(System.Object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            swT2.IsToggled = e.Value;
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsT2", e.Value);
        }

        void switcher_IsT3(System.Object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            swT3.IsToggled = e.Value;
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsT3", e.Value);
        }

        void switcher_IsT4(System.Object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            swT4.IsToggled = e.Value;
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsT4", e.Value);
        }

        void switcher_IsT5(System.Object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            swT5.IsToggled = e.Value;
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsT5", e.Value);
        }

        void switcher_IsT6(System.Object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            swT6.IsToggled = e.Value;
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsT6", e.Value);
        }

        /// <summary>
        /// Saves swT7. In the non-pro case it is locked on along with swT2 to swT6.
        /// </summary>
        void switcher_IsT7(System.Object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            swT7.IsToggled = e.Value;
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsT7", e.Value);
        }

        /// <summary>
        /// Saves swG1, which is grouped with the tense switches and shares their enabling rules.
        /// </summary>
        void switcher_IsG1(System.Object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            swG1.IsToggled = e.Value;
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsG1", e.Value);
        }

        /// <summary>
        /// This is the last sub-switch handler. Its key must stay identical to the IsP1 key used in
        /// the constructor's Get and Set calls, or the value would be lost on the next page
        /// creation.
        /// </summary>
        void switcher_IsP1(System.Object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            swP1.IsToggled = e.Value;
            Xamarin.Essentials.Preferences.Set("comrentetecivEs1_IsP1", e.Value);
        }
    }
}
