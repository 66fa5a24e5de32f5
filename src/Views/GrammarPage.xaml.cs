/*
 * A tabbed grammar page that binds a GrammarViewModel and sets up touch handling for its tabs. The
 * constructor wires a CurrentPageChanged handler that maps the selected tab index to a code
 * string. On a tab's first visit, the handler passes that code to CheckExtraFromWebForTense and
 * SetupGestureRecognizers, and _isWebDownload records that the tab is done. Outside the PRO build,
 * three tabs have their content hidden and a notice label added instead. OnAppearing either
 * collapses the ad views or sometimes shows an interstitial ad.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using veldeTec.Models;
using veldeTec.Services;
using veldeTec.CustomRenderer;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;


namespace veldeTec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GrammarPage : Xamarin.Forms.TabbedPage
    {
        /// <summary>
        /// Position of the selected tab within Children, refreshed by the CurrentPageChanged
        /// handler.
        /// </summary>
        protected int currentPageIndex { get; set; }

        ViewModels.GrammarViewModel viewModel;
        double _width;
        double _height;
        string _orientation = "Portrait";
        /// <summary>
        /// One flag per tab index, set once that tab has been handled so a later visit skips the
        /// set-up; indices 0 to 9 fit.
        /// </summary>
        bool[] _isWebDownload = new bool[10];
        public List<ExCounter> exCounter = new List<ExCounter>();

        public GrammarPage()
        {

            InitializeComponent();

            BindingContext = viewModel = new ViewModels.GrammarViewModel();

            this.IconImageSource = "baseline_rule_black_18.png";

            currentPageIndex = TabIndex;

            this.CurrentPageChanged += (object sender, EventArgs e) => {

                // Taken from Children rather than the event arguments, so the index follows the
                // tab order of the page.
                this.currentPageIndex = Children.IndexOf(CurrentPage);

                // For example, tab 2 in portrait titled "X" gives "(2 / Portrait / X)"; it is only
                // shown when App.IsAssert is set.
                string msg = String.Format("({0} / {1} / {2})", currentPageIndex, _orientation, Children[currentPageIndex].Title);

                if (App.IsAssert)
                {
                    DependencyService.Get<IMessage>().ShortAlert(msg);
                }

                string tense = "";

                // Tabs 1 to 7 map to "T1" to "T7" and tab 8 maps to "I1"; any other index falls to
                // the default case.
                switch (currentPageIndex)
                {
                    case 1:
                        tense = "T1";
                        break;
                    case 2:
                        tense = "T2";
                        break;
                    case 3:
                        tense = "T3";
                        break;
                    case 4:
                        tense = "T4";
                        break;
                    case 5:
                        tense = "T5";
                        break;
                    case 6:
                        tense = "T6";
                        break;
                    case 7:
                        tense = "T7";
                        break;
                    case 8:
                        tense = "I1";
                        break;
                    // Tab 0 and any index above 8 get no extras; the tab is only marked as
                    // handled, and the handler returns before the set-up block.
                    default:
                        tense = "";
                        _isWebDownload[currentPageIndex] = true;
                        return;
                }

                // The flag is set only after both calls return, so if either one throws, the next
                // visit to the tab tries again.
                if (!_isWebDownload[currentPageIndex])
                {
                    CheckExtraFromWebForTense(tense);

                    SetupGestureRecognizers(tense);

                    _isWebDownload[currentPageIndex] = true;
                }
            };

            // The first tab gets "T0" here because the change handler does not run for the page
            // that is shown first.
            SetupGestureRecognizers("T0");
            SetupGestureRecognizersGrammar();

            // PRO in free version

            if (!App.IsPro)
            {
                // One variable is reused, but each assignment creates a new Label, so each
                // placeholder container gets its own instance.
                Label lab;

                lab = new Label
                {
                    Text = "CONG. PRESENTE ... (PRO Version only)",
                    Margin = new Thickness(15, 15, 15, 15),
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    LineBreakMode = LineBreakMode.WordWrap,
                    FontAttributes = FontAttributes.Bold
                };
                // Both of the tab's content layouts are hidden, so only the notice added to osloT6
                // stays visible; the same is done for T7 and T9.
                sloT6.IsVisible = sloT6g.IsVisible = false;
                osloT6.Children.Add(lab);

                lab = new Label
                {
                    Text = "CONG. IMPERFETTO ... (PRO Version only)",
                    Margin = new Thickness(15, 15, 15, 15),
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    LineBreakMode = LineBreakMode.WordWrap,
                    FontAttributes = FontAttributes.Bold
                };
                sloT7.IsVisible = sloT7g.IsVisible = false;
                osloT7.Children.Add(lab);

                lab = new Label
                {
                    Text = "IMPERATIVO ... (PRO Version only)",
                    Margin = new Thickness(15, 15, 15, 15),
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    LineBreakMode = LineBreakMode.WordWrap,
                    FontAttributes = FontAttributes.Bold
                };
                sloT9.IsVisible = sloT9g.IsVisible = false;
                osloT9.Children.Add(lab);
            }
        }

        protected void ShowColumnsInLandscape()
        {
            // Any _orientation value other than "Portrait" gives horizontal rows.
            StackOrientation sOrient = (_orientation == "Portrait") ? StackOrientation.Vertical : StackOrientation.Horizontal;

            foreach (StackLayout sl in new[] { sloT0, sloT1, sloT2, sloT3, sloT4, sloT5, sloT6, sloT7, sloT9 })
            {
                sl.Orientation = sOrient;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The default of true means ads stay on when the key has never been stored.
            if (!Preferences.Get("comrentetecivEs1_IsAdvertOn", true))
            {
                // The minimum height is zeroed as well as hiding the views, so the ad slots take
                // no space.
                admobT0.MinimumHeightRequest = admob.MinimumHeightRequest = admobT2.MinimumHeightRequest = admobT3.MinimumHeightRequest =
                    admobT4.MinimumHeightRequest = admobT5.MinimumHeightRequest = admobT6.MinimumHeightRequest =
                    admobT7.MinimumHeightRequest = admobT9.MinimumHeightRequest = 0;

                admobT0.IsVisible = admob.IsVisible = admobT2.IsVisible = admobT3.IsVisible = 
                    admobT4.IsVisible = admobT5.IsVisible = admobT6.IsVisible = 
                    admobT7.IsVisible = admobT9.IsVisible = false;
            }
            else
            {
                DateTime now = System.DateTime.Now;
                // The sum ranges from 0 to 118. At 12:03:05 it is 8, which is even, so an ad
                // shows; at 12:03:06 it is 9, so no ad shows. This check runs each time the page
                // appears.
                int minutePlusSecond = now.Minute + now.Second;

                if ((minutePlusSecond % 2) == 0)
                {
                    DependencyService.Get<IAdInterstitial>().ShowAd();
                }
            }
        }

    }
}
