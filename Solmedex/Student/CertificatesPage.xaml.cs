/*
 * Lists the student's certificate issues and opens the details page for the one tapped. On first
 * appearance, and only when online, GetCertificates fetches all issues for the customer, branch
 * and company stored in Settings and assigns them straight to CertListView. The footer is shown
 * only when that list is empty, and the binding context is reset so the XAML picks up the new
 * FooterIsVisible.
 */
using System;
using System.Threading.Tasks;
using Solmedex.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Student
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CertificatesPage : ContentPage
    {
        public bool FooterIsVisible { get; private set; } = false;
        /// <summary>
        /// Makes the list load only once; coming back from a details page keeps the existing list.
        /// </summary>
        private bool _firstAppearance = true;

        public CertificatesPage()
        {
            InitializeComponent();
            BindingContext = this;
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
                    await GetCertificates();
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }

        private async Task GetCertificates()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                var api = new ApiStudent();
                var result = await api.SelectAllCertificateIssueAsync(Helpers.Settings.Customer_ID, Helpers.Settings.Branch_ID, Helpers.Settings.Company_ID, Helpers.Settings.AccessToken);

                CertListView.ItemsSource = result;
                // For example, zero results set this true and show the footer, while three results
                // hide it.
                FooterIsVisible = result.Count == 0;
                BindingContext = null;
                BindingContext = this;
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // A message containing 401 sends the user to Login; other errors show a long
                // message with the exception text.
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

        private async void Handle_Tapped(object sender, EventArgs e)
        {
            // The tapped Frame comes from the list's item template; its lblCertificateIssue_ID
            // label carries the id that is passed to CertificateDtlPage as text.
            var row = sender as Frame;
            var id = ((Label)row.FindByName("lblCertificateIssue_ID")).Text;
            var cert = new CertificateDtlPage(id);
            await Navigation.PushAsync(cert);
        }
    }
}
