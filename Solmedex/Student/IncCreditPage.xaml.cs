/*
 * Shows the customer's credit and lets them top it up through an online payment gateway. Each
 * appearance reloads the credit and gateway list and then, if a payment was started, checks
 * whether it was confirmed. The pay button validates the amount against a minimum that depends on
 * the money unit setting. It registers the payment with the API and opens the gateway page in an
 * external browser, keeping the returned order id. The next appearance uses that id to check the
 * payment. OrderID holds the last started payment and OldOrderID the last one confirmed, so a
 * confirmation is reported once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Solmedex.Helpers;
using Solmedex.Model.Tables;
using Solmedex.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;

namespace Solmedex.Student
{
    public partial class IncCreditPage : ContentPage
    {
        /// <summary>
        /// Order id returned by the last successful payment request; empty until a payment is
        /// started.
        /// </summary>
        private string OrderID = "";
        /// <summary>
        /// Last order id whose payment was confirmed; CheckPayment skips any order equal to it.
        /// </summary>
        private string OldOrderID = "";

        public IncCreditPage()
        {
            InitializeComponent();
            // MoneyUnit "0" selects the rial wording; any other value selects toman, matching the
            // minimum used in Handle_Clicked.
            var unit = Settings.MoneyUnit == "0" ? "10,000 ریال" : "1000 تومان";
            lblDesc.Text = $"توجه: حداقل پرداخت جهت افزایش اعتبار مبلغ {unit} می باشد";
        }

        /// <summary>
        /// Runs on every appearance, including a return from the browser after paying, so the
        /// credit is refreshed and a pending order is checked.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                await GetCredits();
                if (!string.IsNullOrEmpty(OrderID))
                {
                    await CheckPayment();
                }
            }
            else
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
            }
        }

        private async Task GetCredits()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                ApiCustomer api = new ApiCustomer();
                var creditText = await api.GetCustomerCreditAsync(Settings.Customer_ID, Settings.Branch_ID, Settings.AccessToken);

                // If the API text is not a decimal the label keeps its previous text; a credit of
                // 1234567 is shown as "1,234,567" plus the unit text under a culture that groups
                // with commas.
                if (decimal.TryParse(creditText, out var credit))
                {
                    lblCredit.Text = credit.ToString("N0") + " " + Settings.MoneyUnitText;
                }

                ApiBase api2 = new ApiBase();
                List<Csh_Gateway> lst = await api2.SelectAllGatewayAsync(Settings.Branch_ID);
                GatewayPicker.ItemsSource = lst;
                if (lst.Count > 0)
                {
                    // The first gateway is preselected so the pay button's null check passes
                    // without a manual choice.
                    GatewayPicker.SelectedItem = lst[0];
                }
                DependencyService.Get<ILodingPageService>().HideLoadingPage();

            }
            catch (Exception e)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                if (e.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                {
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است");
                }
            }
        }

        private async void Handle_Clicked(object sender, EventArgs e)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                return;
            }

            // Checks run in order: connectivity, empty text, parse, minimum, gateway, then
            // confirmation, and each failure stops before any API call.
            if (entAmount.Text == "")
            {
                await DisplayAlert("خطا", "مبلغ را وارد نمایید", "تایید");
                return;
            }

            var amount = 0;
            // The entry text goes through GlobalFunctions.PersianArabicNumberToEnglish before
            // int.TryParse, so any value that does not fit an int is rejected here.
            if (!int.TryParse(GlobalFunctions.PersianArabicNumberToEnglish(entAmount.Text), out amount))
            {
                await DisplayAlert("خطا", "مبلغ را صحیح وارد نمایید", "تایید");
                return;
            }

            // Minimum payment in the configured unit: with MoneyUnit "0" an amount of 5000 is
            // rejected and 12000 is accepted; otherwise anything from 1000 passes.
            var UnitValue = Settings.MoneyUnit == "0" ? 10000 : 1000;

            if (amount < UnitValue)
            {
                await DisplayAlert("خطا", "مبلغ وارد شده کمتر از حداقل پرداخت است", "تایید");
                return;
            }

            if (GatewayPicker.SelectedItem == null)
            {
                await DisplayAlert("خطا", "لطفا درگاه بانکی را انتخاب نمایید", "تایید");
                return;
            }
            var answer = await DisplayAlert("اخطار", "آیا مطمئن هستید؟", "بله", "خیر");
            if (!answer) return;

            try
            {
                var gatewayId = (GatewayPicker.SelectedItem as Csh_Gateway).Gateway_ID.ToString();
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                ApiStudent api = new ApiStudent();
                var response = await api.InsertOnlinePayAsync(Settings.Customer_ID, Settings.Branch_ID, gatewayId, amount.ToString(),
                    Settings.Company_ID, "0", "credit", Settings.AccessToken);
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                if (response.IsSuccessStatusCode)
                {
                    // The body is read as the order id; backslashes and surrounding quotes are
                    // stripped, so a JSON-quoted "\"123\"" becomes 123.
                    OrderID = response.Content.ReadAsStringAsync().Result;
                    OrderID = OrderID.Replace("\\", "").Trim('"');
                    // The gateway opens outside the app; the result is checked only when the page
                    // appears again.
                    await Launcher.OpenAsync(new Uri(Settings.Web_URL + "/Apps/Gateway?OrderID=" + OrderID +
                                 "&ID=0&typ=credit&payType=افزایش اعتبار"));
                }
                else
                {
                    // A failed request's body is shown to the user after the same unquoting.
                    var message = response.Content.ReadAsStringAsync().Result;
                    message = message.Replace("\\", "").Trim('"');
                    await DisplayAlert("پیام", message, "تایید");
                }
            }
            catch (Exception exception)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                DependencyService.Get<IMessage>().ShortTime("متاسفانه خطایی رخ داده است" + exception.Message);
            }
        }

        /// <summary>
        /// Reports the outcome of the order in OrderID once it is confirmed; an unconfirmed or
        /// missing payment leaves OldOrderID unchanged, so the next appearance checks it again.
        /// </summary>
        private async Task CheckPayment()
        {
            if (OldOrderID == OrderID) return;

            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                ApiStudent api = new ApiStudent();
                var payment = await api.SelectOnlinePaymentAsync(OrderID, Settings.AccessToken);
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                if (payment != null)
                {
                    if (payment.OnlinePayment_Confirmed)
                    {
                        // Recording the confirmed id stops later appearances from showing the same
                        // success message again.
                        OldOrderID = OrderID;
                        // Notifies any MessagingCenter subscriber to "RefreshCredit" that the
                        // credit changed.
                        MessagingCenter.Send(this, "RefreshCredit");
                        await DisplayAlert("پیام", "پرداخت با موفقیت انجام شد . کد پیگیری شما: " + payment.OnlinePayment_BankRef, "تایید");
                    }
                    else
                    {
                        DependencyService.Get<IMessage>().ShortTime("متاسفانه پرداخت شما موفق نبود");
                    }
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اطلاعات پرداخت یافت نشد");
                }
            }
            catch (Exception exception)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                DependencyService.Get<IMessage>().ShortTime("متاسفانه خطایی رخ داده است" + exception.Message);
            }
        }
    }
}
