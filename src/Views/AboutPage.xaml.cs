/*
 * Page code-behind whose constructor just builds the XAML-declared layout, compiled at build time.
 */
using System.Runtime.CompilerServices;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace veldeTec.Views
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class AboutPage : ContentPage
    {
        public AboutPage ()
        {
            // Creates the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent ();
        }
    }
}
