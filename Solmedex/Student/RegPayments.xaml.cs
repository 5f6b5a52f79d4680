/*
 * Shows the money summary and payment history of one registration, given its ID. On the first
 * OnAppearing, or when a RefreshRegPayment message arrives from CreditPaymentPage, GetRegistration
 * fetches the registration and its payments through ApiStudent. It formats the amounts into the
 * Lbl* string properties, sets CanPayment and FooterIsVisible, and rebinds the page to itself so
 * the XAML reads the new values. Handle_Clicked opens CreditPaymentPage for this registration.
 * MaterialButton_ClickedAsync downloads the registration PDF and shows its progress as a
 * percentage in the tapped button's text.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Solmedex.Services;
using Solmedex.Helpers;
using Solmedex.Model.Views;
#pragma warning disable XAOBS001
#pragma warning disable XAOBS005
namespace Solmedex.Student
{
    public partial class RegPayments : ContentPage
    {
        /// <summary>
        /// Holds the last registration fetched by GetRegistration; it is assigned only there and
        /// replaced on every reload.
        /// </summary>
        RegistrationStudent regModel;
        /// <summary>
        /// The Lbl* properties hold amounts already formatted for display; they raise no change
        /// notification, so the page sees new values only when GetRegistration resets
        /// BindingContext.
        /// </summary>
        public string LblRegistration_Salary { get; private set; }
        public string LblRegistration_Stuff { get; private set; }
        public string LblRegistration_Discount { get; private set; }
        public string LblTax { get; private set; }
        public string LblForceTax { get; private set; }
        public string LblCancelWage { get; private set; }
        public string LblRegistration_FinalSalary { get; private set; }
        public string LblRegistration_Paid { get; private set; }
        public string LblRegistration_Return { get; private set; }
        public string LblRegistration_Remain { get; private set; }
        /// <summary>
        /// True when the registration has no payments, so the empty-list footer can be shown.
        /// </summary>
        public bool FooterIsVisible { get; private set; }
        /// <summary>
        /// True only when the remaining amount is above zero: Remain 150000 gives true, while 0 or
        /// a negative value gives false.
        /// </summary>
        public bool CanPayment { get; set; }
        /// <summary>
        /// Guards OnAppearing so the data loads once; coming back from a pushed page does not fetch
        /// again.
        /// </summary>
        bool _firstAppearance = true;
        /// <summary>
        /// The registration ID as a string, passed unchanged to the API calls and to the PDF
        /// address.
        /// </summary>
        string RegID = "0";
        public RegPayments(string regID)
        {
            InitializeComponent();
            RegID = regID;
            // Tapping a payment row clears the selection at once, so the row does not stay
            // highlighted and the same row can be tapped again.
            PaymentsListView.ItemTapped += (sender, e) =>
            {
                if (e.Item == null)
                    return;

                var listView = sender as ListView;
                if (listView != null)
                    listView.SelectedItem = null; //de-select the row
            };
            // CreditPaymentPage sends RefreshRegPayment, and this reloads the data even though
            // OnAppearing loads only once; without internet the reload is skipped.
            MessagingCenter.Subscribe<CreditPaymentPage>(this, "RefreshRegPayment", async (sender) =>
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    await GetRegistration(RegID);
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
                    await GetRegistration(RegID);
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }

        /// <summary>
        /// Shows the loading page for the whole fetch and hides it on both the success and the
        /// failure path. A null registration leaves all properties and the list as they were. An
        /// exception whose message contains 401 is taken as an expired session and opens Login; any
        /// other exception is shown with its message appended.
        /// </summary>
        private async Task GetRegistration(string regID)
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                ApiStudent apiRegistration = new ApiStudent();
                regModel = await apiRegistration.GetRegistrationAsync(
                    regID, Settings.AccessToken);
                if (regModel != null)
                {
                    // N0 gives no decimals and the current culture's group separators, e.g.
                    // 2500000 becomes 2,500,000 in an English culture.
                    LblRegistration_Salary = regModel.Registration_Salary.ToString("N0");
                    LblRegistration_Stuff = regModel.Registration_Stuff.ToString("N0");
                    LblRegistration_Discount = regModel.Registration_Discount.ToString("N0");
                    LblTax = regModel.Tax.ToString("N0");
                    LblForceTax = regModel.ForceTax.ToString("N0");
                    LblCancelWage = regModel.CancelWage.ToString("N0");
                    LblRegistration_FinalSalary = regModel.Registration_FinalSalary.ToString("N0");
                    LblRegistration_Paid = regModel.Registration_Paid.ToString("N0");
                    LblRegistration_Return = regModel.Registration_Return.ToString("N0");
                    LblRegistration_Remain = regModel.Registration_Remain.ToString("N0");

                    if (regModel.Registration_Remain > 0)
                    {
                        CanPayment = true;
                    }
                    else
                    {
                        CanPayment = false;
                    }

                    // Payments are fetched only after a non-null registration, with the same
                    // ApiStudent instance and token.
                    var payments = await apiRegistration.SelectRegPaymentsAsync(
                        regID, Settings.AccessToken);
                    PaymentsListView.ItemsSource = payments;

                    // An empty payment list turns the footer on; any payment hides it.
                    FooterIsVisible = payments.Count == 0 ? true : false;

                    // Setting BindingContext to null first forces every binding to read again;
                    // assigning this on its own would set the same value and refresh nothing.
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
        /// Opens the credit payment page for this registration with the kind "reg"; when that page
        /// sends RefreshRegPayment, this page reloads through the subscription made in the
        /// constructor.
        /// </summary>
        private async void Handle_Clicked(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new CreditPaymentPage(RegID, "reg"));
        }

        /// <summary>
        /// Downloads the registration PDF from an address built from Settings.Web_URL and RegID,
        /// and uses the tapped button as the progress display. The button's original text is saved
        /// first so it can be restored when the download completes, is cancelled or fails.
        /// </summary>
        private void MaterialButton_ClickedAsync(object sender, EventArgs e)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    var btn = sender as XF.Material.Forms.UI.MaterialButton;
                    string text = btn.Text;
                    // دریافت آدرس پرینت 
                    Downloader downloader = new Downloader(Settings.Web_URL + "/SStimul/RegistrationPDF/" + RegID);

                    // PropertyChanged on the download file reports both status changes and byte
                    // counts; every change to the button goes through BeginInvokeOnMainThread, so
                    // it happens on the main thread whichever thread raises the event.
                    downloader.File.PropertyChanged += (sender1, e1) =>
                    {
                        if (e1.PropertyName == "Status")
                        {
                            switch (((Plugin.DownloadManager.Abstractions.IDownloadFile)sender1).Status)
                            {
                                case Plugin.DownloadManager.Abstractions.DownloadFileStatus.INITIALIZED:
                                    break;
                                case Plugin.DownloadManager.Abstractions.DownloadFileStatus.PAUSED:
                                    break;
                                case Plugin.DownloadManager.Abstractions.DownloadFileStatus.PENDING:
                                    break;
                                case Plugin.DownloadManager.Abstractions.DownloadFileStatus.RUNNING:
                                    break;
                                // On completion the text is restored and DownloadFinished is sent
                                // from this page to any subscriber.
                                case Plugin.DownloadManager.Abstractions.DownloadFileStatus.COMPLETED:
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        btn.Text = text;
                                    });
                                    MessagingCenter.Send<RegPayments>(this, "DownloadFinished");

                                    break;
                                // A cancelled or failed download only restores the original text.
                                case Plugin.DownloadManager.Abstractions.DownloadFileStatus.CANCELED:
                                case Plugin.DownloadManager.Abstractions.DownloadFileStatus.FAILED:
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        btn.Text = text;
                                    });
                                    break;
                                default:
                                    break;
                            }
                        }

                        if (e1.PropertyName == "TotalBytesWritten" || e1.PropertyName == "TotalBytesExpected")
                        {
                            float totalSize = ((Plugin.DownloadManager.Abstractions.IDownloadFile)sender1).TotalBytesExpected;
                            float totalBytes = ((Plugin.DownloadManager.Abstractions.IDownloadFile)sender1).TotalBytesWritten;

                            // A non-positive expected size is skipped, which also avoids dividing
                            // by zero. For example, 512 of 2048 bytes gives 512 / 2048 * 100 = 25,
                            // shown as the text followed by " (25%)".
                            if (totalSize > 0)
                            {
                                double percentage = Math.Round(totalBytes / totalSize * 100);
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    btn.Text = text + " (" + percentage.ToString() + "%)";
                                });
                            }
                        }
                    };
                    // Starting only after the handler is attached means no status or byte-count
                    // change can arrive before it is listening.
                    downloader.StartDownloading(true);
                }
                catch (Exception ex)
                {
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
                }
            }
            else
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
            }
        }
    }
}
