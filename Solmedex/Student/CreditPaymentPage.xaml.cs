/*
 * Lets the user pay an amount for an item, either from their stored credit or through an online
 * bank gateway opened in the browser. Each time the page appears, GetPaymentInfo reloads the
 * payment details into regModel, fills the labels and loads the gateway picker. If a gateway order
 * has been created, CheckPayment then asks the server for that order's status. Handle_Clicked
 * checks the entered amount and takes the credit path when Credit covers it, or the gateway path
 * otherwise. The OrderID and OldOrderID fields carry a gateway order across the browser round
 * trip, and each successful payment pops the page and sends a MessagingCenter refresh message
 * chosen by PayType.
 */
using Solmedex.Helpers;
using Solmedex.Model.Tables;
using Solmedex.Model.Views;
using Solmedex.Services;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Student
{
    public partial class CreditPaymentPage : ContentPage
    {
        /// <summary>
        /// Item id sent to SelectPaymentInfoAsync, together with PayType, to load the payment
        /// details.
        /// </summary>
        string ID;
        /// <summary>
        /// Set only after InsertOnlinePayAsync succeeds; once it is non-empty, every later
        /// OnAppearing runs CheckPayment for this order.
        /// </summary>
        string OrderID = "";
        /// <summary>
        /// Holds the last order found confirmed, so CheckPayment does not pop the page or notify
        /// other pages a second time for the same order.
        /// </summary>
        string OldOrderID = "";
        string PayType;
        bool _firstAppearance = true;
        /// <summary>
        /// Stays null until GetPaymentInfo gets a model; while it is null, Handle_Clicked returns
        /// without doing anything.
        /// </summary>
        AppPaymentType regModel;

        /// <summary>
        /// ID and PayType stay null here, and the gateway controls are hidden; GetGateways later
        /// replaces this button text once gateways load.
        /// </summary>
        public CreditPaymentPage()
        {
            InitializeComponent();
            lblGateway.IsVisible = false;
            GatewayPicker.IsVisible = false;
            btnPay.Text = "پرداخت از اعتبار";
        }

        public CreditPaymentPage(string itemId, string type)
        {
            InitializeComponent();
            ID = itemId;
            PayType = type;
            btnPay.Text = "پرداخت";
        }

        /// <summary>
        /// Runs on every appearance, including the return from the browser after a gateway payment,
        /// so the reload comes before the order check.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                await GetPaymentInfo();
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

        private async void Handle_Clicked(object sender, EventArgs e)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                return;
            }
            // Payment details never loaded (offline, error or null response), so there is no
            // credit or minimum to check against.
            if (regModel == null)
            {
                return;
            }
            decimal payment = 0;

            // An empty or non-numeric entry fails TryParse and shows an alert instead of throwing.
            if (!decimal.TryParse(GlobalFunctions.PersianArabicNumberToEnglish(entAmount.Text), out payment))
            {
                await this.DisplayAlert("خطا", "مبلغ را صحیح وارد نمایید", "تایید");
                return;
            }
            if (payment == 0)
            {
                DependencyService.Get<IMessage>().ShortTime("مبلغ وارد شده صفر است");
                return;
            }
            // ForceSalary acts as the minimum payment; with ForceSalary 100000, an entry of 50000
            // is rejected here.
            if (payment < regModel.ForceSalary)
            {
                await this.DisplayAlert("خطا", "مبلغ وارد شده کمتر از حداقل پرداخت است", "تایید");
                return;
            }
            try
            {
                // Picks the path: with Credit 200000, a payment of 150000 (or exactly 200000) is
                // taken from credit, while 250000 goes to the gateway branch.
                if (regModel.Credit >= payment)
                {
                    if (!await this.DisplayAlert("اخطار", "آیا مطمئن هستید؟", "بله", "خیر"))
                    {
                        return;
                    }
                    DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                    ApiStudent api = new ApiStudent();
                    // For registrations, the server is asked again right before paying; any reply
                    // other than "1" stops the payment after the loader is hidden.
                    if (PayType == "reg")
                    {
                        var result = await api.CanPayRegistrationAsync(regModel.ID.ToString(), Settings.AccessToken);
                        if (result != "1")
                        {
                            DependencyService.Get<ILodingPageService>().HideLoadingPage();
                            await this.DisplayAlert("پیام", "متاسفانه ظرفیت کلاس قبل از پرداخت شما پر شد و امکان پرداخت وجود ندارد", "تایید");
                            return;
                        }
                    }
                    // "F0" sends the amount as a whole number with no group separators.
                    var response = await api.PayFromCreditAsync(Settings.Customer_ID, Settings.Branch_ID, regModel.ID.ToString(), Settings.Company_ID, payment.ToString("F0"), PayType, Settings.AccessToken);
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    if (response.IsSuccessStatusCode)
                    {
                        string Res = response.Content.ReadAsStringAsync().Result;
                        // The body arrives as a JSON-encoded string, so backslashes and
                        // surrounding quotes are stripped before it is shown; "\"done\"" becomes
                        // done.
                        Res = Res.Replace("\\", "").Trim(new char[] { '"' });
                        await this.DisplayAlert("پیام", Res, "تایید");
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        // The page is popped before the refresh message is sent, so the
                        // subscribing page reloads as it comes back; this switch has no case for
                        // "credit".
                        await this.Navigation.PopAsync(true);
                        switch (PayType)
                        {
                            case "wait":
                                MessagingCenter.Send(this, "RefreshWaitPayment");
                                break;
                            case "reg":
                                MessagingCenter.Send(this, "RefreshRegPayment");
                                break;
                            case "exam":
                                MessagingCenter.Send(this, "RefreshExamPayment");
                                break;
                        }
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    }
                    else
                    {
                        string Res = response.Content.ReadAsStringAsync().Result;
                        Res = Res.Replace("\\", "").Trim(new char[] { '"' });
                        await this.DisplayAlert("خطا", Res, "تایید");
                    }
                }
                else
                {
                    // An empty gateway list leaves nothing selected, so the gateway path stops
                    // here.
                    if (GatewayPicker.SelectedItem == null)
                    {
                        await this.DisplayAlert("خطا", "لطفا درگاه بانکی را انتخاب نمایید", "تایید");
                        return;
                    }
                    if (!await this.DisplayAlert("اخطار", "آیا مطمئن هستید؟", "بله", "خیر"))
                    {
                        return;
                    }
                    DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                    var gateId = (GatewayPicker.SelectedItem as Csh_Gateway).Gateway_ID.ToString();

                    ApiStudent api = new ApiStudent();
                    if (PayType == "reg")
                    {
                        var result = await api.CanPayRegistrationAsync(regModel.ID.ToString(), Settings.AccessToken);
                        if (result != "1")
                        {
                            DependencyService.Get<ILodingPageService>().HideLoadingPage();
                            await this.DisplayAlert("پیام", "متاسفانه ظرفیت کلاس قبل از پرداخت شما پر شد و امکان پرداخت وجود ندارد", "تایید");
                            return;
                        }
                    }
                    var response = await api.InsertOnlinePayAsync(Settings.Customer_ID, Settings.Branch_ID, gateId, payment.ToString("F0"), Settings.Company_ID, regModel.ID.ToString(), PayType, Settings.AccessToken);
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    if (response.IsSuccessStatusCode)
                    {
                        // The order id is kept in a field rather than a local, because the result
                        // is only known after the user comes back from the browser and OnAppearing
                        // calls CheckPayment.
                        OrderID = response.Content.ReadAsStringAsync().Result;
                        OrderID = OrderID.Replace("\\", "").Trim(new char[] { '"' });
                        // Opens the external gateway page; lblPayType.Text was filled by
                        // GetPaymentInfo.
                        await Launcher.OpenAsync(new Uri(Settings.Web_URL + "/Apps/Gateway?OrderID=" + OrderID + "&ID=" + regModel.ID + "&typ=" + PayType + "&payType=" + lblPayType.Text));
                    }
                    else
                    {
                        string Res = response.Content.ReadAsStringAsync().Result;
                        Res = Res.Replace("\\", "").Trim(new char[] { '"' });
                        await this.DisplayAlert("پیام", Res, "تایید");
                    }
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // An exception message containing "401" counts as a rejected access token and
                // sends the user to the login page; any other failure shows a short message.
                if (ex.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("متاسفانه خطایی رخ داده است");
                }
            }
        }

        private async void Handle_Clicked_1(object sender, EventArgs e)
        {
            await Navigation.PopAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Fills the picker with the branch's gateways and selects the first one when the list is
        /// not empty.
        /// </summary>
        async Task GetGateways()
        {
            try
            {
                ApiBase api = new ApiBase();
                var mylst = await api.SelectAllGatewayAsync(Settings.Branch_ID);
                GatewayPicker.ItemsSource = mylst;
                if (mylst.Count > 0)
                {
                    GatewayPicker.SelectedItem = mylst[0];
                }
                btnPay.Text = "پرداخت";
            }
            catch (Exception ex)
            {
                // This can run while GetPaymentInfo's loader is still showing, so it is hidden
                // here as well.
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                if (ex.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                {
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی در دریافت درگاه ها رخ داده است");
                }
            }
        }

        async Task GetPaymentInfo()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                ApiStudent api = new ApiStudent();
                var Model = await api.SelectPaymentInfoAsync(Settings.Customer_ID, Settings.Branch_ID, ID, Settings.Company_ID, PayType, Settings.AccessToken);
                // Assigned even when null, which keeps Handle_Clicked disabled after an empty
                // response.
                regModel = Model;
                if (Model != null)
                {
                    lblCredit.Text = Model.Credit.ToString("N0") + " " + Model.MoneyUnit;
                    lblPayType.Text = Model.PayType;
                    lblForWhat.Text = Model.ForWhat;
                    lblForceSalary.Text = Model.ForceSalary.ToString("N0") + " " + Model.MoneyUnit;
                    lblAmount.Text = Model.Amount.ToString("N0") + " " + Model.MoneyUnit;
                    // Prefilled with the full Amount; the user can change it only when
                    // ManualPayment is true, and otherwise pays exactly this sum.
                    entAmount.Text = Model.Amount.ToString("F0");
                    lblMoneyUnit.Text = "مبلغ پرداختی-" + Model.MoneyUnit;
                    entAmount.IsEnabled = Model.ManualPayment;
                    // Awaited while the loader is still visible; the loader is hidden only after
                    // the gateways are in place.
                    await GetGateways();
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
                    DependencyService.Get<IMessage>().ShortTime("متاسفانه خطایی رخ داده است");
                }
            }
        }

        async Task CheckPayment()
        {
            // Skips an order already confirmed; an unconfirmed order leaves OldOrderID unchanged,
            // so it is checked again on the next appearance.
            if (OldOrderID == OrderID)
            {
                return;
            }

            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                ApiStudent api = new ApiStudent();
                var result = await api.SelectOnlinePaymentAsync(OrderID, Settings.AccessToken);
                DependencyService.Get<ILodingPageService>().HideLoadingPage();

                if (result != null)
                {
                    if (result.OnlinePayment_Confirmed)
                    {
                        // Recorded before popping, so appearing again cannot repeat the pop and
                        // the refresh message.
                        OldOrderID = OrderID;
                        await this.Navigation.PopAsync(true);
                        switch (PayType)
                        {
                            case "credit":
                                MessagingCenter.Send(this, "RefreshCredit");
                                break;

                            case "wait":
                                MessagingCenter.Send(this, "RefreshWaitPayment");
                                break;
                            case "reg":
                                MessagingCenter.Send(this, "RefreshRegPayment");
                                break;
                            case "exam":
                                MessagingCenter.Send(this, "RefreshExamPayment");
                                break;
                        }
                        // The success alert, with the bank reference, is shown after the page has
                        // already been popped.
                        await this.DisplayAlert("پیام", "پرداخت با موفقیت انجام شد . کد پیگیری شما: " + result.OnlinePayment_BankRef, "تایید");
                    }
                    else
                    {
                        DependencyService.Get<IMessage>().LongTime("متاسفانه پرداخت شما موفق نبود");
                    }
                }
                else
                {
                    DependencyService.Get<IMessage>().LongTime("اطلاعات پرداخت یافت نشد");
                }
            }
            catch (Exception ex)
            {
                // Unlike the other handlers, this catch does not check for "401"; it appends the
                // exception message to the error text.
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
            }
        }
    }
}
