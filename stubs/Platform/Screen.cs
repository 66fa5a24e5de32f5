// The text screen of the headless phone, and the user's commands on it: what the host prints and
// reads, and what the tests drive the app with.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Xamarin.Forms;

namespace veldeTec.Platform
{
    public static class Screen
    {
        static int toastsSeen, urisSeen;

        /// <summary>The page the user sees: the top modal page, else the flyout's detail page.</summary>
        public static Page Top
        {
            get
            {
                var main = Application.Current?.MainPage;
                if (main == null) return null;
                var modal = main.Navigation.ModalStack.LastOrDefault();
                return Inner(modal ?? main);
            }
        }

        static Page Inner(Page page)
        {
            switch (page)
            {
                case FlyoutPage flyout: return Inner(flyout.IsPresented ? flyout.Flyout : flyout.Detail);
                case NavigationPage nav: return Inner(nav.CurrentPage);
                default: return page;
            }
        }

        /// <summary>The page's title, then its visible content in order, then the toasts and opened addresses since the last call.</summary>
        public static string Render()
        {
            var page = Top;
            var sb = new StringBuilder();
            sb.AppendLine("== " + page?.Title + " ==");
            if (page is TabbedPage tabs)
            {
                sb.AppendLine("tabs: " + string.Join(" | ", tabs.Children.Select(c => c == tabs.CurrentPage ? "[" + c.Title + "]" : c.Title)));
                page = tabs.CurrentPage;
            }
            Visit(NavigationPage.GetTitleView(page), sb);
            if (page is ContentPage content)
                Visit(content.Content, sb);
            foreach (var item in page?.ToolbarItems ?? new List<ToolbarItem>())
                sb.AppendLine("toolbar: " + ToolbarText(item));
            var toasts = Headless.Toasts.Shown;
            foreach (var t in toasts.Skip(toastsSeen)) sb.AppendLine("toast: " + t);
            toastsSeen = toasts.Count;
            foreach (var u in Headless.OpenedUris.Skip(urisSeen)) sb.AppendLine("opened: " + u);
            urisSeen = Headless.OpenedUris.Count;
            return sb.ToString();
        }

        /// <summary>A toolbar item's text, or its icon's file name where it has no text.</summary>
        public static string ToolbarText(ToolbarItem item) =>
            string.IsNullOrEmpty(item.Text) ? (item.IconImageSource as FileImageSource)?.File : item.Text;

        public static string LabelText(Label label) =>
            label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;

        static void Visit(Element element, StringBuilder sb)
        {
            if (element is VisualElement v && !v.IsVisible) return;
            switch (element)
            {
                case Label label:
                    var text = LabelText(label);
                    if (!string.IsNullOrWhiteSpace(text)) sb.AppendLine(text);
                    return;
                case Button button: sb.AppendLine("[" + button.Text + "]"); return;
                case Switch sw: sb.AppendLine("switch: " + (sw.IsToggled ? "on" : "off") + (sw.IsEnabled ? "" : " (locked)")); return;
                case SearchBar search: sb.AppendLine("search: " + search.Text); return;
                case Editor editor: sb.AppendLine("editor: " + editor.Text); return;
                case Entry entry: sb.AppendLine("entry: " + entry.Text); return;
                case Image image when image.GestureRecognizers.Count > 0: sb.AppendLine("image: " + (image.Source as FileImageSource)?.File); return;
                case ListView list:
                    foreach (var row in Rows(list)) sb.AppendLine("row: " + row.text);
                    return;
            }
            foreach (var child in Children(element)) Visit(child, sb);
        }

        static IEnumerable<Element> Children(Element element)
        {
            switch (element)
            {
                case Layout<View> layout: return layout.Children;
                case ScrollView scroll: return new Element[] { scroll.Content };
                case ContentView cv: return new Element[] { cv.Content };
                default: return element?.LogicalChildren ?? Enumerable.Empty<Element>();
            }
        }

        /// <summary>Every visible element of the page, in order.</summary>
        public static IEnumerable<Element> Elements(Element element)
        {
            if (element == null || element is VisualElement v && !v.IsVisible) yield break;
            yield return element;
            foreach (var child in Children(element))
                foreach (var e in Elements(child)) yield return e;
        }

        /// <summary>A list's rows: their bound texts, made from its item template as the phone makes its cells.</summary>
        public static List<(object item, int group, int index, Cell cell, string text)> Rows(ListView list)
        {
            var rows = new List<(object, int, int, Cell, string)>();
            if (list.ItemsSource == null) return rows;
            var groups = list.IsGroupingEnabled ? list.ItemsSource.Cast<object>().ToList() : new List<object> { list.ItemsSource };
            for (int g = 0; g < groups.Count; g++)
            {
                int i = 0;
                foreach (var item in (IEnumerable)groups[g])
                {
                    var template = list.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : list.ItemTemplate;
                    var cell = template?.CreateContent() as Cell ?? new TextCell { Text = item?.ToString() };
                    cell.BindingContext = item;
                    cell.Parent = list;
                    rows.Add((item, g, i++, cell, CellText(cell)));
                }
            }
            return rows;
        }

        static string CellText(Cell cell)
        {
            switch (cell)
            {
                case TextCell tc: return string.Join(" ", new[] { tc.Text, tc.Detail }.Where(t => !string.IsNullOrEmpty(t)));
                case ViewCell vc:
                    var sb = new StringBuilder();
                    Visit(vc.View, sb);
                    return string.Join(" ", sb.ToString().Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0));
            }
            return "";
        }
    }
}
