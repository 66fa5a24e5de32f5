// The user's commands on the headless screen: menu, type, tap, tab, back.
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using veldeTec.Models;
using TabbedPage = Xamarin.Forms.TabbedPage;
using Xamarin.Forms;

namespace veldeTec.Platform
{
    public static class Driver
    {
        /// <summary>Carries out one command and waits until the app is idle; false for a command that found nothing.</summary>
        public static bool Execute(string command)
        {
            command = command.Trim();
            var space = command.IndexOf(' ');
            var verb = space < 0 ? command : command.Substring(0, space);
            var arg = space < 0 ? "" : command.Substring(space + 1);
            bool done;
            switch (verb)
            {
                case "menu": done = Menu(arg); break;
                case "type": done = Type(arg); break;
                case "tap": done = Tap(arg); break;
                case "tab": done = Tab(arg); break;
                case "back": done = Back(); break;
                default: done = false; break;
            }
            Settle();
            return done;
        }

        static Page shown;

        /// <summary>
        /// Waits until the app is idle; then, as the phone's renderers do, tells the page that went
        /// out of sight that it disappears and the page now in sight that it appears.
        /// </summary>
        public static void Settle()
        {
            MainLoop.Current.WaitIdle();
            for (var top = Screen.Top; top != shown; top = Screen.Top)
            {
                shown?.SendDisappearing();
                shown = top;
                top?.SendAppearing();
                MainLoop.Current.WaitIdle();
            }
        }

        static bool Contains(string text, string part) => text != null && text.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;

        static bool Menu(string name)
        {
            var main = Application.Current.MainPage as FlyoutPage;
            var menu = (main?.Flyout as ContentPage)?.Content as ListView;
            var entry = menu?.ItemsSource.Cast<HomeMenuItem>().FirstOrDefault(m => string.Equals(m.Title, name, StringComparison.OrdinalIgnoreCase))
                ?? menu?.ItemsSource.Cast<HomeMenuItem>().FirstOrDefault(m => Contains(m.Title, name));
            if (entry == null) return false;
            // Clearing the selection first makes the ListView raise ItemSelected even for the
            // entry already selected. A real tap on a selected row does not raise it again.
            // MainPage's handler ignores the null selection from the clear.
            menu.SelectedItem = null;
            menu.SelectedItem = entry;
            return true;
        }

        static bool Type(string text)
        {
            var page = Content();
            foreach (var e in Screen.Elements(NavigationPage.GetTitleView(Screen.Top)).Concat(Screen.Elements(page)))
            {
                switch (e)
                {
                    case SearchBar search:
                        search.Text = text;
                        ((ISearchBarController)search).OnSearchButtonPressed();
                        return true;
                    case Editor editor:
                        editor.Text = text;
                        return true;
                    case Entry entry:
                        entry.Text = text;
                        entry.SendCompleted();
                        return true;
                }
            }
            return false;
        }

        static Element Content()
        {
            var page = Screen.Top;
            if (page is TabbedPage tabs) page = tabs.CurrentPage;
            return (page as ContentPage)?.Content;
        }

        static readonly MethodInfo sendTapped = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

        static bool SendTap(Element element)
        {
            var taps = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            if (taps == null || taps.Count == 0) return false;
            foreach (var tap in taps) sendTapped.Invoke(tap, new object[] { element });
            return true;
        }

        static bool Tap(string text)
        {
            var page = Screen.Top;
            if (page is TabbedPage tabs) page = tabs.CurrentPage;
            var exact = page?.ToolbarItems.FirstOrDefault(t => string.Equals(t.Text, text, StringComparison.OrdinalIgnoreCase));
            if (exact != null) { ((IMenuItemController)exact).Activate(); return true; }
            foreach (var e in Screen.Elements((page as ContentPage)?.Content))
            {
                switch (e)
                {
                    case ListView list:
                        var row = Screen.Rows(list).FirstOrDefault(r => Contains(r.text, text));
                        if (row.cell == null) break;
                        if (list.IsGroupingEnabled) list.NotifyRowTapped(row.group, row.index, row.cell);
                        else list.NotifyRowTapped(row.index, row.cell);
                        return true;
                    case Label label when Contains(Screen.LabelText(label), text) && !text.StartsWith("["):
                        var span = label.FormattedText?.Spans.FirstOrDefault(s => Contains(s.Text, text) && s.GestureRecognizers.Count > 0);
                        if (span != null)
                        {
                            foreach (var tap in span.GestureRecognizers.OfType<TapGestureRecognizer>()) sendTapped.Invoke(tap, new object[] { label });
                            return true;
                        }
                        for (Element x = label; x is View; x = x.Parent)
                            if (SendTap(x)) return true;
                        break;
                    case Image image when Contains((image.Source as FileImageSource)?.File, text) && SendTap(image):
                        return true;
                    case Button button when Contains("[" + button.Text + "]", text) && button.IsEnabled:
                        button.SendClicked();
                        return true;
                }
            }
            var item = page?.ToolbarItems.FirstOrDefault(t => Contains(Screen.ToolbarText(t), text));
            if (item != null) { ((IMenuItemController)item).Activate(); return true; }
            // A switch by the text of the label beside it (the label just before it), one of exactly that text first.
            Label before = null, exactly = Screen.Elements((page as ContentPage)?.Content).OfType<Label>().FirstOrDefault(l => string.Equals(Screen.LabelText(l), text, StringComparison.OrdinalIgnoreCase));
            foreach (var e in Screen.Elements((page as ContentPage)?.Content))
            {
                if (e is Label l) before = l;
                if (e is Switch sw && sw.IsEnabled && before != null && Contains(Screen.LabelText(before), text) && (exactly == null || before == exactly))
                {
                    sw.IsToggled = !sw.IsToggled;
                    return true;
                }
            }
            return false;
        }

        static bool Tab(string name)
        {
            if (!(Screen.Top is TabbedPage tabs)) return false;
            var child = tabs.Children.FirstOrDefault(c => Contains(c.Title, name));
            if (child == null) return false;
            tabs.CurrentPage = child;
            return true;
        }

        static bool Back()
        {
            var main = Application.Current.MainPage;
            // On Android the back button first asks the page through OnBackButtonPressed, which a
            // page can use to cancel. Here the modal or the navigation stack is popped directly,
            // without asking the page.
            if (main.Navigation.ModalStack.Count > 0) { main.Navigation.PopModalAsync(); return true; }
            var nav = (main as FlyoutPage)?.Detail as NavigationPage ?? main as NavigationPage;
            if (nav == null || nav.StackDepth < 2) return false;
            nav.PopAsync();
            return true;
        }
    }
}
