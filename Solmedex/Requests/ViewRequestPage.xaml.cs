/*
 * Displays one request with its comment thread, and lets the user cancel the request or add a
 * comment. The page expects its BindingContext to be the Req_Request, set by the caller before the
 * page is pushed. OnAppearing loads that request's comments once, and the button handlers read and
 * update the same object. Status values drive the flow: cancelling sets status 4, a comment on a
 * status-4 request sets it back to 1, and status 6 blocks comments. After each status change the
 * binding context is cleared and reassigned so bound views pick up the new value.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Solmedex.Helpers;
using Solmedex.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Requests
{
    public partial class ViewRequestPage : ContentPage
    {
        /// <summary>
        /// The last comment list fetched from the server. It is replaced wholesale after each
        /// successful post rather than appended to.
        /// </summary>
        List<Model.Tables.Req_RequestComment> commentList;
        public bool FooterIsVisible { get; private set; }
        public Model.Tables.Req_Request Request { get; set; }
        public ViewRequestPage()
        {
            InitializeComponent();
            // Taps only clear the selection, so a comment row never stays highlighted; a null item
            // is ignored.
            CommentListView.ItemTapped += (sender, e) =>
            {
                if (e.Item == null)
                {
                    return;
                }
                if (sender is ListView)
                {
                    ListView lv = (ListView)sender;
                    lv.SelectedItem = null;
                }
            };
        }
        private bool _firstAppearance = true;
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // Comments load on the first appearance only. A null BindingContext makes the
            // Request_ID read throw, and the catch reports that like any other failure.
            if (_firstAppearance)
            {
                _firstAppearance = false;
                if (Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet)
                {
                    DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                    try
                    {
                        ApiUsers apiUsers = new ApiUsers();
                        DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                        commentList = await apiUsers.SelectAllRequestCommentAsync(((BindingContext as Model.Tables.Req_Request)).Request_ID.ToString(), Settings.AccessToken);
                        // The footer marks a thread with no comments.
                        FooterIsVisible = commentList.Count == 0;
                        CommentListView.ItemsSource = commentList;
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    }
                    catch (Exception e)
                    {
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        if (!e.Message.Contains("401"))
                        {
                            DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + e.Message);
                        }
                    }
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }
        private async void BtnCancel_Clicked(object sender, EventArgs e)
        {
            // The confirmation text tells the user that a cancelled request is reactivated by
            // posting in its conversation, which BtnComment_Clicked carries out. Answering no
            // returns without any call.
            if (await DisplayAlert("اخطار", "پس از لغو در خواست چنانچه مایل بودید مجدد این درخواست فعال شود در بخش گفتگوی این درخواست پیامی ارسال نمایید. آیا این درخواست لغو شود؟", "بله", "خیر"))
            {
                try
                {
                    DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                    ApiUsers apiUsers = new ApiUsers();
                    // The request ID comes from the button's CommandParameter, not from
                    // BindingContext. Parsing it as long first makes a non-numeric value throw
                    // into the catch before anything is sent. Unlike the other handlers, no
                    // connectivity check runs first.
                    var status = await apiUsers.SetRequestStatusAsync(long.Parse((((Button)sender).CommandParameter)
                    .ToString()).ToString(),
                        "4",
                        Settings.AccessToken);
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    if (status.IsSuccessStatusCode)
                    {
                        var updateMsg = BindingContext as Model.Tables.Req_Request;
                        // Updates the local object in place, then swaps the binding context out
                        // and back so the views bound to the status refresh.
                        updateMsg.Request_RequestStatus_Ref = 4;
                        BindingContext = null;
                        BindingContext = updateMsg;
                        await DisplayAlert("پیام", "این درخواست شما لغو شد", "تایید");
                    }
                    else
                    {
                        await DisplayAlert("پیام", "متاسفانه لغو درخواست انجام نشد", "تایید");
                    }
                }
                catch (Exception ex)
                {
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    if (!ex.Message.Contains("401"))
                    {
                        DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
                    }
                    else
                    {
                        // Only this handler sends the user to Login on a 401; the other handlers
                        // drop such errors silently.
                        await Navigation.PushAsync(new Login());
                    }
                }
            }
            else
            {
                return;
            }
        }
        private async void BtnComment_Clicked(object sender, EventArgs e)
        {
            // Status 6 is treated as rejected by the alert text and allows no further comments.
            // This check runs before both the empty-text check and the network check.
            if (((BindingContext as Model.Tables.Req_Request)).Request_RequestStatus_Ref == 6)
            {
                await DisplayAlert("خطا", "درخواست شما رد شده است و ثبت گفتگو امکانپذیر نمی باشد", "تایید");
                return;
            }
            if (string.IsNullOrEmpty(entComment.Text))
            {
                // An empty comment is ignored without any message.
                return;
            }
            if (Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet)
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                try
                {
                    ApiUsers apiUsers = new ApiUsers();
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                    // The user ref is sent as null and the file field as an empty string, so
                    // comments from this page carry text only.
                    var insertMsg = new Model.Tables.Req_RequestComment()
                    {
                        RequestComment_Request_Ref = (BindingContext as Model.Tables.Req_Request).Request_ID,
                        RequestComment_User_Ref = (default(long?)),
                        RequestComment_Body = entComment.Text,
                        RequestComment_Date = DateTime.Now,
                        RequestComment_File = ""
                    };
                    var submitresult = await apiUsers.InsertRequestCommentAsync(insertMsg, Settings.AccessToken);
                    if (submitresult.IsSuccessStatusCode)
                    {
                        string msg = "پیام شما ثبت شد";
                        var updateMsg = BindingContext as Model.Tables.Req_Request;
                        // A comment on a cancelled request (status 4) also sets its status back to
                        // 1. If that second call fails, the comment stays posted and the message
                        // omits the reactivation note.
                        if ((BindingContext as Model.Tables.Req_Request).Request_RequestStatus_Ref == 4)
                        {
                            var updateStatusOfRequest = await apiUsers.SetRequestStatusAsync((BindingContext as Model.Tables.Req_Request).Request_ID.ToString(), "1", Settings.AccessToken);
                            if (updateStatusOfRequest.IsSuccessStatusCode)
                            {
                                msg += " و این درخواست مجدد فعال شد";
                                updateMsg = BindingContext as Model.Tables.Req_Request;
                                updateMsg.Request_RequestStatus_Ref = 1;
                                BindingContext = null;
                                BindingContext = updateMsg;
                            }
                        }

                        // The thread is refetched from the server instead of adding insertMsg
                        // locally, so the shown list matches what was stored.
                        commentList = await apiUsers.SelectAllRequestCommentAsync((BindingContext as Model.Tables.Req_Request).Request_ID.ToString(), Settings.AccessToken);
                        FooterIsVisible = commentList.Count == 0;
                        CommentListView.ItemsSource = commentList;
                        entComment.Text = "";
                        DependencyService.Get<IMessage>().LongTime(msg);
                    }
                    else
                    {
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        await DisplayAlert("خطا", "متاسفانه پیام شما ارسال نشد", "تایید");
                    }
                    // On the success path this is the only place the overlay is hidden, and it
                    // runs after the toast has been shown.
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                }
                catch (Exception ex)
                {
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    if (!ex.Message.Contains("401"))
                    {
                        DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
                    }
                }
            }
            else
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
            }
        }
    }
}
