/*
 * Shows the signed-in user's inbox as a paged, infinitely scrolling list of Pub_MessageUser rows,
 * and lets the user move a message to the trash, open it, or write a new one. On each appearance
 * the page asks the API for two message counts, adds them into ItemsCount, and builds a new
 * InfiniteScrollCollection. That collection's loader fetches the next page of PageSize rows until
 * the number of rows held reaches ItemsCount. A successful delete removes the row locally, lowers
 * ItemsCount, and raises the count of the TrashPage passed to the constructor, then refreshes both
 * tab badges. Errors whose message contains "401" send the user to Login in the delete handler and
 * produce no toast elsewhere.
 */
using Plugin.Badge.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using Solmedex.Model.Tables;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Extended;
using XF.Material.Forms.UI;
using XF.Material.Forms.UI.Dialogs;

namespace Solmedex.Messaging
{
    public partial class InboxPage : ContentPage
    {
        /// <summary>
        /// Number of rows asked for per request; the next page number is worked out from how many
        /// rows are already held.
        /// </summary>
        const int PageSize = 15;
        private bool _isBusy { get; set; }
        public int UnReadCount { get; set; }
        public int ReadCount { get; set; }
        public int ItemsCount { get; set; }
        /// <summary>
        /// Set in OnAppearing and true only when both API counts are zero; no change notification
        /// is raised, so bindings see it only through the BindingContext assignment made
        /// afterwards.
        /// </summary>
        public bool FooterIsVisible { get; private set; }

        public int CountValue { get; set; }
        /// <summary>
        /// Trash tab whose ItemsCount and badge are increased after each successful delete here.
        /// </summary>
        public TrashPage trashPage { get; set; }
        /// <summary>
        /// Replaced by a new collection on every OnAppearing, so earlier rows and scroll position
        /// are discarded each time the page shows.
        /// </summary>
        public InfiniteScrollCollection<Pub_MessageUser> Items { get; set; }

        /// <summary>
        /// Declared without override, so it hides the base Page.IsBusy; setting it only changes
        /// _isBusy and leaves the base page's busy state alone.
        /// </summary>
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
            }
        }
        /// <summary>
        /// Only stores the trash page; no data is fetched until OnAppearing.
        /// </summary>
        public InboxPage(TrashPage trPage)
        {
            InitializeComponent();

            trashPage = trPage;


        }
        protected override async void OnAppearing()
        {
            // With no internet the page shows a short toast and loads nothing, but
            // base.OnAppearing still runs below.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                // The loading page is initialised before any Show call, both here and in the
                // delete handler.
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                try
                {
                    Services.ApiUsers apiUser = new Services.ApiUsers();
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                    // The two count calls differ only in their last argument, "0" here and "1"
                    // below; their sum is the upper bound for paging.
                    UnReadCount = await apiUser.SelectUserMessagesCountAsync(Helpers.Settings.User_ID, "1", Helpers.Settings.Company_ID, "0", "0", Helpers.Settings.AccessToken);

                    ReadCount = await apiUser.SelectUserMessagesCountAsync(Helpers.Settings.User_ID, "1", Helpers.Settings.Company_ID, "0", "1", Helpers.Settings.AccessToken);
                    ItemsCount = UnReadCount + ReadCount;
                    FooterIsVisible = ItemsCount == 0;

                    DependencyService.Get<ILodingPageService>().HideLoadingPage();

                    // OnLoadMore and OnCanLoadMore both close over Items and apiUser, so they read
                    // the live row count and reuse this one API client.
                    Items = new InfiniteScrollCollection<Pub_MessageUser>
                    {
                        OnLoadMore = async () =>
                        {
                            try
                            {
                                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                                IsBusy = true;
                                // Page number is rows held divided by PageSize, plus one: 30 rows
                                // gives page 3, while 29 rows after a delete gives 29/15 + 1 = 2,
                                // which fetches rows that are already held.
                                var page = Items.Count / PageSize;
                                page += 1;

                                var items = await apiUser.SelectUserMessagesAsync(page.ToString(), PageSize.ToString(), Helpers.Settings.User_ID, "1", Helpers.Settings.Company_ID, "0", Helpers.Settings.AccessToken);


                                IsBusy = false;
                                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                                // after a delete the page also holds rows that are loaded already
                                return items.Where(x => !Items.Any(y => y.MessageUser_ID == x.MessageUser_ID));
                            }
                            catch (Exception ex)
                            {
                                IsBusy = false;
                                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                                // A 401 failure is swallowed without a toast here, unlike the
                                // delete handler, which opens Login.
                                if (!ex.Message.Contains("401"))
                                {
                                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
                                }
                                // Returning an empty list ends this load without adding rows and
                                // without rethrowing.
                                return new List<Pub_MessageUser>();
                            }
                        },
                        OnCanLoadMore = () =>
                        {
                            // Loading stops once the rows held reach the API total; with 20
                            // messages, page 1 brings 15 rows and page 2 brings 20, after which
                            // this returns false.
                            return Items.Count < ItemsCount;
                        }
                    };

                    // The first page is fetched before the collection is bound, so the list
                    // appears already filled.
                    await Items.LoadMoreAsync();
                    // ItemsSource is set on the main thread because this point follows awaited
                    // network calls.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        MsgListView.ItemsSource = Items;
                    });

                }
                catch (Exception ex)
                {
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    if (!ex.Message.Contains("401"))
                    {
                        DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
                    }

                }
                // Runs even after a failed load, so the count properties bind with whatever values
                // they reached.
                this.BindingContext = this;
            }
            else
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
            }
            base.OnAppearing();

        }
        /// <summary>
        /// Moves one message to the trash after the user confirms, then updates the local list, the
        /// counts and both tab badges.
        /// </summary>
        async void btnDelete_Clicked(System.Object sender, System.EventArgs e)
        {
            // Declining returns before the loading page is shown or any API call is made.
            var answer = await DisplayAlert("اخطار", "آیا این پیام به حذف شده ها منتقل شود؟", "بله", "خیر");
            if (answer == false)
            {
                return;
            }
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                Services.ApiUsers apiUser = new Services.ApiUsers();

                // The row object comes from the button's BindingContext and the id from its
                // CommandParameter; a non-numeric parameter makes long.Parse throw, and the catch
                // below handles that.
                Pub_MessageUser message = (Pub_MessageUser)((sender as Button)
                           .BindingContext);
                long id = long.Parse((sender as Button).CommandParameter.ToString());
                string res = await apiUser.DeleteMessageUserAsync(id.ToString(), Helpers.Settings.AccessToken);
                // The first count is fetched again before the delete result is checked, and that
                // fresh value is what the inbox badge shows.
                UnReadCount = await apiUser.SelectUserMessagesCountAsync(Helpers.Settings.User_ID, "1", Helpers.Settings.Company_ID, "0", "0", Helpers.Settings.AccessToken);
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // Only the reply "1" counts as success; any other reply string is shown to the
                // user as it stands, and the list is left unchanged.
                if (res == "1")
                {
                    Items.Remove(message);
                    // Lowering ItemsCount keeps OnCanLoadMore's limit in step with the row just
                    // removed.
                    ItemsCount = ItemsCount - 1;
                    TabBadge.SetBadgeText(this, UnReadCount.ToString());
                    // The trash count is raised locally rather than fetched again, so it stays
                    // right only if the server moved exactly this one message.
                    trashPage.ItemsCount = trashPage.ItemsCount + 1;
                    TabBadge.SetBadgeText(trashPage, trashPage.ItemsCount.ToString());
                }
                else
                {
                    await DisplayAlert("پیام", res, "تایید");
                }

            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();

                // A 401 here opens the Login page on top of the navigation stack.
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
        /// Opens the message view, bound to the Pub_MessageUser behind the tapped card.
        /// </summary>
        async void ViewMessage_Tapped(System.Object sender, System.EventArgs e)
        {
            ViewMessagePage viewMessagePage = new ViewMessagePage
            {
                BindingContext = (((sender as MaterialCard).BindingContext) as Pub_MessageUser)
            };
            await Navigation.PushAsync(viewMessagePage);
        }
        /// <summary>
        /// Pushes a new, empty message page; nothing is passed to it.
        /// </summary>
        async void btnNewMsg_Clicked(System.Object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new NewMessagePage());
        }
    }
}
