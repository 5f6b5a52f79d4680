/*
 * Shows the attendance records of one registration in a list. The registration ID is fixed when
 * the page is built. On the first appearance only, and only with internet access, that ID is sent
 * with the stored access token, and the returned records become the list source behind a loading
 * overlay. A failure whose message contains 401 opens Login, and any other failure shows a generic
 * toast.
 */
using Solmedex.Helpers;
using Solmedex.Model.Views;
using Solmedex.Services;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Student
{
    public partial class RegAttend : ContentPage
    {
        /// <summary>
        /// Kept as a string because it is passed straight through to the API call.
        /// </summary>
        private string RegID = "0";
        /// <summary>
        /// Stops a reload each time the page reappears, such as when its tab in RegistrationInfo is
        /// selected again.
        /// </summary>
        private bool _firstAppearance = true;

        public RegAttend(string regID)
        {
            InitializeComponent();

            RegID = regID;

            // Clears the selection after a tap, so rows never stay highlighted.
            AttendListView.ItemTapped += (sender, e) =>
            {
                if (e.Item == null)
                {
                    return;
                }

                if (sender is ListView lView)
                {
                    lView.SelectedItem = null;
                }
            };
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            if (_firstAppearance)
            {
                _firstAppearance = false;

                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    await GetRegAttendance();
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }

        private async Task GetRegAttendance()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                var apiService = new ApiStudent();
                var result = await apiService.SelectRegAttendanceAsync(RegID, Settings.AccessToken);

                // An empty result leaves the list with no rows.
                AttendListView.ItemsSource = result;

                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                if (ex.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                {
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است");
                }
            }
        }
    }
}
