/*
 * Warning page showing the edition, the app version and the stored install date, with a command
 * that opens App.uriA.
 */
using System;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace veldeTec.ViewModels
{
    public class IncompatibleViewModel : ContentPage
    {
        public string AppInfoVersionString { get; set; }
        public string InitDbDate { get; set; }

        public IncompatibleViewModel()
        {
            Title = "WARNING";
            AppInfoVersionString = (App.IsPro ? "PRO " : "BASIC ") + "EDITION Version " + AppInfo.VersionString;

            // If the preference is missing, the default DateTime.Now is returned, so the current
            // time is shown.
            DateTime installDate = Preferences.Get("comrentetecivEs1InitDbDate", DateTime.Now);
            InitDbDate = "Installed on " + string.Format("{0:ddd MMM dd yyyy HH:mm:ss}", installDate);


            OpenWebCommand = new Command(() => {
                Device.OpenUri(new Uri(App.uriA));
            });
        }
        public ICommand OpenWebCommand { get; }


    }
}
