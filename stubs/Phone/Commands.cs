// Stands in for the user's finger on the Android screen: the phone stand-in's commands (README.md),
// each passed to the app the way the Xamarin.Forms Android renderer passes a touch.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Plugin.Media;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Solmedex.Droid
{
    public sealed partial class Phone
    {
        // Does one command, waits until the work it started is done, and returns what happened and the
        // screen. While a browser is over the app (after "open:"), any command but show first returns
        // to the app, and back does only that.
        public string Do(string command)
        {
            if (Current != this)
                throw new ObjectDisposedException(nameof(Phone));
            command = command.Trim();
            var verb = Split(command).Item1;
            if (away != null && verb != "show")
            {
                loop.Post(Wake);
                WaitIdle();
                command = verb == "back" ? "show" : command;
            }
            Run(() => Execute(command));
            return Output;
        }

        static (string, string) Split(string text)
        {
            var space = text.IndexOf(' ');
            return space < 0 ? (text, "") : (text.Substring(0, space), text.Substring(space + 1).Trim());
        }

        void Execute(string command)
        {
            var (verb, rest) = Split(command);
            var (name, arg) = Split(rest);
            if (app?.MainPage == null && verb != "show")
                throw new PhoneError("the app is not running");
            switch (verb)
            {
                case "show":
                    break;
                case "type":
                    var (row, text) = Split(arg);
                    var inRow = Find(name, false) == null ? InRow(Chain().Last(), name + " " + row) : null;
                    Type((inRow ?? Find(name)) as InputView ?? throw new PhoneError(name + " takes no text"), inRow == null ? arg : text);
                    break;
                case "tap":
                    Tap(rest);
                    break;
                case "pick":
                    var picker = Find(name) as Picker ?? throw new PhoneError(name + " is no picker");
                    picker.SelectedIndex = Index(arg, picker.Items.Count);
                    break;
                case "date":
                    var field = Find(name);
                    if (!DateTime.TryParseExact(arg, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                        throw new PhoneError("date NAME yyyy-mm-dd");
                    if (field is DatePicker datePicker)
                        datePicker.Date = date;
                    else
                        Type(field as InputView ?? throw new PhoneError(name + " takes no date"), arg);
                    break;
                case "toggle":
                    var toggle = Find(name);
                    if (toggle is Switch onOff)
                        onOff.IsToggled = !onOff.IsToggled;
                    else
                        (toggle as CheckBox ?? throw new PhoneError(name + " is no switch")).IsChecked ^= true;
                    break;
                case "select":
                    var list = Find(name);
                    var rows = (list as ListView)?.TemplatedItems.Count ?? (list is SelectableItemsView items ? Items(items).Count : -1);
                    Select(list, rows < 0 ? throw new PhoneError(name + " is no list") : Index(arg, rows));
                    break;
                case "menu":
                    Menu(rest);
                    break;
                case "tab":
                    var tabs = Chain().OfType<TabbedPage>().LastOrDefault() ?? throw new PhoneError("no tabs on the screen");
                    tabs.CurrentPage = tabs.Children.FirstOrDefault(tab => tab.Title == rest) ?? throw new PhoneError("no tab " + rest);
                    break;
                case "back":
                    Back();
                    break;
                case "answer":
                    Answer(rest);
                    break;
                case "file":
                    FilePicker.NextFile = CrossMedia.NextFile = File.Exists(rest) ? Path.GetFullPath(rest) : throw new PhoneError("no file " + rest);
                    break;
                default:
                    throw new PhoneError("commands: show, type, tap, pick, date, toggle, select, menu, tab, back, answer, file, quit");
            }
        }

        static int Index(string text, int count) =>
            int.TryParse(text, out var index) && index >= 0 && index < count ? index : throw new PhoneError($"choose 0 to {count - 1}");

        // The element named NAME (x:Name) on the visible page, if the user sees it.
        Element Find(string name, bool needed = true)
        {
            var page = Chain().Last();
            for (Element scope = page; scope != null; scope = scope.Parent)
                if (NameScope.GetNameScope(scope)?.FindByName(name) is Element found && Shows(page, found))
                    return found;
            return page.Descendants().FirstOrDefault(e => e.StyleId == name && Shows(page, e))
                ?? (needed ? throw new PhoneError($"no {name} on the screen") : null);
        }

        // Whether e lies within root with neither it nor a parent hidden.
        static bool Shows(Element root, Element e)
        {
            for (; e != null; e = e.Parent)
            {
                if (e is VisualElement view && !view.IsVisible)
                    return false;
                if (e == root)
                    return true;
            }
            return false;
        }

        static bool Says(Element e, string text) => (e as Button)?.Text == text || (e as Label)?.Text == text;

        static void Type(InputView input, string text)
        {
            if (!input.IsEnabled || input.IsReadOnly)
                throw new PhoneError(input.StyleId + " is read-only");
            input.Text = text.Length > input.MaxLength ? text.Substring(0, input.MaxLength) : text;
        }

        // tap NAME: the element named NAME, else the toolbar item, button or label that says NAME;
        // tap NAME ROW: the element named or saying NAME in row ROW of a list on the screen.
        void Tap(string name)
        {
            var page = Chain().Last();
            var target = Find(name, false)
                ?? Chain().SelectMany(p => p.ToolbarItems).FirstOrDefault(item => item.StyleId == name || item.Text == name)
                ?? page.Descendants().FirstOrDefault(e => Says(e, name) && Shows(page, e))
                ?? InRow(page, name)
                ?? throw new PhoneError($"no {name} on the screen");
            if (target is MenuItem item)
                ((IMenuItemController)item).Activate();
            else if (!((VisualElement)target).IsEnabled)
                throw new PhoneError(name + " is disabled");
            else if (target is Button button)
                button.SendClicked();
            else
            {
                // The touch goes up to the first view that takes taps, as on Android.
                var view = target as View;
                while (view != null && !TapOn(view))
                    view = view.Parent as View;
                if (view == null)
                    throw new PhoneError(name + " takes no taps");
            }
        }

        static bool TapOn(View view)
        {
            var taps = view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            taps.ForEach(tap => tap.SendTapped(view));
            return taps.Count > 0;
        }

        static Element InRow(Page page, string text)
        {
            var space = text.LastIndexOf(' ');
            if (space < 0)
                return null;
            var (name, index) = (text.Substring(0, space), text.Substring(space + 1));
            return page.Descendants().OfType<ListView>().Where(list => Shows(page, list))
                .SelectMany(list => Rows(list).Where(row => row.Item1 == index).Select(row => row.Item2))
                .SelectMany(cell => cell.Descendants().Where(e => (e.StyleId == name || Says(e, name)) && Shows(cell, e)))
                .FirstOrDefault();
        }

        // A row tapped: ItemTapped and ItemSelected, as the renderer raises them. When the row's view is
        // a card that takes taps (a MaterialCard or Frame filling the row: the root, or followed down
        // through a content view or a layout's only child), the finger is on it and, as on Android, the
        // card takes the tap alone.
        static void Select(Element list, int index)
        {
            if (list is ListView listView)
            {
                var cell = listView.TemplatedItems[index];
                var view = (cell as ViewCell)?.View;
                while (view != null && !TapOn(view))
                    view = view is ContentView content ? content.Content : view is ScrollView scroll ? scroll.Content
                        : view is Layout<View> layout && layout.Children.Count(v => v.IsVisible) == 1 ? layout.Children.First(v => v.IsVisible) : null;
                if (view == null)
                    listView.NotifyRowTapped(index, cell);
            }
            else
                ((SelectableItemsView)list).SelectedItem = Items((ItemsView)list)[index];
        }

        // menu TITLE: opens the side menu and taps the entry whose Title is TITLE.
        void Menu(string title)
        {
            var flyout = Chain().OfType<FlyoutPage>().LastOrDefault() ?? throw new PhoneError("no side menu");
            flyout.IsPresented = true;
            foreach (var list in flyout.Flyout.Descendants().OfType<ListView>())
            {
                var index = list.TemplatedItems.ToList().FindIndex(cell =>
                    cell.BindingContext?.GetType().GetProperty("Title")?.GetValue(cell.BindingContext) as string == title);
                if (index >= 0)
                {
                    Select(list, index);
                    return;
                }
            }
            throw new PhoneError("no " + title + " in the side menu");
        }

        // The Android back button, passed on as the platform does (a popup closes as Rg.Plugins.Popup does).
        void Back()
        {
            var navigation = app.MainPage.Navigation;
            var top = navigation.ModalStack.LastOrDefault();
            if (top is PopupPage)
                PopupNavigation.Instance.PopAsync();
            else if (top != null && !top.SendBackButtonPressed())
                navigation.PopModalAsync();
            else if (top == null && !app.MainPage.SendBackButtonPressed())
                Event("exit: back on the first page closes the app");
        }

        // answer yes / no / TEXT: the top alert (yes or its accept text = accept), action sheet (a
        // button's text; no = cancel) or prompt (the text typed; no = cancel).
        void Answer(string text)
        {
            var dialog = dialogs.LastOrDefault() ?? throw new PhoneError("no alert is open");
            if (dialog is AlertArguments alert)
            {
                var yes = text == "yes" || text == alert.Accept;
                if (!yes && text != "no" && text != alert.Cancel)
                    throw new PhoneError("answer yes or no");
                dialogs.Remove(dialog);
                alert.SetResult(yes && alert.Accept != null);
            }
            else if (dialog is ActionSheetArguments sheet)
            {
                text = text == "no" ? sheet.Cancel : text;
                if (!Buttons(sheet).Contains(text))
                    throw new PhoneError("answer one of: " + string.Join(" / ", Buttons(sheet)));
                dialogs.Remove(dialog);
                sheet.SetResult(text);
            }
            else
            {
                dialogs.Remove(dialog);
                ((PromptArguments)dialog).SetResult(text == "no" ? null : text);
            }
        }
    }
}
