// Stands in for the Xamarin.Forms Android platform (what Forms.Init sets up and the Android head
// registers): IPlatformServices, the animation ticker, the screen's DeviceInfo, the system styles, the
// app's storage, and the app's platform interfaces IMessage (toasts) and ILodingPageService.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ModernHttpClient;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Solmedex.Droid
{
    sealed class PlatformServices : IPlatformServices
    {
        readonly UiLoop loop;
        readonly string storage;

        public PlatformServices(UiLoop loop, string storage)
        {
            this.loop = loop;
            this.storage = storage;
        }

        public bool IsInvokeRequired => Environment.CurrentManagedThreadId != loop.ThreadId;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// Always light, whatever the system setting; on an Android device Forms reports the
        /// system's dark or light mode here.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public void BeginInvokeOnMainThread(Action action) => loop.Post(action);
        public Ticker CreateTicker() => new PhoneTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input)));
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
        public Color GetNamedColor(string name) => Color.Default;
        public IIsolatedStorageFile GetUserStoreForApplication() => new Storage(storage);
        public void OpenUriAction(Uri uri) => Phone.Current?.Open(uri.ToString());
        public void QuitApplication() => Phone.Current?.Event("exit: the app quit");

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Medium => 17, NamedSize.Large => 22, NamedSize.Body => 16,
            NamedSize.Title => 24, NamedSize.Subtitle => 16, NamedSize.Caption => 12, _ => 14
        };

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient(new NativeMessageHandler()))
                return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
        }

        // Nothing measures text here: about 8 points a character, one line high.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(Math.Max(40, ((view as Label)?.Text ?? (view as Button)?.Text ?? "").Length * 8), 20));

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => loop.Post(() => timer.Change(callback() ? interval : Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan)));
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }
    }

    // Drives animations at 60 frames a second on the running phone's UI loop.
    sealed class PhoneTicker : Ticker
    {
        readonly Timer timer;

        public PhoneTicker() => timer = new Timer(_ => Phone.Current?.Post(() => SendSignals(16)));

        protected override void EnableTimer() => timer.Change(16, 16);
        protected override void DisableTimer() => timer.Change(Timeout.Infinite, Timeout.Infinite);
    }

    sealed class PhoneInfo : DeviceInfo
    {
        /// <summary>
        /// A fixed 1080 by 1920 pixel portrait screen at a scale of 3, which gives 360 by 640
        /// units, and it never changes with rotation; a real device reports its own display and
        /// turns with it.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    // The platform's text styles, which Application's constructor asks for.
    sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var styles = new ResourceDictionary();
            foreach (var key in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.BodyStyleKey,
                Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey, Device.Styles.CaptionStyleKey })
                styles[key] = new Style(typeof(Label));
            return styles;
        }
    }

    sealed class Storage : IIsolatedStorageFile
    {
        readonly string root;

        public Storage(string root) => this.root = Directory.CreateDirectory(root).FullName;

        string Full(string path) => Path.Combine(root, path);
        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }

    // The app's platform interfaces: a toast prints "toast: TEXT"; the screen says "loading" while the
    // loading page is shown.
    sealed class AppServices : IMessage, ILodingPageService
    {
        public void LongTime(string message) => Phone.Current?.Event("toast: " + message);
        public void ShortTime(string message) => Phone.Current?.Event("toast: " + message);
        public void InitLoadingPage(ContentPage loadingIndicatorPage = null) { }
        public void ShowLoadingPage() => Phone.Current?.Loading = true;
        public void HideLoadingPage() => Phone.Current?.Loading = false;
    }
}
