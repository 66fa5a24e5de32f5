/*
 * Profile page view model whose OnClickFeedback opens App.uriB, the address Check4ExtraFromWeb
 * builds from the server's first-row Text.
 */
using System;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace veldeTec.ViewModels
{
    public class ProfileViewModel : BaseViewModel
    {
        public ICommand OnClickFeedback { get; }

        public ProfileViewModel()
        {
            Title = "MY PROFILE";

            OnClickFeedback = new Command(() =>
            {
                Device.OpenUri(new Uri(App.uriB));
            });
        }
    }
}
