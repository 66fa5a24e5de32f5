/*
 * A tabbed page that keeps its stack layouts matched to the screen orientation, fetches extra web
 * data for a tense the first time its tab is opened, and builds hidden grammar-note grids.
 * OnSizeAllocated stores the width, height and _orientation, then calls ShowColumnsInLandscape,
 * which reads _orientation to lay out every layout in lslo. OnCurrentPageChanged uses the per-tab
 * _isWebDownload flags so each tab's fetch runs at most once. BuildGridGrammar fills _labelOrder
 * and _rowOrder under keys made of infinitive, tense and a counter.
 */
using veldeTec.Misc;
using veldeTec.Models;
using veldeTec.Services;
using veldeTec.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.Forms;


namespace veldeTec.Views
{
    public partial class TabbedPageBreakdown : Xamarin.Forms.TabbedPage
    {
        private void InitializeComponent()
        {
            this.SetBinding(Page.TitleProperty, new Binding("Title"));
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            string orient = (width > height) ? "Landscape" : "Portrait";
            orient = "OnSizeAllocated() " + orient;

            // The stored size and orientation change only when a dimension differs, so the alert
            // fires once per change, while the layout pass below still runs on every call.
            if (this._width != width || this._height != height)
            {
                this._width = width;
                this._height = height;
                if (App.IsAssert) DependencyService.Get<IMessage>().ShortAlert(orient);
                // Equal width and height counts as Portrait.
                if (width > height) this._orientation = "Landscape";
                else this._orientation = "Portrait";
            }
            this.ShowColumnsInLandscape();
        }

        protected void ShowColumnsInLandscape()
        {
            // Any _orientation other than "Portrait", including an unset one, gives Horizontal.
            StackOrientation sOrient =
                (this._orientation == "Portrait") ?
                StackOrientation.Vertical : StackOrientation.Horizontal;

            foreach (StackLayout sl in this.lslo)
            {
                sl.Orientation = sOrient;
            }
        }
        private void OnCurrentPageChanged(object sender, EventArgs e)
        {
            // The same index selects the tab's download flag and its title, so _isWebDownload must
            // have an entry for every child page.
            int thisPageIndex = this.Children.IndexOf(this.CurrentPage);
            this.currentPageIndex = thisPageIndex;
            string msg = string.Format("({0} / {1} / {2})", this.currentPageIndex,
                this._orientation, Children[this.currentPageIndex].Title) ;
            if (App.IsAssert) DependencyService.Get<IMessage>().ShortAlert(msg);
            if (!this._isWebDownload[this.currentPageIndex])
            {
                bool doPresent = false;
                // Only the first tab passes doPresent as true.
                if (this.currentPageIndex == 0)
                {
                    doPresent = true;
                }
                string curTitle = Children[this.currentPageIndex].Title;
                if (App.IsPro)
                {
                    // The GENERAL tab has no tense of its own, so it fetches both GERUNDIO and
                    // PARTICIPIO instead.
                    if (curTitle != "GENERAL")
                    {
                        this.CheckExtraFromWebForTense(curTitle, this.viewModel.counter.Inf, doPresent);
                    }
                    else
                    {
                        this.CheckExtraFromWebForTense("GERUNDIO", this.viewModel.counter.Inf, doPresent);
                        this.CheckExtraFromWebForTense("PARTICIPIO", this.viewModel.counter.Inf, doPresent);
                    }
                    this._isWebDownload[this.currentPageIndex] = true;
                }
                else    //  {0, 1} xCommon
                {
                    // Without Pro, only the first two tabs fetch anything.
                    if (this.currentPageIndex < 2)
                    {
                        if (curTitle != "GENERAL")
                        {
                            this.CheckExtraFromWebForTense(curTitle, this.viewModel.counter.Inf, doPresent);
                        }
                        else
                        {
                            this.CheckExtraFromWebForTense("GERUNDIO", this.viewModel.counter.Inf, doPresent);
                            this.CheckExtraFromWebForTense("PARTICIPIO", this.viewModel.counter.Inf, doPresent);
                        }
                    }
                }
                // The flag is set even when nothing was fetched, so a non-Pro tab at index 2 or
                // later is skipped on every later visit.
                this._isWebDownload[this.currentPageIndex] = true;
            }
        }

        protected void BuildGridGrammar(StackLayout idpslo, List<string> notes, string tense, string inf)
        {
            string header = "LA GRAMMATICA";
            // One header label is created per call and shared by every note in the list.
            Label _llnotes = new Label
            {
                Text = "  +  " + header,
                BackgroundColor = Color.FromHex("#2a2a2a"),
                TextColor = Color.White,
                FontSize = 16,
                Margin = new Thickness(10,2,10,2)
            };

            string labelKey = "";
            int kcount = 1;
            Grid _ggnotes = new Grid();
            int c0 = 0;
            int c1 = 0;
            // An empty notes list adds no header, no grid and no keys.
            foreach (var itemnotes in notes)
            {
                // Each note gets its own grid, which starts hidden.
                Grid _ggnotes1 = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Padding = new Thickness(10,0,10,0),
                    Margin = new Thickness(15,0,15,0),
                    IsVisible = false
                };
                _ggnotes = _ggnotes1;

                _ggnotes.ColumnDefinitions.Add(
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
                );

                TapGestureRecognizer tgr_notes = new TapGestureRecognizer();
                // The lambda captures this iteration's grid, so each recognizer added to the
                // shared header is bound to a different grid.
                tgr_notes.Command = new Command(() => OnClickExtra(_ggnotes1, _llnotes, header));
                _llnotes.GestureRecognizers.Add(tgr_notes);
                c1 = 0;
                idpslo.Children.Add(_llnotes);
                RowDefinition notesrd;
                string itemnotesrd = itemnotes;
                notesrd = new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) };
                _ggnotes.RowDefinitions.Add(notesrd);
                Label lblnotes = new Label
                {
                    Text = itemnotesrd,
                    Margin = new Thickness(0,2,0,2),
                    FontSize = 16,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    LineBreakMode = LineBreakMode.WordWrap,
                };
                // An empty note stays in the grid, but its label is hidden and its row is
                // collapsed to zero height.
                if (string.IsNullOrEmpty(itemnotesrd))
                {
                    lblnotes.IsVisible = false;
                    notesrd.Height = new GridLength(0, GridUnitType.Absolute);
                }
                _ggnotes.Children.Add(lblnotes, c0, c1++);
                idpslo.Children.Add(_ggnotes);

                // The counter restarts at 1 on each call, so for inf "hablar" and tense "PRESENTE"
                // the third note gets the key "hablarPRESENTE3".
                labelKey = string.Format("{0}{1}{2}", inf, tense, kcount++);
                _labelOrder.Add(labelKey, lblnotes);
                _rowOrder.Add(labelKey, notesrd);
            }
        }
    }
}
