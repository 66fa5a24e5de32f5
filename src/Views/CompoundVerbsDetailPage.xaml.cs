/*
 * Code-behind for a page that shows one compound tense of a verb and lets the user favourite,
 * copy, share or email it. The constructor hands labels to the view model, starts a favourite
 * lookup, styles the gerund and participle labels, wires tap handlers that collapse or expand
 * sections, and fills the dictionary grid from viewModel.mDict, matching each entry by position to
 * an unlocked language. It ends by calling Check4ExtraFromWeb with the language, a tense code and
 * viewModel.GInf1. Favourites are rows of Type "1" in App.serviceItems. ShowQryResults_Favourites
 * both queries them and sets the TagFav glyph; Save_Clicked uses that result to toggle, and
 * LogFavourite trims the oldest group before adding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using veldeTec.ViewModels;
using veldeTec.Models;
using veldeTec.Services;
using System.Threading.Tasks;

namespace veldeTec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompoundVerbsDetailPage : ContentPage
    {
	double _width      = 0;
	double _height     = 0;
	string _orientation = "Portrait";
	bool _isInitOrientation = false;

	CompoundVerbsDetailViewModel viewModel;
      	/// <summary>
      	/// Holds the infinitive from lbGInf with every '-' removed; it is appended to the
      	/// dictionary URL in OnClickMDictDE.
      	/// </summary>
      	private string mInf = "";

	public List<ExCounter> exCounter = new List<ExCounter>();

	public Command LoadItemsCommand { get; set; }

	public CompoundVerbsDetailPage(CompoundVerbsDetailViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = this.viewModel = viewModel;
		lbl.Text = "TIP: Tap row/column for extras";

		// The nine labels are added in this fixed order, so their position in lLabels depends on
		// it.
		viewModel.lLabels.Add(linf);
		viewModel.lLabels.Add(lg);
		viewModel.lLabels.Add(lp);
		viewModel.lLabels.Add(lp1);
		viewModel.lLabels.Add(lp2);
		viewModel.lLabels.Add(lp3);
		viewModel.lLabels.Add(lp4);
		viewModel.lLabels.Add(lp5);
		viewModel.lLabels.Add(lp6);

		// Execute starts the async query without awaiting it, so the constructor carries on and
		// TagFav is set whenever the query completes.
		LoadItemsCommand = new Command(async () => { await ShowQryResults_Favourites(this.viewModel.Item.Inf, this.viewModel.Item.Name, "1"); });
		LoadItemsCommand.Execute(null);

		// A leading '!' marks text to show as italic blue at size 16 without the marker, so "!abc"
		// displays as "abc". Text must be non-empty here because Text[0] is read.
		if (lbGGerundio.Text[0] == '!') { string s = lbGGerundio.Text.Substring(1); lbGGerundio.FormattedText = new FormattedString { Spans = { new Span { Text = s, FontSize = 16, FontAttributes = FontAttributes.Italic, ForegroundColor = Color.Blue } } }; }
		if (lbGParticipio.Text[0] == '!') { string s = lbGParticipio.Text.Substring(1); lbGParticipio.FormattedText = new FormattedString { Spans = { new Span { Text = s, FontSize = 16, FontAttributes = FontAttributes.Italic, ForegroundColor = Color.Blue } } }; }

        	idlblSubTitle.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(() => { OnClickSubTitle(); }) });
        	ldict        .GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(() => { OnClickDict();     }) });
        	lgrammar     .GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(() => { OnClickGrammar();  }) });
        	laux         .GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(() => { OnClickAux();      }) });

		// The preference defaults to true; only an explicit false starts the auxiliary section
		// hidden with a "+" header.
		if (!Preferences.Get("comrentetecivEs1_IsVosotros", true)) { gaux.IsVisible = false; laux.Text = gaux.IsVisible ? "  -  L' AUSILIARIO" : "  +  L' AUSILIARIO"; }

		// Tapping any of the six labels runs the same handler, so the pronoun column is shown or
		// hidden as a whole.
		lp1a.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(() => { OnClickConjCol(); }) });
		lp2a.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(() => { OnClickConjCol(); }) });
		lp3a.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(() => { OnClickConjCol(); }) });
		lp4a.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(() => { OnClickConjCol(); }) });
		lp5a.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(() => { OnClickConjCol(); }) });
		lp6a.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(() => { OnClickConjCol(); }) });

		if (!Preferences.Get("comrentetecivEs1_IsPrepo", true)) { gdict.IsVisible = false; ldict.Text = gdict.IsVisible ? "  -  IL SIGNIFICATO" : "  +  IL SIGNIFICATO"; }

		// The grammar section always starts collapsed, whatever was saved.
		ggrammar.IsVisible = false; lgrammar.Text = ggrammar.IsVisible ? "  -  LA GRAMMATICA" : "  +  LA GRAMMATICA";

		int c = 0;
		int r = 0;

		// Codes of unlocked dictionaries are collected in the fixed order DE, FR, IT, PT. Note
		// that the Es preference adds "IT".
		List<string> lWebDict = new List<string>();
		if (Preferences.Get("comrentetecivEs1_IsUnlockDictDe", false)) { lWebDict.Add("DE"); }
		if (Preferences.Get("comrentetecivEs1_IsUnlockDictFr", false)) { lWebDict.Add("FR"); }
		if (Preferences.Get("comrentetecivEs1_IsUnlockDictEs", false)) { lWebDict.Add("IT"); }
		if (Preferences.Get("comrentetecivEs1_IsUnlockDictPt", false)) { lWebDict.Add("PT"); }

		char[] delimiterChars = { '-' };

		mInf = string.Join("", lbGInf.Text.Split(delimiterChars));

		// Entry r of mDict is paired with lWebDict[r], so mDict may not hold more entries than
		// there are unlocked dictionaries, or the lookup throws. Because ++r is used, labels go to
		// rows 1 onward. For example, with DE and PT unlocked and entries "x" and "y", "DE - x"
		// goes in row 1 and "PT - y" in row 2.
		foreach (string item in viewModel.mDict)
		{
			string s = lWebDict[r] + " - " + item;
			gdict.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

			Label l = new Label { Text = s, Margin = new Thickness(0, 2, 0, 2), FontSize = 14, HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.WordWrap };

			// An empty entry still gets a row, shown as e.g. "DE - ... ".
			if (string.IsNullOrEmpty(item)) { l.Text = l.Text + "... "; }

			// Each of the four handlers ends in OnClickMDictDE, so every row opens the same
			// address.
			switch (lWebDict[r])
			{
				case ("DE"): l.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { OnClickMDictDE(); }) }); break;
				case ("IT"): l.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { OnClickMDictES(); }) }); break;
				case ("FR"): l.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { OnClickMDictFR(); }) }); break;
				case ("PT"): l.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { OnClickMDictPT(); }) }); break;
			}

			gdict.Children.Add(l, c, ++r);
		}

		string summarySubstitution = "";
		string lang = App.Lang;
		// Tense names not listed here fall back to the code "KG".
		switch (viewModel.Item.Name)
		{
			case "IND. PASSATO PROSSIMO"     : summarySubstitution = "K1"; break;
			case "IND. TRAPASSATO PROSSIMO"  : summarySubstitution = "K3"; break;
			case "IND. TRAPASSATO REMOTO"    : summarySubstitution = "K2"; break;
			case "IND. FUTURO ANTERIORE"     : summarySubstitution = "K4" ; break;
			case "IND. CONDIZIONALE PASSATO" : summarySubstitution = "K5"; break;
			case "CONG. PASSATO"             : summarySubstitution = "K6"; break;
			case "CONG. TRAPASSATO"          : summarySubstitution = "K9"; break;
			default                          : summarySubstitution = "KG"; break;
		}

		// The package name and version form a preference key; the value stored under it, or an
		// empty string when none is stored, is what gets passed on.
		string muid                  = AppInfo.PackageName + "_" + AppInfo.VersionString;
		muid                         = Preferences.Get(muid, string.Empty);
		string CheckExtraFromWebData = "";
		string CheckExtraFromWebMark = "5";

		// The data string has the form "<lang> <code> <GInf1>", with single spaces between the
		// parts.
		CheckExtraFromWebData = lang + " " + summarySubstitution + " " + viewModel.GInf1;
		string basic = "0";
		if (App.IsPro) { basic = "1"; }
	
		Check4ExtraFromWeb(muid, CheckExtraFromWebMark, basic, CheckExtraFromWebData);
	}

	protected override void OnAppearing()
	{
		base.OnAppearing();

		// With adverts off, the banner is collapsed and the return skips the interstitial.
		if (!Preferences.Get("comrentetecivEs1_IsAdvertOn", true))
		{
			admob.MinimumHeightRequest = 0;
			admob.IsVisible = false;
			return;
		}

		DateTime now = DateTime.Now;
		// The interstitial shows when minute plus second is divisible by 3. For example, at
		// 10:20:04, 20 + 4 = 24 shows it, while at 10:20:05 the sum is 25 and it does not.
		if ((now.Minute + now.Second) % 3 == 0) { DependencyService.Get<IAdInterstitial>().ShowAd(); }
	}

	/// <summary>
	/// This toggles the favourite. The query runs first: no match means tag and log, and any
	/// matches are all deleted. Only Inf and Name of this Item are used, since LogFavourite builds
	/// its own row. LogFavourite is not awaited, so the alert can appear before the row is stored.
	/// </summary>
	async void Save_Clicked(object sender, EventArgs e)
	{
		Item item      = new Item();
		item.Inf       = viewModel.Item.Inf;
		item.Name      = viewModel.Item.Name;
		item.Type      = "1";
		item.LastAccess = DateTime.Now;

		var matches      = await ShowQryResults_Favourites(item.Inf, item.Name, "1");
		string msg = "";
		if (matches.Count == 0)
		{
			TagFav.Text = "\u2764"; msg = "Tagged as favourite";
			LogFavourite(item.Inf, item.Name);
		}
		else
		{
			TagFav.Text = "\u2661"; msg = "Untagged as favourite";
			foreach (var it in matches) { await App.serviceItems.DeleteItem(it); }
		}
		DependencyService.Get<IMessage>().ShortAlert(msg);
	}

	async void Cancel_Clicked(object sender, EventArgs e)
	{
		await Navigation.PopModalAsync();
	}

	private static string EscapeSql(string value)
	{
		// Doubling single quotes lets the value sit inside a quoted SQL literal; null becomes an
		// empty string.
		return (value ?? "").Replace("'", "''");
	}

	private async Task<List<Item>> ShowQryResults_Favourites(string searchText, string searchTense, string marker)
	{
		// Matches Inf, Name and Type exactly. As a side effect, TagFav shows a filled heart when
		// any row matches and an empty heart otherwise.
		string mQry = "SELECT * FROM Item WHERE  (  (  Inf = '" + EscapeSql(searchText) + "'  AND  Name = '" + EscapeSql(searchTense) + "'  )  AND  (  Type = '" + EscapeSql(marker) + "' )  )  ORDER BY Inf";
		List<Item> items = await App.serviceItems.GetQryResult(mQry);
		if (items.Count == 0) { TagFav.Text = "\u2661"; }
		else                  { TagFav.Text = "\u2764"; }

		return items;
	}

	private async void LogFavourite(string itemInf, string itemName)
	{
		string marker = "1"; // favourite items

		// Favourites are grouped per Inf and Name and ordered by LastAccess ascending, so the
		// first row is the oldest group.
		var mQry = "SELECT Inf, Name, LastAccess, COUNT(*) AS Count FROM Item WHERE  Type = '" + marker + "' GROUP BY Inf, Name  ORDER BY LastAccess";
		var items = await App.serviceItems.GetQryResult(mQry);
		// The limit is the stored "comrentetecivEs1HistFav" preference, or favP for pro and favB
		// for basic when unset. Only one group is trimmed per call, and the count is taken before
		// the new item is added, so after the add the total can be one above the limit.
		if (items.Count > (Preferences.Get("comrentetecivEs1HistFav", App.IsPro ? App.favP : App.favB)))
		{
			string itemInf2Del     = "";
			string itemName2Del    = "";
			DateTime itemLastAccess2Del = DateTime.Now;
			// The loop only takes the first row and stops.
			foreach (var itm in items) { itemInf2Del = itm.Inf; itemName2Del = itm.Name; itemLastAccess2Del = itm.LastAccess; break; } // use the first due to ordering
			// Every row of that oldest group is deleted, not just one.
			mQry = "SELECT * FROM Item WHERE  Inf = '" + EscapeSql(itemInf2Del) + "' AND  Name = '" + EscapeSql(itemName2Del) + "' AND  Type = '" + marker + "'";
			var matches = await App.serviceItems.GetQryResult(mQry);
			foreach (var it in matches) { await App.serviceItems.DeleteItem(it); }
			if (App.IsAssert)
			{
				string dBugs = "FAV removed items based on LIFO: '" + itemInf2Del + "' (" + itemName2Del + ") Last on: " + itemLastAccess2Del.ToString() + " (" + items.Count.ToString() + " > " + (Preferences.Get("comrentetecivEs1HistFav", App.IsPro ? App.favP : App.favB)).ToString() + ")";
				DependencyService.Get<IMessage>().LongAlert(dBugs);
            }
		}

		// ALWAYS log item
		Item item = new Item();
		item.Inf  = itemInf;
		item.Name = itemName;
		item.Type = marker; // favourite items
		item.LastAccess = DateTime.Now;
		await App.serviceItems.AddNewItem(item);
	}

 	protected void OnClickSubTitle()
	{
		// Toggles the second section and rebuilds the header as "  - " or "  + " followed by the
		// SubTitle text that starts two characters after its first '-'. For example, "A - B" has
		// '-' at index 2, so the text starts at 4 and gives "B". With no '-', IndexOf gives -1 and
		// the text starts at index 1.
		idpsloG2.IsVisible = !idpsloG2.IsVisible;
		idlblSubTitle.Text = idpsloG2.IsVisible ? "  - " : "  + ";
		int i = viewModel.SubTitle.IndexOf('-') + 2;
		string s = viewModel.SubTitle.Substring(i);
		idlblSubTitle.Text = idlblSubTitle.Text + s;

	}
	protected void OnClickDict()
	{
		gdict.IsVisible = !gdict.IsVisible;
		ldict.Text = gdict.IsVisible ? "  -  IL SIGNIFICATO" : "  +  IL SIGNIFICATO";
	}
	protected void OnClickGrammar()
	{
		ggrammar.IsVisible = !ggrammar.IsVisible;
		lgrammar.Text = ggrammar.IsVisible ? "  -  LA GRAMMATICA" : "  +  LA GRAMMATICA";
	}

	protected void OnClickConjCol()
	{
		// The column is either 0 absolute (hidden) or 5 star (shown). The tapped labels use size
		// 16 while the column shows and 18 while it is hidden.
		if (gvC0.Width.Value == 0)
		{   // Personal pronuns should be visible
			gvC0.Width = new GridLength(5, GridUnitType.Star);
			lp1a.FontSize = lp2a.FontSize = lp3a.FontSize = lp4a.FontSize = lp5a.FontSize = lp6a.FontSize = 16;
		}
		else
		{   // Personal pronuns should be hidden
			gvC0.Width = new GridLength(0, GridUnitType.Absolute);
			lp1a.FontSize = lp2a.FontSize = lp3a.FontSize = lp4a.FontSize = lp5a.FontSize = lp6a.FontSize = 18;
		}
	}

	private async void CopyShare_Clicked(object sender, EventArgs e)
	{
		string msg    = "";
		ToolbarItem toolbarItem = (ToolbarItem)sender;

		// p1to6 must hold at least six entries, or indexing throws.
		string p1 = viewModel.p1to6[0] + "\n";
		string p2 = viewModel.p1to6[1] + "\n";
		string p3 = viewModel.p1to6[2] + "\n";
		string p4 = viewModel.p1to6[3] + "\n";
		string p5 = viewModel.p1to6[4] + "\n";
		string p6 = viewModel.p1to6[5] + "\n";

		string gerundSection = "\nGERUNDIO\n" + viewModel.GGerundio   + "\n";
		string participleSection = "\nPARTICIPIO\n" + viewModel.GParticipio + "\n";

		// For GERUNDIO or PARTICIPIO only the first form line is kept. GERUNDIO also drops its own
		// section, and PARTICIPIO replaces its own with a blank line.
		if (viewModel.Item.Name == "GERUNDIO" || viewModel.Item.Name == "PARTICIPIO")
		{
			p2 = p3 = p4 = p5 = p6 = "";
		}
		if (viewModel.Item.Name == "GERUNDIO") { gerundSection = ""; }
		if (viewModel.Item.Name == "PARTICIPIO") { participleSection = "\n"; }

		string subject  = "http://www.rentetec.com\n" + AppInfo.Name + " " + AppInfo.VersionString + "\n";
		string message  = subject + "\nINFINITIVO\n" + viewModel.Item.Inf + "\n\n" + viewModel.Item.Name + "\n" + p1 + p2 + p3 + p4 + p5 + p6 + gerundSection + participleSection;

		// The action is picked by the toolbar item's text; any other text does nothing and shows
		// an empty alert.
		switch (toolbarItem.Text)
		{
			case ("Copy to clipboard"): msg = "Copied to clipboard"; await Clipboard.SetTextAsync(message); break;
			case ("Share")            : msg = "Ready to share";      await Share.RequestAsync(message);     break;
			case ("Email"):
				msg = "Ready to email";
				try
				{
					List<string> recipients  = new List<string>();
					// The recipient list holds one empty string.
					recipients.Add("");
					var emailMessage = new EmailMessage
					{
						Subject = subject + " " + viewModel.Item.Inf,
						Body    = message,
						To      = recipients
					};
					await Email.ComposeAsync(emailMessage);
				}
				catch (FeatureNotSupportedException fnsEx) { msg = fnsEx.ToString() + " - Email is not supported on this device"; }
				catch (Exception ex) { msg = ex.ToString() + " - Unknown error: Email failed."; }
				break;
		}

		DependencyService.Get<IMessage>().ShortAlert(msg);
	}

 	protected void OnClickAux()
	{
		gaux.IsVisible = !gaux.IsVisible;
		laux.Text = gaux.IsVisible ? "  -  L' AUSILIARIO" : "  +  L' AUSILIARIO";
	}

 	protected void OnClickMDictDE()
	{
            Device.OpenUri(new System.Uri("http://" + App.webDictUri.Keys.ElementAt(0) + "/" + App.webDictUri.Values.ElementAt(0) + mInf + ""));
	}
	protected void OnClickMDictES() { OnClickMDictDE(); }
	protected void OnClickMDictFR() { OnClickMDictDE(); }
	protected void OnClickMDictPT() { OnClickMDictDE(); }
}
}
