/*
 * Shows the user's messages for one server-side filter as an infinitely scrolling list, lets each
 * one be moved to the trash, and opens a message when it is tapped. Each time the page appears it
 * first asks the server for the total count, then builds an InfiniteScrollCollection that fetches
 * pages on demand until the loaded rows reach that count. The TrashPage passed to the constructor
 * shares badge state with this page: a successful move lowers this page's count and raises the
 * trash page's count, and both tab badges are updated. A 401 reply is ignored silently while
 * loading, but during a move it sends the user to Login.
 */
using Plugin.Badge.Abstractions;
using Solmedex.Helpers;
using Solmedex.Model.Tables;
using Solmedex.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Extended;

namespace Solmedex.Messaging
{
    
    public partial class SentPage : ContentPage
    {
        /// <summary>
        /// Number of messages requested per server page. The next page number is also worked out
        /// from it and the number of rows already loaded.
        /// </summary>
        private const int PageSize = 15;
        bool _isBusy { get; set; }
        /// <summary>
        /// Server total for this list. OnCanLoadMore compares against it, and the delete handler
        /// keeps it in step with removals so the tab badge stays right.
        /// </summary>
        public int ItemsCount { get; set; }
        /// <summary>
        /// The trash tab's page. Its ItemsCount and badge are raised here when a message is moved,
        /// so it must be the same instance that is shown in the tabs.
        /// </summary>
        public TrashPage trashPage { get; set; }
        /// <summary>
        /// Raises no change notification, so the view only sees a new value when BindingContext is
        /// assigned again.
        /// </summary>
        public bool FooterIsVisible { get; private set; }
        public InfiniteScrollCollection<Pub_MessageUser> Items { get; set; }
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
            }
        }


        public SentPage(TrashPage trPage)
        {
            InitializeComponent();
            trashPage = trPage;
        }

        protected override async void OnAppearing()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                try
                {
                    ApiUsers api = new ApiUsers();
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                    // The count uses the same user, filter and company arguments as the page fetch
                    // below, so scrolling stops exactly when the filtered set runs out.
                    ItemsCount = await api.SelectUserMessagesCountAsync(Settings.User_ID, "2", Settings.Company_ID, "0", "null", Settings.AccessToken);
                    // An empty list shows the footer instead of rows.
                    FooterIsVisible = ItemsCount == 0;
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    Items = new InfiniteScrollCollection<Pub_MessageUser>
                    {
                        OnLoadMore = async () =>
                        {
                            try
                            {
                                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                                IsBusy = true;
                                // load the next page
                                var page = Items.Count / PageSize;
                                // Pages are numbered from 1: with 30 rows loaded, 30 / 15 = 2, so page
                                // 3 is requested.
                                page++;
                                var items = await api.SelectUserMessagesAsync(page.ToString(), PageSize.ToString(), Settings.User_ID, "2", Settings.Company_ID, "0", Settings.AccessToken);

                                IsBusy = false;
                                DependencyService.Get<ILodingPageService>().HideLoadingPage();

                                // return the items that need to be added: after a delete the page
                                // also holds rows that are loaded already
                                return items.Where(x => !Items.Any(y => y.MessageUser_ID == x.MessageUser_ID));
                            }
                            catch (Exception ex)
                            {
                                IsBusy = false;
                                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                                if (!ex.Message.Contains("401"))
                                {
                                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
                                }
                                return new List<Pub_MessageUser>();
                            }
                        },
                        OnCanLoadMore = () =>
                        {
                            // Loading stops once the loaded rows reach the server count. With a
                            // count of 0, no page is ever fetched.
                            return Items.Count < ItemsCount;
                        }
                    };

                    // Load the first page
                    await Items.LoadMoreAsync();
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        MsgListView.ItemsSource = Items;
                    });

                }
                catch (Exception ex)
                {
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    // A 401 is swallowed here with no message. Any other failure is shown together
                    // with the exception text.
                    if (!ex.Message.Contains("401"))
                    {
                        DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
                    }
                }
                // Assigned after loading so the bindings read the final FooterIsVisible value.
                BindingContext = this;
            }
            else
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
            }
            base.OnAppearing();
        }
        async void btnDelete_Clicked(System.Object sender, System.EventArgs e)
        {
            if (await DisplayAlert("اخطار", "آیا این پیام به حذف شده ها منتقل شود؟", "بله", "خیر"))
            {
                try
                {
                    DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                    ApiUsers api = new ApiUsers();
                    // The button sits in a row template, so its BindingContext is the message to
                    // remove from Items and its CommandParameter carries the id. A non-numeric
                    // parameter throws, and the catch block reports it.
                    Pub_MessageUser message = (Pub_MessageUser)(sender as Button).BindingContext;
                    var messageUserId = long.Parse((sender as Button).CommandParameter.ToString());
                    var result = await api.DeleteMessageUserAsync(messageUserId.ToString(), Settings.AccessToken);
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    switch (result)
                    {
                        // The server answers with a string. Only "1" counts as success; any other
                        // text is shown to the user as it is.
                        case "1":
                            Items.Remove(message);
                            // The row and the count are changed locally without reloading the
                            // list, and the message is added to the trash tab's count.
                            ItemsCount--;
                            TabBadge.SetBadgeText(this, ItemsCount.ToString());

                            trashPage.ItemsCount++;
                            TabBadge.SetBadgeText(trashPage, trashPage.ItemsCount.ToString());

                            break;
                        default:
                            await DisplayAlert("پیام", result, "تایید");
                            break;
                    }


                }
                catch (Exception ex)
                {
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    // Unlike OnAppearing, an unauthorized reply here opens the login page.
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


        }
        private async void ViewMessage_Tapped(object sender, EventArgs e)
        {
            Pub_MessageUser message = (sender as XF.Material.Forms.UI.MaterialCard).BindingContext as Pub_MessageUser;

            // Set on the shared list item itself, before that item becomes the view page's binding
            // context.
            message.ShowRecipient = true;
            ViewMessagePage viewMessagePage = new ViewMessagePage  {BindingContext= message };
            await Navigation.PushAsync(viewMessagePage);
        }
    }
}
