/*
 * Settings view model whose TapCommand, for the "glupdate" parameter, builds a line with the last
 * update time and the update count from Preferences, copies it to the clipboard and shows it in a
 * long alert.
 */
using System;
using Xamarin.Forms;
using Xamarin.Essentials;

using veldeTec.Models;
using veldeTec.Services;

using System.Windows.Input;

namespace veldeTec.ViewModels
{
    public class SettingsViewModel : BaseViewModel
    {
        private ICommand tapCommand;
        public ICommand TapCommand { get { return tapCommand; } }

        public SettingsViewModel()
        {
            Title = "SETTINGS";

            tapCommand = new Command(OnTapped);
        }

        void OnTapped(object parameter)
        { 
            if (parameter.ToString()=="glupdate")
            {
                // Missing values fall back to the current time and a count of -1, so a device with
                // nothing stored shows "now (-1)".
                System.DateTime UpdateLastDate = Preferences.Get("comrentetecivEs1UpdateLastDate",DateTime.Now);
                string message = String.Format("{0:yyyy-MM-dd HH:mm:ss}", UpdateLastDate);                

                int UpdateLastDateCount = Preferences.Get("comrentetecivEs1UpdateLastDateCount",-1);
                message = message + " (" + UpdateLastDateCount.ToString() + ")";

                // The clipboard write is not awaited, so the alert appears without waiting for it
                // to finish.
                Clipboard.SetTextAsync(message);

                DependencyService.Get<IMessage>().LongAlert(message);
            }
        }
    }
}
