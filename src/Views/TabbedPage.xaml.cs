/*
 * Builds an info page whose content is created in code rather than in XAML. The constructor stores
 * the view model, makes it the binding context and calls paintInfo, which picks hint text by the
 * view model's Mode, sets its Title, and appends three labels to idpslo: a hint with bold spans, a
 * tappable label that opens App.uriA, and a closing label whose text comes from dateText.
 */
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
        /// Set by the constructor before paintInfo runs; paintInfo reads Mode, GInf and Title from
        /// it.
        /// </summary>
        TabbedPageViewModel viewModel;
        public TabbedPage(TabbedPageViewModel viewModel)
        {
            // Runs before paintInfo, which adds children to idpslo and so needs the page's XAML
            // content to be loaded first.
            InitializeComponent();
            BindingContext = this.viewModel = viewModel;
            paintInfo();
        }
        void paintInfo()
        {
            // pageName is fixed at "HOME" for every mode, and nothing reassigns dateText, so the
            // last label is always empty.
            var heading = ""; var txt = ""; var pageName = "HOME"; var dateText = "";
            var hintStart = ""; var hintMiddle = ""; var hintEnd = ""; var searchTerm = "";

            // Any mode other than "verbPrep" or "aux" leaves hintStart, hintMiddle, searchTerm and
            // hintEnd empty, so the hint label shows only "HOME" and no title is set.
            switch (viewModel.Mode)
            {
                case "verbPrep":
                    viewModel.Title = heading = "VERBO + PREPOSIZIONE";
                    txt = "Go to the " + pageName + " page and use the Advanced Filter plus (+) switch to search for verbs with a given preposition e.g. +di, +in, etc.";
                    // This rebuilds the same hint as spans so that "HOME" and "(+)" can be bold;
                    // the txt built just above is overwritten after the switch.
                    searchTerm = "(+)"; heading = viewModel.Title = "VERBO + PREPOSIZIONE"; hintStart = "Go to the "; hintMiddle = " page and use the Advanced Filter plus ";
                    hintEnd = " switch to search for verbs with a given preposition e.g. +di, +con, +in, etc.";
                    break;
                case "aux":
                    // The bold search term comes from GInf, so with GInf "X" the hint reads "Go to
                    // the HOME page and search for X to learn more about ...".
                    searchTerm = viewModel.GInf; heading = viewModel.Title = "L' AUSILIARIO"; hintStart = "Go to the "; hintMiddle = " page and search for ";
                    hintEnd = " to learn more about the various tenses' conjugation patterns, meaning, auxiliary, grammar and more.";
                    break;

            }
            // For verbPrep this yields "Go to the HOME page and use the Advanced Filter plus (+)
            // switch to search for verbs ...", replacing the earlier txt that lacked "+con".
            txt = hintStart + pageName + hintMiddle + searchTerm + hintEnd;
            // The label gets both Text and FormattedText; Xamarin.Forms displays FormattedText
            // when it is set, so only the spans below are shown.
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
                    new Span { Text = hintStart, FontSize = 16, FontAttributes = FontAttributes.None, ForegroundColor =Color.Default  },
                    new Span { Text = pageName, FontSize = 16, FontAttributes = FontAttributes.Bold,  ForegroundColor = Color.Default },
                    new Span { Text = hintMiddle, FontSize = 16, FontAttributes = FontAttributes.None, ForegroundColor = Color.Default  },
                    new Span { Text = searchTerm, FontSize = 16, FontAttributes = FontAttributes.Bold,  ForegroundColor = Color.Default },
                    new Span { Text = hintEnd, FontSize = 16, FontAttributes = FontAttributes.None,  ForegroundColor = Color.Default }
                    }
                }
            });
            // The Uri is built only when the label is tapped, so a malformed App.uriA throws a
            // UriFormatException at that moment, not when the page is built.
            var tapGestureRecognizer = new TapGestureRecognizer { Command = new Command(() => { Device.OpenUri(new Uri(App.uriA)); }) };
            Label infoLabel = new Label
            {
                Text = "Tap here for features and more information.",
                Margin = new Thickness(5, 2, 5, 2),
                FontSize = 16,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            infoLabel.GestureRecognizers.Add(tapGestureRecognizer);
            // Children are added in order, so the tappable label always sits between the hint and
            // the empty label.
            idpslo.Children.Add(infoLabel);
            idpslo.Children.Add(new Label
            {
                Text = dateText,
                Margin = new Thickness(5, 2, 5, 2),
                FontSize = 16,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            });
        }
    }
}
