/*
 * Shows the customer's current credit balance and a list of their credit payment records, both
 * reloaded from the server each time the page appears while online. Offline, it shows a short
 * message and loads nothing. A loading overlay covers the two requests, and a "401" error sends
 * the user to the login page.
 */
using Solmedex.Helpers;
using Solmedex.Model.Tables;
using Solmedex.Model.Views;
using Solmedex.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Student
{
    public partial class CreditPaymentsPage : ContentPage
    {
        public CreditPaymentsPage()
        {
            InitializeComponent();
            // Clears the selection after each tap, so no row stays highlighted and the same row
            // can be tapped again.
            CreditsListView.ItemTapped += (sender, e) =>
            {
                if (e.Item == null)
                {
                    return;
                }
                var lv = sender as ListView;
                if (lv != null)
                {
                    lv.SelectedItem = null;
                }
            };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                await GetCredits();
            }
            else
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
            }
        }

        async Task GetCredits()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                ApiCustomer api = new ApiCustomer();
                var tmp = await api.GetCustomerCreditAsync(Settings.Customer_ID, Settings.Branch_ID, Settings.AccessToken);
                decimal Credit = 0;
                // If the returned credit text does not parse, the label keeps its previous text,
                // and the list still loads.
                if (decimal.TryParse(tmp, out Credit))
                {
                    lblCredit.Text = Credit.ToString("N0") + " " + Settings.MoneyUnitText;
                }
                ApiStudent api2 = new ApiStudent();
                var cre = await api2.SelectAllCreditPaymentAsync(Settings.Customer_ID, Settings.Branch_ID,"0","0", Settings.AccessToken);
                // Sorted newest first by Credit_Date; an empty list is bound unchanged.
                if (cre.Count > 0)
                {
                    cre = cre.OrderByDescending(x => x.Credit_Date).ToList();
                }
                CreditsListView.ItemsSource = cre;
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
