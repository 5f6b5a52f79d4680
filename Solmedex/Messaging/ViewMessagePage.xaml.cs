/*
 * Shows one message for the Pub_MessageUser placed in BindingContext before the page appears, and
 * lets the user reply, delete or download attachments. On first appearance it fetches the message,
 * its recipients and, when the count is above zero, its attachments; it marks the message read and
 * then rebinds the page to the updated object. Deleting calls the API and pops the page when the
 * API reports success. Each download tap creates a Downloader and updates a percent label beside
 * the button. Completion is sent through MessagingCenter to the subscription made in the
 * constructor, which shows an alert. In both load and delete, an error whose text contains "401"
 * opens Login.
 */
using System;
using ImageCircle.Forms.Plugin.Abstractions;
using Solmedex.Helpers;
using Solmedex.Model.Tables;
using Solmedex.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Extended;
using System.Collections.Generic;
using System.Linq;
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;


namespace Solmedex.Messaging
{
    public partial class ViewMessagePage : ContentPage
    {
        /// <summary>
        /// Filled only when Message_FileCount is above zero; otherwise it stays null and the list
        /// has no source.
        /// </summary>
        List<Pub_MessageAttachment> attachList;

        public bool FooterIsVisible { get; private set; }

        private Pub_Message _message;

        public Pub_Message Message
        {

            get => _message;
            set => _message = value;
        }

        private Pub_MessageUser pub_MessageUser;

        /// <summary>
        /// Limits loading to one run, so returning from ReplyPage or Login does not fetch the
        /// message again.
        /// </summary>
        bool _firstAppearance = true;


        public ViewMessagePage()
        {
          
            InitializeComponent();
            // The download handler sends "DownloadFinished" with this page as sender, so this
            // subscription receives it. The alert is posted to the main thread because
            // DisplayAlert touches the UI.
            MessagingCenter.Subscribe<ViewMessagePage>(this, "DownloadFinished",
                (sender) =>
                {
                    Device.BeginInvokeOnMainThread(() => { DisplayAlert("پیام", "دانلود انجام شد", "تایید"); });
                });

            AttachListView.ItemTapped += (object sender, ItemTappedEventArgs e) =>
            {
                if (e.Item == null)
                    return;
             
                var listView = sender as ListView;
                // Clearing the selection keeps the tapped row from staying highlighted.
                if (null != listView) listView.SelectedItem = null;
            };

        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();


            if (_firstAppearance)
            {
                // The flag is cleared before the network check, so a first appearance without
                // internet never retries the load on later appearances.
                _firstAppearance = false;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // Initialized before the try so that both the success path and the catch can
                    // hide the same loading page.
                    DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                    
                    try
                    {
                        var apiUsers = new ApiUsers();
                        DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                        // The cast requires BindingContext to be a Pub_MessageUser; its
                        // MessageUser_Message_Ref selects the message to fetch.
                        Message = await apiUsers.SelectMessageAsync((BindingContext as Pub_MessageUser).MessageUser_Message_Ref.ToString(), Settings.AccessToken);

                        List<Pub_MessageRecipient> messageRecipients =
                            await apiUsers.SelectAllMessageRecipientsAsync(Message.Message_ID.ToString(), Settings.AccessToken);

                        // Each name is prefixed with the separator and a space, and the ends are
                        // trimmed afterwards. For recipients A and B the loop gives "٬ A٬ B",
                        // which the trims turn into " A٬ B". With no recipients the string stays
                        // empty.
                        string recList = "";
                        foreach (var recipient in messageRecipients)
                        {
                            recList += "٬ " + recipient.Recipient_FullName;
                        }

                        recList = ((recList.Trim(' ')).Trim('٬'));


                        // Marks this user's copy as read (value "1") before the body is shown,
                        // using MessageUser_ID rather than the message id.
                        await apiUsers.SetMessageReadAsync((BindingContext as Pub_MessageUser).MessageUser_ID.ToString(), "1", Settings.AccessToken);
              
                        (BindingContext as Pub_MessageUser).Message_Body = Message.Message_Body;



                        // When attachments exist, the footer flag is false and the list is filled;
                        // when there are none, the footer flag is true.
                        if ((BindingContext as Pub_MessageUser).Message_FileCount > 0)
                        {
                            FooterIsVisible = false;
                            
                            attachList = await apiUsers.SelectMessageAttachmentsAsync((BindingContext as Pub_MessageUser).MessageUser_Message_Ref.ToString(),Settings.AccessToken);
                            AttachListView.ItemsSource = attachList;


                        }
                        else
                        {
                            FooterIsVisible = true;
                        }

                        pub_MessageUser = BindingContext as Pub_MessageUser;
                        pub_MessageUser.Message_AllRecipients = recList;



                        // Setting the context to null and then back forces every binding to
                        // re-read the object, so the changed Message_Body and
                        // Message_AllRecipients appear on screen.
                        BindingContext = null;
                        BindingContext = pub_MessageUser;
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    }
                    catch (Exception e)
                    {
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        // Auth failures are recognised only by "401" in the exception text; any
                        // other error is shown as a long toast with the exception message
                        // appended.
                        if (!e.Message.Contains("401"))
                        {
                            DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + e.Message);
                        }
                        else
                        {
                            await Navigation.PushAsync(new Login());
                        }

                    }

                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }


       

        async void BtnReply_Clicked(object sender, EventArgs e)
        {
            // The reply page gets the same Pub_MessageUser instance and is shown modally on top of
            // this page.
            var replayPage = new ReplyPage()
            {
                BindingContext = BindingContext as Pub_MessageUser
            };



            await Navigation.PushModalAsync(replayPage);
        }

        async void BtnDelete_Clicked(object sender, EventArgs e)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                string question = "آیا پیام حذف شود؟";
                string resMsg = "پیام حذف شد";


                // A message not yet in the trash gets the move-to-trash wording; one already in
                // the trash gets the plain delete wording. The same API call is made in both
                // cases.
                if (!(BindingContext as Pub_MessageUser).MessageUser_Trash)
                {
                    question = "آیا این پیام به حذف شده ها منتقل شود؟";
                    resMsg = "پیام به حذف شده ها منتقل شد";
                }

                var result = await DisplayAlert("اخطار", question, "بله", "خیر");
                if (result)
                {
                    try
                    {                     
                        DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                        DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                        var apiUsers = new ApiUsers();
                        var id = (BindingContext as Pub_MessageUser).MessageUser_ID.ToString();

                        var res = await apiUsers.DeleteMessageUserAsync(id, Settings.AccessToken);
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        // The API signals success with the string "1"; any other string is shown
                        // to the user as-is, and the page stays open.
                        if (res == "1")
                        {
                            await DisplayAlert("پیام", resMsg, "تایید");
                            await Navigation.PopAsync();
                        }
                        else
                        {
                            await DisplayAlert("پیام", res, "تایید");
                        }


                    }
                    catch (Exception exception)
                    {
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        if (exception.Message.Contains("401"))
                        {
                            await Navigation.PushAsync(new Login());
                        }
                        else
                        {
                            DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + exception.Message);
                        }
                    }
                }
            }
            else
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
            }

        }

        void BtnDownload_clicked(object sender, EventArgs e)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    // The button's CommandParameter holds the file name, which is appended to
                    // Settings.Web_URL + "/Files/" below.
                    string uri = ((sender as Button).CommandParameter).ToString();

                    // The label is looked up by name in the button's parent StackLayout, so each
                    // row updates its own percent label.
                    Label lblPercent = (Label) ((sender as Button).Parent as StackLayout).FindByName("lblPercent");


                    // An empty file name does nothing: no download starts and no message appears.
                    if (uri != "")
                    {
                        var downloader = new Downloader(Settings.Web_URL + "/Files/" + uri);
                        // The handler is attached before StartDownloading, so status and progress
                        // changes from the start of the download are observed.
                        downloader.File.PropertyChanged += (sender1, e1) =>
                        {
                            if (e1.PropertyName == nameof(downloader.File.Status))
                            {
                                var status = ((IDownloadFile) sender1).Status;
                                switch (status)
                                {
                                    case DownloadFileStatus.INITIALIZED:
                                    case DownloadFileStatus.PENDING:
                                    case DownloadFileStatus.RUNNING:
                                    case DownloadFileStatus.PAUSED:

                                        // Every in-progress state shows the percent label;
                                        // completed, canceled and failed hide it again.
                                        Device.BeginInvokeOnMainThread(() => { lblPercent.IsVisible = true; });
                                        break;


                                    case DownloadFileStatus.COMPLETED:
                                        Device.BeginInvokeOnMainThread(() => { lblPercent.IsVisible = false; });

                                        // Sent with this page as sender, which triggers the alert
                                        // subscribed in the constructor.
                                        MessagingCenter.Send(this, "DownloadFinished");
                                        break;

                                    case DownloadFileStatus.CANCELED:
                                    case DownloadFileStatus.FAILED:

                                        Device.BeginInvokeOnMainThread(() => { lblPercent.IsVisible = false; });

                                        break;
                                    default:
                                        break;
                                }
                            }


                            if (e1.PropertyName == nameof(downloader.File.TotalBytesWritten) ||
                                e1.PropertyName == nameof(downloader.File.TotalBytesExpected))
                            {
                                var total = ((IDownloadFile) sender1).TotalBytesExpected;
                                var current = ((IDownloadFile) sender1).TotalBytesWritten;

                                // Progress is shown only once the expected size is known and
                                // positive, which avoids dividing by zero. For example, 512 of
                                // 2048 bytes gives 0.25 × 100 = 25, which is shown as "(25%)".
                                if (total > 0)
                                {
                                    var percentage = Math.Round((current / total) * 100);

                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        lblPercent.Text = "(" + percentage.ToString() + "%)";
                                    });
                                }
                            }
                        };


                        // Passing true lets the download run over a mobile network as well as
                        // Wi-Fi.
                        downloader.StartDownloading(true);
                    }
                }
                catch (Exception exception)
                {
                    // Errors while setting up the download, such as a sender that is not a Button,
                    // are shown as a long toast.
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + exception.Message);
                }
            }
            else
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
            }
        }
    }
}
