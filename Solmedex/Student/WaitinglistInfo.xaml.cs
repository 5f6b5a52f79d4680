/*
 * Shows one waiting-list registration with its amounts and payments, and opens a payment page for
 * it. On the first appearance, when online, it loads the record and then its payments behind an
 * overlay, fills the labels and rebinds the page so FooterIsVisible and CanPayment are read again.
 * A RefreshWaitPayment message from a CreditPaymentPage repeats the load while online, and that
 * message is the only way the page reloads after the first time.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Solmedex.Services;
using Solmedex.Helpers;
using Solmedex.Model.Views;

namespace Solmedex.Student
{
    public partial class WaitinglistInfo : ContentPage
    {
        WaitingList waitModel;
        public bool FooterIsVisible { get; private set; }
        public bool CanPayment { get; set; }
        bool _firstAppearance = true;
        /// <summary>
        /// Starts as "0" and is replaced by the constructor argument; the first load and every
        /// refresh both use it.
        /// </summary>
        string WaitID = "0";
        bool B;

        public WaitinglistInfo(string waitId, bool b)
        {
            InitializeComponent();
            WaitID = waitId;
            B = b;
            // When offline the message is ignored without a toast, so the figures on screen stay
            // as they were.
            MessagingCenter.Subscribe<CreditPaymentPage>(this, "RefreshWaitPayment", async (sender) =>
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    await GetWaiting(WaitID);
                }
            });
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (_firstAppearance == true)
            {
                _firstAppearance = false;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    await GetWaiting(WaitID);
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }

        private async Task GetWaiting(string waitID)
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                ApiStudent apiStudent = new ApiStudent();
                waitModel = await apiStudent.SelectWaitingListAsync(waitID, Settings.AccessToken);
                // A null record fills nothing and skips the payments request and the rebind, so
                // the page stays blank once the overlay is hidden.
                if (waitModel != null)
                {
                    lblCourseName.Text = waitModel.Course_Name;
                    lblTermName.Text = waitModel.Term_Name;
                    lblDepartment_Name.Text = waitModel.Department_Name;
                    lblRegDate.Text = GlobalFunctions.PersianDate(waitModel.WaitingList_RegDate);
                    lblDate.Text = GlobalFunctions.PersianDate(waitModel.WaitingList_Date);
                    // N0 rounds to whole units with the current culture's group separator, so
                    // 1500000 shows as 1,500,000 under a culture that groups with commas.
                    lblSalary.Text = waitModel.WaitingList_FinalSalary.ToString("N0");
                    lblPaid.Text = waitModel.WaitingList_Paid.ToString("N0");
                    lblRemain.Text = waitModel.WaitingList_Remain.ToString("N0");
                    lblStatus.Text = waitModel.WaitingList_Ok ? "تایید شده" : "تایید نشده";
                    // Payment is offered only while something remains; a remainder of 0 or less
                    // gives false.
                    CanPayment = waitModel.WaitingList_Remain > 0;

                    var payments = await apiStudent.SelectWaitPaymentsAsync(waitID, Settings.AccessToken);
                    PaymentsListView.ItemsSource = payments;
                    FooterIsVisible = payments.Count == 0;

                    BindingContext = null;
                    BindingContext = this;
                }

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
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Passes the stored WaitID with the kind "wait". Returning here does not fetch again
        /// unless RefreshWaitPayment arrives.
        /// </summary>
        private async void Handle_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CreditPaymentPage(WaitID, "wait"));
        }
    }
}
