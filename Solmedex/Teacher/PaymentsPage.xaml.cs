/*
 * Lists the teacher's payments and, when one is tapped, shows that payment's summary and detail
 * rows in a details panel. OnAppearing loads the list once, and only when internet is available.
 * The tap handler fetches the single payment and then its details, fills the labels and reveals
 * stackDetails. Both load steps show the shared loading overlay and hide it on success or failure.
 * Either step opens sign-in when an exception message contains 401.
 */
using Solmedex.Helpers;
using Solmedex.Model.Views;
using Solmedex.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Solmedex.Teacher
{
    public partial class PaymentsPage : ContentPage
    {
        /// <summary>
        /// This property raises no change notification, so each assignment is followed by setting
        /// BindingContext to null and back to this, which makes bindings reread it.
        /// </summary>
        public bool FooterIsVisible { get; private set; }

        /// <summary>
        /// The list loads only on the first appearance, so returning to this page keeps the list
        /// and any open details.
        /// </summary>
        bool _firstAppearance = true;
        public PaymentsPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (_firstAppearance)
            {
                _firstAppearance = false;
                // With no internet on the first appearance, only a toast is shown, and the list
                // stays empty because later appearances skip loading.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    await GetPayments();
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }

        async Task GetPayments()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                ApiTeacher api = new ApiTeacher();
                var list = await api.SelectAllPersonelPaymentAsync(Settings.Company_ID, Settings.Branch_ID, Settings.Customer_ID, Settings.AccessToken);
                PaymentsListView.ItemsSource = list;
                // The footer is shown exactly when the server returns no payments.
                FooterIsVisible = list.Count == 0;
                BindingContext = null;
                BindingContext = this;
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

        async void PaymentsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps on a null item or on an item that is not a PersonelPayment are ignored.
            if (!(e.Item is PersonelPayment item))
                return;
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                return;
            }
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                ApiTeacher api = new ApiTeacher();
                var pay = await api.SelectPersonelPaymentAsync(item.PersonelPayments_ID.ToString(), Settings.AccessToken);
                // Both requests finish before any label is touched, so if either throws, the panel
                // keeps showing the previously chosen payment.
                var details = await api.SelectPersonelPaymentDetailsAsync(item.PersonelPayments_ID.ToString(), Settings.AccessToken);

                lblPeriod.Text = "از " + GlobalFunctions.PersianDate(pay.PersonelPayments_FromDate) + " تا " + GlobalFunctions.PersianDate(pay.PersonelPayments_ToDate);
                // Minutes are padded to two digits, for example hour 7 and minute 5 give "7:05".
                lblTime.Text = "کارکرد: " + pay.PersonelPayments_Hour + ":" + pay.PersonelPayments_Minute.ToString("00");
                // N0 rounds to whole units and adds group separators, for example 1500000 shows as
                // "1,500,000" under a culture using commas.
                lblPayable.Text = "قابل پرداخت: " + pay.Payable.ToString("N0") + " " + Settings.MoneyUnitText;
                lblPricePaying.Text = "پرداخت شده: " + pay.PricePaying.ToString("N0") + " " + Settings.MoneyUnitText;
                lblRemained.Text = "مانده: " + pay.Remained.ToString("N0") + " " + Settings.MoneyUnitText;
                lblDescription.Text = pay.PersonelPayments_Description;
                DetailsListView.ItemsSource = details;
                // Nothing in this page hides the panel again, so it stays open while other
                // payments are tapped.
                stackDetails.IsVisible = true;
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
