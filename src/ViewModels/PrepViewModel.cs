/*
 * Help page view model whose TapCommand opens App.uriA in the browser when tapped with the
 * "pgMore" parameter and does nothing for any other parameter.
 */
using System;
using Xamarin.Forms;
using Xamarin.Essentials;

using veldeTec.Models;
using veldeTec.Services;

using System.Windows.Input;

namespace veldeTec.ViewModels
{
    public class PrepViewModel : BaseViewModel
    {
        private ICommand tapCommand;
        public ICommand TapCommand { get { return tapCommand; } }

        public PrepViewModel()
        {
            Title = "HELP";

            tapCommand = new Command(OnTapped);
        }

        void OnTapped(object parameter)
        { 
            if (parameter.ToString()=="pgMore")
                Device.OpenUri(new Uri(App.uriA));
        }
    }
}
