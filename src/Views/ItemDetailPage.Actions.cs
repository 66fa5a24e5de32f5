/*
 * Handles the buttons and toolbar actions of a detail page for one verb and tense: toggling
 * optional panels, tagging favourites and notes, sharing the conjugation text, opening an online
 * dictionary, and loading extra grammar notes from a web service into the layout. Favourites,
 * history and notes are Item rows stored through App.serviceItems and a util helper. They are
 * matched by Inf (the verb), Name (the tense) and Type, a marker that is '1' for the favourite
 * toggle. Save_Clicked checks ShowQryResults_Favourites before it adds through LogFavourite or
 * deletes, and LogFavourite trims the oldest entries once a stored cap is passed. OnSizeAllocated
 * records the orientation that ShowColumnsInLandscape then applies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using veldeTec.Models;
using veldeTec.ViewModels;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using veldeTec.Misc;
using veldeTec.Services;
using System.Net.Mail;
using Xamarin.Essentials;
using DeviceInfo = Xamarin.Essentials.DeviceInfo;
using Newtonsoft.Json;

namespace veldeTec.Views
{
    public partial class ItemDetailPage : ContentPage
    {
        /// <summary>
        /// Shows or hides the preposition panel and swaps the header's leading "+"/"-" to match. In
        /// the non-PRO build it only shows an alert and leaves the panel as it is.
        /// </summary>
        protected void OnClickPrep()
        {
            if (!App.IsPro)
            {
                DependencyService.Get<IMessage>().LongAlert("PRO version only");
                return;
            }
            gprep.IsVisible = !gprep.IsVisible;
            lblprep.Text = gprep.IsVisible ? "  -  LA PREPOSIZIONE" : "  +  LA PREPOSIZIONE";
        }

        /// <summary>
        /// Toggles the extra conjugation column gvC0 between zero width and 5 star units. While the
        /// column is shown, both label sets shrink (14 and 16) to make room, and hiding it puts
        /// them all back to 18.
        /// </summary>
        protected void OnClickConjCol()
        {
            // A zero width means the column is currently hidden, so this branch reveals it.
            if (gvC0.Width.Value == 0)
            {
                gvC0.Width = new GridLength(5, GridUnitType.Star);
                P113l.FontSize = P213l.FontSize = P313l.FontSize = P413l.FontSize =  P513l.FontSize = P613l.FontSize= 14;
                lp1a.FontSize = lp2a.FontSize = lp3a.FontSize = lp4a.FontSize = lp5a.FontSize = lp6a.FontSize=16;
            }
            else
            {
                gvC0.Width = new GridLength(0, GridUnitType.Absolute);
                P113l.FontSize = P213l.FontSize = P313l.FontSize = P413l.FontSize = P513l.FontSize = P613l.FontSize = lp1a.FontSize = lp2a.FontSize = lp3a.FontSize = lp4a.FontSize = lp5a.FontSize = lp6a.FontSize = 18;
            }
        }

        /// <summary>
        /// Toggles the favourite state of the current verb and tense with marker '1'. If no row
        /// matches, one is added and the heart is filled. Otherwise every matching row is deleted,
        /// so any duplicates are cleared too.
        /// </summary>
        private async void Save_Clicked(object sender, EventArgs e)
        {
            Item item = new Item();
            item.Inf = viewModel.Item.Inf;
            item.Name = viewModel.Item.Name;
            item.Type = "1";
            item.LastAccess = DateTime.Now;
            string msg = "";
            // No Notes/IconNotes filter is passed here, so every marker-'1' row for this verb and
            // tense counts, whatever notes it holds.
            var items = await ShowQryResults_Favourites(item.Inf,item.Name,item.Type);
            if (items.Count == 0) {
                TagFav.Text = "❤";
                msg = "Tagged as favourite";
                // LogFavourite is async void and is not awaited, so the alert below can appear
                // before the insert and any trimming finish.
                LogFavourite(item.Inf, item.Name, item.Type);
            } else {
                TagFav.Text = "♡";
                msg = "Untagged as favourite";
                foreach (Item i in items) {
                    await App.serviceItems.DeleteItem(i);
                }
            }
            DependencyService.Get<IMessage>().ShortAlert(msg);
        }

        private async void Cancel_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

        /// <summary>
        /// Doubles each single quote so that a value with an apostrophe stays inside its quoted SQL
        /// literal. Null becomes an empty string, so the literal reads '' instead of throwing.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Builds and runs one SELECT for rows matching verb, tense and marker, ordered by Inf.
        /// When a toolbar item is given, it also sets that item's icon to a filled heart if any row
        /// matched and to an empty one if none did.
        /// </summary>
        public static async Task<List<Item>> ShowQryResults_Favourites(string searchText, string searchTense, string marker,
            ToolbarItem TagFav = null, string nameGPVerb="", string conjGPVerb = "")
        {
            string qry = "";
            string n = "";
            // The notes filter is added only when both values are non-empty. Notes must match
            // exactly, while IconNotes only has to start with conjGPVerb, because of LIKE 'x%'.
            if (!string.IsNullOrEmpty(nameGPVerb) && !string.IsNullOrEmpty(conjGPVerb))
            {
                n = " AND (Notes='" + EscapeSql(nameGPVerb) + "') AND (IconNotes LIKE '" + EscapeSql(conjGPVerb) + "%') ";
            }
            // The resulting shape is (Inf = a AND Name = b [notes filter]) AND (Type = c).
            qry = "SELECT * FROM Item WHERE " +
                " (" +
                " (" +
                "Inf = '" + EscapeSql(searchText) + "' " +
                " " +
                " AND " +
                " Name = '" + EscapeSql(searchTense) + "'" + n + " " +
                ")" + " " +
                " AND " +
                " (" +
                "Type = '" + EscapeSql(marker) + "'" +
                ")" +
                ")" +
                " ORDER BY Inf";

            List<Item> items = await App.serviceItems.GetQryResult(qry);
            if (TagFav != null)
            {
                if (items.Count == 0)
                {
                    TagFav.Text = "♡";
                }
                else
                {
                    TagFav.Text = "❤";
                }
            }
            return items;
        }

        /// <summary>
        /// Adds a history or favourite row for the verb and tense, first evicting the oldest group
        /// once the grouped count passes the cap. The cap is read from preferences and defaults to
        /// App.favP in PRO and App.favB otherwise.
        /// </summary>
        public static async void LogFavourite(string itemInf, string itemName, string marker, string nameGPVerb = "", string conjGPVerb = "")
        {
            // Rows are grouped per infinitive and tense across both markers '1' and '3', so Count
            // here is the number of distinct entries, not raw rows. Ascending by each group's latest
            // LastAccess puts the oldest group first.
            string qry = "SELECT Inf, Name, MAX(LastAccess) AS LastAccess, COUNT(*) AS Count FROM Item " +
               "WHERE " +
               " (Type = '1' OR Type = '3') " +
               " GROUP BY" +
               " Inf, Name" +
               " ORDER BY LastAccess";
            var items = await App.serviceItems.GetQryResult(qry);

            // Strictly greater: with a cap of 20, a 21st group triggers one eviction. The new row
            // is then added, so the count can stay one over the cap.
            if (items.Count > Preferences.Get("comrentetecivEs1HistFav", (App.IsPro == true) ? App.favP : App.favB))
            {
                string itemInf2Del = "", itemName2Del = "";
                DateTime itemLastAccess2Del = DateTime.Now;
                // Takes only the first row, which the ascending order makes the group with the
                // oldest latest access. If the loop body never runs, the names stay empty and the
                // delete query finds nothing.
                foreach (Item o in items)
                {
                    itemInf2Del = o.Inf;
                    itemName2Del = o.Name;
                    itemLastAccess2Del = o.LastAccess;
                    break;
                }
                // Deletes only the evicted group's rows that carry the caller's marker. The group
                // count above spanned markers '1' and '3', so rows of the other marker are kept.
                qry = "SELECT * FROM Item WHERE " +
                " Inf = '" + EscapeSql(itemInf2Del) + "' " +
                "AND " +
                " Name = '" + EscapeSql(itemName2Del) + "' " +
                "AND " +
                " Type = '" + EscapeSql(marker) + "'";
                var items2Del = await App.serviceItems.GetQryResult(qry);
                foreach (Item i in items2Del)
                {
                    await App.serviceItems.DeleteItem(i);
                }
                if (App.IsAssert)
                {
                    string msg = "FAV removed items based on LIFO: '" + itemInf2Del + "' (" + itemName2Del + ") Last on: " +
                    itemLastAccess2Del.ToString() + " (" + items.Count.ToString() + " > " +
                    Preferences.Get("comrentetecivEs1HistFav", (App.IsPro == true) ? App.favP : App.favB).ToString() + ")";
                    DependencyService.Get<IMessage>().LongAlert(msg);
                }
            }

            // Builds the new row with the current time, so it sorts as the newest group in later
            // eviction queries.
            var item0 = new Item();
            item0.Inf = itemInf;
            item0.Name = itemName;
            item0.Type = marker;
            item0.LastAccess = DateTime.Now;
            item0.Notes = nameGPVerb;
            item0.IconNotes = conjGPVerb;
            // For marker '3', the GERUNDIO and PARTICIPIO tenses override Notes with a fixed code.
            // Any nameGPVerb passed in is replaced for these two tenses.
            if (marker == "3")
            {
                if (itemName == "GERUNDIO") {
                    item0.Notes = "G0";
                }
                if (itemName == "PARTICIPIO") {
                    item0.Notes = "P0";
                }
            }
            await App.serviceItems.AddNewItem(item0);
        }

        //Share
        private async void CopyShare_Clicked(object sender, EventArgs e)
        {
            // Builds one plain-text summary of the current conjugation and sends it to the
            // clipboard, the share sheet or an email. The toolbar item's Text picks the action.
            string msg = "";
            ToolbarItem item = (ToolbarItem)sender;
            
            string p1 = viewModel.p1to6[0]+"\n", p2 = viewModel.p1to6[1] + "\n", p3 = viewModel.p1to6[2] + "\n", 
                p4 = viewModel.p1to6[3] + "\n", p5 = viewModel.p1to6[4] + "\n", p6 = viewModel.p1to6[5] + "\n";
            // Gerund and participle have a single form, so only the first of the six person lines
            // is kept.
            if (viewModel.Item.Name == "GERUNDIO" || viewModel.Item.Name == "PARTICIPIO"){
                p2 = ""; p3 = ""; p4 = ""; p5 = ""; p6 = "";
            }

            string strG = "\nGERUNDIO\n" + viewModel.GGerundio1 + "\n";
            string strP = "\nPARTICIPIO\n" + viewModel.GParticipio1 + "\n";
            // The section for the tense being shown is left out so it is not printed twice. The
            // participle case still keeps one newline so the text ends with a line break.
            if (viewModel.Item.Name == "GERUNDIO") {strG = "";}
            if (viewModel.Item.Name == "PARTICIPIO") {strP = "\n";}

            string api = "http://www.rentetec.example\n" + AppInfo.Name + " " + AppInfo.VersionString + "\n";
            string s = api + "\nINFINITIVO\n" + viewModel.Item.Inf + "\n\n"
                + viewModel.Item.Name + "\n" + p1 + p2 + p3 + p4 + p5 + p6
                +strG+strP;
            // The dictionary meaning is appended only in the PRO build.
            if (App.IsPro){
                s = s + "\nIL SIGNIFICATO\n" + viewModel.GDict + "\n";
            }

            // Matching is on the exact visible label. A toolbar item with any other text does
            // nothing, and the alert then shows an empty message.
            switch (item.Text)
            {
                case "Copy to clipboard": {
                    msg = "Copied to clipboard";
                    await Clipboard.SetTextAsync(s);
        			break;
                }
                case "Share": {
                    msg = "Ready to share";
                    await Share.RequestAsync(s);
        			break;
                }
                case "Email": {
                    msg = "Ready to email";
                    try
                    {
                        // The recipient list holds one empty entry, so the user fills in the
                        // address in the mail app. The subject combines the header text and the
                        // infinitive.
                        var message = new EmailMessage
                        {
                            Subject = api + " " + viewModel.Item.Inf,
                            Body = s,
                            To = new List<string>() { "" }, 
                        };
                        await Email.ComposeAsync(message);
                    }
                    catch (FeatureNotSupportedException fbsEx)
                    {
                        msg = fbsEx.ToString() + " - Email is not supported on this device";
                    }
                    catch (Exception ex)
                    {
                        msg = ex.ToString() + " - Unknown error: Email failed.";
                    }
                    break;
                }
        	}
            DependencyService.Get<IMessage>().ShortAlert(msg);
        }

        //MD
        protected void OnClickMDictDE() {
            Device.OpenUri(new Uri("http://" + App.webDictUri.Keys.ElementAt(0) + "/" + App.webDictUri.Values.ElementAt(0) + viewModel.Item.Inf));
        }
        /// <summary>
        /// All four language handlers go to the same first dictionary entry via OnClickMDictDE.
        /// </summary>
        protected void OnClickMDictES() {
            OnClickMDictDE();
        }
        protected void OnClickMDictFR() {
            OnClickMDictDE();
        }
        protected void OnClickMDictPT() {
            OnClickMDictDE();
        }

        /// <summary>
        /// Posts app and device details to a server and fills the page with the extra notes it
        /// returns. Entries for this tense with header "LA GRAMMATICA" go into the four grammar
        /// labels, and the rest become collapsible sections added to idpslo. Network or parse
        /// failures inside the try are swallowed.
        /// </summary>
        private async void Check4ExtraFromWeb(string appUid,string mode,string Version, string gplaystr) {
            // gplaystr must have at least two space-separated words: the second is the tense code.
            // This runs before the try, so a shorter string throws out of this async void method.
            string[] words = gplaystr.Split( ' ' );
            string tenseCode = words[1];

  		//Make ckeck only if connected with network
  		var current = Connectivity.NetworkAccess;
  		try {
  		  // Without internet access the method does nothing and the page keeps its default grammar
  		  // rows.
  		  if (current == NetworkAccess.Internet) {

            // The server base comes from preferences, with a fixed default, and the app folder and
            // script name are appended to it.
            string serverUri = Preferences.Get("comrentetecivEs1_uriServer", "https://www.rentetec.example/");
            string fullappName = "com.rentetec.SpanishVerbsRef/";
            string petTable = "_readTableEx.php";
            serverUri = serverUri + fullappName + petTable;
            DateTime dt_InstallDate = Preferences.Get("comrentetecivEs1InitDbDate",DateTime.Now);
            string InstallDate = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dt_InstallDate);
            DateTime dt_LastUpdate = Preferences.Get("comrentetecivEs1UpdateLastDate",DateTime.Now);
            string LastUpdate = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dt_LastUpdate);
            string isUnlockDe = Preferences.Get("comrentetecivEs1_IsUnlockDictDe",false) ? "de" : "";
            string rcnt = App.pageCallerSearch;
            // Appended after tenseCode was read, so these extra words do not change the tense match.
            gplaystr = gplaystr + " " + isUnlockDe + " " + rcnt; 

			var httpClient = new HttpClient();
			// Sent as form-encoded fields. Dates use the yyyy-MM-dd HH:mm:ss format, and stored
			// dates that are missing default to now.
			var values = new Dictionary<string, string> {
                { "InstallVersion", Version },
                { "IsUpdate", "c4ex" },
                { "mode", mode },
                { "InstallDate", InstallDate },
                { "appUid", appUid },
                { "rcount", App.pageCaller }, //Shows App caller
                { "AppInfoName", AppInfo.Name }, 
                { "AppInfoPackageName", AppInfo.PackageName }, 
                { "AppInfoVersion", AppInfo.VersionString }, 
                { "AppInfoBuildString", AppInfo.BuildString }, 
                { "Name", DeviceInfo.Name }, 
                { "DeviceType", DeviceInfo.DeviceType.ToString() }, 
                { "Platform", DeviceInfo.Platform.ToString() }, 
                { "Version", DeviceInfo.VersionString }, 
                { "Idiom", DeviceInfo.Idiom.ToString() }, 
                { "Model", DeviceInfo.Model }, 
                { "Manufacturer", DeviceInfo.Manufacturer },
                { "LastUpdate", LastUpdate },
                { "gplaystr", gplaystr }
            };
			var content = new FormUrlEncodedContent(values);
			var response = await httpClient.PostAsync(serverUri, content);
			var responseString = await response.Content.ReadAsStringAsync();
			if(response.StatusCode == System.Net.HttpStatusCode.NotAcceptable) {
			   //Content-type not correctly set
			   Console.Out.WriteLine("NotAcceptable: Server returned status code: {0}", response.StatusCode);
			} 
			// Any status other than 200 ends the method with no UI change. The NotAcceptable case
			// above is only logged first, then exits here as well.
			if(response.StatusCode != System.Net.HttpStatusCode.OK) {
				Console.Out.WriteLine("Check4ExtraFromWeb(): Error fetching data. Server returned status code: {0}", response.StatusCode);
				return;    
			}         
			//Data could be empty
			//So to avoid JsonConvert.DeserializeObject to fail we will test 1st
			if (string.IsNullOrWhiteSpace(responseString)) {
				Console.Out.WriteLine("Check4ExtraFromWeb(): Response contained empty body... // "+responseString+" //");
				return;
			} else {
				// Each fetched entry is copied field by field into a new ExCounter and appended to
				// the exCounter collection, which the loop below then walks.
				var fetchedEntries = JsonConvert.DeserializeObject<List<ExCounter>>(responseString);
				foreach(var i in fetchedEntries)
				{
					ExCounter user = new ExCounter();
					user.id = i.id;
					user.Lang = i.Lang;
					user.Name = i.Name;
					user.Inf = i.Inf;
					user.Header = i.Header;
					user.Title = i.Title;
					user.Subtitle = i.Subtitle;
					user.Text = i.Text;
					user.Block = i.Block;
					user.Textlen = i.Textlen;
					exCounter.Add(user);
				}	
				Console.Out.WriteLine("Response Body: \r\n {0}", content);
				//List to grid loop
				string header =""; //switch header
				Grid aux = new Grid(); 
				int c = 0, r = 1, cntr=1;
				// Walks the entries in the server's order. A new section starts whenever the
				// header differs from the previous entry's, so entries sharing a header are
				// expected to arrive together.
				foreach (ExCounter exc in exCounter) {
					// Grammar entries for the current tense fill labels by Block "1" to "4". Any
					// other block overwrites the first label with a "! " prefix. These entries
					// never join a section.
					if (exc.Name == tenseCode && exc.Header == "LA GRAMMATICA") {
						switch (exc.Block) {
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
								lbgrammar.Text =  "! "+ exc.Text;
								break;
						} 
						continue;
					}
                    // Entries named "KG" never open a new section. They are laid out into whatever
                    // grid aux currently holds.
                    if (header != exc.Header && exc.Name != "KG") {
						header = exc.Header;
						var _llnotes = new Label { Text = ("  +  " + exc.Header.ToUpper()), BackgroundColor = Color.FromHex("#2a2a2a"), TextColor = Color.White, FontSize = 16 };
				   		// Each section's grid starts hidden. Tapping the header label calls
				   		// OnClickExtra, which toggles it and swaps the "+"/"-" prefix.
				   		var _ggnotes = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Fill, Padding = new Thickness(10, 0, 10, 0), Margin = new Thickness(0, 0, 0, 0), IsVisible = false };
						_ggnotes.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
						_llnotes.GestureRecognizers.Add(new TapGestureRecognizer {Command = new Command(() => OnClickExtra(_ggnotes,_llnotes,exc.Header.ToUpper()))});
						r = 1; cntr = 1; //Reset for new header
						idpslo.Children.Add(_llnotes);
                        aux = _ggnotes;
					}
					string noteText = exc.Text;
					if (!string.IsNullOrWhiteSpace(noteText)) {
						////Title
						Label titleLabel = new Label();
						// Only titled entries get numbers, and the numbers restart at 1 with each
						// new header. Row r advances once per label added, so titles, subtitles
						// and texts stack in one column.
						if (!string.IsNullOrWhiteSpace(exc.Title)) {
						    aux.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
							titleLabel = new Label {Text = cntr+". "+exc.Title, Margin = new Thickness(0, 2, 0, 2), FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)), HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.WordWrap};
							aux.Children.Add(titleLabel, c, r++);
							cntr++;
						}
						// A subtitle counts only if there is also a title. One that starts with
						// "http" becomes a tap target on the title, marked with " ☁". Any other
						// subtitle gets its own row.
						if (!string.IsNullOrWhiteSpace(exc.Subtitle) && !string.IsNullOrWhiteSpace(exc.Title)) {
							string url = exc.Subtitle;
							bool isUrl = url.StartsWith("http");
							//url
							if (isUrl) {
								titleLabel.Text += " ☁";
								titleLabel.GestureRecognizers.Add(new TapGestureRecognizer {Command = new Command(() => Device.OpenUri(new Uri(url))) });
							}
							else {
								aux.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
							    aux.Children.Add(new Label {Text = exc.Subtitle, Margin = new Thickness(0, 2, 0, 2), FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)), HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.WordWrap}, c, r++);
							}
						}
						////Text
						aux.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
						aux.Children.Add(new Label {Text = noteText, Margin = new Thickness(0, 2, 0, 2), FontSize = 16, HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.WordWrap}, c, r++);
					}
					idpslo.Children.Add(aux);
				}
				// After content arrives, each grammar label that is still empty has its grid row
				// collapsed to zero height, so only filled blocks take up space.
				if (exCounter.Count > 0) {
					idpslo.Children.Add(new Label { Text = "", Margin = new Thickness(0, 2, 0, 2), FontSize = 14 });
					if (string.IsNullOrEmpty(lbgrammar.Text)){
						gvR0.Height = new GridLength(0, GridUnitType.Absolute);
					}
					if (string.IsNullOrEmpty(lbgrammar1.Text)){
						gvR1.Height = new GridLength(0, GridUnitType.Absolute);
					}
					if (string.IsNullOrEmpty(lbgrammar2.Text)){
						gvR2.Height = new GridLength(0, GridUnitType.Absolute);
					}
					if (string.IsNullOrEmpty(lbgrammar3.Text)){
						gvR3.Height = new GridLength(0, GridUnitType.Absolute);
					}
				}
			}
  		  } //net
  		} catch { } //DO not wanna interrupt user flow
    }//end

    /// <summary>
    /// Shows or hides a section grid built in Check4ExtraFromWeb and sets its header to "-" when
    /// open and "+" when closed.
    /// </summary>
    protected void OnClickExtra(Grid _ggnotes, Label _llnotes, string name)
    {
        _ggnotes.IsVisible = !_ggnotes.IsVisible;
        _llnotes.Text = _ggnotes.IsVisible ? "  -  " + name : "  +  " + name;
    }


        /// <summary>
        /// Records the page size and derives the orientation from it, then reapplies the layout on
        /// every call.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            string sizeMessage = (width > height) ? "Landscape" : "Portrait";
            sizeMessage = "OnSizeAllocated() " + sizeMessage;
            // The orientation is recomputed only when the size actually changes. The debug alert
            // fires at most once per new size.
            if ((_width != width || _height != height)){
                _width = width;
                _height = height;
                if(App.IsAssert){
                    DependencyService.Get<IMessage>().ShortAlert(sizeMessage);
                }
                // A square page (width equal to height) counts as Portrait.
                if (width > height) {
                    _orientation = "Landscape";
                }
                else {
                    _orientation = "Portrait";
                }
            }
            ShowColumnsInLandscape(); //Need here in case user has changed orientation
        }

        /// <summary>
        /// Applies the stored orientation: a vertical stack with a separate subtitle label in
        /// Portrait, or a horizontal stack with the subtitle folded into the page title in
        /// Landscape. Any other _orientation value only sets the stack to Vertical.
        /// </summary>
        protected void ShowColumnsInLandscape() {
            var newOrientation = StackOrientation.Vertical;
            switch (_orientation)
            {
                case "Portrait":
                    newOrientation = StackOrientation.Vertical;
                    idlblSubTitle.IsVisible = true;
                    int index = viewModel.SubTitle.IndexOf('+') + 2;
                    viewModel.Title = viewModel.GInf1;
                    // The subtitle text is rewritten with "-" in place of "+" only when
                    // _isInitOrientation is false.
                    if (index != -1 && _isInitOrientation == false)
                    {
    					_isInitOrientation = false;
                        string s = viewModel.SubTitle;
                        idlblSubTitle.Text = s.Replace('+', '-');
                    }
                break;
                // Landscape also always shows idpsloG2, and the subtitle label gets the same "+"
                // to "-" rewrite even though it is hidden.
                case "Landscape":    
                    newOrientation = StackOrientation.Horizontal;
                    idlblSubTitle.IsVisible = false;
                    idpsloG2.IsVisible = true;
                    viewModel.Title = viewModel.GInf1 + " " + viewModel.SubTitle; //Weird but efficient!
                    idlblSubTitle.Text = (viewModel.SubTitle).Replace('+', '-');
            break;
            }
            idpsloHV.Orientation = newOrientation;
        }

        /// <summary>
        /// Edits the personal note for the current verb and tense through an input dialog, then
        /// saves, leaves or cancels it and reports the result in a short alert.
        /// </summary>
        private async void Save_ClickedNote(object sender, EventArgs e)
        {
            util Util = new util();
            var items = await Util.GetNotes(viewModel.GInf1, viewModel.Item.Name);
            Item item1 = new Item();
            // Only the first stored note row is used. If there is none, item1 keeps its defaults,
            // so the dialog gets a default date and a null note.
            foreach (Item i in items)
            {
                item1.Inf = i.Inf;
                item1.Name = i.Name;
                item1.Type = i.Type;
                item1.LastAccess = i.LastAccess;
                item1.Notes = i.Notes;
                break;
            }

            string s = await util.InputBox(Navigation, item1.LastAccess, viewModel.GInf1, viewModel.Item.Name, item1.Notes);
            string msg = s;
            bool skipSave = true;
            // skipSave == false means save. Clearing an existing note saves the blank input, while
            // blank input over no note, or a cancel, saves nothing.
            if (string.IsNullOrEmpty(s) || string.IsNullOrEmpty(s.Trim()))
            {
                if (string.IsNullOrEmpty(item1.Notes) || string.IsNullOrEmpty(item1.Notes.Trim()))
                {
                    msg = "(no change)";
                }
                else
                {
                    if (s == item1.Notes.Trim())
                    {
                        msg = "(data not changed)";
                    }
                    else
                    {
                        msg = "(... => blank)";
                        skipSave = false;
                    }
                }
            }
            else
            {
                s = s.Trim();
                // This exact text from the dialog is treated as a cancel: nothing is saved and the
                // alert says "Cancelled".
                if (s == "{{-1}}")
                {
                    msg = "Cancelled";
                }
                else
                {
                    skipSave = false;
                }
            }
            // The extra check stops the cancel text from being saved as a note. The debug build
            // echoes the saved text in the alert.
            if (skipSave == false && s != "{{-1}}") //Save it
            {
                Util.SaveNotes(viewModel.GInf1, viewModel.Item.Name, s);
                msg = "Saved";
                if(App.IsAssert){
                   msg = "Saved '" + s + "'";
                }
            }

            DependencyService.Get<IMessage>().ShortAlert(msg);
        }


        /// <summary>
        /// Loads the history rows for a verb, tense and marker, with marker defaulting to "0", and
        /// shows a view count in the status bar.
        /// </summary>
        async Task GetHistory(string searchText, string tense, string marker = "0")
        {
            util Util = new util();
            var items = await Util.GetHistory(searchText, tense, marker);
            var i = 1;
            // Each row overwrites the status text, so the last row's Count is what stays shown.
            // With no rows, the status bar is left unchanged.
            foreach (Item item in items)
            {
                statusBar.Text = String.Format("Views: {0}", item.Count);
                if(App.IsAssert){
                    statusBar.Text = String.Format("Views: {0} H: {1}", item.Count, i);
                }
                i++;
            }
        }
    }
}
