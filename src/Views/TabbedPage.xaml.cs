using veldeTec.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace veldeTec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabbedPage : ContentPage
    {
        /// <summary>
        /// Set by the constructor before paintInfo runs; paintInfo reads mmode, GInf and Title from
        /// it.
        /// </summary>
        TabbedPageViewModel viewModel;
        public TabbedPage(TabbedPageViewModel viewModel)
        {
            InitializeComponent();
            // BindingContext must be set before paintInfo assigns Title, so the page title bound
            // to Title follows the value chosen per topic.
            BindingContext = this.viewModel = viewModel;
            paintInfo();
        }
        void paintInfo()
        {
            var h1 = ""; var txt = ""; var s1 = "HOME"; var s1date = "";
            var sm = ""; var sm1 = ""; var sm2 = ""; var s2 = "";

            // Any mode other than "verbPrep" or "aux" leaves sm, sm1, s2 and sm2 empty, so the
            // hint label shows only "HOME" and no title is set.
            switch (viewModel.mmode)
            {
                case "verbPrep":
                    viewModel.Title = h1 = "VERBO + PREPOSIZIONE";
                    txt = "Go to the " + s1 + " page and use the Advanced Filter plus (+) switch to search for verbs with a given preposition e.g. +di, +in, etc.";
                    // This rebuilds the same hint as spans so that "HOME" and "(+)" can be bold;
                    // the txt built just above is overwritten at line 52.
                    s2 = "(+)"; h1 = viewModel.Title = "VERBO + PREPOSIZIONE"; sm = "Go to the "; sm1 = " page and use the Advanced Filter plus ";
                    sm2 = " switch to search for verbs with a given preposition e.g. +di, +con, +in, etc.";
                    break;
                case "aux":
                    // In this mode the bold search term comes from GInf, so the hint changes with
                    // the view model.
                    s2 = viewModel.GInf; h1 = viewModel.Title = "L' AUSILIARIO"; sm = "Go to the "; sm1 = " page and search for ";
                    sm2 = " to learn more about the various tenses' conjugation patterns, meaning, auxiliary, grammar and more.";
                    break;

            }
            txt = sm + s1 + sm1 + s2 + sm2;
            // FormattedText takes precedence over Text on a Label, so the spans decide what is
            // shown.
            idpslo.Children.Add(new Label
            {
                Text = txt,
                Margin = new Thickness(5, 2, 5, 2),
                FontSize = 16,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FormattedText = new FormattedString
                {
                    Spans = {
                    new Span { Text = sm, FontSize = 16, FontAttributes = FontAttributes.None, ForegroundColor =Color.Default  },
                    new Span { Text = s1, FontSize = 16, FontAttributes = FontAttributes.Bold,  ForegroundColor = Color.Default },
                    new Span { Text = sm1, FontSize = 16, FontAttributes = FontAttributes.None, ForegroundColor = Color.Default  },
                    new Span { Text = s2, FontSize = 16, FontAttributes = FontAttributes.Bold,  ForegroundColor = Color.Default },
                    new Span { Text = sm2, FontSize = 16, FontAttributes = FontAttributes.None,  ForegroundColor = Color.Default }
                    }
                }
            });
            // Tapping opens App.uriA in the device's browser; a value that is not an absolute URI
            // makes the Uri constructor throw at tap time.
            var tapGestureRecognizer = new TapGestureRecognizer { Command = new Command(() => { Device.OpenUri(new Uri(App.uriA)); }) };
            Label WL = new Label
            {
                Text = "Tap here for features and more information.",
                Margin = new Thickness(5, 2, 5, 2),
                FontSize = 16,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            WL.GestureRecognizers.Add(tapGestureRecognizer);
            idpslo.Children.Add(WL);
            idpslo.Children.Add(new Label
            {
                Text = s1date,
                Margin = new Thickness(5, 2, 5, 2),
                FontSize = 16,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            });
        }
    }
}
