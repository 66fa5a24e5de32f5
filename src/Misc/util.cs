/*
 * Holds Italian grammar help texts and helpers for stored Item rows. PopulateGrammar fills the
 * public text fields of an instance. InputBox shows a modal notes editor and hands the typed text
 * back through a task. GetNotes, SaveNotes, GetHistory and GetFavourite build SQL text over the
 * Item table, pass string values through EscapeSql, and run it through App.serviceItems. Rows are
 * told apart by Type: notes use '2', GetFavourite defaults to '1' or '3', and GetHistory uses the
 * marker it is given, default '0'.
 */
using veldeTec.Models;
using veldeTec.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace veldeTec.Misc
{
    public class util
    {
        

        /// <summary>
        /// These public fields have no initializer, so they stay null until PopulateGrammar runs on
        /// the same instance. Fields sharing a number belong to one grammar topic, and code that
        /// reads them must call PopulateGrammar first.
        /// </summary>
        public string T1bgrammar1;
        public string T1bgrammar;
        public string T1bgrammar2;
        public string T1bgrammar3;

        public string T3bgrammar1;
        public string T3bgrammar;
        public string T3bgrammar2;
        public string T3bgrammar3;

        public string T2bgrammar1;
        public string T2bgrammar;
        public string T2bgrammar2;
        public string T2bgrammar3;

        public string T4bgrammar1;
        public string T4bgrammar;
        public string T4bgrammar2;
        public string T4bgrammar3;

        public string T5bgrammar1;
        public string T5bgrammar;
        public string T5bgrammar2;
        public string T5bgrammar3;

        public string T6bgrammar1;
        public string T6bgrammar;
        public string T6bgrammar2;
        public string T6bgrammar3;

        public string T7bgrammar1;
        public string T7bgrammar;
        public string T7bgrammar2;
        public string T7bgrammar3;

        public string T8bgrammar1;
        
        public string T9bgrammar;
        public string T9bgrammar1;
        public string T9bgrammar2;
        public string T9bgrammar3;
        public string T9bgrammar4;
        public string T9bgrammar5;
        public string T9bgrammar6;
        public string T9bgrammar7;
        public string T9bgrammar8;

        public string T0bgrammar;
        public string T0bgrammar1;
        public string T0bgrammar2;
        public string T0bgrammar3;
        public string T0bgrammar4;
        public string T0bgrammar5;
        public string T0bgrammar6;
        public string T0bgrammar7;
        
        /// <summary>
        /// Assigns the topic texts in place on this instance and returns nothing. Topics 1 to 7
        /// cover single tenses, 9 the imperative forms and 0 modal verbs; calling it again just
        /// reassigns the same text.
        /// </summary>
        public void PopulateGrammar()
        {
            // This is the shared prefix for the examples field of topics 1 to 7, so T1bgrammar3
            // and T3bgrammar1 both begin with it.
            string eqTense = "Some examples of the English equivalent of this particular tense are ";

            // 1. IL PRESENTE
            T1bgrammar = "(T1) Il presente (Present Indicative) describes things happening right at the present moment, talks about past events which are still going on currently or narrates events in the past.";
            T1bgrammar1 = "This tense is also used to talk about general things, habits or routines taking place at various moments in time e.g. tonight (stasera), often (spesso), always (sempre), etc.";            
            T1bgrammar2 = "Note that the same sentence put together using the Present Indicative tense is interpreted as a question when spoken with a rising tone.";
            T1bgrammar3 = eqTense + "' I speak, I am speaking or I do speak, etc. (parlo) '";

            // 3. IL PASSATO REMOTO
            T3bgrammar = "(T3) Il passato remoto (Preterit) is used to narrate past events, actions or situations that have already completed.";
            T3bgrammar1 = eqTense + "' I arrived yesterday (arrivai), I left the house (uscii), I drank/did drink (bevvi), etc. '";            
            // Tenses with nothing beyond a description and examples set both extra fields to empty
            // strings, so readers get "" rather than null.
            T3bgrammar2 = T3bgrammar3 = "";                       

            // 2. L'IMPERFETTO (INDICATIVO)
            T2bgrammar = "(T2) L'imperfetto (Imperfect Indicative) is used to describe a) past events, situations, states or conditions b) a place, location or scene in the past c) actions in progress, habits or repetitive actions in the past.";
            T2bgrammar1 = eqTense + "' I was reading (leggevo), I was singing (cantavo), I was young (ero), I was in NY (stavo), etc. '";            
            T2bgrammar2 = T2bgrammar3 = "";            

            // 4. FUTURO SEMPLICE
            T4bgrammar = "(T4) Use il futuro (Simple Future) to talk about what that will or going to happen in the near or distant future.";
            T4bgrammar1 = eqTense + "' I shall do it (farò), I will go (andrò), He’s going to sleep (dormirà), It is going to be cold (farà freddo), etc. '";            
            T4bgrammar2 = T4bgrammar3 = "";            

            // 5. CONDIZIONALE
            T5bgrammar = "(T5) Il condizionale (Conditional) is used to express an assumption, a possibility, wish or desire. In addition, questions, suggestions and opinions can be formulated in a courteous or formal manner with this tense.";
            T5bgrammar1 = eqTense + "' I would go (andrei), I would like (mi piacerebbe), etc. '";           
            T5bgrammar2 = T5bgrammar3 = "";            

            // 6. CONGIUNTIVO
            T6bgrammar = "(T6) Il congiuntivo (Present Subjunctive) is the tense used to talk about hopes, doubts, fears or the unpredictable development or change of circumstances.";
            T6bgrammar1 = eqTense + "' Close the door (chiuda la porta), I want Mary to do it (vorrei che María lo faccia), I hope that Mary is not ill (spero che María non stia inferma), etc.'";           
            T6bgrammar2 = T6bgrammar3 = "";            

            // 7. IMPERFETTO (CONGIUNTIVO)
            T7bgrammar = "(T7) Il congiuntivo imperfetto (Imperfect Subjunctive) is used when the action expressed in a conditional sentence is uncertain in the likes of ' if I came...; in case you went...; should he call...', etc.";
            T7bgrammar1 = eqTense + "' She thought they were right (Credeva che avessero ragione), There was no one who understood us (Non c'era nessuno che ci capisse), etc. '";           
            T7bgrammar2 = T7bgrammar3 = "";            

            // 9. IMPERATIVO
            T9bgrammar = "DIRECT IMPERATIVE";
            T9bgrammar1 = "This is always expressed in the present tense for <tu>, <lui/lei> and <voi>.";            
            T9bgrammar2 = "INDIRECT IMPERATIVE";
            T9bgrammar3 = "Also known as formal imperative, this is expressed in the present tense for <Lei> and <Loro>. Nowadays, with the exception of formal contexts, the latter uses the second person plural <voi> of the direct imperative instead. Note that the indirect imperative is conjugated in the same way as the present subjective tense.";            
            T9bgrammar4 = "NEGATIVE DIRECT IMPERATIVE";
            T9bgrammar5 = "This is formed by <non + infinitive> of the -are, -ere and -ire verbs e.g. non parlare!";            
            T9bgrammar6 = "ORDER TO SELF";
            T9bgrammar7 = "Use the second person singular <tu> or plural <voi> form to direct an order or command to yourself/selves (the group you are part of) e.g. rilassati / rilassiamoci!";            

            // 0. MODALS
            T0bgrammar = "A modal verb is always followed by another verb in the infinitive (root form).";
            T0bgrammar1 = "e.g. devo ritornare adesso a casa, potevamo andare in teatro nel weekend, etc.";            
            T0bgrammar2 = "Note that some verbs observe the same rule as modal verbs e.g. mi piace (molto) nuotare";
            // In topic 0 the first three fields hold the rule, an example and a note; fields 3 and
            // 6 are headings, each followed by its text and, for field 4, an example in field 5.
            T0bgrammar3 = "COMPOUND TENSE";
            T0bgrammar4 = "Since the infinitive which follows a modal verb can have <avere> and/or <essere> as the auxiliary, the ending of the modal verb's participle must change accordingly with the latter helper verb. ";                        
            T0bgrammar5 = "e.g. ho/hanno potuto cantare but sono potuto/a/i/e uscire";            
            T0bgrammar6 = "CI (PLACE/LOCATION 'THERE')";
            T0bgrammar7 = "When used together with a modal verb, <ci> can be positioned in front of or attached to the infinitive e.g. CI dovresti arrivare or dovresti arrivarCI";

            
        }

        /// <summary>
        /// Builds a modal page showing the verb, the tense, a notes editor, a character count and
        /// the last access time, then pushes it. It returns a task that completes on Ok with the
        /// editor text or on Cancel with the marker "{{-1}}". A null inf or tense shows as an empty
        /// label. The method is static and uses no instance state.
        /// </summary>
        public static Task<string> InputBox(INavigation navigation, DateTime lastAccess, string inf = "", string tense = "", string notes = "")
        {
            // Wait until the result is known
            TaskCompletionSource<string> tcs = new TaskCompletionSource<string>();

            // Create a image for the header
            Image headerIcon = new Image
            {
                Source = "baseline_create_black_24.png",
                HorizontalOptions = LayoutOptions.Start,
            };

            // A DateTime left at its default is read as "never accessed" and the label stays blank.
            string sLastAccess = string.Format("{0:ddd MMM dd yyyy HH:mm:ss}", lastAccess);
            // The string.Format above has no culture argument, so day and month abbreviations
            // follow the current culture.
            if(lastAccess == default(DateTime)) { sLastAccess = ""; } else { sLastAccess = "Last on: " + sLastAccess; }
            Label lastAccessLabel = new Label { Text = sLastAccess, LineBreakMode = LineBreakMode.WordWrap, HorizontalOptions = LayoutOptions.Center, FontSize = 12 };

            // Create a label for the message
            Label infLabel = new Label
            {
                Text = inf ?? "",
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold,
                FontSize = 20
            };

            // Create a label for the Tense
            Label tenseLabel = new Label
            {
                Text = tense ?? "",
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = 16,
                Margin = new Thickness(5, 5, 5, 5)
            };

            // create a label for char count
            Label lblCharCount = new Label
            {
                Text = string.IsNullOrEmpty(notes) ? "0 char" : string.Format("{0} char(s)", notes.Length),
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = 12
            };

            // Create an input field for the message
            Editor txtInput = new Editor
            {
                MaxLength = 250,
                FontSize = 16,
                Placeholder = "my personal notes...",
                Text = notes,
                HeightRequest = 120,
                WidthRequest = 300,
                Margin = new Thickness(5, 5, 5, 5)
            };

            // Create Yes
            Button btnYes = new Button
            {
                Text = "Ok",
                WidthRequest = 100,
                BackgroundColor = Color.FromRgb(0.8, 0.8, 0.8)
            };
            // The modal is popped before SetResult, so the awaiting caller resumes only once the
            // dialog is gone. Only the first Ok or Cancel closes it: a second tap while it closes
            // would pop another page and set the result twice.
            bool closing = false;
            btnYes.Clicked += async (s, e) =>
            {
                if (closing) return;
                closing = true;
                string result = txtInput.Text;
                // Close the modal screen
                await navigation.PopModalAsync();

                // Return the result
                tcs.SetResult(result);
            };

            // Create No
            Button btnNo = new Button
            {
                Text = "Cancel",
                WidthRequest = 100,
                BackgroundColor = Color.FromRgb(0.8, 0.8, 0.8)
            };
            btnNo.Clicked += async (s, e) =>
            {
                if (closing) return;
                closing = true;
                // Close the modal screen
                await navigation.PopModalAsync();

                // Return the answer
                tcs.SetResult("{{-1}}");
            };

            txtInput.TextChanged += (s, e) =>
            {
                lblCharCount.Text = txtInput.Text.Length.ToString() + " char(s)";
            };

            // Create the buttons in a horizontal layout
            StackLayout buttonLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { btnYes, btnNo },
                Padding = new Thickness(0, 20, 0, 20),
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
            };

            // Create a vertical layout for the display
            StackLayout stackLayout = new StackLayout
            {
                Padding = new Thickness(0, 50, 0, 10),
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = { headerIcon, infLabel, tenseLabel, txtInput, lblCharCount, lastAccessLabel, buttonLayout },
                Spacing = 5
            };


            // The form sits in a ScrollView so it can scroll when it is taller than the screen.
            ScrollView scrollView = new ScrollView
            {
                Content = stackLayout
            };


            ContentPage dialog = new ContentPage();
            dialog.Content = scrollView;

            // Open this as a dialog
            navigation.PushModalAsync(dialog);

            // focus on the input field
            txtInput.Focus();

            // Return the result
            return tcs.Task;
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, e.g. l'acqua
        /// becomes l''acqua. Null stays null, and concatenating null into the query adds nothing
        /// between the quotes.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value?.Replace("'", "''");
        }

        #region "Notes"
        /// <summary>
        /// Returns note rows (Type '2') for one Inf and Name pair, ordered by newest LastAccess
        /// first. A null argument adds nothing between its quotes, so it matches the empty value.
        /// </summary>
        public async Task<List<Item>> GetNotes(string itemInf, string itemName)
        {
            // 1. List Notes by itemInf
            string itemType = "2";
            string qry = "SELECT * FROM Item WHERE " +
                    " Inf = '" + EscapeSql(itemInf) + "' AND " +
                    " Name = '" + EscapeSql(itemName) + "' AND " +
                    " Type = '" + itemType + "' ORDER BY LastAccess DESC";

            // The pair filter is dropped only when both arguments are exactly ""; with just one
            // empty, the query still requires that column to equal ''.
            if (itemInf == "" && itemName == "") { qry = "SELECT * FROM Item WHERE " + " Type = '" + itemType + "' ORDER BY LastAccess DESC"; }
            return await App.serviceItems.GetQryResult(qry);
        }

        /// <summary>
        /// Adds one note row with Type '2' and the current time, first removing the oldest (Inf,
        /// Name) group when the number of groups exceeds the limit. It is async void, so callers
        /// cannot await it and it runs on after they return.
        /// </summary>
        public async void SaveNotes(string itemInf, string itemName, string notes)
        {  
            // 1. Delete item count(n) > max item count allowed, FIFO
            //    Grouping qry here, NOTES column in groups not supported as result may vary
            string itemType = "2";
            // One row per (Inf, Name) group, so the limit counts groups, not individual notes.
            // Ordering ascending by each group's latest LastAccess puts the oldest group first.
            string qry = "SELECT Inf, Name, MAX(LastAccess) AS LastAccess, COUNT(*) AS Count FROM Item WHERE " +
                         " Type = '" + itemType + "' GROUP BY Inf, Name " + " ORDER BY LastAccess";
            List<Item> items = await App.serviceItems.GetQryResult(qry);

            // 1. If the notes limit has been reached, remove the oldest group: Inf, name
            int maxHistFav = Xamarin.Essentials.Preferences.Get("comrentetecivEs1HistFav", (App.IsPro ? App.favP : App.favB));
            // Groups are counted before the new note is added, and at most one group is removed
            // per save. Example: with a limit of 3 and 3 groups, nothing is removed and a note for
            // a new pair makes 4; the next save sees 4 > 3 and removes the oldest group.
            if (items.Count > maxHistFav)
            {
                string oldestInf = "";
                string oldestName = "";
                DateTime oldestLastAccess = DateTime.Now;
                // Only the first row is read, which is the group with the oldest latest access;
                // the loop then breaks.
                foreach (Item qryRes in items)
                {
                    oldestInf = qryRes.Inf;
                    oldestName = qryRes.Name;
                    oldestLastAccess = qryRes.LastAccess;
                    break;
                }

                // By record of the oldest inf, name, notes type
                qry = "SELECT * FROM Item WHERE " +
                      " Inf = '" + EscapeSql(oldestInf) + "' AND " +
                      " Name = '" + EscapeSql(oldestName) + "' AND " +
                      " Type = '" + itemType + "'";
                // Every row of that pair is fetched and deleted one by one, so the whole group
                // goes, not a single note.
                List<Item> itemsDel = await App.serviceItems.GetQryResult(qry);

                // delete
                foreach (Item qryRes in itemsDel)
                {
                    await App.serviceItems.DeleteItem(qryRes);
                }

                // The toast appears only when App.IsAssert is set. It reports the removed pair,
                // its last access and the group count against the limit.
                if (App.IsAssert)
                {
                    // show toast
                    string message = "NOTES removed items based on LIFO: '" + oldestInf + "' (" +
                                          oldestName + ") Last on: " + oldestLastAccess.ToString() + " (" + items.Count.ToString() + " > " + maxHistFav.ToString() + ")";
                    DependencyService.Get<IMessage>().LongAlert(message);
                }
            }

            // 2. Save note
            Item item = new Item
            {
                Inf = itemInf,
                Name = itemName,
                Type = itemType,
                LastAccess = DateTime.Now,
                Notes = notes
            };

            // The note is always added as a separate row, so an existing group for the same pair
            // gains a row rather than being updated.
            await App.serviceItems.AddNewItem(item);
        }

        #endregion


        /// <summary>
        /// Counts rows of Type marker (default "0") that match one Inf and one Name. Both are fixed
        /// by the WHERE clause, so the grouping yields at most one row, and its Count is the number
        /// of matches.
        /// </summary>
        public async Task<List<Item>> GetHistory(string searchText, string tense, string marker = "0")
        {                        
            // 1. LIST CONJUGATIONS BY INF
            string qry = "";
            // The tense filter is always applied; a null tense adds nothing between the quotes and
            // so matches Name = ''.
            string addqry = " AND NAME = '" + EscapeSql(tense) + "' ";
            
            // sorting
            string showby = "LastAccess DESC";            
            qry = "SELECT Inf, Name, LastAccess, COUNT(*) AS Count FROM Item WHERE " +
                    " ( " +
                        " ( " +
                            " Inf   = '" + EscapeSql(searchText) + "' " + addqry +
                        " ) " +
                        " AND " +
                        " ( " +
                            " Type = '" + EscapeSql(marker) + "' " +
                        " ) " +
                    " ) " +
                    " GROUP BY Inf, Name " +
                    " ORDER BY " + showby;

            return await App.serviceItems.GetQryResult(qry);
        }

        /// <summary>
        /// Selects full Item rows filtered by an optional Inf, an optional Name and Type. An empty
        /// searchText or searchName drops that filter. An empty marker matches Type '1' or '3', and
        /// any other marker matches that exact Type; ("", "", "") returns every Type 1 and 3 row.
        /// </summary>
        public async Task<List<Item>> GetFavourite(string searchText, string searchName, string marker = "")
        {            
            // 1. List Favourite by Inf, Name
            string qryName = " Name = '" + EscapeSql(searchName) + "'  AND ";
            string qryInf = " Inf = '" + EscapeSql(searchText) + "'  AND ";
            if (searchName == "") { qryName = ""; }
            if (searchText == "") { qryInf = ""; }

            // marker
            string qryMarker = " (Type = '1' OR Type = '3') ";
            if (marker != "")
            {
                qryMarker = " Type = '" + EscapeSql(marker) + "'";
            }

            // qryInf and qryName each end in AND, so the marker clause always completes the WHERE.
            // There is no ORDER BY, so row order is left to the database.
            string qry = " SELECT * FROM Item  WHERE " + qryInf + qryName + qryMarker;

            return await App.serviceItems.GetQryResult(qry);
        }
    }
}
