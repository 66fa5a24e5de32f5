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
        readonly Dictionary<int, NavigationPage> MenuPages = new Dictionary<int, NavigationPage>();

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
            menu.ItemSelected += async (sender, e) =>
            {
                if (e.SelectedItem == null)
                    return;
                await NavigateFromMenu((int)((HomeMenuItem)e.SelectedItem).Id);
            };
            Flyout = new ContentPage { Title = "Menu", Content = menu };

            MenuPages.Add((int)MenuItemType.Browse, new NavigationPage(CreatePage[MenuItemType.Browse]()));
            Detail = MenuPages[(int)MenuItemType.Browse];
        }

        /// <summary>
        /// The page of each menu entry.
        /// </summary>
        static readonly Dictionary<MenuItemType, System.Func<Page>> CreatePage = new Dictionary<MenuItemType, System.Func<Page>>
        {
            { MenuItemType.Browse, () => new ItemsPage() },
            { MenuItemType.CompoundVerbs, () => new CompoundVerbsPage() },
            { MenuItemType.Notes, () => new NotesPage() },
            { MenuItemType.Favourites, () => new FavouritesPage() },
            { MenuItemType.History, () => new HistoryPage() },
            { MenuItemType.Grammar, () => new GrammarPage() },
            { MenuItemType.Profile, () => new ProfilePage() },
            { MenuItemType.Settings, () => new SettingsPage() },
            { MenuItemType.AddOns, () => new AddOnsPage() },
            { MenuItemType.VerbsPrep, () => new TabbedPage(new TabbedPageViewModel("VERBO + PREPOSIZIONE", "verbPrep")) },
            { MenuItemType.About, () => new AboutPage() },
        };

        public async Task NavigateFromMenu(int id)
        {
            if (!MenuPages.ContainsKey(id))
                MenuPages.Add(id, new NavigationPage(CreatePage[(MenuItemType)id]()));

            var newPage = MenuPages[id];
            if (newPage != null && Detail != newPage)
                Detail = newPage;

            IsPresented = false;
            await Task.CompletedTask;
        }
    }
}
