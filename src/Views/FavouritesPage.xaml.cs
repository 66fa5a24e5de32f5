/*
 * Shows the user's favourite verb-tense entries in a searchable list, sorted alphabetically or by
 * date, and opens a detail page when an entry is tapped. Typing in the search bar trims leading
 * spaces, strips wildcard and quote characters, queries the Item table and refills the view
 * model's Items collection, which the copy action later turns into clipboard text. Selecting an
 * entry runs several Counter-table queries to gather the tense rows, a model verb's rows, the
 * gerund and participle data and, for compound tenses, the auxiliary's forms, then pushes a
 * compound or a simple detail page. The sort choice lives in SortBy, is kept in preferences, and
 * drives the query order, the label caption and the copy header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using veldeTec.CustomRenderer;
using veldeTec.ViewModels;
using veldeTec.Models;
using veldeTec.Services;
using veldeTec.Misc;
using Xamarin.Essentials;
using System.Threading.Tasks;

namespace veldeTec.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FavouritesPage : ContentPage
	{
		/// <summary>
		/// Also the BindingContext; its Items collection feeds the list and the copied text.
		/// </summary>
		FavouritesViewModel viewModel;

		/// <summary>
		/// 0 sorts by infinitive, 1 by last access, newest first; other values get no caption and
		/// fall back to the date order in ShowQryResults.
		/// </summary>
		int _SortBy = 0;
		public int SortBy
		{
			get { return _SortBy; }
			set
			{
				_SortBy = value;
				OnPropertyChanged("_SortBy");
			}
		}

		string mySBStringProperty = "";
		public FavouritesPage()
		{
			InitializeComponent();

			BindingContext = viewModel = new FavouritesViewModel();
			// Restores the saved sort choice, defaulting to 0 (alphabetical) when nothing has been
			// saved.
			SortBy = Preferences.Get("comrentetecivEs1_FavSortBy", 0);

			switch (SortBy)
			{
				case 0: 
					lbl.Text = "(alphabetically) "; 
					break;
				case 1: 
					lbl.Text = "(by date) "; 
					break;
			}
		} //FavouritesPage()



		async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
		{
			var item = args.SelectedItem as Item;
			// Clearing the selection below raises this event again with a null item, and this
			// return ends that second pass.
			if (item == null) return;

			// Clearing the selection lets the same row be tapped again.
			ItemsListView.SelectedItem = null;


			#region Formen

			var type1Rows = new List<Counter>();
			// Type "1" rows for this infinitive and tense, handed to the simple detail page.
			foreach (var a in await ShowQryResults_ItemDetailView(item.Inf, item.Name, "1")) type1Rows.Add(a);


			int infLength = item.Inf.Length; string dict = "(abitare)";
			// Chooses a model verb by the infinitive's ending and needs at least three characters;
			// for example "parlare" gives "are" and "(abitare)", and "lavarsi" gives "rsi", then
			// "arsi" and "(abitare)".
			string termine = item.Inf.Substring(infLength - 3); // 'are' / 'rre' / 'ere' / 'ire' / 'rsi' / '*are' / '*ere' / '*ire'
			switch (termine)
			{
				case "are": dict = "(abitare)"; break;
				case "rre": case "ere": dict = "(credere)"; break;
				case "ire": dict = "(dormire)"; break;
				case "rsi": termine = item.Inf.Substring(infLength - 4); // 'arsi' / 'ersi' / irsi'
					switch (termine)
					{
						case "arsi": dict = "(abitare)"; break;
						case "ersi": dict = "(credere)"; break;
						case "irsi": dict = "(dormire)"; break;
					}
					break;
				default: // *are / *ere / *ire
					// For a parenthesised infinitive, reads the three characters before the
					// closing bracket, so "(finire)" gives "ire"; any unmatched ending keeps
					// "(abitare)".
					if ((item.Inf[0] == '(') && (item.Inf[infLength - 1] == ')')) 
						switch (item.Inf.Substring(infLength - 4, 3)) 
						{ 
							case "are": dict = "(abitare)"; break; 
							case "ere": dict = "(credere)"; break; 
							case "ire": dict = "(dormire)"; break; 
						}
					break;
			} //switch


			var modelRows = new List<Counter>();
			// The model verb's rows for the same tense; only modelRows[0] is used, on the
			// simple-tense path.
			foreach (var a in await ShowQryResults_ItemDetailView(dict, item.Name, "0")) modelRows.Add(a);

			#endregion


			#region Fügt der Tense Name das PD Dazug

			var c = new Counter();
			c.Inf = item.Inf;
			c.Name = item.Name;

			// Every string starts empty, and the chained assignments also leave termine empty.
			string Dict = termine = ""; string aux = termine = termine; string Meaning = termine = termine;
			string PDPastParticiple = termine = termine, PastParticiple = termine, Gerundio = termine;


			// Dict
			foreach (var a in await ShowQryResults_ItemDetailView(item.Inf, "GERUNDIO", "0"))
			{
				// If several rows come back, the last one wins; Dict joins P6 down to P2 with "|",
				// giving something like "a|b|c|d|e".
				Gerundio = a.P1;
				Dict = a.P6;
				Dict = Dict + "|" + a.P5 + "|" + a.P4 + "|" + a.P3 + "|" + a.P2;
				if (a.IsIrreg == 1) Gerundio = "!" + Gerundio;
			} //foreach


			foreach (var a in await ShowQryResults_ItemDetailView(item.Inf, "PARTICIPIO", "0"))
			{
				// PDPastParticiple keeps the plain form for building compound forms, while
				// PastParticiple gets a "!" prefix when the row is irregular.
				PastParticiple = PDPastParticiple = a.P1;

				if (a.IsIrreg == 1) PastParticiple = "!" + PastParticiple;
				Meaning = a.P6;
				aux = a.P5;
			} //foreach


			string supAux = "avere";
			// aux is the participle row's P5: "0" means avere, and "1" or "2" mean essere; any
			// other value, including empty when no row was found, falls back on the reflexive
			// "rsi" ending.
			switch (aux)
			{
				case "0": supAux = "avere"; break;
				case "1":
				case "2": supAux = "essere"; break;
				default: if (item.Inf.EndsWith("rsi")) supAux = "essere"; else supAux = "avere"; break;
			} //switch


			string simpleTenseType = "0";
			string notInQ = " AND  (  Name <> 'GERUNDIO' AND  Name <> 'PARTICIPIO' ) ";
			// Simple-tense (Type "0") rows of the auxiliary, without gerund and participle rows,
			// so each row's P1 is a first-person form that identifies its tense.
			string qry = "SELECT * FROM Counter WHERE  (  (  Inf  = '" + supAux + "'  )  AND  (  Type = '" + simpleTenseType + "' ) " + notInQ + " )  ORDER BY Inf";
			var results = await App.service.GetQryResult(qry);


			// Adjusted Fix form for compound tense
			var CompoundForms = new Counter();
			bool IsCompoundTense = true;

			// Each compound tense is found by the auxiliary's first-person form in its base tense;
			// for example "IND. PASSATO PROSSIMO" picks the row whose P1 is "ho" or "sono". Other
			// tense names count as simple and get "-" in every person.
			switch (item.Name)
			{
				case "IND. PASSATO PROSSIMO": CompoundForms = results.Find(o => o.P1.Equals("ho") || o.P1.Equals("sono")); break;
				case "IND. TRAPASSATO PROSSIMO": CompoundForms = results.Find(o => o.P1.Equals("avevo") || o.P1.Equals("ero")); break;
				case "IND. TRAPASSATO REMOTO": CompoundForms = results.Find(o => o.P1.Equals("ebbi") || o.P1.Equals("fui")); break;
				case "IND. FUTURO ANTERIORE": CompoundForms = results.Find(o => o.P1.Equals("avrò") || o.P1.Equals("sarò")); break;
				case "IND. CONDIZIONALE PASSATO": CompoundForms = results.Find(o => o.P1.Equals("avrei") || o.P1.Equals("sarei")); break;
				case "CONG. PASSATO": CompoundForms = results.Find(o => o.P1.Equals("abbia") || o.P1.Equals("sia")); break;
				case "CONG. TRAPASSATO": CompoundForms = results.Find(o => o.P1.Equals("avessi") || o.P1.Equals("fossi")); break;
				default: IsCompoundTense = false; CompoundForms.P1 = CompoundForms.P2 = CompoundForms.P3 = CompoundForms.P4 = CompoundForms.P5 = CompoundForms.P6 = termine = "-";  break;
			} //switch

			// Pairs each person's auxiliary form with the plain participle, for example "ho" and
			// "parlato" give "ho parlato".
			c.P1 = CompoundForms.P1 + " " + PDPastParticiple;
			c.P2 = CompoundForms.P2 + " " + PDPastParticiple;
			c.P3 = CompoundForms.P3 + " " + PDPastParticiple;
			c.P4 = CompoundForms.P4 + " " + PDPastParticiple;
			c.P5 = CompoundForms.P5 + " " + PDPastParticiple;
			c.P6 = CompoundForms.P6 + " " + PDPastParticiple;


            #endregion


			#region push Date

			var tenseRows = new List<Counter>();
			// The simple page takes tenseRows[0], so this query must return at least one row on
			// that path.
			foreach (var a in await ShowQryResults_ItemDetailView(item.Inf, item.Name, "0")) tenseRows.Add(a);

			// Stores the caller marker and the current search text in App statics before
			// navigating; OnAppearing clears the search text again.
			App.pageCaller = "F";
			App.pageCallerSearch = SearchContent.Text;

			if (IsCompoundTense) await Navigation.PushAsync(new CompoundVerbsDetailPage(new CompoundVerbsDetailViewModel(c, Gerundio, aux, PastParticiple, Dict, Meaning)));
			else await Navigation.PushAsync(new ItemDetailPage(new ItemDetailViewModel(tenseRows[0], type1Rows, modelRows[0], Gerundio, PastParticiple, Dict, Meaning, aux)));


			#endregion

		} //OnItemSelected()


		protected override void OnAppearing()
		{
			base.OnAppearing();
			App.pageCallerSearch = "";

			bool AdsAreOn = Preferences.Get("comrentetecivEs1_IsAdvertOn", true);

			if (!AdsAreOn)
			{
				admob.MinimumHeightRequest = 0;
				admob.IsVisible = false;
			} //if (!AdsAreOn)
			else
			{
				// Shows the interstitial when minute plus second is even; at 12:05:31 the sum is
				// 36, so it shows, and at 12:05:32 it is 37, so it does not.
				var thisMoment = DateTime.Now;
				var sum = (thisMoment.Minute + thisMoment.Second);
				if ((sum % 2) == 0) DependencyService.Get<IAdInterstitial>().ShowAd();
			} //if (AdsAreOn)


			// Passes the current search text and sort to the view model before reloading.
			viewModel.searchText = MySBStringProperty;
			viewModel.SortBy = SortBy;
			viewModel.LoadItemsCommand.Execute(null);

			// Runs as an async void call without being awaited, so the count toast can appear
			// after the list has loaded.
			GetFavouriteInfo();
		} //OnAppearing()


		public string MySBStringProperty
		{
			get { return mySBStringProperty; }
			set
			{
				mySBStringProperty = value;
				OnPropertyChanged("mySBStringProperty");
			}
		} //MySBStringProperty


		/// <summary>
		/// Empties the label and list, then reloads through the view model with the current text.
		/// </summary>
		void SearchContent_CancelButtonClicked(object sender, EventArgs e)
		{
			lbl.Text = "-"; ItemsListView.ItemsSource = null;

			viewModel.searchText = MySBStringProperty;
			viewModel.LoadItemsCommand.Execute(null);
		} //SearchContent_CancelButtonClicked()


		async void SearchContent_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Setting SearchContent.Text below raises this event again; that pass with the trimmed
			// text does the search, and this one returns.
			if (e.NewTextValue == e.OldTextValue) return;

			// Only leading spaces are trimmed; OnClick prepends a space to rerun this handler, and
			// this trim removes it again.
			MySBStringProperty = SearchContent.Text.TrimStart(' ');
			SearchContent.Text = MySBStringProperty;
			if (e.NewTextValue != MySBStringProperty) return;

			string msgAdd = "";
			switch (SortBy)
			{
				case 0: msgAdd = "(alphabetically) " + msgAdd; break; //Sortieren nach Infinitiv
				case 1: msgAdd = "(by date) " + msgAdd; break;
			} //switch


			// Empty input becomes "*", which ShowQryResults treats as a request for all
			// favourites.
			if (string.IsNullOrWhiteSpace(MySBStringProperty)) MySBStringProperty = "*";

			string rec = "";
			string noHitTip = "No hit. " + rec;


			lbl.BackgroundColor = Color.White;
			if (!string.IsNullOrWhiteSpace(MySBStringProperty))
			{
				lbl.Text = "Please wait...";

				char[] charsToTrim = { '_', '%', '\''};
				// Removes '_', '%' and single quotes so they cannot act as LIKE wildcards or end
				// the SQL literal; "a_b%" becomes "ab".
				MySBStringProperty = string.Join("", MySBStringProperty.Split(charsToTrim));

				ItemsListView.BeginRefresh();
				
				#region Querys

				var results = await ShowQryResults(MySBStringProperty.ToLower());

				if (results.Count != 0)
				{
					// Pro users see the sort caption; with IsAssert set, the hit count is appended
					// in either case.
					if (App.IsPro)
					{
						lbl.Text = msgAdd;
						if (App.IsAssert) lbl.Text = msgAdd + "Favourite hits: " + results.Count;
					}
					else
					{
						if (App.IsAssert) lbl.Text = lbl.Text + " " + results.Count;
					} //if


                    #region Result Processing

					var util = new Misc.util();
					// All notes are fetched once and then matched against each row below.
					var allNotes = await util.GetNotes("", "");

					// A later keystroke's search has replaced this one, so its rows are not shown. The list
					// is cleared after the last await, so rows of another search never mix with these.
					if (SearchContent.Text != e.NewTextValue) { ItemsListView.EndRefresh(); return; }
                    ItemsListView.ItemsSource = null; viewModel.Items.Clear();

					string notes = "";
					foreach (var a in results)
					{
						// Type is reused as display text for the tag time.
						a.Type = "Tagged on " + string.Format("{0:ddd MMM dd, yyyy HH:mm:ss}", a.LastAccess);

						notes = a.Notes;
						// "G0" and "P0" are shortened to "G" and "P".
						if (notes == "G0") notes = "G";
						if (notes == "P0") notes = "P";

						// The old icon text joins Notes; IconNotes then becomes "✐" only if some
						// note matches both Inf and Name.
						a.Notes = notes + " " + a.IconNotes; a.IconNotes = "";
						if (allNotes.Count >= 1) { foreach (var note in allNotes.Where(o => (o.Inf.Equals(a.Inf) && o.Name.Equals(a.Name)))) { a.IconNotes = "✐"; break; } }

						viewModel.Items.Add(a);
					} // foreach (var a in resultss)

					ItemsListView.ItemsSource = viewModel.Items;

					#endregion

				}
				else 
				{
					// With no hits, the view model reloads with the same search text.
					lbl.Text = noHitTip;

					ItemsListView.EndRefresh();
					viewModel.searchText = MySBStringProperty; viewModel.LoadItemsCommand.Execute(null);
				} //if


				#endregion

				ItemsListView.EndRefresh();
				// Clears the waiting text only if no result caption replaced it.
				if (lbl.Text.Equals("Please wait...")) lbl.Text = "";
			}
			else lbl.Text = msgAdd + rec;

		} //SearchContent_TextChanged()


		/// <summary>
		/// "*" lists every entry of Type 1 or 3. Any other text matches Type 1 entries whose Inf
		/// starts with it, or Type 3 entries whose Inf or IconNotes contain it.
		/// </summary>
		async Task<List<Item>> ShowQryResults(string searchText)
		{
			string qry;
			string onlyLocalFavM = "";

			string sorts = "LastAccess DESC";
			switch (SortBy)
			{
				case 0: sorts = " Inf"; break;
				case 1: sorts = " LastAccess DESC"; break;
			} //switch


			if (searchText == "*") qry = "SELECT * FROM Item WHERE  (Type = '1' OR Type = '3')  ORDER BY " + sorts;
			else
			{
				onlyLocalFavM = " AND Type = '1' ";
				qry = "SELECT * FROM Item WHERE  (  (  Inf   LIKE '" + searchText + "%' " + onlyLocalFavM + " )  OR  (  (Inf LIKE '%" + searchText + "%' OR IconNotes LIKE '%" + searchText + "%')  AND  Type = '3'  )  )  ORDER BY " + sorts;
			}
			return await App.serviceItems.GetQryResult(qry);
		} //ShowQryResults()


		async Task<List<Counter>> ShowQryResults_ItemDetailView(string searchText, string searchTense, string marker)
		{
			// Single quotes in each value are doubled by EscapeSql before being put between
			// quotes.
			string qry =
				"SELECT * FROM Counter WHERE  (  (  Inf = '" + EscapeSql(searchText) + "'  AND  Name = '" + EscapeSql(searchTense) + "'  )  AND  (  Type = '" + EscapeSql(marker) + "' )  )  ORDER BY Inf";

			return await App.service.GetQryResult(qry);

		} //ShowQryResults_ItemDetailView()


		static string EscapeSql(string value)
		{
			// Null becomes empty, and "l'uomo" becomes "l''uomo".
			return (value ?? "").Replace("'", "''");
		} //EscapeSql()


		void OnClick(object sender, EventArgs e)
		{
			var oldSortBy = SortBy;
			var toolbarItem = (ToolbarItem)sender;
			string sortTip = "";
			// Unknown toolbar text leaves SortBy unchanged, so nothing is refreshed or saved.
			switch (toolbarItem.Text)
			{
				case "Sort alphabetically": SortBy = 0; sortTip = "(alphabetically) "; break;
				case "Sort by date": SortBy = 1; sortTip = "(by date) "; break;
			} //switch


			if (oldSortBy != SortBy)
			{
				ItemsListView.BeginRefresh();
				// Changing the text raises TextChanged, which trims the space and reruns the
				// search with the new order.
				SearchContent.Text = " " + SearchContent.Text;
				lbl.Text = sortTip;

				viewModel.SortBy = SortBy;
				ItemsListView.EndRefresh();

				// Saved so that the constructor restores it next time.
				Preferences.Set("comrentetecivEs1_FavSortBy", SortBy);
			}

		} //OnClick()


		async void GetFavouriteInfo()
		{
			// Grouping by Inf and Name makes the row count the number of distinct favourites.
			string qry = "SELECT Inf, Name, LastAccess, COUNT(*) AS Count FROM Item WHERE  Type = '1' OR Type = '3'  GROUP BY Inf, Name  ORDER BY LastAccess";
			var r = await App.serviceItems.GetQryResult(qry);

			var cnt = r.Count;
			// The shown count is capped at the limit, so a limit of 50 with 60 rows shows 50;
			// non-pro users over the limit get the long alert instead.
			var lmtFree = (App.IsPro) ? App.favP : App.favB;
			if (cnt > lmtFree) cnt = lmtFree;

			string s = string.Format("Favourites: {0}", cnt);
			if (App.IsAssert) s= s + " (" + r.Count + " " + App.favP + " " + App.favB + ")"; 

			if ((!App.IsPro) && (r.Count > lmtFree))
			{
				s = "Favourites: Limit exceeded. Get the Pro Pack today!";
				if (App.IsAssert) s = s + " (" + r.Count + " " + App.favP + " " + App.favB + ")"; 
				DependencyService.Get<IMessage>().LongAlert(s);
			}
			else
			{
				DependencyService.Get<IMessage>().ShortAlert(s);
			}


		} //GetFavouriteInfo()


		async void CopyShare_Clicked(object sender, EventArgs e)
		{
			DependencyService.Get<IMessage>().ShortAlert("Standby...");


			#region Fetch data from VM

			int i = 0; string copyText = "";
			foreach (var a in viewModel.Items)
			{
				// Each item becomes a numbered block: "1. inf", then name and notes on one line,
				// then tag text and icon on the next, followed by a blank line.
				i++; copyText = copyText + string.Format("{0}. {1}\n", i, a.Inf) + a.Name + "\t" + a.Notes + "\n" + a.Type + "\t" + a.IconNotes + "\n\n";
			} //foreach


			#endregion


			#region Set title string for copy and share

			string sortTxt = "";
			switch (SortBy)
			{
				case 0: sortTxt = "alphabetically"; break;
				case 1: sortTxt = "by date"; break;
				case 2: sortTxt = "by views"; break;
			}


			string txt = "http://www.rentetec.example" + "\n" + AppInfo.Name + " " + AppInfo.VersionString + "\n";
			// i is the number of items copied, so the header reads like "Favourites (by date 12)".
			string header = string.Format("Favourites ({0} {1})\n\n", sortTxt, i);

			await Clipboard.SetTextAsync(txt + header + copyText);


			#endregion


			string str = "Copied to clipboard";
			DependencyService.Get<IMessage>().ShortAlert(str);

		} //CopyShare_Clicked()


	} //class
} //namespace
