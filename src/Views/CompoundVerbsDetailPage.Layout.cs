/*
 * Builds the page's visual tree in code: a toolbar, a header label, an ad view and a scrolling
 * column. The column holds a three-row verb-form grid, a subtitle, a six-row conjugation grid, and
 * auxiliary, meaning and grammar text sections. Most labels get their text from bindings on the
 * binding context, so the layout itself holds no verb data. Static factory helpers create each
 * element and place it in its grid cell. InitializeComponent then registers the elements by name
 * and copies them into the fields below.
 */
using veldeTec.CustomRenderer;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace veldeTec.Views
{
    public partial class CompoundVerbsDetailPage : ContentPage
    {
        ToolbarItem TagFav;
        /// <summary>
        /// Each of these fields is filled only at the very end of InitializeComponent, after every
        /// element has been built and registered.
        /// </summary>
        Label lbl, linf, lg, lp, lbGInf, lbGGerundio, lbGParticipio, idlblSubTitle, lp1, lp1a, lp2, lp2a, lp3, lp3a, lp4, lp4a, lp5, lp5a, lp6, lp6a;
        Label laux, ldict, lgrammar, lbgrammar, lbgrammar1, lbgrammar2, lbgrammar3;
        AdMobView admob;
        StackLayout idpslo, idpsloHV;
        Grid idpsloG2, gaux, gdict, ggrammar;
        ColumnDefinition gvC0;
        RowDefinition gvR0, gvR1, gvR2, gvR3;

        /// <summary>
        /// Register adds the name to the page's name scope and sets StyleId only when it is still
        /// null. The two priorities swap by platform: on iOS the favourite item gets 0 and the
        /// secondary items 1, and on Android the reverse. In the conjugation loop, person n maps to
        /// row n-1 and stripes go on rows 0, 2 and 4. For person 3 the bindings are P310, P31 to
        /// P35 and P313, and the tap parameter is "p3".
        /// </summary>
        private void InitializeComponent()
        {
            var nameScope = new NameScope();
            NameScope.SetNameScope(this, nameScope);

            void Register(string name, object element)
            {
                ((INameScope)nameScope).RegisterName(name, element);
                if (element is Element namedElement && namedElement.StyleId == null)
                {
                    namedElement.StyleId = name;
                }
            }

            var priority1 = new OnPlatform<int> { iOS = 0, Android = 1 };
            var priority2 = new OnPlatform<int> { iOS = 1, Android = 0 };
            Resources = new ResourceDictionary();
            Resources.Add("Priority1", priority1);
            Resources.Add("Priority2", priority2);
            this.SetBinding(Page.TitleProperty, "Title");

            var favouriteItem = new ToolbarItem { Order = ToolbarItemOrder.Primary, Priority = priority1 };
            favouriteItem.Clicked += Save_Clicked;
            ToolbarItems.Add(favouriteItem);
            ToolbarItems.Add(CreateCopyShareItem("Copy to clipboard", priority2));
            ToolbarItems.Add(CreateCopyShareItem("Share", priority2));
            ToolbarItems.Add(CreateCopyShareItem("Email", priority2));

            var pageLayout = new StackLayout
            {
                Spacing = 10,
                Padding = new Thickness(10, 5, 15, 0),
                Margin = new Thickness(0, 0, 0, 0)
            };

            var headerLabel = new Label { Margin = new Thickness(5, 1, 5, 1) };
            headerLabel.SetBinding(Label.TextProperty, "MyStringProperty");
            pageLayout.Children.Add(headerLabel);

            var adView = new AdMobView
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                MinimumHeightRequest = 100
            };
            adView.SetValue(AdMobView.AdUnitIdProperty, "ca-app-pub-0000000000000000/0000000000");
            pageLayout.Children.Add(adView);

            var contentLayout = new StackLayout
            {
                Spacing = 10,
                Padding = new Thickness(5, 5, 5, 0),
                Orientation = StackOrientation.Vertical
            };

            var verbLayout = new StackLayout
            {
                Spacing = 10,
                Padding = new Thickness(0, 0, 0, 0),
                Orientation = StackOrientation.Vertical
            };

            var formsGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(10, 5, 10, 0),
                Margin = new Thickness(0, 0, 0, 0)
            };
            for (int row = 0; row < 3; row++)
            {
                formsGrid.RowDefinitions.Add(new RowDefinition { Height = 30 });
            }
            formsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
            formsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) });
            formsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var infinitiveCaption = CreateCaptionLabel("INFINITIVO", 0, "pg1");
            formsGrid.Children.Add(infinitiveCaption);
            formsGrid.Children.Add(CreateStripe(1));
            var gerundCaption = CreateCaptionLabel("GERUNDIO", 1, "pg2");
            formsGrid.Children.Add(gerundCaption);
            var participleCaption = CreateCaptionLabel("PARTICIPIO", 2, "pg3");
            formsGrid.Children.Add(participleCaption);

            var infinitiveValue = CreateValueLabel("GInf", 0);
            infinitiveValue.LineBreakMode = LineBreakMode.TailTruncation;
            infinitiveValue.GestureRecognizers.Add(CreateTapGesture("ginftgr"));
            formsGrid.Children.Add(infinitiveValue);
            var gerundValue = CreateValueLabel("GGerundio", 1);
            formsGrid.Children.Add(gerundValue);
            var participleValue = CreateValueLabel("GParticipio", 2);
            formsGrid.Children.Add(participleValue);
            verbLayout.Children.Add(formsGrid);

            var subTitleLabel = new Label
            {
                FontSize = 16,
                BackgroundColor = Color.FromRgb(42, 42, 42),
                TextColor = Color.White,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            subTitleLabel.SetBinding(Label.TextProperty, "SubTitle");
            verbLayout.Children.Add(subTitleLabel);

            var conjugationGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10, 0, 10, 0),
                Margin = new Thickness(0)
            };
            for (int row = 0; row < 6; row++)
            {
                conjugationGrid.RowDefinitions.Add(new RowDefinition { Height = 30 });
            }
            var personColumn = new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) };
            conjugationGrid.ColumnDefinitions.Add(personColumn);
            conjugationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) });
            conjugationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var personLabels = new Label[6];
            var formLabels = new Label[6];
            for (int person = 1; person <= 6; person++)
            {
                int row = person - 1;
                string prefix = "P" + person;
                if (row % 2 == 0)
                {
                    conjugationGrid.Children.Add(CreateStripe(row));
                }
                personLabels[row] = CreatePersonLabel(prefix + "10", row, "p" + person);
                conjugationGrid.Children.Add(personLabels[row]);
                formLabels[row] = CreateFormLabel(row, prefix + "1", prefix + "2", prefix + "3", prefix + "4", prefix + "5");
                conjugationGrid.Children.Add(formLabels[row]);
                conjugationGrid.Children.Add(CreateNoteLabel(prefix + "13", row));
            }
            verbLayout.Children.Add(conjugationGrid);
            contentLayout.Children.Add(verbLayout);

            var auxiliaryTitle = CreateSectionLabel("  -  L' AUSILIARIO");
            contentLayout.Children.Add(auxiliaryTitle);
            var auxiliaryGrid = CreateTextGrid();
            auxiliaryGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            auxiliaryGrid.Children.Add(CreateTextLabel("GAux", 0));
            contentLayout.Children.Add(auxiliaryGrid);

            var meaningTitle = CreateSectionLabel("  -  IL SIGNIFICATO");
            contentLayout.Children.Add(meaningTitle);
            var meaningGrid = CreateTextGrid();
            meaningGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            meaningGrid.Children.Add(CreateTextLabel("GDict", 0));
            contentLayout.Children.Add(meaningGrid);

            var grammarTitle = CreateSectionLabel("  -  LA GRAMMATICA");
            contentLayout.Children.Add(grammarTitle);
            var grammarGrid = CreateTextGrid();
            var grammarRows = new RowDefinition[4];
            for (int row = 0; row < 4; row++)
            {
                grammarRows[row] = new RowDefinition { Height = GridLength.Auto };
                grammarGrid.RowDefinitions.Add(grammarRows[row]);
            }
            string[] grammarPaths = { "bgrammar", "bgrammar1", "bgrammar2", "bgrammar3" };
            var grammarLabels = new Label[4];
            for (int row = 0; row < 4; row++)
            {
                grammarLabels[row] = CreateTextLabel(grammarPaths[row], row);
                grammarGrid.Children.Add(grammarLabels[row]);
            }
            contentLayout.Children.Add(grammarGrid);

            var scrollView = new ScrollView { Content = contentLayout };
            pageLayout.Children.Add(scrollView);

            var footerLabel = new Label
            {
                Text = "",
                Margin = new Thickness(0, 2, 0, 2),
                FontSize = 8
            };
            pageLayout.Children.Add(footerLabel);
            Content = pageLayout;

            Register("TagFav", favouriteItem);
            Register("lbl", headerLabel);
            Register("admob", adView);
            Register("idpslo", contentLayout);
            Register("idpsloHV", verbLayout);
            Register("linf", infinitiveCaption);
            Register("lg", gerundCaption);
            Register("lp", participleCaption);
            Register("lbGInf", infinitiveValue);
            Register("lbGGerundio", gerundValue);
            Register("lbGParticipio", participleValue);
            Register("idlblSubTitle", subTitleLabel);
            Register("idpsloG2", conjugationGrid);
            Register("gvC0", personColumn);
            Register("lp1", personLabels[0]);
            Register("lp1a", formLabels[0]);
            Register("lp2", personLabels[1]);
            Register("lp2a", formLabels[1]);
            Register("lp3", personLabels[2]);
            Register("lp3a", formLabels[2]);
            Register("lp4", personLabels[3]);
            Register("lp4a", formLabels[3]);
            Register("lp5", personLabels[4]);
            Register("lp5a", formLabels[4]);
            Register("lp6", personLabels[5]);
            Register("lp6a", formLabels[5]);
            Register("laux", auxiliaryTitle);
            Register("gaux", auxiliaryGrid);
            Register("ldict", meaningTitle);
            Register("gdict", meaningGrid);
            Register("lgrammar", grammarTitle);
            Register("ggrammar", grammarGrid);
            Register("gvR0", grammarRows[0]);
            Register("gvR1", grammarRows[1]);
            Register("gvR2", grammarRows[2]);
            Register("gvR3", grammarRows[3]);
            Register("lbgrammar", grammarLabels[0]);
            Register("lbgrammar1", grammarLabels[1]);
            Register("lbgrammar2", grammarLabels[2]);
            Register("lbgrammar3", grammarLabels[3]);

            TagFav = favouriteItem;
            lbl = headerLabel;
            admob = adView;
            idpslo = contentLayout;
            idpsloHV = verbLayout;
            linf = infinitiveCaption;
            lg = gerundCaption;
            lp = participleCaption;
            lbGInf = infinitiveValue;
            lbGGerundio = gerundValue;
            lbGParticipio = participleValue;
            idlblSubTitle = subTitleLabel;
            idpsloG2 = conjugationGrid;
            gvC0 = personColumn;
            lp1 = personLabels[0];
            lp1a = formLabels[0];
            lp2 = personLabels[1];
            lp2a = formLabels[1];
            lp3 = personLabels[2];
            lp3a = formLabels[2];
            lp4 = personLabels[3];
            lp4a = formLabels[3];
            lp5 = personLabels[4];
            lp5a = formLabels[4];
            lp6 = personLabels[5];
            lp6a = formLabels[5];
            laux = auxiliaryTitle;
            gaux = auxiliaryGrid;
            ldict = meaningTitle;
            gdict = meaningGrid;
            lgrammar = grammarTitle;
            ggrammar = grammarGrid;
            gvR0 = grammarRows[0];
            gvR1 = grammarRows[1];
            gvR2 = grammarRows[2];
            gvR3 = grammarRows[3];
            lbgrammar = grammarLabels[0];
            lbgrammar1 = grammarLabels[1];
            lbgrammar2 = grammarLabels[2];
            lbgrammar3 = grammarLabels[3];
        }

        /// <summary>
        /// All three secondary items share the CopyShare_Clicked handler and differ only in Name.
        /// The OnPlatform&lt;int&gt; argument converts implicitly to the current platform's int at
        /// the call.
        /// </summary>
        private ToolbarItem CreateCopyShareItem(string name, int priority)
        {
            var item = new ToolbarItem
            {
                Name = name,
                Order = ToolbarItemOrder.Secondary,
                Priority = priority
            };
            item.Activated += CopyShare_Clicked;
            return item;
        }

        /// <summary>
        /// The command comes from TapCommand on the binding context. The parameter string tells
        /// that command which label was tapped.
        /// </summary>
        private static TapGestureRecognizer CreateTapGesture(string parameter)
        {
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, "TapCommand");
            tap.CommandParameter = parameter;
            return tap;
        }

        private static void PlaceInGrid(View view, int column, int row)
        {
            Grid.SetColumn(view, column);
            Grid.SetRow(view, row);
        }

        /// <summary>
        /// Stripes are added to a grid before their row's labels, so they draw behind them.
        /// Spanning all three columns shades the whole row.
        /// </summary>
        private static BoxView CreateStripe(int row)
        {
            var stripe = new BoxView { Color = Color.FromRgb(240, 240, 240) };
            PlaceInGrid(stripe, 0, row);
            Grid.SetColumnSpan(stripe, 3);
            return stripe;
        }

        /// <summary>
        /// Fixed bold caption in column 0 that also takes a tap.
        /// </summary>
        private static Label CreateCaptionLabel(string text, int row, string tapParameter)
        {
            var label = new Label
            {
                Text = text,
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalTextAlignment = TextAlignment.Center
            };
            PlaceInGrid(label, 0, row);
            label.GestureRecognizers.Add(CreateTapGesture(tapParameter));
            return label;
        }

        private static Label CreateValueLabel(string path, int row)
        {
            var label = new Label
            {
                FontSize = 16,
                VerticalTextAlignment = TextAlignment.Center
            };
            label.SetBinding(Label.TextProperty, path);
            PlaceInGrid(label, 1, row);
            return label;
        }

        private static Label CreatePersonLabel(string path, int row, string tapParameter)
        {
            var label = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalTextAlignment = TextAlignment.Center
            };
            label.SetBinding(Label.TextProperty, path);
            PlaceInGrid(label, 0, row);
            label.GestureRecognizers.Add(CreateTapGesture(tapParameter));
            return label;
        }

        /// <summary>
        /// The five spans are joined without separators. The first keeps the label's default color,
        /// and each of the others has its own color. For row 0 the paths are P11 to P15.
        /// </summary>
        private static Label CreateFormLabel(int row, string basePath, string bluePath, string redPath, string cyanPath, string grayPath)
        {
            var label = new Label
            {
                FontSize = 16,
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalTextAlignment = TextAlignment.Center
            };
            PlaceInGrid(label, 1, row);

            var formattedText = new FormattedString();
            formattedText.Spans.Add(CreateSpan(basePath, null));
            formattedText.Spans.Add(CreateSpan(bluePath, Color.Blue));
            formattedText.Spans.Add(CreateSpan(redPath, Color.Red));
            formattedText.Spans.Add(CreateSpan(cyanPath, Color.Cyan));
            formattedText.Spans.Add(CreateSpan(grayPath, Color.Gray));
            label.FormattedText = formattedText;
            return label;
        }

        /// <summary>
        /// A null color leaves ForegroundColor unset, so the span inherits the label's color.
        /// </summary>
        private static Span CreateSpan(string path, Color? color)
        {
            var span = new Span();
            span.SetBinding(Span.TextProperty, path);
            if (color.HasValue)
            {
                span.ForegroundColor = color.Value;
            }
            return span;
        }

        /// <summary>
        /// Note text sits in the auto-width column 2, so long notes widen that column at the cost
        /// of the star columns.
        /// </summary>
        private static Label CreateNoteLabel(string path, int row)
        {
            var label = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.LightGray
            };
            label.SetBinding(Label.TextProperty, path);
            PlaceInGrid(label, 2, row);
            return label;
        }

        private static Label CreateSectionLabel(string text)
        {
            return new Label
            {
                Text = text,
                FontSize = 16,
                BackgroundColor = Color.FromRgb(42, 42, 42),
                TextColor = Color.White
            };
        }

        /// <summary>
        /// Holds a single auto-width column with no rows; callers add one Auto row per text label.
        /// </summary>
        private static Grid CreateTextGrid()
        {
            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(10, 0, 10, 0),
                Margin = new Thickness(0, 0, 0, 0)
            };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            return grid;
        }

        /// <summary>
        /// Word wrap lets long bound text grow the Auto row instead of being cut off.
        /// </summary>
        private static Label CreateTextLabel(string path, int row)
        {
            var label = new Label
            {
                FontSize = 16,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                LineBreakMode = LineBreakMode.WordWrap
            };
            label.SetBinding(Label.TextProperty, path);
            PlaceInGrid(label, 0, row);
            return label;
        }
    }
}
