/*
 * Shows one certificate issue for the student, loaded by the id passed to the constructor. From
 * here the user can go on to payment or download the issue's PDF while a label shows progress.
 * Data loads once on first appearance through GetCertificatePayments, and again whenever
 * CreditPaymentPage sends RefreshCertPayment while the device has internet. After each load the
 * binding context is reset so the XAML re-reads CertificateIssue and FooterIsVisible. A finished
 * download sends DownloadFinished to this page type, and the constructor's subscription turns that
 * into an alert on the main thread.
 */
using Plugin.DownloadManager.Abstractions;
using Solmedex.Helpers;
using Solmedex.Model.Tables;
using Solmedex.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Student
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CertificateDtlPage : ContentPage
    {
        /// <summary>
        /// Starts false and becomes true only after a successful load, so the footer stays hidden
        /// until CertificateIssue has data.
        /// </summary>
        public bool FooterIsVisible { get; private set; } = false;
        public Edu_CertificateIssue CertificateIssue { get; set; }
        public string CertID { get; set; }
        /// <summary>
        /// Makes the first-appearance load run once; later appearances, such as returning from a
        /// pushed page, do not reload, since refreshing after payment comes through the
        /// RefreshCertPayment message instead.
        /// </summary>
        private bool _firstAppearance = true;

        public CertificateDtlPage(string cId)
        {
            InitializeComponent();
            CertID = cId;
            // Reloads the certificate when a CreditPaymentPage sends RefreshCertPayment, so the
            // details reflect a payment made there; nothing happens while offline.
            MessagingCenter.Subscribe<CreditPaymentPage>(this, "RefreshCertPayment", (sender) =>
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    GetCertificatePayments().ConfigureAwait(true);
                }
            });

            // BtnDownload_Clicked sends this message when a download reaches the completed status.
            MessagingCenter.Subscribe<CertificateDtlPage>(this, "DownloadFinished", sender =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await DisplayAlert("پیام", "دانلود انجام شد", "تایید");
                });
            });
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // don't run your code on every screen orientation change
            if (this._firstAppearance)
            {
                this._firstAppearance = false;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    await GetCertificatePayments();
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }

        /// <summary>
        /// Fetches the certificate issue for CertID with the stored access token, showing a loading
        /// page around the call and hiding it on both success and failure.
        /// </summary>
        private async Task GetCertificatePayments()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                CertificateIssue = await new ApiStudent().SelectCertificateIssueAsync(CertID, Settings.AccessToken);
                FooterIsVisible = true;
                // Setting null and then this forces every binding to re-read, because these
                // properties raise no change notification of their own.
                BindingContext = null;
                BindingContext = this;
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // An exception message containing 401 sends the user to Login; any other error is
                // shown with the exception text appended.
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
        /// Passes the loaded certificate issue id as text, together with the string cert, to the
        /// payment page.
        /// </summary>
        private async void Handle_Clicked(object sender, EventArgs e)
        {
            // Navigate to CreditPayment
            await Navigation.PushAsync(new CreditPaymentPage(CertificateIssue.CertificateIssue_ID.ToString(), "cert"));
        }

        private void BtnDownload_Clicked(object sender, EventArgs e)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                return;
            }
            try
            {
                var pdfFile = CertificateIssue.CertificateIssue_PDFFile;
                // The progress label is looked up by name in the StackLayout that directly holds
                // the clicked button.
                var lblPercent = (Label)((sender as Button).Parent as StackLayout).FindByName("lblPercent");

                // With a null or empty file name nothing is downloaded and no message is shown.
                if (!string.IsNullOrEmpty(pdfFile))
                {
                    // The file URL is the configured web root followed by /Files/ and the stored
                    // PDF file name.
                    var downloadFile = new Downloader($@"{Settings.Web_URL}/Files/{pdfFile}");
                    // Handles both status changes and byte-count changes of the download; every
                    // label update is sent to the main thread with BeginInvokeOnMainThread.
                    downloadFile.File.PropertyChanged += (s, e1) =>
                    {
                        if (e1.PropertyName == "Status")
                        {
                            var status = ((IDownloadFile)s).Status;
                            switch (status)
                            {
                                // Completed hides the label and notifies the DownloadFinished
                                // subscription; canceled or failed only hides it; initialized,
                                // paused, pending and running show it.
                                case DownloadFileStatus.COMPLETED:
                                    Device.BeginInvokeOnMainThread(() => { lblPercent.IsVisible = false; });
                                    // Send Downloaded Message
                                    MessagingCenter.Send<CertificateDtlPage>(this, "DownloadFinished");
                                    break;
                                case DownloadFileStatus.CANCELED:
                                case DownloadFileStatus.FAILED:
                                    Device.BeginInvokeOnMainThread(() => { lblPercent.IsVisible = false; });
                                    break;
                                case DownloadFileStatus.INITIALIZED:
                                case DownloadFileStatus.PAUSED:
                                case DownloadFileStatus.PENDING:
                                case DownloadFileStatus.RUNNING:
                                    Device.BeginInvokeOnMainThread(() => { lblPercent.IsVisible = true; });
                                    break;
                                default:
                                    break;
                            }
                        }

                        //Percentage of download
                        if (e1.PropertyName == "TotalBytesWritten" || e1.PropertyName == "TotalBytesExpected")
                        {
                            var totalSize = ((IDownloadFile)s).TotalBytesExpected;
                            var writeSize = ((IDownloadFile)s).TotalBytesWritten;
                            // Skipped while the expected size is zero or less, which also keeps
                            // the division from running with a zero divisor.
                            if (totalSize > 0)
                            {
                                var percentage = Math.Round((writeSize / totalSize) * 100);
                                Device.BeginInvokeOnMainThread(() => { lblPercent.Text = percentage + " %"; });
                            }
                        }
                    };
                    downloadFile.StartDownloading(true);
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
            }
        }
    }
}
