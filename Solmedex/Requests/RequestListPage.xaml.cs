/*
 * Shows the current customer's requests as an infinite-scroll list loaded from the server in pages
 * of PageSize rows. Each time the page appears, it fetches the total count and rebuilds Items. The
 * loader works out the next page number from how many rows are already held. After building Items,
 * the page loads the first page and binds the list. Tapping a card opens ViewRequestPage for that
 * row, and the new-request button opens NewRequestPage with the default kind.
 */
using Solmedex.Helpers;
using Solmedex.Model.Tables;
using Solmedex.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Extended;
using Xamarin.Forms.Xaml;

namespace Solmedex.Requests
{
    public partial class RequestListPage : ContentPage
    {
        /// <summary>
        /// Rows per server page; also the divisor that turns the loaded row count into the next
        /// page number.
        /// </summary>
        const int PageSize = 15;
        bool _isBusy { get; set; }
        public int UnReadCount { get; set; }
        public int ReadCount { get; set; }
        public int ItemsCount { get; set; }
        public bool FooterIsVisible { get; private set; }
        public int CountValue { get; set; }
        public InfiniteScrollCollection<Model.Tables.Req_Request> Items { get; set; }
        /// <summary>
        /// Backed only by _isBusy and raises no change notification, so bindings see its value only
        /// when the binding context is reset.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                _isBusy = value;
            }
        }
        public RequestListPage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// There is no first-appearance guard here. Every return to this page refetches the count
        /// and restarts the list from page 1, so a request added in NewRequestPage shows up.
        /// </summary>
        protected async override void OnAppearing()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                try
                {
                    ApiUsers apiUsers = new ApiUsers();
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                    long customerId = long.Parse(Settings.Customer_ID);
                    long userId = 0;
                    ItemsCount = await apiUsers.SelectAllRequestCountAsync(Settings.Branch_ID, customerId, userId, Settings.AccessToken);
                    // The footer shows only when the server reports no requests at all.
                    FooterIsVisible = ItemsCount == 0;
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    Items = new InfiniteScrollCollection<Model.Tables.Req_Request>
                    {
                        OnLoadMore = async () =>
                        {
                            try
                            {
                                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                                IsBusy = true;
                                // The next page follows from the rows already loaded: 0 rows gives
                                // page 1, 15 gives page 2, 30 gives page 3.
                                int pageNumber = Items.Count / PageSize;
                                pageNumber++;

                                var items = await apiUsers.SelectAllRequestAsync(pageNumber.ToString(), PageSize.ToString(), Settings.Branch_ID, customerId, userId, Settings.AccessToken);
                                IsBusy = false;
                                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                                return items;
                            }
                            catch (Exception e)
                            {
                                IsBusy = false;
                                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                                if (!e.Message.Contains("401"))
                                {
                                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + e.Message);
                                }
                                // Returning an empty list on failure means nothing is appended,
                                // and the collection stays usable for the next scroll.
                                return new List<Model.Tables.Req_Request>();
                            }
                        },
                        OnCanLoadMore = () =>
                        {
                            // Loading stops once the held rows reach the server total; for
                            // example, 30 of 30 after two pages.
                            return Items.Count < ItemsCount;
                        }
                    };
                    await Items.LoadMoreAsync();
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        RequestListView.ItemsSource = Items;
                    });
                }
                catch (Exception e)
                {
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    if (!e.Message.Contains("401"))
                    {
                        DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + e.Message);
                    }
                }
                // Clearing and then resetting the binding context makes every binding re-read
                // properties such as FooterIsVisible, which raise no change notifications.
                BindingContext = null;
                BindingContext = this;
            }
            else
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
            }
            base.OnAppearing();
        }
        private async void ViewRequest_Tapped(object sender, EventArgs e)
        {
            var viewRequestPage = new ViewRequestPage();
            // The card's binding context is the tapped Req_Request. It must be set before pushing,
            // because ViewRequestPage reads it in OnAppearing to load the comments.
            viewRequestPage.BindingContext = (((sender) as XF.Material.Forms.UI.MaterialCard).BindingContext) as Model.Tables.Req_Request;
            await Navigation.PushAsync(viewRequestPage);
        }
        private async void btnNewRequest_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new NewRequestPage());
        }
    }
}
