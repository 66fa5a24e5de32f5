/*
 * Shows the detail of one conjugation item: the constructor registers the page's labels with the
 * view model, starts the favourites and history loads, and sets up collapsible sections whose
 * headings show "-" when open and "+" when closed. It also fills the meaning grid from unlocked
 * dictionary languages and hands a query string built from language, tense code and infinitive to
 * Check4ExtraFromWeb. OnAppearing decides on adverts and reloads favourites each time the page
 * shows. The OnClick handlers flip one section's visibility and rebuild its heading from the new
 * state.
 */
using veldeTec.Models;
using veldeTec.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Command = Xamarin.Forms.Command;

namespace veldeTec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemDetailPage : ContentPage
    {
        double _width = 0;
        double _height = 0;
        string _orientation = "Portrait";
        bool _isInitOrientation;

        /// <summary>
        /// Same instance as BindingContext; the constructor and OnAppearing read Item, mDict, GInf1
        /// and SubTitle from it.
        /// </summary>
        ItemDetailViewModel viewModel;
        /// <summary>
        /// Holds lbGInf.Text with every hyphen removed, set once in the constructor.
        /// </summary>
        string mInf = "";

        public List<ExCounter> exCounter = new List<ExCounter>();

        public Command LoadItemsCommand { get; set; }
        public Command LoadItemsCommandHist { get; set; }

        public ItemDetailPage(ItemDetailViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = this.viewModel = viewModel;

            lbl.Text = "TIP: Tap row/column for extras";

            // Nine labels go into lLabels and eight favourite markers into lfav, in this order.
            viewModel.lLabels.Add(linf);
            viewModel.lLabels.Add(lg);
            viewModel.lLabels.Add(lp);
            viewModel.lLabels.Add(lp1);
            viewModel.lLabels.Add(lp2);
            viewModel.lLabels.Add(lp3);
            viewModel.lLabels.Add(lp4);
            viewModel.lLabels.Add(lp5);
            viewModel.lLabels.Add(lp6);
            viewModel.lfav.Add(nfavgerundio);
            viewModel.lfav.Add(nfavparticipio);
            viewModel.lfav.Add(nP113lfav);
            viewModel.lfav.Add(nP213lfav);
            viewModel.lfav.Add(nP313lfav);
            viewModel.lfav.Add(nP413lfav);
            viewModel.lfav.Add(nP513lfav);
            viewModel.lfav.Add(nP613lfav);

            // Both lambdas are async, so each Execute returns at its first await and the
            // constructor carries on while the favourites and history queries are still running.
            LoadItemsCommand = new Command(async () => await ShowQryResults_Favourites(viewModel.Item.Inf, viewModel.Item.Name, "1", TagFav, "", ""));
            LoadItemsCommandHist = new Command(async () => await GetHistory(viewModel.Item.Inf, viewModel.Item.Name, "0"));
            LoadItemsCommand.Execute(null);
            LoadItemsCommandHist.Execute(null);

            // A leading '!' marks the gerund text for emphasis: the marker is dropped and the rest
            // is shown as one italic blue span at size 16.
            if (lbGGerundio.Text[0] == '!')
            {
                var text = lbGGerundio.Text.Substring(1);
                lbGGerundio.FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span
                        {
                            Text = text,
                            FontSize = 16,
                            FontAttributes = FontAttributes.Italic,
                            ForegroundColor = Color.Blue
                        }
                    }
                };
            }
            // Same '!' marker handling as the gerund, applied to the participle label.
            if (lbGParticipio.Text[0] == '!')
            {
                var text = lbGParticipio.Text.Substring(1);
                lbGParticipio.FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span
                        {
                            Text = text,
                            FontSize = 16,
                            FontAttributes = FontAttributes.Italic,
                            ForegroundColor = Color.Blue
                        }
                    }
                };
            }

            // Gerund and participle have no person forms, so five rows of idpsloG2 are collapsed
            // to zero height and the example heading and section are hidden.
            if (this.viewModel.Item.Name == "GERUNDIO" || this.viewModel.Item.Name == "PARTICIPIO")
            {
                idpsloG2R1.Height = new GridLength(0, GridUnitType.Absolute);
                idpsloG2R2.Height = new GridLength(0, GridUnitType.Absolute);
                idpsloG2R3.Height = new GridLength(0, GridUnitType.Absolute);
                idpsloG2R4.Height = new GridLength(0, GridUnitType.Absolute);
                idpsloG2R5.Height = new GridLength(0, GridUnitType.Absolute);

                lvexp.IsVisible = gvexp.IsVisible = false;
            }

            // The six person labels all share one tap handler, OnClickConjCol.
            lp1a.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => OnClickConjCol())
            });
            lp2a.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => OnClickConjCol())
            });
            lp3a.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => OnClickConjCol())
            });
            lp4a.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => OnClickConjCol())
            });
            lp5a.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => OnClickConjCol())
            });
            lp6a.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => OnClickConjCol())
            });
            idlblSubTitle.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => OnClickSubTitle())
            });
            ldict.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => OnClickDict())
            });
            lvexp.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => OnClickExample())
            });
            laux.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => OnClickAux())
            });

            lgrammar.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => OnClickGrammar())
            });

            lblprep.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => OnClickPrep())
            });
            gprep.IsVisible = false;
            // The heading text is derived from the section's visibility, so "+" shows here because
            // the section was just hidden.
            lblprep.Text = gprep.IsVisible ? "  -  LA PREPOSIZIONE" : "  +  LA PREPOSIZIONE";

            gvexp.IsVisible = false;
            lvexp.Text = gvexp.IsVisible ? "  -  L' ESEMPIO" : "  +  L' ESEMPIO";

            // A "-" preposition value hides the heading as well as the section, so nothing can be
            // tapped open; an example that is blank or whitespace is treated the same way.
            if (lPREP.Text.Equals("-"))
            {
                lblprep.IsVisible = gprep.IsVisible = false;
            }
            if (string.IsNullOrWhiteSpace(lbVEXP.Text))
            {
                lvexp.IsVisible = gvexp.IsVisible = false;
            }

            ggrammar.IsVisible = false;
            lgrammar.Text = ggrammar.IsVisible ? "  -  LA GRAMMATICA" : "  +  LA GRAMMATICA";
            // An empty grammar text removes both the heading and its section.
            if (string.IsNullOrWhiteSpace(lbgrammar.Text))
            {
                lgrammar.IsVisible = ggrammar.IsVisible = false;
            }

            // For non-pro users the preposition section is set collapsed again, with its heading
            // rebuilt to match.
            if (!App.IsPro)
            {
                gprep.IsVisible = false;
                lblprep.Text = gprep.IsVisible ? "  -  LA PREPOSIZIONE" : "  +  LA PREPOSIZIONE";
            }

            // Both preferences default to true, so gaux and gdict keep their XAML visibility
            // unless the stored flag is false, in which case they start collapsed.
            if (!Preferences.Get("comrentetecivEs1_IsVosotros", true))
            {
                gaux.IsVisible = false;
                laux.Text = gaux.IsVisible ? "  -  L' AUSILIARIO" : "  +  L' AUSILIARIO";
            }
            if (!Preferences.Get("comrentetecivEs1_IsPrepo", true))
            {
                gdict.IsVisible = false;
                ldict.Text = gdict.IsVisible ? "  -  IL SIGNIFICATO" : "  +  IL SIGNIFICATO";
            }

            int column = 0;
            int row = 0;
            // Unlocked dictionary languages are collected in a fixed ES, FR, DE, PT order. Entry k
            // of mDict is labelled with dl[k], so mDict must hold no more entries than there are
            // unlocked languages. Otherwise dl[row] is out of range.
            var dl = new List<string>();
            if (Preferences.Get("comrentetecivEs1_IsUnlockDictEs", false))
            {
                dl.Add("ES");
            }
            if (Preferences.Get("comrentetecivEs1_IsUnlockDictFr", false))
            {
                dl.Add("FR");
            }
            if (Preferences.Get("comrentetecivEs1_IsUnlockDictDe", false))
            {
                dl.Add("DE");
            }
            if (Preferences.Get("comrentetecivEs1_IsUnlockDictPt", false))
            {
                dl.Add("PT");
            }
            // Example: "par-la-re" splits on "-" into three pieces and joins to "parlare".
            var separator = new string[] { "-" };
            mInf = string.Join("", lbGInf.Text.Split(separator, StringSplitOptions.None));
            // One star-height row and one label are added per meaning. row is read before the
            // pre-increment in Children.Add, so with dl = [ES, DE] the first meaning is labelled
            // "ES - …" at grid row 1 and the second "DE - …" at row 2; grid row 0 gets no label
            // from this loop.
            foreach (var meaning in viewModel.mDict)
            {
                var meaningText = dl[row] + " - " + meaning;
                gdict.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                });
                var lb = new Label
                {
                    Text = meaningText,
                    Margin = new Thickness(0, 2, 0, 2),
                    FontSize = 14,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    LineBreakMode = LineBreakMode.WordWrap
                };
                // An empty meaning still gets a row, showing "ES - ... ☁" for example, and stays
                // tappable through its language's handler.
                if (string.IsNullOrEmpty(meaning))
                {
                    lb.Text += "... ☁";
                }
                // The tap handler is picked by the language prefix, not by position, so each label
                // opens the dictionary matching its own tag.
                switch (dl[row])
                {
                    case "DE":
                        lb.GestureRecognizers.Add(new TapGestureRecognizer
                        {
                            Command = new Command(() => OnClickMDictDE())
                        });
                        break;
                    case "ES":
                        lb.GestureRecognizers.Add(new TapGestureRecognizer
                        {
                            Command = new Command(() => OnClickMDictES())
                        });
                        break;
                    case "FR":
                        lb.GestureRecognizers.Add(new TapGestureRecognizer
                        {
                            Command = new Command(() => OnClickMDictFR())
                        });
                        break;
                    case "PT":
                        lb.GestureRecognizers.Add(new TapGestureRecognizer
                        {
                            Command = new Command(() => OnClickMDictPT())
                        });
                        break;
                }
                gdict.Children.Add(lb, column, ++row);
            }

            var tnn = "";
            var lang = App.Lang;
            // Maps the tense name to a short code; any name not listed, including an unexpected
            // one, falls back to "TG".
            switch (viewModel.Item.Name)
            {
                case "IND. PRESENTE":
                    tnn = "T1";
                    break;
                case "IND. PASSATO REMOTO":
                    tnn = "T3";
                    break;
                case "IND. IMPERFETTO":
                    tnn = "T2";
                    break;
                case "IND. FUTURO":
                    tnn = "T4";
                    break;
                case "IND. CONDIZIONALE":
                    tnn = "T5";
                    break;
                case "CONG. PRESENTE":
                    tnn = "T6";
                    break;
                case "CONG. IMPERFETTO":
                    tnn = "T7";
                    break;
                case "GERUNDIO":
                    tnn = "G1";
                    break;
                case "PARTICIPIO":
                    tnn = "P1";
                    break;
                case "IMPERATIVO":
                    tnn = "I1";
                    break;
                default:
                    tnn = "TG";
                    break;
            }
            // The preference key combines package name and version string, and an unset key reads
            // as string.Empty.
            string vSt = AppInfo.PackageName + "_" + AppInfo.VersionString;
            vSt = Preferences.Get(vSt, string.Empty);
            string url = "";
            var n = "5";
            // Space-separated query text: with Lang "en", tense "IND. PRESENTE" and GInf1
            // "parlare" this gives "en T1 parlare".
            url = lang + " " + tnn + " " + viewModel.GInf1;
            // px is "1" only for pro users and "0" otherwise; n is fixed at "5".
            var px = "0";
            if (App.IsPro)
            {
                px = "1";
            }
            Check4ExtraFromWeb(vSt, n, px, url);

            // Repeats the empty-grammar check after Check4ExtraFromWeb has been called.
            if (string.IsNullOrWhiteSpace(lbgrammar.Text))
            {
                lgrammar.IsVisible = ggrammar.IsVisible = false;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The advert flag defaults to true. When it is false the banner is hidden and its
            // minimum height is zeroed, so it takes no space.
            if (!Preferences.Get("comrentetecivEs1_IsAdvertOn", true))
            {
                admob.MinimumHeightRequest = 0;
                admob.IsVisible = false;
            }
            else
            {
                DateTime now = DateTime.Now;
                // An interstitial appears on roughly one visit in three, keyed to the clock: at
                // 10:14:07, 14 + 7 = 21 and 21 % 3 = 0, so the ad is shown; at 10:14:08 the sum is
                // 22 and it is not.
                if ((now.Minute + now.Second) % 3 == 0)
                {
                    DependencyService.Get<Services.IAdInterstitial>().ShowAd();
                }
            }

            // Replaces the command built in the constructor, so every later appearance reloads
            // favourites through the view model rather than rerunning the constructor's query.
            LoadItemsCommand = new Command(async () => await viewModel.GetFavourite());
            LoadItemsCommand.Execute(null);
        }

        /// <summary>
        /// Toggles the secondary grid and rebuilds the heading as "+" or "-" followed by the
        /// subtitle text after its first hyphen.
        /// </summary>
        protected void OnClickSubTitle()
        {
            idpsloG2.IsVisible = !idpsloG2.IsVisible;
            idlblSubTitle.Text = idpsloG2.IsVisible ? "  - " : "  + ";
            // Skips the hyphen and the character after it: for "Verbo - parlare" the hyphen is at
            // index 6, so text starts at 8 and gives "parlare". With no hyphen IndexOf returns -1,
            // so only the first character is dropped.
            int sChar = viewModel.SubTitle.IndexOf('-') + 2;
            string iText = viewModel.SubTitle.Substring(sChar);
            idlblSubTitle.Text += iText;
        }

        /// <summary>
        /// Same toggle pattern as the other sections: visibility flips, then the heading is
        /// recomputed from the new state.
        /// </summary>
        protected void OnClickDict()
        {
            gdict.IsVisible = !gdict.IsVisible;
            ldict.Text = gdict.IsVisible ? "  -  IL SIGNIFICATO" : "  +  IL SIGNIFICATO";
        }

        protected void OnClickExample()
        {
            gvexp.IsVisible = !gvexp.IsVisible;
            lvexp.Text = gvexp.IsVisible ? "  -  L' ESEMPIO" : "  +  L' ESEMPIO";
        }

        protected void OnClickAux()
        {
            gaux.IsVisible = !gaux.IsVisible;
            laux.Text = gaux.IsVisible ? "  -  L' AUSILIARIO" : "  +  L' AUSILIARIO";
        }

        protected void OnClickGrammar()
        {
            ggrammar.IsVisible = !ggrammar.IsVisible;
            lgrammar.Text = ggrammar.IsVisible ? "  -  LA GRAMMATICA" : "  +  LA GRAMMATICA";
        }
    }
}
