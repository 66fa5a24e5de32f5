/*
 * A Xamarin.Forms page whose XAML is compiled at build time; its constructor just loads that
 * markup.
 */
namespace veldeTec.Views {
    using System.Xml.Serialization;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using veldeTec.ViewModels;


    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class Incompatible : global::Xamarin.Forms.ContentPage {

        public Incompatible() {
            // Builds the controls declared in the page's XAML, so named elements stay null until
            // this call.
            this.InitializeComponent();
        }
    }
}
