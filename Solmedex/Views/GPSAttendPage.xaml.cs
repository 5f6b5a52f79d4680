/*
 * First tab of the attendance page: records the signed-in customer's entry or exit at the current
 * branch with the current date and time. Entry is sent as type 0 and exit as type 1; the records tab
 * beside it lists what was recorded.
 */
using Solmedex.Helpers;
using Solmedex.Model.Tables;
using Solmedex.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GPSAttendPage : ContentPage
    {
        public GPSAttendPage()
        {
            InitializeComponent();
        }

        private async void btnEnter_Clicked(object sender, EventArgs e)
        {
            await InsertAttend(0, "ورود شما ثبت شد");
        }

        private async void btnExit_Clicked(object sender, EventArgs e)
        {
            await InsertAttend(1, "خروج شما ثبت شد");
        }

        /// <summary>
        /// Shared by both buttons: type becomes Attendance_Type, and message is the toast shown
        /// when the server accepts the record.
        /// </summary>
        private async Task InsertAttend(byte type, string message)
        {
            // Checked before the loading page is shown, so the offline path has nothing to hide.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                return;
            }
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                // Both date and time are taken from a single clock read, so they cannot straddle a
                // minute change. The time is stored in 24-hour form, e.g. "14:05".
                var now = DateTime.Now;
                var api = new ApiCustomer();
                // The customer and branch ids are parsed from stored strings; a non-numeric value
                // throws into the catch below.
                var result = await api.InsertAppAttendanceAsync(new App_Attendance
                {
                    Attendance_Customer_Ref = long.Parse(Settings.Customer_ID),
                    Attendance_Branch_Ref = long.Parse(Settings.Branch_ID),
                    Attendance_Date = now,
                    Attendance_Time = now.ToString("HH:mm"),
                    Attendance_Type = type
                }, Settings.AccessToken);
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // A reply of "1" means success; any other text is shown in an alert as the
                // server's message.
                if (result == "1")
                    DependencyService.Get<IMessage>().ShortTime(message);
                else
                    await DisplayAlert("پیام", result, "تایید");
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // A 401 is recognised by the exception message text and pushes the login page.
                if (ex.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                {
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
                }
            }
        }
    }
}
