/*
 * Shows the payments made for one exam registration and lets the student open a payment page for
 * it. The constructor stores the id and subscribes to a refresh message from CreditPaymentPage, so
 * a finished payment reloads the list; the first OnAppearing does the initial load.
 * GetExamPayments first gets the registration details from the id, then uses their FreeExamDtl_ID
 * to fetch the payments. The details it stores are what Handle_Clicked later passes to the payment
 * page.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Solmedex.Model.Tables;
using Solmedex.Model.Views;
using Solmedex.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Solmedex.Student
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FreeExamDtlPage : ContentPage
    {
        /// <summary>
        /// True only when the fetched payment list is empty. It is read through binding, which is
        /// why the context is reset after it changes.
        /// </summary>
        public bool FooterIsVisible { get; private set; }
        public FreeExamDetails _freeExamDetails { get; set; }
        public string FID { get; set; }
        /// <summary>
        /// Makes the automatic load run once per page instance. Returning from a pushed page does
        /// not refetch; later reloads come only through the message.
        /// </summary>
        bool _firstAppearance = true;
        public FreeExamDtlPage(string feId)
        {
            InitializeComponent();
            FID = feId;
            MessagingCenter.Subscribe<CreditPaymentPage>(this, "RefreshExamPayment", (sender) =>
            {
                // The message reloads only when online; offline it is dropped without any notice.
                if (Xamarin.Essentials.Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // The task is not awaited, so the reload runs on its own and reports failures
                    // through its own catch.
                    GetExamPayments().ConfigureAwait(true);
                }
            });
            ExamListView.ItemTapped += (object sender, ItemTappedEventArgs e) =>
            {
                if (e.Item == null)
                    return;
                // Clearing the selection after a tap keeps the row from staying highlighted, so
                // the same row can be tapped again.
                var view = sender as ListView;
                if (view != null)
                    view.SelectedItem = null;
            };
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (_firstAppearance)
            {
                _firstAppearance = false;
                if (Xamarin.Essentials.Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    await GetExamPayments();
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }
        async Task GetExamPayments()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                ApiStudent api = new ApiStudent();
                // Details must be fetched before payments, because the payment query needs their
                // FreeExamDtl_ID, not the id the page was given.
                _freeExamDetails = await api.SelectFreeExamDetailsAsync(FID, Helpers.Settings.AccessToken);
                List<CashPaymentCredit> list = await api.SelectExamPaymentsAsync(Helpers.Settings.Customer_ID, Helpers.Settings.Branch_ID, _freeExamDetails.FreeExamDtl_ID.ToString(), Helpers.Settings.AccessToken);
                ExamListView.ItemsSource = list;
                FooterIsVisible = list.Count == 0;
                // Setting the context to null and back makes bindings reread FooterIsVisible and
                // the other properties, since their setters raise no change notice.
                BindingContext = null;
                BindingContext = this;
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception e)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // An expired login is detected only by "401" appearing in the exception message,
                // and it sends the user to sign-in. Any other failure is shown with its message
                // appended.
                if (e.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                {
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + e.Message);
                }
            }
        }
        private async void Handle_Clicked(object sender, EventArgs e)
        {
            // Uses the details stored by the last load and passes the type string "exam" with
            // their id.
            await Navigation.PushAsync(new CreditPaymentPage(_freeExamDetails.FreeExamDtl_ID.ToString(), "exam"));
        }
    }
}
