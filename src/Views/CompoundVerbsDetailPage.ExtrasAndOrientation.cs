/*
 * Fetches extra notes for the compound-verbs detail page from a web endpoint and lays them out,
 * and switches the page between portrait and landscape layouts. Check4ExtraFromWeb posts install,
 * device and preference data, turns the JSON reply into ExCounter entries, fills four grammar
 * labels from entries named "KG", and builds collapsible header sections in idpslo from the rest.
 * Each header label toggles its section through OnClickExtra. OnSizeAllocated records the size and
 * derives _orientation, which ShowColumnsInLandscape then reads to set the stack direction, title
 * and subtitle.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using veldeTec.ViewModels;
using veldeTec.Models;
using veldeTec.Services;
using Xamarin.Essentials;
using DeviceInfo = Xamarin.Essentials.DeviceInfo;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json;

namespace veldeTec.Views
{
    public partial class CompoundVerbsDetailPage : ContentPage
    {
        /// <summary>
        /// Being async void, callers cannot await it or see its exceptions; nothing happens without
        /// internet access, and any exception is swallowed by the empty catch, leaving whatever
        /// labels and sections were already added.
        /// </summary>
        async void Check4ExtraFromWeb(string appUid, string mode, string Version, string gplaystr)
        {
            var current = Connectivity.NetworkAccess;
            try
            {
                if (current == NetworkAccess.Internet)
                {
                    string url = Xamarin.Essentials.Preferences.Get("comrentetecivEs1_uriServer", "https://www.rentetec.net/");
                    url += "com.rentetec.SpanishVerbsRef/";
                    url += "_readTableEx.php";

                    // When no install stamp is stored, the current time is used, and it is sent as
                    // text in yyyy-MM-dd HH:mm:ss form; the last-update value below works the same
                    // way.
                    DateTime comrentetecivEsDBStamp = Xamarin.Essentials.Preferences.Get("comrentetecivEs1InitDbDate", DateTime.Now);
                    string comrentetecivEsDBStamp_str = string.Format("{0:yyyy-MM-dd HH:mm:ss}", comrentetecivEsDBStamp);

                    DateTime lastUpdate = Xamarin.Essentials.Preferences.Get("comrentetecivEs1UpdateLastDate", DateTime.Now);
                    string lastUpdateText = string.Format("{0:yyyy-MM-dd HH:mm:ss}", lastUpdate);

                    // Append to dataString info if unlocked D or not
                    string _readTable3Format = Xamarin.Essentials.Preferences.Get("comrentetecivEs1_IsUnlockDictDe", false) ? "de" : "";

                    // Append Tap Selected at the end of the dataString
                    string callerSearch = App.pageCallerSearch;
                    // With gplaystr "x", an unlocked flag and caller "c", this gives "x de c";
                    // without the unlock it gives "x  c" with two spaces.
                    gplaystr = gplaystr + " " + _readTable3Format + " " + callerSearch;


                    HttpClient client = new HttpClient();
                    Dictionary<string, string> postData =
                    new Dictionary<string, string>
                    {
                            {"InstallVersion", Version},
                            {"IsUpdate",  "c4ex"},
                            {"mode",  mode},
                            {"InstallDate",  comrentetecivEsDBStamp_str},
                            {"appUid",  appUid},


                            {"rcount",  App.pageCaller},

                            {"AppInfoName",  AppInfo.Name},
                            {"AppInfoPackageName",  AppInfo.PackageName},
                            {"AppInfoVersion",  AppInfo.VersionString},
                            {"AppInfoBuildString",  AppInfo.BuildString},
                            {"Name",  DeviceInfo.Name},
                            { "DeviceType", DeviceInfo.DeviceType.ToString() },
                            { "Platform", DeviceInfo.Platform.ToString() },
                            { "Version", DeviceInfo.VersionString },
                            { "Idiom", DeviceInfo.Idiom.ToString() },
                            { "Model", DeviceInfo.Model },
                            { "Manufacturer", DeviceInfo.Manufacturer },
                            {"LastUpdate", lastUpdateText},
                            {"gplaystr",   gplaystr},
                    };
                    var content = new FormUrlEncodedContent(postData);
                    // The body is read before the status is checked, so even a failed response is
                    // read in full.
                    var response = await client.PostAsync(url, content);
                    var result = await response.Content.ReadAsStringAsync();
                    // A 406 is logged here and then also fails the non-OK check below, so it
                    // returns as well.
                    if (response.StatusCode == HttpStatusCode.NotAcceptable)//406
                    {
                        Console.Out.WriteLine("NotAcceptable: Server returned status code: {0}", response.StatusCode);

                    }
                    if (response.StatusCode != HttpStatusCode.OK)//200
                    {
                        Console.Out.WriteLine("Check4ExtraFromWeb(): Error fetching data. Server returned status code: {0}", response.StatusCode);
                        return;
                    }

                    if (string.IsNullOrWhiteSpace(result))
                    {
                        Console.Out.WriteLine("Check4ExtraFromWeb(): Response contained empty body... // " + result + " //");
                        return;
                    }


                    // Entries are copied field by field into new ExCounter objects and appended to
                    // exCounter, so anything already in that list stays in front of the new
                    // entries.
                    var fetchedEntries = JsonConvert.DeserializeObject<List<ExCounter>>(result);

                    foreach (ExCounter item in fetchedEntries)
                    {
                        ExCounter entry = new ExCounter();
                        entry.id = item.id;
                        entry.Lang = item.Lang;
                        entry.Name = item.Name;
                        entry.Inf = item.Inf;
                        entry.Header = item.Header;
                        entry.Title = item.Title;
                        entry.Subtitle = item.Subtitle;
                        entry.Text = item.Text;
                        entry.Block = item.Block;
                        entry.Textlen = item.Textlen;

                        exCounter.Add(entry);
                    }

                    Console.Out.WriteLine("Response Body: \r\n {0}", content);

                    // ggnotes starts as a visible grid that is never added under a header, so
                    // entries before the first header change, including an empty Header that
                    // matches the initial "", land in it directly.
                    string currentHeader = "";
                    Grid ggnotes = new Grid();
                    int row = 0;
                    int col = 0;
                    // This walks the whole exCounter list, not only fetchedEntries. Example:
                    // headers "A", "A", "B" give label A with a grid holding rows 0 and 1, then
                    // label B with a grid holding row 0.
                    foreach (ExCounter exc in exCounter)
                    {
                        if (exc.Name == "KG")
                        {
                            // Blocks "1" to "4" fill one grammar label each, and any other block
                            // value overwrites the first label with a "! " prefix, so the last
                            // such entry wins.
                            switch (exc.Block)
                            {
                                case "1":
                                lbgrammar.Text = exc.Text;
                                break;
                                case "2":
                                lbgrammar1.Text = exc.Text;
                                break;
                                case "3":
                                    lbgrammar2.Text = exc.Text;
                                    break;
                                case "4":
                                    lbgrammar3.Text = exc.Text;
                                    break;
                                default:
                                lbgrammar.Text = "! " + exc.Text;
                                    break;
                            }

                            // KG entries feed only the grammar labels and never start a section or
                            // add a row.
                            continue;
                        }

                        // A null Header throws on ToUpper and ends up in the catch.
                        if (currentHeader != exc.Header && exc.Name != "TG")
                        {
                            currentHeader = exc.Header;

                            Label _llnotes = new Label
                            {
                                Text = "  +  " + exc.Header.ToUpper(),
                                BackgroundColor = Color.FromHex("#2a2a2a"),
                                TextColor = Color.White,
                                FontSize = 16,
                            };

                            // Each section starts hidden, and only its header label is visible
                            // until it is tapped.
                            Grid _ggnotes = new Grid
                            {
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.Fill,

                                Padding = new Thickness(10, 0, 10, 0),
                                Margin = new Thickness(0, 0, 0, 0),
                                IsVisible = false, //true:visible  false:notvisible

                            };
                            _ggnotes.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                            // The foreach variable is fresh on each pass, so the lambda keeps this
                            // entry's header text.
                            _llnotes.GestureRecognizers.Add(new TapGestureRecognizer()
                            {
                                Command = new Command(() => OnClickExtra(_ggnotes, _llnotes, exc.Header.ToUpper()))

                            });


                            // Rows restart at 0 for each new section grid, while col stays 0
                            // throughout.
                            row = 0;
                            idpslo.Children.Add(_llnotes);
                            ggnotes = _ggnotes;
                        }


                        if (exc.Name != "TG")
                        {
                            string text = exc.Text;
                            // Blank texts add no row, but the current grid is still added to
                            // idpslo below.
                            if (!string.IsNullOrWhiteSpace(text))
                            {
                                ggnotes.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                                ggnotes.Children.Add(new Label
                                {
                                    Text = text,
                                    Margin = new Thickness(0, 2, 0, 2),
                                    FontSize = 16,
                                    HorizontalOptions = LayoutOptions.StartAndExpand,
                                    LineBreakMode = LineBreakMode.WordWrap
                                }, col, row++);

                            }

                            idpslo.Children.Add(ggnotes);

                        }
                    }

                    // Grammar rows whose label stayed empty collapse to zero height, but only when
                    // at least one entry exists; with an empty list the rows keep their height.
                    if (exCounter.Count > 0)
                    {

                        idpslo.Children.Add(new Label
                        {
                            Text = "",
                            Margin = new Thickness(0, 2, 0, 2),
                            FontSize = 14
                        });

                        if (string.IsNullOrEmpty(lbgrammar.Text))
                        {
                            gvR0.Height = new GridLength(0, GridUnitType.Absolute);
                        }
                        if (string.IsNullOrEmpty(lbgrammar1.Text))
                        {
                            gvR1.Height = new GridLength(0, GridUnitType.Absolute);
                        }
                        if (string.IsNullOrEmpty(lbgrammar2.Text))
                        {
                            gvR2.Height = new GridLength(0, GridUnitType.Absolute);
                        }
                        if (string.IsNullOrEmpty(lbgrammar3.Text))
                        {
                            gvR3.Height = new GridLength(0, GridUnitType.Absolute);
                        }


                    }

                }
            }
            catch
            {

            }
        }



        /// <summary>
        /// Called from a header's tap command; for example, the hidden section "VERBS" becomes
        /// visible and its label reads "  -  VERBS", and a second tap turns it back to "  +
        /// VERBS".
        /// </summary>
        protected void OnClickExtra(Grid _ggnotes, Label _llnotes, string name)
        {
            _ggnotes.IsVisible = !_ggnotes.IsVisible;

            _llnotes.Text = (_ggnotes.IsVisible ? "  -  " : "  +  ") + name;
        }


        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Width greater than height counts as landscape, so a square size such as 500 by 500
            // counts as portrait.
            string sizeMessage = width > height ? "Landscape" : "Portrait";

            sizeMessage = "OnSizeAllocated() " + sizeMessage;

            // Size and orientation are stored only when the size changes, but the layout is
            // reapplied on every call.
            if (_width != width || _height != height)
            {
                _width = width;
                _height = height;

                if (App.IsAssert) DependencyService.Get<IMessage>().ShortAlert(sizeMessage);


                if (width > height)
                {
                    _orientation = "Landscape";
                }
                else
                {
                    _orientation = "Portrait";
                }
            }

            ShowColumnsInLandscape();
        }

        /// <summary>
        /// Any _orientation other than the two handled values, such as one not yet set, leaves
        /// everything but the stack direction untouched and stacks vertically.
        /// </summary>
        protected void ShowColumnsInLandscape()
        {
            StackOrientation newOrientation = StackOrientation.Vertical;
            switch (_orientation)
            {
                case "Portrait":
                    newOrientation = StackOrientation.Vertical;
                    idlblSubTitle.IsVisible = true;
                    // IndexOf returns -1 when there is no '+', which gives 1 here, so textStart is
                    // never -1 and that part of the test below is always true.
                    int textStart = viewModel.SubTitle.IndexOf('+') + 2;
                    // Portrait shows only GInf1 as the title and keeps idpsloG2 as it was, since
                    // only landscape sets its visibility.
                    viewModel.Title = viewModel.GInf1;

                    // The displayed subtitle is rewritten only while _isInitOrientation is false,
                    // and every '+' becomes '-'.
                    if (textStart != -1 && !_isInitOrientation)
                    {
                        _isInitOrientation = false;

                        string idlblSubTitleValue = viewModel.SubTitle;
                        idlblSubTitle.Text = idlblSubTitleValue.Replace('+', '-');
                    }
                    
                    break;
                case "Landscape":
                    newOrientation = StackOrientation.Horizontal;
                    idlblSubTitle.IsVisible = false;
                    idpsloG2.IsVisible = true;
                    // Landscape moves the subtitle into the title, for example GInf1 "ir" and
                    // subtitle "a + b" give "ir a + b", and hides the separate subtitle label.
                    viewModel.Title = viewModel.GInf1 + " " + viewModel.SubTitle;
                    idlblSubTitle.Text = viewModel.SubTitle.Replace('+', '-');
                    break;
            }

            idpsloHV.Orientation = newOrientation;
        }
    }
}
