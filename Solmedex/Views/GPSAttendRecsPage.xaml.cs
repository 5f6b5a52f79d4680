/*
 * Shows one day's location-based attendance records for the signed-in branch and customer, loaded
 * from the server each time the page appears and again after the user picks a date. The regDate
 * field is shared by OnAppearing and the date-picker handler, so returning to the page reloads the
 * last picked day, not today. GetAttends fills the list, sets FooterIsVisible when the result is
 * empty, and rebinds the page so the footer reads the new value.
 */
using Microcharts;
using Newtonsoft.Json;
using Solmedex.CustomRenders;
using Solmedex.Helpers;
using Solmedex.Model.Tables;
using Solmedex.Services;
using SkiaSharp;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Extended;
using Xamarin.Forms.Xaml;

namespace Solmedex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GPSAttendRecsPage : ContentPage
    {
        /// <summary>
        /// Has no change notification, so the footer only sees a new value because GetAttends
        /// resets BindingContext after setting it.
        /// </summary>
        public bool FooterIsVisible { get; private set; } //visible footer
        /// <summary>
        /// Starts as the current moment; only its date reaches the server, formatted as eight
        /// digits yyyyMMdd with no separators.
        /// </summary>
        DateTime regDate = DateTime.Now;
        public GPSAttendRecsPage()
        {
            InitializeComponent();
            // The entry holds the date as Persian calendar text, and the tap handler parses that
            // text back into a DateTime.
            entDate.Text = GlobalFunctions.PersianDate(DateTime.Now.Date);
            AttendListView.ItemTapped += (sender, e) =>
            {
                if (e.Item == null)
                    return;
                // Clearing the selection right after each tap keeps rows from staying highlighted.
                if (sender is ListView lv) lv.SelectedItem = null;
            };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Without internet the list keeps whatever it showed before, and only a short toast
            // appears.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                await GetAttends(regDate);
            }
            else
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
            }
        }

        private async Task GetAttends(DateTime date)
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                var api = new ApiCustomer();
                var res = await api.SelectAllAppAttendanceAsync(Settings.Branch_ID, Settings.Customer_ID, date.ToString("yyyyMMdd"), "no", Settings.AccessToken);
                AttendListView.ItemsSource = res;
                FooterIsVisible = res.Count == 0;
                // Setting the context to null and then back to the page forces every binding to
                // re-evaluate, which is how FooterIsVisible reaches the view.
                BindingContext = null;
                BindingContext = this;
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (System.Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // An error message containing 401 sends the user to the login page; any other
                // error shows a long toast with the message appended.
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

        private async void TapDatePicker_Tapped(object sender, EventArgs e)
        {
            var entryDate = entDate;
            // With an empty or null entry, the tap does nothing.
            if (entryDate.Text != "" && entryDate.Text != null)
            {
                MyDatePicker datePicker = new MyDatePicker(GlobalFunctions.ConvertPersianDate(entryDate.Text));
                var res = await datePicker.Show();
                var getDate = res;
                var getTime = DateTime.Now;
                // Keeps the picked day with the current clock time; only the day part affects the
                // query.
                regDate = new DateTime(getDate.Year, getDate.Month, getDate.Day, getTime.Hour, getTime.Minute, getTime.Second);
                entryDate.Text = GlobalFunctions.PersianDate(res);
                await GetAttends(regDate);
            }
        }
    }
}
