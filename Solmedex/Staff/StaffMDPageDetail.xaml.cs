/*
 * Shows the staff dashboard: a menu button that calls back into the host to toggle the drawer, a
 * message button, tiles that push pages, and a profile header filled from the web API. Profile
 * data loads on the first OnAppearing when internet is available. It loads again whenever an
 * AvatarUploader sends "RefreshAvatar" through MessagingCenter. GetProfileInfo wraps its API calls
 * in the shared loading overlay and hides it on both success and failure. Pages opened from the
 * tiles and the message button are pushed onto the application's MasterDetailPage detail stack,
 * not onto this page's own Navigation.
 */
using Solmedex.Model.Tables;
using Solmedex.Services;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Staff
{
    public partial class StaffMDPageDetail : ContentPage
    {
        /// <summary>
        /// Stops the profile from reloading each time the user comes back from a pushed page.
        /// </summary>
        bool _firstAppearance = true;
        public StaffMDPageDetail(Action onToggleRequest)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            TapGestureRecognizer menuTab = new TapGestureRecognizer();
            menuTab.Tapped += (s, e) =>
            {
                onToggleRequest();
            };
            btnMenu.GestureRecognizers.Add(menuTab);
            TapGestureRecognizer msgtap = new TapGestureRecognizer();
            msgtap.Tapped += async (s, e) =>
            {
                // If MainPage is not a MasterDetailPage, the tap is ignored.
                if (!(Xamarin.Forms.Application.Current.MainPage is MasterDetailPage masterDetailPage))
                    return;

                await masterDetailPage.Detail.Navigation.PushAsync(new Messaging.MessaginPageTab());
            };
            this.btnMessage.GestureRecognizers.Add(msgtap);
            // The refresh runs only while online. It is fire-and-forget, since the task is not
            // awaited, and its errors are handled inside GetProfileInfo.
            Xamarin.Forms.MessagingCenter.Subscribe<Views.AvatarUploader>(this, "RefreshAvatar", (sender) =>
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    GetProfileInfo().ConfigureAwait(true);
                }
            });
        }

        private async void ImageHandle_Tapped(object sender, EventArgs e)
        {
            // Uses the same CanEditProfile gate as the host page's avatar tap.
            if (Solmedex.Helpers.Settings.CanEditProfile != "1")
            {
                return;
            }

            var uploder = new Views.AvatarUploader();
            await uploder.Show();
        }
        protected async override void OnAppearing()
        {
            if (_firstAppearance)
            {
                // The flag is cleared before the connectivity check, so if the first appearance is
                // offline the notice is shown and later appearances do not retry.
                _firstAppearance = false;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    await GetProfileInfo();
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
            base.OnAppearing();
        }
        private async Task GetProfileInfo()
        {
            try
            {
                // The overlay is shown before the network calls and must be hidden on every path.
                // Both the success path and the catch block call HideLoadingPage.
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                ApiCustomer _api = new ApiCustomer();
                // A Customer_ID that is not numeric makes Int64.Parse throw, which lands in the
                // catch block and shows the error toast.
                var customer = await _api.SelectCustomerAsync(Int64.Parse(Helpers.Settings.Customer_ID), Helpers.Settings.AccessToken);

                if (customer != null)
                {
                    ApiBase _apib = new ApiBase();
                    var moneyUnit = await _apib.GetCompanyMoneyUnitAsync(Helpers.Settings.Company_ID);

                    ApiUsers _apiu = new ApiUsers();
                    var unreadCount = await _apiu.SelectUserMessagesCountAsync(Solmedex.Helpers.Settings.User_ID, "1", Solmedex.Helpers.Settings.Company_ID, "0", "0", Helpers.Settings.AccessToken);
                    // The badge shows the unread count returned for this user, company and token.
                    msgBadge.BadgeText = unreadCount.ToString();

                    // The name is built as first name, a space, then the last name or an empty
                    // string. A null last name with first name "X" gives "X " with a trailing
                    // space. The next line builds the second name label from the Customer_LFName
                    // and Customer_LLName fields in the same way.
                    lblCustomerName.Text = customer.Customer_FName + " " + (String.IsNullOrEmpty(customer.Customer_LName) ? "" : customer.Customer_LName);
                    lblCustomerLName.Text = customer.Customer_LFName + " " + (String.IsNullOrEmpty(customer.Customer_LLName) ? "" : customer.Customer_LLName);
                    // The bundled Avatar.png is used unless the customer has a picture. In that
                    // case the source becomes Web_URL + "/Files/" + the picture's file name.
                    string PicPath = "Avatar.png";
                    if (!String.IsNullOrEmpty(customer.Customer_Picture))
                    {
                        PicPath = Solmedex.Helpers.Settings.Web_URL + "/Files/" + customer.Customer_Picture;
                    }
                    CustomerPic.Source = PicPath;
                }
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // Errors are sorted by their message text: one containing "401" opens Login, and
                // any other shows a toast with the exception message appended.
                if (ex.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                    DependencyService.Get<IMessage>().ShortTime("متاسفانه خطایی رخ داده است" + ex.Message);
            }
        }

        private async void Handle_Tapped(object sender, EventArgs e)
        {
            // Opening the profile editor is gated on CanEditProfile being exactly "1".
            if (Solmedex.Helpers.Settings.CanEditProfile != "1")
            {
                return;
            }

            await Navigation.PushAsync(new Teacher.EditProfile());
        }
        private async void btnEdit_ClickedAsync(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Teacher.EditProfile());
        }

        /// <summary>
        /// The sender is cast to Frame and compared with each of the four tiles. A sender that is
        /// not a Frame becomes null and matches none, so nothing is pushed.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (!(Xamarin.Forms.Application.Current.MainPage is MasterDetailPage masterDetailPage))
                return;

            if ((sender as Xamarin.Forms.Frame) == btnSalary)
            {
                await masterDetailPage.Detail.Navigation.PushAsync(new Teacher.PaymentsPage());
            }
            if ((sender as Xamarin.Forms.Frame) == btnCheckIn)
            {
                await masterDetailPage.Detail.Navigation.PushAsync(new Solmedex.Views.GPSAttendTabPage());
            }
            if ((sender as Xamarin.Forms.Frame) == btnRequest)
            {
                await masterDetailPage.Detail.Navigation.PushAsync(new Solmedex.Requests.RequestListPage());
            }
            if ((sender as Xamarin.Forms.Frame) == btnSuggestion)
            {
                await masterDetailPage.Detail.Navigation.PushAsync(new Solmedex.Requests.NewIdeaPage());
            }
        }
    }
}
