/*
 * Dashboard page of the teacher's master-detail shell. It hides the navigation bar and wires two
 * icons: the menu icon calls the toggle callback passed in by the owner, and the message icon
 * pushes the messaging tabs onto the current detail page. On its first appearance only, and only
 * when the device reports internet access, it loads the signed-in customer's name, four teacher
 * statistics and the unread message count, with a loading page shown around the calls. Stored
 * settings supply every id and the access token. An error whose message contains 401 pushes the
 * login page; any other error appears as a short toast.
 */
using Solmedex.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Teacher
{
    public partial class TeacherMDPageDetail : ContentPage
    {
        /// <summary>
        /// Cleared on the first OnAppearing, so the dashboard loads once per page instance; an
        /// offline first appearance is not retried on later appearances.
        /// </summary>
        bool _firstAppearance = true;
        public TeacherMDPageDetail(Action onToggleRequest)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            TapGestureRecognizer menuTab = new TapGestureRecognizer();
            menuTab.Tapped += (s, e) =>
            {
                // The page does not toggle the menu itself; what toggling does is decided by the
                // caller that built this page.
                onToggleRequest();
            };
            btnMenu.GestureRecognizers.Add(menuTab);
            TapGestureRecognizer msgtap = new TapGestureRecognizer();
            msgtap.Tapped += async (s, e) =>
            {
                // The tap does nothing unless the app's main page is a MasterDetailPage; pushing
                // onto its Detail navigation keeps the side menu shell around the messaging page.
                if (!(Xamarin.Forms.Application.Current.MainPage is MasterDetailPage masterDetailPage))
                    return;

                await masterDetailPage.Detail.Navigation.PushAsync(new Messaging.MessaginPageTab());
            };
            this.btnMessage.GestureRecognizers.Add(msgtap);
        }

        protected async override void OnAppearing()
        {
            if (_firstAppearance)
            {
                _firstAppearance = false;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    await GetDashboardInfo();
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
            base.OnAppearing();
        }
        private async Task GetDashboardInfo()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                ApiCustomer _api = new ApiCustomer();
                // Customer_ID is stored as a string; Int64.Parse throws on a non-numeric value,
                // and the catch below handles that like any other failure.
                var c = await _api.SelectCustomerAsync(Int64.Parse(Helpers.Settings.Customer_ID), Helpers.Settings.AccessToken);
                if (c != null)
                {
                    // An empty last name still leaves the first name followed by a single space.
                    lblCustomerName.Text = c.Customer_FName + " " + (String.IsNullOrEmpty(c.Customer_LName) ? "" : c.Customer_LName);
                }

                ApiTeacher _apit = new ApiTeacher();
                Dictionary<string, int> stat = await _apit.GetTeacherStatisticsAsync(Helpers.Settings.Company_ID, Helpers.Settings.Customer_ID, Helpers.Settings.Branch_ID, Helpers.Settings.AccessToken);
                // Keys the server did not return show as "0". For example, if stat holds only
                // ClassCount = 3, the class label reads 3 and the other three labels read 0.
                string Count(string key) => stat.TryGetValue(key, out int n) ? n.ToString() : "0";
                lblClassCount.Text = "کلاس ها: " + Count("ClassCount");
                lblStudentCount.Text = "دانشپذیران: " + Count("StudentCount");
                lblTodaySessionCount.Text = "جلسات امروز: " + Count("TodaySessionCount");
                lblHomeworkCount.Text = "تکالیف: " + Count("HomeworkCount");

                ApiUsers _apiu = new ApiUsers();
                var unreadCount = await _apiu.SelectUserMessagesCountAsync(Solmedex.Helpers.Settings.User_ID, "1", Solmedex.Helpers.Settings.Company_ID, "0", "0", Helpers.Settings.AccessToken);
                // The count is shown as the badge text as returned, with no limit or formatting.
                msgBadge.BadgeText = unreadCount.ToString();

                // The loading page is hidden here on success and in the catch on failure, so both
                // paths dismiss it.
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // An authorisation failure is recognised only by the text "401" appearing in the
                // exception message.
                if (ex.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                    DependencyService.Get<IMessage>().ShortTime("متاسفانه خطایی رخ داده است" + ex.Message);
            }
        }
    }
}
