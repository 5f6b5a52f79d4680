/*
 * Lists the user's messages under a second server filter, using the same count-then-page infinite
 * scrolling as the sent list, and lets each one be deleted after confirmation. Each appearance
 * fetches the server total again, so any count raised from outside between appearances is replaced
 * by the server's value. ItemsCount is public because the sent page raises it, along with this
 * page's tab badge, when it moves a message here. Deleting removes the row and lowers the count
 * and badge only when the server replies "1".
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
    
    public partial class TrashPage : ContentPage
    {
        /// <summary>
        /// Rows per server page. The next page number is worked out from it and the number of rows
        /// already loaded.
        /// </summary>
        private const int PageSize = 15;
        bool _isBusy { get; set; }
        /// <summary>
        /// Server total for this list. Paging stops when it is reached, and deletes lower it.
        /// </summary>
        public int ItemsCount { get; set; }
        /// <summary>
        /// Set without change notification. The binding context reset at the end of OnAppearing
        /// makes the view read it.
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


        public TrashPage()
        {
            InitializeComponent();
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
                    // Uses the same filter arguments as the page fetch below, so the paging limit
                    // matches the rows the server returns.
                    ItemsCount = await api.SelectUserMessagesCountAsync(Settings.User_ID, "3", Settings.Company_ID, "0", "null", Settings.AccessToken);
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
                                // Page numbers start at 1: with 15 rows loaded, 15 / 15 = 1, so page 2
                                // is fetched next.
                                page++;
                                var items = await api.SelectUserMessagesAsync(page.ToString(), PageSize.ToString(), Settings.User_ID, "3", Settings.Company_ID, "0", Settings.AccessToken);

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
                            // With a count of 0, the first LoadMoreAsync fetches nothing.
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
                    // Unauthorized failures while loading are not reported. Other failures are
                    // shown with the exception text.
                    if (!ex.Message.Contains("401"))
                    {
                        DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
                    }
                }
                // Setting null first makes the bindings read the plain properties again, because
                // assigning the same object a second time would not refresh them.
                BindingContext = null;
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
            if (await DisplayAlert("اخطار", "آیا این پیام حذف شود؟", "بله", "خیر"))
            {
                try
                {
                    DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                    ApiUsers api = new ApiUsers();
                    // The button is in a row template: its BindingContext is the row's message and
                    // its CommandParameter is the id sent to the server. A non-numeric id throws
                    // and reaches the catch block.
                    Pub_MessageUser message = (Pub_MessageUser)(sender as Button).BindingContext;
                    var messageUserId = long.Parse((sender as Button).CommandParameter.ToString());
                    var result = await api.DeleteMessageUserAsync(messageUserId.ToString(), Settings.AccessToken);
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    switch (result)
                    {
                        // Only the reply "1" means success. The row and the count are changed
                        // locally without reloading the list.
                        case "1":
                            Items.Remove(message);
                            ItemsCount--;
                            TabBadge.SetBadgeText(this, ItemsCount.ToString());
                            break;
                        // Any other reply text is shown to the user unchanged.
                        default:
                            await DisplayAlert("پیام", result, "تایید");
                            break;
                    }


                }
                catch (Exception ex)
                {
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    // During a delete, an unauthorized reply sends the user to the login page.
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
            // The recipient is shown only when the message's Message_UserID, as text, equals the
            // stored user id. Otherwise the flag keeps whatever value the item already has.
            if(message.Message_UserID.ToString()== Settings.User_ID)
            {
                message.ShowRecipient = true;

            }
            ViewMessagePage viewMessagePage = new ViewMessagePage { BindingContext = message };
            await Navigation.PushAsync(viewMessagePage);
        }
    }
}
