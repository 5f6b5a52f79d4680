/*
 * Application entry that initializes the Sharpnado Tabs, Sharpnado Shades and XF.Material
 * libraries, starts a refresh of a stored access token that is close to expiring, and shows
 * MainPage. ClearSettings wipes the stored login identity and can return to MainPage. DownloadApp
 * asks the server for the installer's file name while a loading page is shown, then starts
 * downloading that file from the Files folder under Settings.Web_URL.
 */
using ModernHttpClient;
using Plugin.FirebasePushNotification;
using Sharpnado.Shades;
using Sharpnado.Tabs;
using Solmedex.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XF.Material;
using XF.Material.Forms;

namespace Solmedex
{
    public partial class App : Application
    {
        public bool isUserLogin;
        public App()
        {
            InitializeComponent();
            Sharpnado.Tabs.Initializer.Initialize(false, false);
            Sharpnado.Shades.Initializer.Initialize(false, false);
            global::XF.Material.Forms.Material.Init(this);

            if (!string.IsNullOrEmpty(Helpers.Settings.AccessToken))
            {
                // A refresh starts when the token expires within the next hour or already has.
                // With expiration at 14:30 UTC and now at 13:45, now plus one hour is 14:45, which
                // is later, so a new token is requested.
                if (DateTime.UtcNow.AddHours(1) > Helpers.Settings.AccessTokenExpiration)
                {
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        ApiUsers apiUsers = new ApiUsers();
                        // The returned task is not awaited, so MainPage is set below before the
                        // refresh finishes.
                        apiUsers.GetNewTokenAsync().ConfigureAwait(false);
                    }
                }
            }
            
           
            Current.MainPage = new MainPage();
            
        }
        private void Current_OnTokenRefresh(object source, FirebasePushNotificationTokenEventArgs e)
        {

        }
        protected override async void OnStart()
        {

        }
        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
        /// <summary>
        /// Resets the login identity: the IDs become "0" and the text values become empty, while
        /// Username, Roles and the other settings stay as they are. When goMain is true, the root
        /// page is also replaced with a new MainPage.
        /// </summary>
        public static void ClearSettings(bool goMain)
        {
            Helpers.Settings.User_ID = "";
            Helpers.Settings.AccessToken = "";
            Helpers.Settings.Customer_ID = "0";
            Helpers.Settings.Password = "";
            Helpers.Settings.Branch_ID = "0";
            Helpers.Settings.Company_ID = "0";
            if (goMain)
                Current.MainPage = new MainPage();
        }
        internal async Task DownloadApp()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                DependencyService.Get<IMessage>().LongTime("اینترنت شما قطع است");
                return;
            }
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                ApiBase apiBase = new ApiBase();
                var filename = await apiBase.GetAppFileNameAsync();
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // An empty name skips the download without showing any message.
                if (filename != "")
                {
                    var loader = new Helpers.Downloader(Helpers.Settings.Web_URL + "/Files/" + filename);
                    loader.StartDownloading(true);
                }
            }
            catch (Exception ex)
            {
                // The loading page is hidden here as well, because the exception may come from
                // GetAppFileNameAsync while the page is still shown.
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
            }
        }
    }
}
