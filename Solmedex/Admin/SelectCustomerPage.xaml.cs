/*
 * A modal picker that lets the user choose a customer of one branch and returns the choice as an
 * awaited result. The caller passes a branch id, the INavigation to use and the current customer,
 * then awaits Show. Show pushes the page modally on that navigation and waits on a
 * TaskCompletionSource. The first appearance and the search button both run GetPersonel to fill
 * PersonelListView. Tapping a row pops the page and completes the task with that customer, while
 * cancel pops it and returns the customer that was passed in.
 */
using Solmedex.Helpers;
using Solmedex.Model.Tables;
using Solmedex.Model.Views;
using Solmedex.Services;
using Solmedex.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Admin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectCustomerPage : ContentPage
    {
        #region Properties

        public bool FooterIsVisible { get; private set; }

        /// <summary>
        /// Created by Show. If the page is shown any other way it stays null, and then row taps and
        /// cancel only pop the page.
        /// </summary>
        private TaskCompletionSource<Pub_Customer> _tcs;
        /// <summary>
        /// The navigation the page pushes and pops itself on. It comes from the caller, not from
        /// this page's own Navigation.
        /// </summary>
        private INavigation navi;

        private long Branch_ID { get; set; }

        /// <summary>
        /// Returned on cancel, so the caller gets back the customer it passed in.
        /// </summary>
        private Pub_Customer Customer { get; set; }

        #endregion

        #region Constructors

        public SelectCustomerPage(long branchId, INavigation navpage, Pub_Customer customer)
        {
            InitializeComponent();
            navi = navpage;
            Branch_ID = branchId;
            Customer = customer;
        }

        #endregion Constructors

        #region Behaviours

        private bool _firstAppearance = true;

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (_firstAppearance)
            {
                _firstAppearance = false;

                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    await GetPersonel("");
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }

        private async void ListView_Tapped(object sender, ItemTappedEventArgs e)
        {
            // The page is popped before the task is completed, so the caller resumes after the
            // modal is gone.
            await navi.PopModalAsync();
            var item = e.Item as Pub_Customer;
            _tcs?.SetResult(item);
        }

        #endregion Benhaviours

        #region Methods

        private async Task GetPersonel(string keyword)
        {
            try
            {
                FooterIsVisible = false;
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                ApiAdmin Client = new ApiAdmin();
                List<Pub_Customer> customers = await Client.SelectAllBranchCustomerAsync(Settings.Company_ID,
                                                                                           Branch_ID.ToString(),
                                                                                           keyword,
                                                                                           Settings.AccessToken);

                // True only when the search returns no customers.
                FooterIsVisible = customers.Count == 0;
                PersonelListView.ItemsSource = customers;
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                if (ex.Message.Contains("401"))
                {
                    // On a 401 this page opens Login modally inside a new NavigationPage. Other
                    // errors show a long toast without the exception text.
                    await Navigation.PushModalAsync(new NavigationPage(new Login()));
                }
                else
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است");
            }
        }

        private async void BtnCancel_Clicked(object sender, EventArgs e)
        {
            await navi.PopModalAsync();
            _tcs?.SetResult(Customer);
        }

        public async Task<Pub_Customer> Show()
        {
            _tcs = new TaskCompletionSource<Pub_Customer>();
            await navi.PushModalAsync(this);
            // Completes when a row is tapped or cancel is pressed.
            return await _tcs.Task;
        }

        private async void BtnSearch_Click(object sender, EventArgs args)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                await GetPersonel(entKeyword.Text);
            }
            else
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
            }
        }

        #endregion Methods
    }
}
