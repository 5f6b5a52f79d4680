/*
 * Lets the user write and send a reply to the message held in the page's binding context, with
 * optional file attachments. On its first appearance, if the device is online, the page reads the
 * bound Pub_MessageUser, puts a fixed reply label in front of its subject and rebinds it so the
 * form shows the new subject. AttachList holds the picked files and is also the source of
 * ReplyListView. Sending calls the API in a fixed order. It first inserts the message and reads
 * back its new ID. For each attachment it then uploads the file, inserts a file record and links
 * that record to the message ID. Last, it inserts a message-user record addressed to the original
 * sender.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using Solmedex.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Messaging
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReplyPage : ContentPage
    {
        public Model.Tables.Pub_Message Message { get; set; }
        /// <summary>
        /// Set once, on the first appearance: true only when the bound message has no files. For
        /// example, a Message_FileCount of 2 gives false and 0 gives true.
        /// </summary>
        public bool FooterIsVisible { get; private set; }
        /// <summary>
        /// Files picked for this reply, in the order they were picked. The add handler keeps file
        /// names unique, and the delete handler finds entries by that name.
        /// </summary>
        private List<Xamarin.Essentials.FileResult> AttachList;
        public ReplyPage()
        {
            InitializeComponent();
            // Created here so the add, delete and send handlers can use the list without null
            // checks.
            AttachList = new List<Xamarin.Essentials.FileResult>();
        }
        /// <summary>
        /// OnAppearing can run more than once for a page. This flag limits the setup to the first
        /// run, so a subject such as "Exam" gets the reply label once and not twice.
        /// </summary>
        private bool _firstAppearance = true;
        /// <summary>
        /// The message being replied to, taken from BindingContext during the first appearance.
        /// </summary>
        private Model.Tables.Pub_MessageUser pub_MessageUser;
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (_firstAppearance)
            {
                // Cleared before the network check, so setup that is skipped while offline is not
                // tried again on a later appearance.
                _firstAppearance = false;
                if (Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet)
                {
                    // The loading page is set up here so that the Show and Hide calls below have a
                    // page to act on.
                    DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                    try
                    {
                        var service = new Services.ApiUsers();
                        DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                        // Uses an 'as' cast, so the BindingContext is expected to be a
                        // Pub_MessageUser. Any other object makes this line throw, and the catch
                        // block handles it.
                        if ((this.BindingContext as Model.Tables.Pub_MessageUser).Message_FileCount > 0)
                            FooterIsVisible = false;
                        else
                            FooterIsVisible = true;

                        pub_MessageUser = this.BindingContext as Model.Tables.Pub_MessageUser;
                        // Changes the bound object itself, so the caller's instance also carries
                        // the prefixed subject afterwards.
                        pub_MessageUser.Message_Subject = "پاسخ:" + pub_MessageUser.Message_Subject;
                        // Setting the same reference again would not count as a change. Clearing
                        // it first makes every binding read the new subject.
                        this.BindingContext = null;
                        this.BindingContext = pub_MessageUser;

                        DependencyService.Get<ILodingPageService>().HideLoadingPage();

                    }
                    catch (Exception ex)
                    {
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        // Errors whose text contains "401" are dropped without a message. Other
                        // errors are shown with the exception text added.
                        if (!ex.Message.Contains("401"))
                            DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
                    }



                }
                else
                {
                    // Offline on the first appearance: only a short notice is shown, and the
                    // subject keeps its original text.
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }

        async void BtnClose_Clicked(object sender, System.EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

        async void BtnAddAttachment_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                // PickAsync returns null when the user cancels, and then nothing is changed.
                var filePickResult = await Xamarin.Essentials.FilePicker.PickAsync();
                if (filePickResult == null) return;
                // The extension keeps its dot and is lowercased: "Scan.PDF" gives ".pdf". That
                // value is looked up in GlobalFunctions.AllowedMessageFileExtension.
                var FileExt = Path.GetExtension(filePickResult.FileName).ToLower();
                if (!GlobalFunctions.AllowedMessageFileExtension.Contains(FileExt))
                {
                    DependencyService.Get<IMessage>().LongTime("این فایل با این پسوند مجاز نمی باشد");
                    return;
                }
                var filename = filePickResult.FileName;
                // Duplicates are found by file name only. Two files with the same name from
                // different folders count as the same file.
                var searchAttach = AttachList.FirstOrDefault(x => x.FileName == filePickResult.FileName);
                if (searchAttach == null)
                {
                    AttachList.Add(filePickResult);
                    // List<T> raises no change events, and assigning the same instance would not
                    // rebuild the rows. Setting null first makes the list view redraw with the new
                    // item.
                    ReplyListView.ItemsSource = null;
                    ReplyListView.ItemsSource = AttachList;
                }
                else
                    DependencyService.Get<IMessage>().ShortTime("فایل قبلا انتخاب شده است");

            }
            catch (Exception ex)
            {
                // Any failure while picking or checking shows a short generic notice and leaves
                // AttachList unchanged.
                DependencyService.Get<IMessage>().ShortTime("خطا در انتخاب فایل رخ داده است");
            }

        }

        void BtnDelAttachment_Clicked(object sender, System.EventArgs e)
        {
            if (AttachList.Count > 0)
            {
                // The row's button carries the attachment's file name as its CommandParameter, and
                // that name is used to find the entry to remove.
                var filename = (sender as Button).CommandParameter.ToString();
                var searchAttach = AttachList.FirstOrDefault(x => x.FileName == filename);
                if (searchAttach != null)
                {
                    AttachList.Remove(searchAttach);
                    // Same null-then-reassign step as in the add handler, so the removed row
                    // disappears.
                    ReplyListView.ItemsSource = null;
                    ReplyListView.ItemsSource = AttachList;
                }
            }
        }

        async void BtnSend_Clicked(object sender, System.EventArgs e)
        {
            // Both fields are checked before the network: a null or empty subject or body stops
            // the send with an alert.
            if (string.IsNullOrEmpty(entSubject.Text))
            {
                await DisplayAlert("خطا", "موضوع پیام را وارد نمایید", "تایید");
                return;
            }
            if (string.IsNullOrEmpty(entBody.Text))
            {
                await DisplayAlert("خطا", "متن پیام را وارد نمایید", "تایید");
                return;
            }

            if (Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet)
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                try
                {
                    var service = new Services.ApiUsers();
                    var apiBase = new Services.ApiBase();
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                    // Company and user IDs are parsed from the Settings strings. A value that is
                    // not numeric, or is not a GUID, throws here and is handled by the catch
                    // block. The message's real ID is read from the response below.
                    var message = new Model.Tables.Pub_Message()
                    {
                        Message_ID = 0,
                        Message_Body = entBody.Text,
                        Message_Company_Ref = long.Parse(Settings.Company_ID),
                        Message_Date = DateTime.Now,
                        Message_Subject = entSubject.Text,
                        Message_UserID = Guid.Parse(Settings.User_ID)
                    };
                    var repMsg = await service.InsertMessageAsync(message, "0", Settings.AccessToken);
                    if (repMsg.IsSuccessStatusCode)
                    {
                        // The response body is the new ID as a JSON string. For example, the raw
                        // body "\"125\"" loses its backslashes and quotes and becomes 125, which
                        // long.Parse reads below.
                        var messageId = repMsg.Content.ReadAsStringAsync().Result;
                        messageId = messageId.Replace("\\", "").Trim('"');
                        // Counts the attachments whose final link call succeeded.
                        var attachcount = 0;
                        foreach (var file in AttachList)
                        {
                            // UploadFile2 returns the stored file name. When it returns null or
                            // empty, that file is skipped and the loop goes on with the next one.
                            var filename = await apiBase.UploadFile2(file, Settings.AccessToken);
                            if (!string.IsNullOrEmpty(filename))
                            {
                                // The stream is opened only to read its Length for
                                // MessageFile_Size. It is disposed before the next API call.
                                var fs = await file.OpenReadAsync();
                                var messagefile = new Model.Tables.Pub_MessageFile()
                                {
                                    MessageFile_Company_Ref = long.Parse(Settings.Company_ID),
                                    MessageFile_FileName = filename,
                                    MessageFile_Size = fs.Length
                                };
                                fs.Dispose();
                                var repFI = await service.InsertMessageFileAsync(messagefile, Settings.AccessToken);
                                if (repFI.IsSuccessStatusCode)
                                {
                                    var messageFileID = repFI.Content.ReadAsStringAsync().Result;
                                    // Unquoted the same way as the message ID, then joined with
                                    // the message ID to link the file to the message.
                                    messageFileID = messageFileID.Replace("\\", "").Trim('"');
                                    var msgAttachment = new Model.Tables.Pub_MessageAttachment()
                                    {
                                        MessageAttachment_MessageFile_Ref = long.Parse(messageFileID),
                                        MessageAttachment_Messgae_Ref = long.Parse(messageId)
                                    };
                                    var repA = await service.InsertMessageAttachmentAsync(msgAttachment, Settings.AccessToken);
                                    if (repA.IsSuccessStatusCode) attachcount++;
                                }
                            }                                
                        }
                        // The recipient is the Message_UserID of the message being replied to,
                        // read again from BindingContext. The record is put in folder 1 as unread,
                        // and MessageUser_ReplyTo is null.
                        var messageUser = new Model.Tables.Pub_MessageUser()
                        {
                            MessageUser_Company_Ref = long.Parse(Settings.Company_ID),
                            MessageUser_Folder = 1,
                            MessageUser_IsRead = false,
                            MessageUser_Message_Ref = long.Parse(messageId),
                            MessageUser_UserID = (this.BindingContext as Model.Tables.Pub_MessageUser).Message_UserID,
                            MessageUser_ReplyTo = null,
                        };
                        var repMU = await service.InsertMessageUserAsync(messageUser, Settings.AccessToken);
                        // Hidden before the alerts so they are not covered by the loading page.
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        if (repMU.IsSuccessStatusCode)
                        {
                            await DisplayAlert("پیام", "پیام شما ارسال شد", "تایید");
                            // The page closes only when the message-user record was saved. On
                            // failure it stays open with the entered text and attachments.
                            await Navigation.PopModalAsync();
                        }
                        else
                            await DisplayAlert("پیام", "متاسفانه پیام شما ارسال نشد", "تایید");
                    }
                    else
                        await DisplayAlert("پیام", "متاسفانه پیام شما ارسال نشد", "تایید");
                    // Also runs when the first insert failed, so the loading page is hidden on
                    // that path as well.
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();

                }
                catch (Exception ex)
                {

                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    // Same rule as on appearance: errors containing "401" are not shown, and
                    // others are shown with their text.
                    if (!ex.Message.Contains("401"))
                        DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
                }
            }
            else
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
            }
        }
    }
}
