// Stands in for the Android screen: what the user sees, as plain text, one line an element (the format
// is in README.md): open alerts, the visible page's type and title, then its elements in order.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Solmedex.Droid
{
    public sealed partial class Phone
    {
        string Render()
        {
            var screen = new StringBuilder();
            foreach (var dialog in dialogs)
                screen.AppendLine(Describe(dialog));
            if (Loading)
                screen.AppendLine("loading");
            if (away != null)
                screen.AppendLine("away: " + away + " (back returns to the app)");
            var chain = Chain();
            if (chain.Count == 0)
                return screen.AppendLine("== (no page)").ToString();
            var page = chain[chain.Count - 1];
            screen.AppendLine($"== {page.GetType().FullName} \"{page.Title}\"");
            foreach (var tabs in chain.OfType<TabbedPage>())
                screen.AppendLine("tabs: " + string.Join(" / ", tabs.Children.Select(tab => (tab == tabs.CurrentPage ? $"[{tab.Title}]" : tab.Title) + Badge(tab))));
            foreach (var item in chain.SelectMany(p => p.ToolbarItems))
                screen.AppendLine("toolbar: " + item.Text);
            Write(screen, page);
            return screen.ToString();
        }

        // The number Plugin.Badge draws on a tab.
        static string Badge(Page tab) => Plugin.Badge.Abstractions.TabBadge.GetBadgeText(tab) is string b && b != "" ? $" ({b})" : "";

        static string Describe(object dialog) => OneLine(dialog switch
        {
            AlertArguments alert => $"alert: {alert.Title} | {alert.Message} | " + (alert.Accept == null ? alert.Cancel : alert.Accept + " / " + alert.Cancel),
            ActionSheetArguments sheet => $"sheet: {sheet.Title} | " + string.Join(" / ", Buttons(sheet)),
            PromptArguments prompt => $"prompt: {prompt.Title} | {prompt.Message} | {prompt.Accept} / {prompt.Cancel}",
            _ => dialog.ToString()
        });

        static IEnumerable<string> Buttons(ActionSheetArguments sheet) =>
            new[] { sheet.Destruction }.Concat(sheet.Buttons).Concat(new[] { sheet.Cancel }).Where(b => b != null);

        static string OneLine(string text) => text?.Replace("\r", "").Replace('\n', ' ');

        static void Write(StringBuilder screen, Element element)
        {
            if (element == null || element is VisualElement view && !view.IsVisible)
                return;
            var line = Line(element);
            if (line != null)
                screen.AppendLine(line);
            if (element is ListView list)
            {
                // A header or footer shows here only when it is itself an element; a plain object
                // given to ListView.Header or Footer gets nothing, whereas Forms builds its view
                // from HeaderTemplate or FooterTemplate.
                Write(screen, list.Header as Element);
                foreach (var (row, cell) in Rows(list))
                    screen.AppendLine($"{list.StyleId ?? "list"}[{row}]: {Row(cell)}");
                Write(screen, list.Footer as Element);
            }
            else if (element is ItemsView items)
            {
                // Every item is listed flat, each one built from its template. An empty source
                // writes no EmptyView, and a grouped CollectionView shows no group headers: each
                // group counts as one row bound to the group. Forms shows both.
                var rows = Items(items);
                for (var i = 0; i < rows.Count; i++)
                {
                    var template = items.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(rows[i], items) : items.ItemTemplate;
                    var row = template?.CreateContent() as View;
                    if (row != null)
                        row.BindingContext = rows[i];
                    screen.AppendLine($"{items.StyleId ?? "list"}[{i}]: " + (row == null ? rows[i]?.ToString() : Join(Texts(row))));
                }
            }
            else
                foreach (var child in element.LogicalChildren)
                    Write(screen, child);
        }

        // A list's rows and their numbers: i, and in a grouped list the rows j of group i as i.j after its header i.
        static IEnumerable<(string, Cell)> Rows(ListView list)
        {
            for (var i = 0; i < list.TemplatedItems.Count; i++)
            {
                yield return (i.ToString(), list.TemplatedItems[i]);
                var group = list.IsGroupingEnabled ? ((ITemplatedItemsList<Cell>)list.TemplatedItems).GetGroup(i) : null;
                for (var j = 0; j < (group?.Count ?? 0); j++)
                    yield return ($"{i}.{j}", group[j]);
            }
        }

        static List<object> Items(ItemsView items) => items.ItemsSource?.Cast<object>().ToList() ?? new List<object>();

        // A named element says "name: what it shows"; an unnamed label or button says its text.
        static string Line(Element element)
        {
            var name = element.StyleId;
            var text = element switch
            {
                Label label => label.Text ?? label.FormattedText?.ToString(),
                Button button => button.Text + (button.IsEnabled ? "" : " (disabled)"),
                InputView input => string.IsNullOrEmpty(input.Text) ? $"[{input.Placeholder}]" : input.Text,
                Picker picker => picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : $"[{picker.Title}]",
                DatePicker date => date.Date.ToString("yyyy-MM-dd"),
                TimePicker time => time.Time.ToString(@"hh\:mm"),
                Switch onOff => onOff.IsToggled ? "on" : "off",
                CheckBox check => check.IsChecked ? "on" : "off",
                Image image => (image.Source as FileImageSource)?.File ?? (image.Source as UriImageSource)?.Uri?.ToString() ?? "",
                ProgressBar progress => $"{progress.Progress:P0}",
                WebView web => (web.Source as UrlWebViewSource)?.Url ?? WebText((web.Source as HtmlWebViewSource)?.Html),
                View tappable when tappable.GestureRecognizers.Count > 0 => "(tap)",
                _ => null
            };
            if (text == null || name == null && (!(element is Label || element is Button) || text.Length == 0))
                return null;
            return OneLine(name == null ? text : name + ": " + text);
        }

        // What a web view shows: its text, with each link or embedded file as its address.
        static string WebText(string html) => Regex.Replace(Regex.Replace(html ?? "",
            "<style.*?</style>|<[^>]*?(?:src|href)=\"([^\"]*)\"[^>]*>|<[^>]*>", " $1 ", RegexOptions.Singleline), @"\s+", " ").Trim();

        // A row: the texts of its visible labels, buttons and fields.
        static string Row(Cell cell) => cell switch
        {
            TextCell text => Join(new[] { text.Text, text.Detail }),
            ViewCell view => Join(Texts(view.View)),
            _ => cell?.BindingContext?.ToString()
        };

        static IEnumerable<string> Texts(Element element)
        {
            if (element == null || element is VisualElement view && !view.IsVisible)
                yield break;
            if (element is Label label)
                yield return label.Text ?? label.FormattedText?.ToString();
            if (element is Button button)
                yield return button.Text;
            if (element is InputView input)
                yield return input.Text;
            foreach (var child in element.LogicalChildren)
                foreach (var text in Texts(child))
                    yield return text;
        }

        static string Join(IEnumerable<string> texts) => OneLine(string.Join(" | ", texts.Where(t => !string.IsNullOrEmpty(t))));
    }
}
