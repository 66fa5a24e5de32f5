/*
 * Builds the app's flyout shell. The flyout is a ListView over MenuItems, and choosing a row runs
 * OnItemSelected and then NavigateFromMenu. NavigateFromMenu makes the matching NavigationPage on
 * first use, caches it in MenuPages under the int value of its MenuItemType, and swaps it in as
 * Detail. Browse's page is made in the constructor, so Detail is set before the page is first
 * shown. Cached pages are never removed, so each one keeps its own navigation stack when the user
 * comes back to it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using veldeTec.Models;
using veldeTec.ViewModels;
using Xamarin.Forms;

namespace veldeTec.Views
{
    /// <summary>
    /// The app's frame: a menu of the MenuItemType pages, each kept in its own NavigationPage.
    /// </summary>
    public class MainPage : FlyoutPage
    {
        /// <summary>
        /// Keyed by the int value of MenuItemType and filled only by the constructor and
        /// NavigateFromMenu. Returning to an entry shows the same NavigationPage, with whatever it
        /// had pushed still on its stack.
        /// </summary>
        readonly Dictionary<int, NavigationPage> MenuPages = new Dictionary<int, NavigationPage>();

        /// <summary>
        /// Static, so every MainPage shares it. Its order is the order of the menu rows. Each Id
        /// needs a case in NavigateFromMenu, or Browse's entry in the constructor, or the lookup
        /// after the switch finds nothing for it.
        /// </summary>
        public static readonly List<HomeMenuItem> MenuItems = new List<HomeMenuItem>
        {
            new HomeMenuItem { Id = MenuItemType.Browse, Title = "Browse" },
            new HomeMenuItem { Id = MenuItemType.CompoundVerbs, Title = "Compound verbs" },
            new HomeMenuItem { Id = MenuItemType.Notes, Title = "Notes" },
            new HomeMenuItem { Id = MenuItemType.Favourites, Title = "Favourites" },
            new HomeMenuItem { Id = MenuItemType.History, Title = "History" },
            new HomeMenuItem { Id = MenuItemType.Grammar, Title = "Grammar" },
            new HomeMenuItem { Id = MenuItemType.Profile, Title = "Profile" },
            new HomeMenuItem { Id = MenuItemType.Settings, Title = "Settings" },
            new HomeMenuItem { Id = MenuItemType.AddOns, Title = "Add-ons" },
            new HomeMenuItem { Id = MenuItemType.VerbsPrep, Title = "Verbs + prepositions" },
            new HomeMenuItem { Id = MenuItemType.About, Title = "About" },
        };

        public MainPage()
        {
            var menu = new ListView { ItemsSource = MenuItems };
            menu.ItemTemplate = new DataTemplate(() =>
            {
                var cell = new TextCell();
                cell.SetBinding(TextCell.TextProperty, "Title");
                return cell;
            });
            menu.ItemSelected += OnItemSelected;
            Flyout = new ContentPage { Title = "Menu", Content = menu };

            // A FlyoutPage needs both Flyout and Detail before it is laid out, so Browse is made
            // here rather than on first choice.
            MenuPages.Add((int)MenuItemType.Browse, new NavigationPage(new ItemsPage()));
            Detail = MenuPages[(int)MenuItemType.Browse];
        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            // ItemSelected also fires when the selection is cleared, and then SelectedItem is
            // null; that case does nothing.
            if (args.SelectedItem == null)
                return;
            // The cast holds because ItemsSource is MenuItems, so every row is a HomeMenuItem. Its
            // enum Id goes through int to match the keys of MenuPages.
            await NavigateFromMenu((int)((HomeMenuItem)args.SelectedItem).Id);
        }

        /// <summary>
        /// Each menu entry gets its page the first time it is chosen. Browse is made by the
        /// constructor.
        /// </summary>
        public async Task NavigateFromMenu(int id)
        {
            // An id not covered by a case adds nothing here, and MenuPages[id] below then throws
            // KeyNotFoundException.
            if (!MenuPages.ContainsKey(id))
            {
                switch (id)
                {
                    case (int)MenuItemType.CompoundVerbs:
                        MenuPages.Add(id, new NavigationPage(new CompoundVerbsPage()));
                        break;
                    case (int)MenuItemType.Notes:
                        MenuPages.Add(id, new NavigationPage(new NotesPage()));
                        break;
                    case (int)MenuItemType.Favourites:
                        MenuPages.Add(id, new NavigationPage(new FavouritesPage()));
                        break;
                    case (int)MenuItemType.History:
                        MenuPages.Add(id, new NavigationPage(new HistoryPage()));
                        break;
                    case (int)MenuItemType.Grammar:
                        MenuPages.Add(id, new NavigationPage(new GrammarPage()));
                        break;
                    case (int)MenuItemType.Profile:
                        MenuPages.Add(id, new NavigationPage(new ProfilePage()));
                        break;
                    case (int)MenuItemType.Settings:
                        MenuPages.Add(id, new NavigationPage(new SettingsPage()));
                        break;
                    case (int)MenuItemType.AddOns:
                        MenuPages.Add(id, new NavigationPage(new AddOnsPage()));
                        break;
                    case (int)MenuItemType.VerbsPrep:
                        // The verbs-with-prepositions entry has no page class of its own. It is a
                        // TabbedPage built from a TabbedPageViewModel given a heading and the key
                        // "verbPrep".
                        MenuPages.Add(id, new NavigationPage(new TabbedPage(new TabbedPageViewModel("VERBO + PREPOSIZIONE", "verbPrep"))));
                        break;
                    case (int)MenuItemType.About:
                        MenuPages.Add(id, new NavigationPage(new AboutPage()));
                        break;
                }
            }

            // Read back from the cache, whether the page was made just now or on an earlier
            // choice.
            var newPage = MenuPages[id];
            if (newPage != null && Detail != newPage)
                Detail = newPage;

            // Runs after every choice, including one that kept the current Detail, so the flyout
            // closes and the chosen page is in view.
            IsPresented = false;
        }
    }
}
