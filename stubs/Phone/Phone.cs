// Stands in for the Android head (MainActivity) and the Xamarin.Forms Android renderer: the phone runs
// the app on a UI loop of its own, plays the page lifecycle a renderer plays, keeps the alerts the app
// opens, and tells when the work a command started is done. Tests drive it through Start, Do, Screen
// and Dispose; Program passes it the lines of standard input.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using ModernHttpClient;
using Plugin.DownloadManager;
using Plugin.Settings;
using Rg.Plugins.Popup.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Solmedex.Droid
{
    public sealed partial class Phone : IDisposable
    {
        // A command's work is done once nothing has moved for Settle, or for Patience while more async
        // handlers run than the open alerts and popups (and the handlers parked before) explain: such a
        // handler waits on something the phone can't see, or for ever (a popup closed without a result).
        static readonly TimeSpan Settle = TimeSpan.FromMilliseconds(20), Patience = TimeSpan.FromMilliseconds(200);

        readonly UiLoop loop = new UiLoop();
        readonly List<string> events = new List<string>();
        readonly List<object> dialogs = new List<object>();
        readonly HashSet<FlyoutPage> flyouts = new HashSet<FlyoutPage>();
        readonly HashSet<Cell> appeared = new HashSet<Cell>();
        List<Page> shown = new List<Page>();
        Thread thread;
        Application app;
        string leaving;
        volatile string away;
        int waiting, parked;

        // The running phone, to which the platform stand-ins report.
        internal static Phone Current { get; private set; }

        internal bool Loading { get; set; }

        // The phone's folder: the settings file, downloads (Download), the keystore (SecureStorage) and the app's storage.
        public string Folder { get; private set; }

        // What the start or the last command printed: what happened, then the screen.
        public string Output { get; private set; }

        public string Screen => loop.Invoke(Render) ?? "(the UI thread is blocked)\n";

        public static Phone Start(string serverUrl, string settingsPath = null)
        {
            // A request's answer comes back on a pool thread, which the wait can't see: start with enough of them.
            ThreadPool.SetMinThreads(32, 32);
            Current?.Dispose();
            GC.Collect(); // so that MessagingCenter lets go of an earlier app's pages
            GC.WaitForPendingFinalizers();
            var phone = Current = new Phone();
            settingsPath = Path.GetFullPath(settingsPath ?? Path.Combine(Path.GetTempPath(), "solmedex-phone", "settings.json"));
            phone.Folder = Directory.CreateDirectory(Path.GetDirectoryName(settingsPath)).FullName;
            CrossSettings.FilePath = settingsPath;
            SecureStorage.Folder = Path.Combine(phone.Folder, "SecureStorage");
            CrossDownloadManager.DownloadFolder = Path.Combine(phone.Folder, "Download");
            CrossSettings.Current.AddOrUpdateValue("API_URL", serverUrl.TrimEnd('/'));
            CrossSettings.Current.AddOrUpdateValue("Web_URL", serverUrl.TrimEnd('/'));
            phone.loop.Idle = phone.Sync;
            phone.loop.Crashed = phone.Crash;
            phone.thread = new Thread(phone.loop.Run) { IsBackground = true, Name = "phone UI" };
            phone.thread.Start();
            phone.Run(phone.Boot);
            return phone;
        }

        void Boot()
        {
            Device.PlatformServices = new PlatformServices(loop, Path.Combine(Folder, "Storage"));
            Device.Info = new PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<IMessage, AppServices>();
            DependencyService.Register<ILodingPageService, AppServices>();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => dialogs.Add(alert));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, sheet) => dialogs.Add(sheet));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (page, prompt) => dialogs.Add(prompt));
            Launcher.Opened += Open;
            app = new App();
            app.SendStart();
        }

        public void Dispose()
        {
            if (Current != this)
                return;
            loop.Stop();
            thread.Join(TimeSpan.FromSeconds(5));
            Launcher.Opened -= Open;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(this, Page.PromptSignalName);
            Application.ClearCurrent();
            app = null;
            shown.Clear();
            dialogs.Clear();
            flyouts.Clear();
            appeared.Clear();
            Current = null;
        }

        internal void Post(Action action) => loop.Post(action);

        internal void Event(string text)
        {
            lock (events)
                events.Add(text.Replace("\r", "").Replace('\n', ' '));
        }

        // A browser or viewer opens over the app: once the command's work is done, the app sleeps.
        internal void Open(string url)
        {
            Event("open: " + url);
            leaving = url;
        }

        void Run(Action action)
        {
            loop.Post(action);
            WaitIdle();
            while (loop.Invoke(Appear)?.Count > 0)
                WaitIdle();
            if (leaving != null)
            {
                loop.Post(Sleep);
                WaitIdle();
            }
            Output = loop.Invoke(() =>
            {
                lock (events)
                {
                    var happened = string.Concat(events.Select(e => e + "\n"));
                    events.Clear();
                    return happened + Render();
                }
            }) ?? "(the UI thread is blocked)\n";
        }

        void WaitIdle()
        {
            var clock = Stopwatch.StartNew();
            var quietSince = TimeSpan.Zero;
            long seen = -1;
            while (true)
            {
                Thread.Sleep(2);
                var activity = loop.Activity;
                var quiet = loop.Quiet && NativeMessageHandler.InFlight == 0;
                var left = loop.AsyncVoids - Volatile.Read(ref waiting);
                var done = quiet && activity == seen && clock.Elapsed - quietSince >= (left > parked ? Patience : Settle);
                if (!quiet || activity != seen)
                {
                    seen = activity;
                    quietSince = clock.Elapsed;
                }
                if (done || clock.Elapsed.TotalSeconds > 10)
                {
                    if (!done)
                        Event($"timeout: queue quiet {loop.Quiet}, async handlers {loop.AsyncVoids}, alerts and popups {waiting}, " +
                            $"requests {NativeMessageHandler.InFlight}");
                    parked = Math.Max(0, left);
                    return;
                }
            }
        }

        void Crash(Exception e)
        {
            if (e is PhoneError)
            {
                Event("error: " + e.Message);
                return;
            }
            Console.Error.WriteLine(e);
            var text = "UNHANDLED: " + e.GetType().Name + ": " + e.Message;
            for (; e.InnerException != null; e = e.InnerException)
                text += " -> " + e.InnerException.GetType().Name + ": " + e.InnerException.Message;
            Event(text + (e.StackTrace == null ? "" : " (" + e.StackTrace.Split('\n')[0].Trim() + ")"));
        }

        // The renderer's part, played whenever the UI queue runs dry: every page on the screen is
        // platform-enabled (which lets its pending alerts through), pages that came get Appearing and
        // pages that went get Disappearing. A flyout page keeps its menu and its detail on the screen,
        // and a popup is drawn over the page beneath, which stays.
        void Sync()
        {
            if (app?.MainPage == null || away != null)
                return;
            for (var round = 0; round < 10; round++)
            {
                var now = new List<Page>();
                var modals = app.MainPage.Navigation.ModalStack;
                var under = modals.Count - 1;
                while (under >= 0 && modals[under] is PopupPage)
                    under--;
                Add(now, under >= 0 ? modals[under] : app.MainPage);
                for (var i = under + 1; i < modals.Count; i++)
                    Add(now, modals[i]);
                foreach (var page in now)
                {
                    page.IsPlatformEnabled = true;
                    foreach (var view in page.Descendants().OfType<VisualElement>())
                        view.IsPlatformEnabled = true;
                    if (page is FlyoutPage flyout && flyouts.Add(flyout))
                        flyout.BackButtonPressed += CloseFlyout;
                }
                var gone = shown.Except(now).Reverse().ToList();
                var come = now.Except(shown).ToList();
                shown = now;
                if (gone.Count + come.Count == 0)
                    break;
                gone.ForEach(page => page.SendDisappearing());
                come.ForEach(page => page.SendAppearing());
            }
            Volatile.Write(ref waiting, dialogs.Count + app.MainPage.Navigation.ModalStack.OfType<PopupPage>().Count());
        }

        // The rows the screen shows come on it: each new one raises ItemAppearing, as the renderer does
        // when it shows a row (an InfiniteScrollBehavior then loads more, and the grown list shows).
        List<Cell> Appear()
        {
            var page = away == null ? Chain().LastOrDefault() : null;
            var come = page == null ? new List<Cell>() : page.Descendants().OfType<ListView>().Where(list => Shows(page, list))
                .SelectMany(list => list.TemplatedItems).Where(appeared.Add).ToList();
            come.ForEach(cell => ((ListView)cell.Parent).SendCellAppearing(cell));
            return come;
        }

        static void Add(List<Page> pages, Page page)
        {
            if (page == null)
                return;
            pages.Add(page);
            if (page is FlyoutPage flyout)
            {
                Add(pages, flyout.Flyout);
                Add(pages, flyout.Detail);
            }
            else if (page is IPageContainer<Page> container)
                Add(pages, container.CurrentPage);
        }

        // As the Android renderer does, back closes an open side menu.
        static void CloseFlyout(object sender, BackButtonPressedEventArgs e)
        {
            var flyout = (FlyoutPage)sender;
            e.Handled = flyout.IsPresented;
            flyout.IsPresented = false;
        }

        // The pages the user looks through, outermost first: the last one is the visible page.
        List<Page> Chain()
        {
            var chain = new List<Page>();
            var modals = app?.MainPage?.Navigation.ModalStack;
            for (var page = modals?.Count > 0 ? modals[modals.Count - 1] : app?.MainPage; page != null;
                page = page is FlyoutPage flyout ? (flyout.IsPresented ? flyout.Flyout : flyout.Detail) : (page as IPageContainer<Page>)?.CurrentPage)
                chain.Add(page);
            return chain;
        }

        void Sleep()
        {
            (away, leaving) = (leaving, null);
            shown.AsEnumerable().Reverse().ToList().ForEach(page => page.SendDisappearing());
            shown.Clear();
            app.SendSleep();
        }

        void Wake()
        {
            away = null;
            app.SendResume();
            Sync();
        }
    }

    // A command the user could not do (no such element, a disabled button, ...).
    sealed class PhoneError : Exception
    {
        public PhoneError(string message) : base(message)
        {
        }
    }
}
