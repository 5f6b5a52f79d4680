/*
 * Lets the user pick a branch and optionally a person and a date range, then lists attendance
 * records for that filter. On its first appearance the page fills the branch picker. The button
 * alternates between running the report and showing the filter again, using its own caption as the
 * mode. The date and person selectors store their choices in BeginDate, EndDate and Customer,
 * which the report handler turns into request strings. All network paths hide the loading page on
 * failure and send the user to Login when the error message contains "401".
 */
using Solmedex.CustomRenders;
using Solmedex.Helpers;
using Solmedex.Model;
using Solmedex.Model.Tables;
using Solmedex.Model.Views;
using Solmedex.Services;
using Solmedex.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Admin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttendReportPage : ContentPage
    {
        /// <summary>
        /// Optional person filter. Null means no person, and the report then sends "0".
        /// </summary>
        private Pub_Customer Customer;
        private TaskCompletionSource<bool> _tcs;
        /// <summary>
        /// Bound by the page, and true only after a report returns no rows. As an auto-property it
        /// raises no change event, so the report handler raises it by hand.
        /// </summary>
        public bool FooterIsVisible { get; private set; }
        private bool _firstAppearance = true;
        /// <summary>
        /// Both range ends default to today. A clear button sets them to null, and the report then
        /// sends the text "null" instead of a date.
        /// </summary>
        private DateTime? BeginDate = DateTime.Now.Date;
        private DateTime? EndDate = DateTime.Now.Date;
        public AttendReportPage()
        {
            InitializeComponent();
            // The page binds to itself so that bindings can reach FooterIsVisible.
            this.BindingContext = this;
            entBeginDate.Text = GlobalFunctions.PersianDate(BeginDate.Value);
            entEndDate.Text = GlobalFunctions.PersianDate(EndDate.Value);

            AttendListView.ItemTapped += (sender, e) =>
            {
                if (e.Item == null)
                    return;
                // Clear selection on list view to suppress the grey
                var listView = sender as ListView;
                if (listView != null)
                    listView.SelectedItem = null;
            };
        }
        /// <summary>
        /// Loads branches only on the first appearance, so returning from the person selection page
        /// does not reset the branch picker.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (_firstAppearance)
            {
                _firstAppearance = false;
                if (Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet)
                {
                    await GetAllBranch();
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }
        private async Task GetAllBranch()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                ApiUsers api = new ApiUsers();
                List<Pub_Branch> listBranch = await api.SelectUserBranchListAsync(Settings.Username, Settings.AccessToken);

                pickerBranch.ItemsSource = listBranch;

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
                    DependencyService.Get<IMessage>().ShortTime("متاسفانه خطایی رخ داده است" + ex.Message);
                }
            }
        }
        /// <summary>
        /// When the caption says the results are showing, the first tap only brings back the filter
        /// grid and restores the report caption, without querying.
        /// </summary>
        private async void BtnReport_Clicked(object sender, EventArgs e)
        {
            if (btnReport.Text == "مشاهده فیلتر")
            {
                btnReport.Text = "مشاهده گزارش";
                gridFilter.IsVisible = true;
                return;
            }

            // A branch is required, while person and dates are optional.
            if (pickerBranch.SelectedItem == null)
            {
                await DisplayAlert("پیام", "لطفا شعبه را انتخاب نمایید", "تایید");
                return;
            }
            var beginDate = BeginDate.HasValue ? BeginDate.Value.ToString("yyyyMMdd") : "null";
            var endDate = EndDate.HasValue ? EndDate.Value.ToString("yyyyMMdd") : "null";
            var customerId = Customer != null ? Customer.Customer_ID.ToString() : "0";
            var branchId = (pickerBranch.SelectedItem as Pub_Branch).Branch_ID;

            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                ApiAdmin api = new ApiAdmin();
                var result = await api.SelectAllAppAttendanceReportAsync(Settings.Company_ID, branchId.ToString(), customerId, beginDate, endDate, Settings.AccessToken);
                AttendListView.ItemsSource = result;
                // Raised only after ItemsSource is set, so the footer and the list change
                // together.
                FooterIsVisible = result.Count == 0;
                OnPropertyChanged(nameof(FooterIsVisible));
                DependencyService.Get<ILodingPageService>().HideLoadingPage();

                // With no rows the filter stays visible and the caption is left unchanged, so the
                // user can adjust the filter and retry.
                if (result.Count == 0)
                {
                    await DisplayAlert("پیام", "موردی یافت نشد", "تایید");
                    return;
                }

                // After a non-empty result, hides the filter and switches the caption, so the next
                // tap returns to the filter.
                Device.BeginInvokeOnMainThread(() =>
                {
                    btnReport.Text = "مشاهده فیلتر";
                    gridFilter.IsVisible = false;
                });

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
                    DependencyService.Get<IMessage>().ShortTime("متاسفانه خطایی رخ داده است" + ex.Message);
                }
            }
        }

        private void btnClearBeginDate_Clicked(object sender, EventArgs e)
        {
            BeginDate = null;
            entBeginDate.Text = "";
        }

        private void btnClearEndDate_Clicked(object sender, EventArgs e)
        {
            EndDate = null;
            entEndDate.Text = "";
        }

        private void btnClearPersonel_Clicked(object sender, EventArgs e)
        {
            Customer = null;
            entPersonel.Text = "";
        }

        private async void TapPersonel_Tapped(object sender, EventArgs e)
        {

            // The person selection page is scoped to a branch, so a branch must be chosen first.
            // The current Customer is passed in and replaced by whatever Show returns.
            if (pickerBranch.SelectedItem == null)
            {
                await DisplayAlert("پیام", "لطفا شعبه را انتخاب نمایید", "تایید");
                return;
            }
            var selectCustomer = new SelectCustomerPage((pickerBranch.SelectedItem as Pub_Branch).Branch_ID, Navigation, Customer);
            Customer = await selectCustomer.Show();
            if (Customer != null)
            {
                entPersonel.Text = Customer.Customer_FName + " " + Customer.Customer_LName;
            }
        }
        /// <summary>
        /// Serves both date taps, and the sender decides which entry and field are set. Any other
        /// sender returns early, so the else branches below only ever handle the end date.
        /// </summary>
        private async void TapDatePicker_Tapped(object sender, EventArgs e)
        {
            Entry entryDate = null;
            if (sender == stackBDate)
            {
                entryDate = entBeginDate;
            }
            if (sender == stackEDate)
            {
                entryDate = entEndDate;
            }
            if (entryDate == null)
            {
                return;
            }
            // A non-empty entry opens the picker at its shown date. An entry emptied by a clear
            // button opens the picker without a starting date.
            if (entryDate.Text != "" && entryDate.Text != null)
            {
                var myPicker = new MyDatePicker(GlobalFunctions.ConvertPersianDate(entryDate.Text));
                var selectedDate = await myPicker.Show();
                if (sender == stackBDate)
                {
                    BeginDate = selectedDate;
                }
                else
                {
                    EndDate = selectedDate;
                }
                entryDate.Text = GlobalFunctions.PersianDate(selectedDate);
            }
            else
            {
                var myPicker = new MyDatePicker(null);
                var selectedDate = await myPicker.Show();
                if (sender == stackBDate)
                {
                    BeginDate = selectedDate;
                }
                else
                {
                    EndDate = selectedDate;
                }
                entryDate.Text = GlobalFunctions.PersianDate(selectedDate);
            }
        }
    }
}
