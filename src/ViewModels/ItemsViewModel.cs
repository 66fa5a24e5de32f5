/*
 * View model for a list of verb-form rows. Construction starts loading favourites and notes, and
 * LoadItemsCommand fills Items from the data store, filtered by the last search held in
 * Preferences. Each row gets a display string in Type built from its form columns; regular verbs
 * are hidden unless a preference allows them, and rows that have a matching note get a pencil
 * icon. Both loads share IsBusy, so a load requested while another is running returns at once.
 * TapCommand opens App.uriA for the "pg1" parameter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;

using veldeTec.Models;
using veldeTec.Services;
using veldeTec.Misc;

using System.Windows.Input;

namespace veldeTec.ViewModels
{
    public class ItemsViewModel : BaseViewModel
    {
        public ObservableCollection<Counter> Items { get; set; }
        public Command LoadItemsCommand { get; set; }
        public Command LoadItemsFHCommand { get; set; }

        public List<Item> Favourites { get; set; }
        public List<Item> Notes { get; set; }

        public bool mIsInitConstructor = false;

        private ICommand tapCommand;
        public ICommand TapCommand { get { return tapCommand; } }

        public ItemsViewModel()
        {
            Title = "Browse";
            Items = new ObservableCollection<Counter>();
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());
            LoadItemsFHCommand = new Command(async () => await ExecuteLoadItemsFHCommand());

            // The command runs its async load without being awaited, so Favourites and Notes may
            // still be null when the constructor returns, and an immediate LoadItemsCommand can
            // see IsBusy set and do nothing.
            LoadItemsFHCommand.Execute(null);

            mIsInitConstructor = true;

            tapCommand = new Command(OnTapped);
        }

        async Task ExecuteLoadItemsCommand()
        {
            if (IsBusy)
                return;

            try
            {
                IsBusy=true;

                if (App.IsAssert)
                    DependencyService.Get<IMessage>().ShortAlert("(ItemsViewModel) Loading...");

                Items.Clear();

                int count = 0;
                var items = await DataStore.GetItemsAsync(true, "0", count);

                bool IsSearchRegVerbForms = Preferences.Get("comrentetecivEs1_IsSearchRegVerbForms",false);
                bool IsSearchConjForms = Preferences.Get("comrentetecivEs1_IsSearchConjForms",false);
                // A null value means no search is stored, so no filter is applied. Otherwise the
                // match is by prefix: with conjugated-form search on, a row matches if its
                // infinitive or any of P1 to P6 starts with the text, else only the infinitive is
                // checked. Example: "and" keeps a row whose Inf is "andare".
                string IsLastSearch = Preferences.Get("comrentetecivEs1IsLastSearch",null);

                if (IsLastSearch!=null)
                {
                    if (IsSearchConjForms)
                        items = items.Where(o => (o.Inf.StartsWith(IsLastSearch) ||
                            o.P1.StartsWith(IsLastSearch) ||
                            o.P2.StartsWith(IsLastSearch) ||
                            o.P3.StartsWith(IsLastSearch) ||
                            o.P4.StartsWith(IsLastSearch) ||
                            o.P5.StartsWith(IsLastSearch) ||
                            o.P6.StartsWith(IsLastSearch)
                        ));
                    else
                        items = items.Where(o => o.Inf.StartsWith(IsLastSearch));
                }

                var bc = new util();
                List<Item> notes = await bc.GetNotes("","");

                foreach (var item in items)
                {
                    // Without pro, rows named "CONG. PRESENTE" or "CONG. IMPERFETTO" are dropped
                    // entirely.
                    if (!((!App.IsPro) && (item.Name.Equals("CONG. PRESENTE")||item.Name.Equals("CONG. IMPERFETTO"))))
                    {
                        // Gerund and participle rows show only P1, NOTE rows join the six forms
                        // with spaces, and the others list them comma-separated with "~" for each
                        // empty form. Example: P1 "vado" with P2 empty gives "vado, ~, ...".
                        if ((item.Name=="GERUNDIO")||(item.Name=="PARTICIPIO"))
                            item.Type = item.P1;
                        else
                        {
                            var p5 = item.P5==""?"~":item.P5;
                            if (item.Name.StartsWith("NOTE"))
                                item.Type = String.Join(" ",item.P1,item.P2,item.P3,item.P4,item.P5,item.P6);
                            else
                                item.Type = (item.P1==""?"~":item.P1) + ", " +
                                        (item.P2==""?"~":item.P2) + ", " +
                                        (item.P3==""?"~":item.P3) + ", " +
                                        (item.P4==""?"~":item.P4) + ", " +
                                        (p5==""?"~":p5) + ", " +
                                        (item.P6==""?"~":item.P6);
                        }

                        // IsIrreg 0 marks a regular verb: it is skipped unless regular-form search
                        // is enabled, and otherwise its display string is prefixed with "*".
                        if (item.IsIrreg==0)
                        {
                            if (!IsSearchRegVerbForms)
                                continue;
                            item.Type = "*" + item.Type;
                        }

                        // Only the first note with the same infinitive and form name is needed; it
                        // sets the icon and the loop breaks.
                        if (notes.Count>=1)
                            foreach (var note in notes.Where(o => o.Inf.Equals(item.Inf)&&o.Name.Equals(item.Name)))
                            {
                                item.IconNotes = "✐";
                                break;
                            }

                        Items.Add(item);
                    }
                }
            }
            catch (Exception)
            {
                IsBusy=false;
            }
            finally
            {
                IsBusy=false;
            }
        }

        void OnTapped(object parameter)
        { 
            if (parameter.ToString()=="pg1")
                Device.OpenUri(new Uri(App.uriA));
        }

        async Task ExecuteLoadItemsFHCommand()
        {
            if (IsBusy)
                return;

            try
            {
                IsBusy=true;

                if (App.IsAssert)
                    DependencyService.Get<IMessage>().ShortAlert("(ItemsViewModel) Loading...");

                var util = new util();

                Favourites = await util.GetFavourite("","","");
                Notes = await util.GetNotes("","");
            }
            catch (Exception)
            {
                IsBusy=false;
            }
            finally
            {
                IsBusy=false;
            }
        }
    }
}
