/*
 * Builds the collapsible grammar sections of a tabbed page and fills them with notes fetched from
 * a web service. SetupGestureRecognizersGrammar hides each section grid and attaches a tap handler
 * on its header label that calls OnClickHeader to toggle it. CheckExtraFromWebForTense picks the
 * four labels, four row definitions and the stack layout that belong to one tense code and passes
 * them to Check4ExtraFromWeb. Check4ExtraFromWeb posts app and device details as a form, reads
 * back a JSON list into the exCounter field, and writes matching blocks into those labels. It also
 * appends further collapsible sections, toggled by OnClickExtra, and collapses rows whose label
 * stayed empty. OnSizeAllocated records the page size and orientation and refreshes the landscape
 * columns.
 */
using veldeTec.Services;
using veldeTec.ViewModels;

using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using DeviceInfo = Xamarin.Essentials.DeviceInfo;
using ScrollView = Xamarin.Forms.ScrollView;

using Newtonsoft.Json;

using Page = Xamarin.Forms.Page;
using NavigationPage = Xamarin.Forms.NavigationPage;
using veldeTec.Models;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using System.Threading.Tasks;

namespace veldeTec.Views
{
    public partial class GrammarPage : Xamarin.Forms.TabbedPage
    {
        #region Grammar
        /// <summary>
        /// Hides every grammar section grid and wires its header label so that a tap shows or hides
        /// it. The label text is not set here, so a header keeps its markup text until its first
        /// tap. The first tap makes the grid visible and sets the header to the "-" form.
        /// </summary>
        private void SetupGestureRecognizersGrammar()
        {
            // All grammar headers share this title, so after a tap every grammar header reads "  -
            // LA GRAMMATICA" or "  +  LA GRAMMATICA" followed by padding.
            string title = "LA GRAMMATICA";

            // The grid is hidden before the handler is attached. OnClickHeader only flips
            // visibility, so this starting state decides that the first tap opens the section.
            T0ggrammar.IsVisible = false;
            T0lgrammar.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => OnClickHeader(T0lgrammar, T0ggrammar, title))
            });

            T1ggrammar.IsVisible = false;
            T1lgrammar.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => OnClickHeader(T1lgrammar, T1ggrammar, title))
            });

            T2ggrammar.IsVisible = false;
            T2lgrammar.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => OnClickHeader(T2lgrammar, T2ggrammar, title))
            });

            T3ggrammar.IsVisible = false;
            T3lgrammar.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => OnClickHeader(T3lgrammar, T3ggrammar, title))
            });

            T4ggrammar.IsVisible = false;
            T4lgrammar.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => OnClickHeader(T4lgrammar, T4ggrammar, title))
            });

            T5ggrammar.IsVisible = false;
            T5lgrammar.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => OnClickHeader(T5lgrammar, T5ggrammar, title))
            });

            T6ggrammar.IsVisible = false;
            T6lgrammar.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => OnClickHeader(T6lgrammar, T6ggrammar, title))
            });

            T7ggrammar.IsVisible = false;
            T7lgrammar.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => OnClickHeader(T7lgrammar, T7ggrammar, title))
            });

            // Tense sections T0 to T7 and T9 are wired here, and the I1 tense code elsewhere in
            // this file fills the T9 controls.
            T9ggrammar.IsVisible = false;
            T9lgrammar.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => OnClickHeader(T9lgrammar, T9ggrammar, title))
            });

            // The scroll view and the grid start hidden together. OnClickHeader flips each of them
            // on its own, so they stay in step only because both begin false.
            svgT1GerundioParticipio.IsVisible = gT1GerundioParticipio.IsVisible = false;
            // These headers pass the scroll view as well, so a tap toggles both the grid and its
            // scroll view, and the header shows the "GENERAL" title.
            lT1GerundioParticipio.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => OnClickHeader(lT1GerundioParticipio, gT1GerundioParticipio, "GENERAL", svgT1GerundioParticipio))
            });

            svgT2GerundioParticipio.IsVisible = gT2GerundioParticipio.IsVisible = false;
            lT2GerundioParticipio.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => OnClickHeader(lT2GerundioParticipio, gT2GerundioParticipio, "GENERAL", svgT2GerundioParticipio))
            });

            svgT3GerundioParticipio.IsVisible = gT3GerundioParticipio.IsVisible = false;
            lT3GerundioParticipio.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => OnClickHeader(lT3GerundioParticipio, gT3GerundioParticipio, "GENERAL", svgT3GerundioParticipio))
            });

            svgT4GerundioParticipio.IsVisible = gT4GerundioParticipio.IsVisible = false;
            lT4GerundioParticipio.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => OnClickHeader(lT4GerundioParticipio, gT4GerundioParticipio, "GENERAL", svgT4GerundioParticipio))
            });

            svgT5GerundioParticipio.IsVisible = gT5GerundioParticipio.IsVisible = false;
            lT5GerundioParticipio.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => OnClickHeader(lT5GerundioParticipio, gT5GerundioParticipio, "GENERAL", svgT5GerundioParticipio))
            });

            svgT6GerundioParticipio.IsVisible = gT6GerundioParticipio.IsVisible = false;
            lT6GerundioParticipio.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => OnClickHeader(lT6GerundioParticipio, gT6GerundioParticipio, "GENERAL", svgT6GerundioParticipio))
            });

            svgT7GerundioParticipio.IsVisible = gT7GerundioParticipio.IsVisible = false;
            lT7GerundioParticipio.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => OnClickHeader(lT7GerundioParticipio, gT7GerundioParticipio, "GENERAL", svgT7GerundioParticipio))
            });

            svgT9GerundioParticipio.IsVisible = gT9GerundioParticipio.IsVisible = false;
            lT9GerundioParticipio.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => OnClickHeader(lT9GerundioParticipio, gT9GerundioParticipio, "GENERAL", svgT9GerundioParticipio))
            });

        }
        #endregion Grammar

        /// <summary>
        /// Maps a tense code to its controls and starts the web lookup for it. Codes T1 to T7 use
        /// their own controls, "I1" uses the T9 controls, and any other code makes no request at
        /// all.
        /// </summary>
        private void CheckExtraFromWebForTense(string tense)
        {
            // objs and rows are filled in matching order, so objs[i] is the label that sits in
            // rows[i]. Check4ExtraFromWeb relies on exactly four of each and on this index
            // pairing.
            List<Label> objs = new List<Label>();
            List<RowDefinition> rows = new List<RowDefinition>();
            // The preferences key is "package_version". The Preferences.Get below replaces it with the
            // value stored under that key, or an empty string if nothing is stored.
            string appUid = AppInfo.PackageName + "_" + AppInfo.VersionString;
            string gplaystr = "";
            // Passed unchanged as the "mode" form field.
            string mode = "5";
            // Sent as the "InstallVersion" form field: "1" when App.IsPro is set, otherwise "0".
            string Version = App.IsPro ? "1" : "0";
            // Only a starting value. Every known tense code replaces it, and for an unknown code
            // it is never used.
            StackLayout extrasLayout = sloT1g;
            // This call site asks for no server logging, so the "IsLog" field is "0". The method's
            // own default is logging on.
            bool isLog = false;
            // Becomes false only in the default case. When it is true, Check4ExtraFromWeb later
            // adds a spacer and collapses empty rows.
            bool extraRow = true;

            appUid = Preferences.Get(appUid, string.Empty);
            // The tense code must be the second space-separated word, because Check4ExtraFromWeb
            // reads it back from this string by position.
            gplaystr = App.Lang + " " + tense + " -";

            switch (tense)
            {
                case "T1":
                    extrasLayout = sloT1g;
                    objs.Add(T1lbgrammar);
                    rows.Add(T1gvR0);
                    objs.Add(T1lbgrammar1);
                    rows.Add(T1gvR1);
                    objs.Add(T1lbgrammar2);
                    rows.Add(T1gvR2);
                    objs.Add(T1lbgrammar3);
                    rows.Add(T1gvR3);
                    break;
                case "T2":
                    extrasLayout = sloT2g;
                    objs.Add(T2lbgrammar);
                    rows.Add(T2gvR0);
                    objs.Add(T2lbgrammar1);
                    rows.Add(T2gvR1);
                    objs.Add(T2lbgrammar2);
                    rows.Add(T2gvR2);
                    objs.Add(T2lbgrammar3);
                    rows.Add(T2gvR3);
                    break;
                case "T3":
                    extrasLayout = sloT3g;
                    objs.Add(T3lbgrammar);
                    rows.Add(T3gvR0);
                    objs.Add(T3lbgrammar1);
                    rows.Add(T3gvR1);
                    objs.Add(T3lbgrammar2);
                    rows.Add(T3gvR2);
                    objs.Add(T3lbgrammar3);
                    rows.Add(T3gvR3);
                    break;
                case "T4":
                    extrasLayout = sloT4g;
                    objs.Add(T4lbgrammar);
                    rows.Add(T4gvR0);
                    objs.Add(T4lbgrammar1);
                    rows.Add(T4gvR1);
                    objs.Add(T4lbgrammar2);
                    rows.Add(T4gvR2);
                    objs.Add(T4lbgrammar3);
                    rows.Add(T4gvR3);
                    break;
                case "T5":
                    extrasLayout = sloT5g;
                    objs.Add(T5lbgrammar);
                    rows.Add(T5gvR0);
                    objs.Add(T5lbgrammar1);
                    rows.Add(T5gvR1);
                    objs.Add(T5lbgrammar2);
                    rows.Add(T5gvR2);
                    objs.Add(T5lbgrammar3);
                    rows.Add(T5gvR3);
                    break;
                case "T6":
                    extrasLayout = sloT6g;
                    objs.Add(T6lbgrammar);
                    rows.Add(T6gvR0);
                    objs.Add(T6lbgrammar1);
                    rows.Add(T6gvR1);
                    objs.Add(T6lbgrammar2);
                    rows.Add(T6gvR2);
                    objs.Add(T6lbgrammar3);
                    rows.Add(T6gvR3);
                    break;
                case "T7":
                    extrasLayout = sloT7g;
                    objs.Add(T7lbgrammar);
                    rows.Add(T7gvR0);
                    objs.Add(T7lbgrammar1);
                    rows.Add(T7gvR1);
                    objs.Add(T7lbgrammar2);
                    rows.Add(T7gvR2);
                    objs.Add(T7lbgrammar3);
                    rows.Add(T7gvR3);
                    break;
                // The "I1" code is the one case whose controls do not share its name: it fills the
                // T9 labels, rows and layout.
                case "I1":
                    extrasLayout = sloT9g;
                    objs.Add(T9lbgrammar);
                    rows.Add(T9gvR0);
                    objs.Add(T9lbgrammar1);
                    rows.Add(T9gvR1);
                    objs.Add(T9lbgrammar2);
                    rows.Add(T9gvR2);
                    objs.Add(T9lbgrammar3);
                    rows.Add(T9gvR3);
                    break;
                // An unrecognised tense leaves objs and rows empty. Skipping the request here
                // keeps Check4ExtraFromWeb from indexing those empty lists.
                default:
                    extraRow = false;
                    break;
            }

            if (extraRow)
            {
                // This call is not awaited. CheckExtraFromWebForTense returns before the request
                // finishes, and labels and sections are filled in later, when the response
                // arrives.
                Check4ExtraFromWeb(objs, rows, appUid, mode, Version, gplaystr, extrasLayout, isLog, extraRow);
            }
        }

        #region Grammar
        /// <summary>
        /// Toggles one section and rewrites its header to show the new state. For example, a hidden
        /// grid becomes visible and the header becomes "  -  LA GRAMMATICA" plus trailing spaces. A
        /// second tap hides it again and the header returns to "  +  ...".
        /// </summary>
        protected void OnClickHeader(Label headerLabel, Grid sectionGrid, string title = "GENERAL",
                                   ScrollView scrollView = null)
        {
            // The optional scroll view is flipped, not set to match the grid. Its starting state
            // therefore has to equal the grid's for both to show at the same time.
            if (scrollView != null) 
                scrollView.IsVisible = !scrollView.IsVisible;
            sectionGrid.IsVisible = !sectionGrid.IsVisible;
            // The text is read from the grid after the flip, so "-" means open and "+" means
            // closed.
            headerLabel.Text = (sectionGrid.IsVisible ? "  -  " : "  +  ") + title + "               ";
        }

        #endregion Grammar

        /// <summary>
        /// Sends app and device details to the server, then builds the returned notes into the
        /// given layout. Nothing is done without internet access, on a non-200 status or on a blank
        /// body. The method awaits the request and the body, so all label and layout changes happen
        /// after both complete.
        /// </summary>
        private async Task Check4ExtraFromWeb(List<Label> objs, List<RowDefinition> rows, string appUid, string mode, string Version,
            string gplaystr, StackLayout extrasLayout, bool isLog= true, bool extraRow=false)
        {
            // For example, "xx T1 -" splits into "xx", "T1" and "-".
            var gplaystrs = gplaystr.Split(' ');
            // gplaystr is built as "Lang tense -", so after splitting on spaces, index 1 is the
            // tense code. For example, "it T1 -" gives "T1". The server's Name values are compared
            // against this code.
            string tenseCode = gplaystrs[1]; // ignore en-US

            var current = Xamarin.Essentials.Connectivity.NetworkAccess;
            try
            {
                // When the device reports anything other than full internet access, the method
                // ends without a request and every label keeps its current text.
                if (current == Xamarin.Essentials.NetworkAccess.Internet)
                {
                    // The base address can be overridden through preferences. It is joined by
                    // plain concatenation, so it has to end with a slash for the path to be valid.
                    var baseAddress = Preferences.Get("comrentetecivEs1_uriServer", "https://www.rentetec.example/");
                    var com = "com.rentetec.SpanishVerbsRef/";
                    var pdoFunction = "_readTableEx.php";
                    var url = baseAddress + com + pdoFunction;
                    // When no install date or last-update date is stored, the current time is sent
                    // instead. Both are formatted like "2020-01-31 14:05:00", with a 24-hour
                    // clock.
                    DateTime installdate = Preferences.Get("comrentetecivEs1InitDbDate", DateTime.Now);
                    string sinstalldate = String.Format("{0:yyyy-MM-dd HH:mm:ss}", installdate);

                    DateTime lastUpdate = Preferences.Get("comrentetecivEs1UpdateLastDate", DateTime.Now);
                    string sLastUpdate = String.Format("{0:yyyy-MM-dd HH:mm:ss}", lastUpdate);
                    string append_wDe = Preferences.Get("comrentetecivEs1_IsUnlockDictDe", false) ? "de" : "";

                    string append_wCaller = App.pageCallerSearch;
                    // The extra words are appended after the tense code, so the code stays at
                    // index 1. With the dictionary flag off, the append is an empty word between
                    // two spaces, for example "xx T1 -  " followed by the caller value.
                    gplaystr = gplaystr + " " + append_wDe + " " + append_wCaller;

                    var isLogValue = isLog ? "1" : "0";
                    var client = new HttpClient();
                    // The request is an ordinary form post. App.pageCaller goes in the "rcount"
                    // field, and gplaystr carries language, tense, dictionary flag and caller.
                    var values = new Dictionary<string, string>
                        {
                        {"InstallVersion", Version},
                        {"IsUpdate", "c4GG" },
                        {"mode", mode},
                        {"InstallDate", sinstalldate },
                        {"appUid", appUid},
                        {"rcount", App.pageCaller },
                        {"AppInfoName", AppInfo.Name}, {"AppInfoPackageName", AppInfo.PackageName},
                        {"AppInfoVersion", AppInfo.VersionString}, {"AppInfoBuildString", AppInfo.BuildString},
                        {"Name", DeviceInfo.Name}, {"DeviceType", DeviceInfo.DeviceType.ToString()},
                        {"Platform", DeviceInfo.Platform.ToString()}, {"Version", DeviceInfo.VersionString},
                        {"Idiom", DeviceInfo.Idiom.ToString()}, {"Model", DeviceInfo.Model},
                        {"Manufacturer", DeviceInfo.Manufacturer},
                        {"LastUpdate", sLastUpdate}, {"gplaystr", gplaystr},
                        {"IsLog", isLogValue}
                        };

                    var content = new FormUrlEncodedContent(values);
                    var response = await client.PostAsync(url, content);
                    var responseString = await response.Content.ReadAsStringAsync();

                    // A NotAcceptable status logs this extra line and then also ends in the non-OK
                    // check that follows.
                    if (response.StatusCode == HttpStatusCode.NotAcceptable)
                    {
                        Console.WriteLine("NotAcceptable: Server returned status code: {0}", response.StatusCode);
                    }

                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        Console.WriteLine("Check4ExtraFromWeb(): Error fetching data. Server returned status code: {0}",
                            response.StatusCode);
                        return;
                    }

                    if (string.IsNullOrWhiteSpace(responseString))
                    {
                        Console.WriteLine("Check4ExtraFromWeb(): Response contained empty body... // " + responseString + " //");
                        return;
                    }

                    // The body has to be a JSON array of ExCounter objects. Each entry carries a
                    // Name, a Header, a Block and text fields that decide where it is shown.
                    var results = JsonConvert.DeserializeObject<List<ExCounter>>(responseString);
                    var _count = results.Count;

                    // The field is replaced on every call with field-by-field copies of the ten
                    // properties, so it holds only the latest response.
                    exCounter = new List<ExCounter>();
                    foreach (var m in results)
                        {
                            var _item = new ExCounter();
                            _item.id = m.id;
                            _item.Lang = m.Lang;
                            _item.Name = m.Name;
                            _item.Inf = m.Inf;
                            _item.Header = m.Header;
                            _item.Title = m.Title;
                            _item.Subtitle = m.Subtitle;
                            _item.Text = m.Text;
                            _item.Block = m.Block;
                            _item.Textlen = m.Textlen;

                            exCounter.Add(_item);
                        }

                    Console.WriteLine("Response Body: \r\n {0}", content);
                    string lastHeader = "";
                    // Catches any entries that carry text before the first section header has been
                    // created, for example leading entries named "KG" or with Block "TG". A later
                    // new header replaces it as the target grid.
                    Grid notesGrid = new Grid
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.Fill,
                        Padding = new Thickness(10, 0, 10, 0),
                        Margin = new Thickness(10, 0, 10, 10),
                    };

                    // row starts at 1 for each grid, so the first child of a section sits in row
                    // 1. column stays 0.
                    var column = 0;
                    var row = 1;
                    int titleNumber = 1;
                    foreach (ExCounter exc in exCounter)
                    {
                        // Grammar entries for this tense fill the fixed labels and are left out of
                        // the extra sections. Entries headed "LA GRAMMATICA" for a different tense
                        // code do not match here and are built into sections below like any other
                        // entry.
                        if (exc.Name == tenseCode && exc.Header=="LA GRAMMATICA")
                        {
                            // Block "1" to "4" map to objs[0] to objs[3], in the order the switch
                            // in CheckExtraFromWebForTense added them. Any other Block value
                            // overwrites the first label and is marked with a leading "! ". If
                            // several entries share a block, the last one wins.
                            switch (exc.Block)
                            {
                                case "1":
                                    objs[0].Text = exc.Text;
                                    break;
                                case "2":
                                    objs[1].Text = exc.Text;
                                    break;
                                case "3":
                                    objs[2].Text = exc.Text;
                                    break;
                                case "4":
                                    objs[3].Text = exc.Text;
                                    break;
                                default:
                                    objs[0].Text = "! " + exc.Text;
                                    break;
                            }
                            continue;
                        }                     

                        // A new section starts whenever the header differs from the previous
                        // section's header. Headers A, A, B, A therefore give three sections, A, B
                        // and A again. Entries named "KG" or with Block "TG" never open a section
                        // and are placed in the current grid.
                        if (lastHeader != exc.Header && exc.Name != "KG" && exc.Block != "TG")
                        {
                            lastHeader = exc.Header;
                            // The header starts with "+" because its grid is created hidden.
                            // OnClickExtra rewrites it with "-" or "+" on each tap.
                            var _llnotes = new Label
                            {
                                Text = "  +  " + exc.Header.ToUpper() + "               ",
                                BackgroundColor = Color.FromHex("#2a2a2a"),
                                TextColor = Color.White,

                                FontSize = 16,
                                Margin = new Thickness(0, 2, 0, 2),
                            };
                            Grid _ggnotes = new Grid
                            {
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.Fill,
                                Padding = new Thickness(10, 0, 10, 0),
                                Margin = new Thickness(0, 0, 0, 0),
                                IsVisible = false,
                            };

                            _ggnotes.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                            // The closure captures this iteration's grid, label and entry, so each
                            // header toggles only its own section.
                            _llnotes.GestureRecognizers.Add(new TapGestureRecognizer
                            {
                                Command = new Command(() => OnClickExtra(_ggnotes, _llnotes, exc.Header.ToUpper()))
                            });

                            // Row, column and numbering restart for every section, so each
                            // section's titles count from "1.". The column index stays 0
                            // throughout, which keeps the grid single-column.
                            row = 1;
                            column=0;
                            titleNumber = 1;

                            // The header is added to the layout at once, but its grid is added
                            // only when an entry with non-blank Text is placed in it.
                            extrasLayout.Children.Add(_llnotes);
                            notesGrid = _ggnotes;
                        }

                        var _text = exc.Text;
                        // Entries with blank Text add nothing at all, even when they have a Title
                        // or Subtitle.
                        if (!string.IsNullOrWhiteSpace(_text))
                        {
                            // Gives the subtitle branch a label to work with. When Title is blank
                            // this label is never added to the grid.
                            Label titleLabel = new Label();
                            if (!string.IsNullOrWhiteSpace(exc.Title))
                            {
                                notesGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                                titleLabel = new Label
                                {
                                    Text = $"{titleNumber}. {exc.Title}",
                                    Margin = new Thickness(0, 2, 0, 2),
                                    FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                                    HorizontalOptions = LayoutOptions.StartAndExpand,
                                    LineBreakMode = LineBreakMode.WordWrap
                                };
                                // Titles are numbered with titleNumber, for example "1. Title", then
                                // "2. Title". Entries without a title take no number and leave the
                                // count unchanged.
                                notesGrid.Children.Add(titleLabel, column, row++);
                                titleNumber++;
                            }
                            // A subtitle is shown only together with a title. A subtitle that
                            // starts with "http" gives no row of its own: it adds a marker to the
                            // title and makes the title tappable to open that address. Any other
                            // subtitle gets its own row below the title.
                            if(!string.IsNullOrWhiteSpace(exc.Subtitle) && !string.IsNullOrWhiteSpace(exc.Title))
                            {
                                var uri = exc.Subtitle;
                                if(uri.StartsWith("http"))
                                {
                                    titleLabel.Text += " ☁";
                                    titleLabel.GestureRecognizers.Add(new TapGestureRecognizer
                                    {
                                        Command = new Command(() => Device.OpenUri(new Uri(uri)))
                                    });
                                }
                                else
                                {
                                    notesGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                                    notesGrid.Children.Add(new Label
                                    {
                                        Text = $"{exc.Subtitle}",
                                        Margin = new Thickness(0, 2, 0, 2),
                                        FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                                        HorizontalOptions = LayoutOptions.StartAndExpand,
                                        LineBreakMode = LineBreakMode.WordWrap
                                    }, column, row++);
                                }
                            }
                            // The body text always takes the next row after the title and subtitle
                            // rows. One entry can therefore use from one to three rows.
                            notesGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                            notesGrid.Children.Add(new Label
                            {
                                Text = $"{_text}",
                                Margin = new Thickness(0, 2, 0, 2),
                                FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                                HorizontalOptions = LayoutOptions.StartAndExpand,
                                LineBreakMode = LineBreakMode.WordWrap
                            }, column, row++);

                            // Runs once for every entry that has text, each time adding whichever
                            // grid is current at that point.
                            extrasLayout.Children.Add(notesGrid);
                        }
                    }

                    // Only the tense call path sets this. It adds a small empty label as spacing
                    // at the end, then collapses the fixed rows whose labels are still empty.
                    if (extraRow) {
                        extrasLayout.Children.Add(new Label
                        {
                            Text = $"",
                            Margin = new Thickness(0, 2, 0, 2),
                            FontSize = 8
                        });

                        // reset gap if not present
                        if (string.IsNullOrEmpty(objs[0].Text)) rows[0].Height = new GridLength(0, GridUnitType.Absolute);
                        // Each check reads the label's text as it is now, so text from the markup
                        // or from an earlier call keeps its row open. For example, if only blocks
                        // 1 and 3 arrived and the other labels were empty, rows[1] and rows[3] get
                        // zero height.
                        if (string.IsNullOrEmpty(objs[1].Text)) rows[1].Height = new GridLength(0, GridUnitType.Absolute);
                        if (string.IsNullOrEmpty(objs[2].Text)) rows[2].Height = new GridLength(0, GridUnitType.Absolute);
                        if (string.IsNullOrEmpty(objs[3].Text)) rows[3].Height = new GridLength(0, GridUnitType.Absolute);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Toggles a section built from server data and redraws its header with "-" when the grid
        /// is open and "+" when it is closed. The upper-cased header name is padded with fifteen
        /// spaces, matching the headers built in Check4ExtraFromWeb.
        /// </summary>
        protected void OnClickExtra(Grid _ggnotes, Label _llnotes, string name)
        { 
            name += "               ";
            _ggnotes.IsVisible = !_ggnotes.IsVisible;
            _llnotes.Text = (_ggnotes.IsVisible ? "  -  " : "  +  ") + name;
        }

        /// <summary>
        /// Runs when the page is given a size. It stores the new size and orientation only when
        /// either dimension changed, but calls ShowColumnsInLandscape on every pass.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height); //must be called

            string detected;
            // A width equal to the height counts as portrait.
            if (width > height)
                detected = "Landscape";
            else
                detected = "Portrait";
            // This text is used only for the alert shown when App.IsAssert is set.
            detected = $"OnSizeAllocated() {detected}";

            // Comparing with the stored size skips the alert and the orientation update when the
            // page is laid out again at the same size.
            if (_width != width || _height != height)
            {
                _width = width;
                _height = height;
                if (App.IsAssert) DependencyService.Get<IMessage>().ShortAlert(detected);
                if (width > height)
                {
                    _orientation = "Landscape";
                }
                else
                {
                    _orientation = "Portrait";
                }
            }
            // Called even when the size has not changed, so the landscape columns are reapplied on
            // every allocation.
            ShowColumnsInLandscape();
        }


    }
}
