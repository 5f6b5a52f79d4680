/*
 * Composes and sends a message with optional attachments. Recipients come from a picker page
 * chosen by Settings.RoleKind, and attachments come from the file picker, filtered by extension
 * and by file name. Sending checks the input, inserts the message, and reads the new message id
 * from the response body. For each attachment it then uploads the file, records it, and links it
 * to the message. Finally it inserts one unread record in folder 1 for each recipient and reports
 * how many succeeded. Recipient is the bindable list item, and only its Checked property raises
 * change notifications.
 */
using Solmedex.CustomRenders;
using Solmedex.Helpers;
using Solmedex.Model.Tables;
using Solmedex.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Messaging
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewMessagePage : ContentPage
    {
        /// <summary>
        /// Files in the order they were picked; the file name is treated as the unique key.
        /// </summary>
        List<FileResult> AttachList;
        public bool FooterIsVisible { get; private set; }
        /// <summary>
        /// Replaced as a whole by whatever list the picker page returns.
        /// </summary>
        List<Recipient> Recipients;
        public Pub_Message Message { get; set; }
        public NewMessagePage()
        {
            // Both lists are created here, so the handlers can read Count without null checks.
            InitializeComponent();
            AttachList = new List<FileResult>();            
            Recipients = new List<Recipient>();
        }

        /// <summary>
        /// Role "1" opens SelectTeacherPage and role "2" opens TeacherClassesPage, each given the
        /// current list; a null result keeps the previous selection. Roles "3" and "4" return
        /// before the list view is refreshed, and any other role refreshes it with the list
        /// unchanged.
        /// </summary>
        async void BtnSelect_Click(object sender, EventArgs e)
        {
            if (Settings.RoleKind == "1")
            {
                SelectTeacherPage SelectTeacherPage = new SelectTeacherPage(Recipients, Navigation);

                var modalResult = await SelectTeacherPage.Show();
                if (modalResult != null)
                {
                    Recipients = modalResult;
                }
            }
            if (Settings.RoleKind == "2")
            {
                TeacherClassesPage teacherClassesPage = new TeacherClassesPage(Recipients, Navigation);

                var modalResult = await teacherClassesPage.Show();
                if (modalResult != null)
                {
                    Recipients = modalResult;
                }
            }
            if (Settings.RoleKind == "3") 
            { 
                return;
            }
            if (Settings.RoleKind == "4") 
            { 
                return;
            }
            // ItemsSource is set to null before the same list is set again, because List<T> raises
            // no change events and the view would not redraw otherwise.
            ReciptListView.ItemsSource = null;
            ReciptListView.ItemsSource = Recipients;

            // A height of 80 shows the recipient strip and 0 collapses it.
            if (Recipients.Count > 0)
            {
                ReciptListView.HeightRequest = 80;
            }
            else
            {
                ReciptListView.HeightRequest = 0;
            }
        }

        private async void Handle_Clicked_1(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        private async void BtnAddAttachment_Clicked(object sender, EventArgs e)
        {
            try
            {
                
                // PickAsync returns null when the user cancels, and nothing else happens then.
                FileResult myFile = await FilePicker.PickAsync();

                if (myFile == null)
                {
                    return;
                }
                // The extension is lowercased before the check, so "Report.PDF" is tested as
                // ".pdf".
                var fileExtension = Path.GetExtension(myFile.FileName).ToLower();
                if (!GlobalFunctions.AllowedMessageFileExtension.Contains(fileExtension))
                {
                    DependencyService.Get<IMessage>().LongTime("این فایل با این پسوند مجاز نمی باشد");
                    return;
                }
                // Files are compared by name only, so a file with the same name from another
                // folder counts as a duplicate.
                var validattach = AttachList.FirstOrDefault(x => x.FileName == myFile.FileName);
                if (validattach == null)
                {
                    AttachList.Add(myFile);
                    ReplyListView.ItemsSource = null;
                    ReplyListView.ItemsSource = AttachList;
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("فایل قبلا انتخاب شده است");
                }
                // The height is recomputed after both an add and a rejected duplicate.
                if (AttachList.Count > 0)
                {
                    ReplyListView.HeightRequest = 100;
                }
                else
                {
                    ReplyListView.HeightRequest = 0;
                }
            }
            catch (Exception)
            {
                // Any failure while picking or checking the file ends in this short toast.
                DependencyService.Get<IMessage>().ShortTime("خطا در انتخاب فایل رخ داده است");
            }
        }
        private void BtnDelAttachment_Clicked(object sender, EventArgs e)
        {
            if (AttachList.Count > 0)
            {
                // The delete button's CommandParameter holds the file name, and the first
                // attachment with that name is removed.
                var filename = (sender as Xamarin.Forms.Button).CommandParameter;
                var validattach = AttachList.FirstOrDefault(x => x.FileName == filename.ToString());
                if (validattach != null)
                {
                    AttachList.Remove(validattach);
                    ReplyListView.ItemsSource = null;
                    ReplyListView.ItemsSource = AttachList;
                }
                // The list collapses only when it becomes empty; otherwise it keeps its current
                // height.
                if (AttachList.Count == 0)
                {
                    ReplyListView.HeightRequest = 0;
                }
            }
        }
        private void BtnDelRecipt_Clicked(object sender, EventArgs e)
        {
            if (Recipients.Count > 0)
            {
                // The CommandParameter must be Guid text; Guid.Parse throws on anything else, and
                // nothing here catches it.
                var user_id = Guid.Parse((sender as Xamarin.Forms.Button).CommandParameter.ToString());
                var validRecipt = Recipients.FirstOrDefault(x => x.User_ID == user_id);
                if (validRecipt != null)
                {
                    Recipients.Remove(validRecipt);
                    ReciptListView.ItemsSource = null;
                    ReciptListView.ItemsSource = Recipients;
                }
                if (Recipients.Count == 0)
                {
                    ReciptListView.HeightRequest = 0;
                }
            }
        }
        private async void BtnSend_Clicked(object sender, EventArgs e)
        {
            // The checks run in order (recipients, subject, body), and the first one that fails
            // shows an alert and returns before the network check.
            if (Recipients.Count <= 0)
            {
                await DisplayAlert("خطا", "دریافت کننده پیام تعیین نشده است", "تایید");
                return;
            }
            if(string.IsNullOrEmpty(entSubject.Text))
            {
                await DisplayAlert("خطا", "موضوع پیام را وارد نمایید", "تایید");
                return;
            }
            if (string.IsNullOrEmpty(entBody.Text))
            {
                await DisplayAlert("خطا", "متن پیام را وارد نمایید", "تایید");
                return;
            }
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                // The loading page is set up before the try block; it is shown inside it so every
                // exit path can hide it.
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                try
                {
                    ApiUsers apiConnection = new ApiUsers();
                    ApiBase ApiBase = new ApiBase();                    
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                    var msg = new Pub_Message()
                    {
                        Message_ID = 0,
                        Message_Body = entBody.Text,
                        Message_Company_Ref = long.Parse(Settings.Company_ID),
                        Message_Date = DateTime.Now,                        
                        Message_Subject = entSubject.Text,
                        Message_UserID = Guid.Parse(Settings.User_ID)
                    };
                    // A success status is followed by reading the body as the new message id.
                    var msgresult = await apiConnection.InsertMessageAsync(msg, "0", Settings.AccessToken);
                    if (msgresult.IsSuccessStatusCode)
                    {
                        var msgID = msgresult.Content.ReadAsStringAsync().Result;
                        // Backslashes are stripped and surrounding quotes trimmed, so a body of
                        // "\"42\"" becomes 42, ready for long.Parse.
                        msgID = msgID.Replace("\\", "").Trim(new Char[] { '"' });
                        var Counter = 0;
                        
                        // Each attachment runs the chain upload, file record, then link. A failing
                        // step skips the rest of that file's chain, but the loop moves on to the
                        // next file.
                        foreach (var file in AttachList)
                        {
                            
                            // The string returned by the upload is stored as the file name; an
                            // empty result skips this file.
                            var uploadResult = await ApiBase.UploadFile2(file, Settings.AccessToken);
                            if (!string.IsNullOrEmpty(uploadResult))
                            {

                                // The stream is opened only to read its Length for
                                // MessageFile_Size, and it is disposed straight after.
                                var mystream = await file.OpenReadAsync();
                                
                                var newMessageFile = new Pub_MessageFile()
                                {
                                    MessageFile_Company_Ref = long.Parse(Settings.Company_ID),
                                    MessageFile_FileName = uploadResult,
                                    MessageFile_Size = mystream.Length
                                };
                                mystream.Dispose();

                                var MessageFileResult = await apiConnection.InsertMessageFileAsync(newMessageFile, Settings.AccessToken);
                                if (MessageFileResult.IsSuccessStatusCode)
                                {
                                    var msgAttachID = MessageFileResult.Content.ReadAsStringAsync().Result;
                                    // The file record's id is cleaned the same way as the message
                                    // id.
                                    msgAttachID = msgAttachID.Replace("\\", "").Trim(new Char[] { '"' });

                                    var newMessageAttachment = new Pub_MessageAttachment()
                                    {
                                        MessageAttachment_MessageFile_Ref = long.Parse(msgAttachID),
                                        MessageAttachment_Messgae_Ref = long.Parse(msgID),
                                    };
                                    var MessageAttachmentresult = await apiConnection.InsertMessageAttachmentAsync(newMessageAttachment,Settings.AccessToken);
                                    if (MessageAttachmentresult.IsSuccessStatusCode)
                                    {
                                        Counter++;
                                    }
                                }
                            }
                        }
                        // Counter is reset here, so the count shown to the user covers only
                        // recipients whose record was inserted.
                        Counter = 0;
                        foreach (var reciptent in Recipients)
                        {
                            // Each recipient gets an unread record in folder 1 that points at the
                            // new message.
                            var newMessageUser = new Pub_MessageUser()
                            {
                                MessageUser_Company_Ref = long.Parse(Settings.Company_ID),
                                MessageUser_Folder = 1,
                                MessageUser_IsRead = false,
                                MessageUser_Message_Ref = long.Parse(msgID),
                                MessageUser_UserID = reciptent.User_ID,                                
                            };

                            var MessageUserResult = await apiConnection.InsertMessageUserAsync(newMessageUser, Settings.AccessToken);
                            if (MessageUserResult.IsSuccessStatusCode)
                            {
                                Counter++;
                            }
                        }
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        // If any recipient insert succeeded, the count is reported (three
                        // recipients with two inserts reports 2) and the page pops; if none did, a
                        // failure alert shows and the page stays open.
                        if (Counter>0)
                        {
                            await DisplayAlert("پیام", "پیام شما به " + Counter + " نفر ارسال شد", "تایید");
                            await Navigation.PopAsync();
                        }

                        else
                        {
                            await DisplayAlert("پیام", "متاسفانه پیام شما ارسال نشد", "تایید");
                        }
                    }
                    else
                    {
                        // The message insert itself failed, so no attachments or recipients were
                        // attempted.
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        await DisplayAlert("پیام", "متاسفانه پیام شما ارسال نشد", "تایید");
                    }
                    // Runs after both branches above, so the loading page is asked to hide again
                    // after they have done so.
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                }
                catch (Exception ex)
                {
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();

                    // As elsewhere, errors containing "401" are not shown to the user.
                    if (!ex.Message.Contains("401"))
                        DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
                }
            }
            else
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
            }
        }

        private async void BtnClose_Clicked(object sender, EventArgs e)
        {
            // This closes by popping the modal stack, while Handle_Clicked_1 pops the navigation
            // stack.
            await Navigation.PopModalAsync();
        }
    }

    /// <summary>
    /// A list item for a recipient. Only Checked notifies bound views; changes to the other
    /// properties are not pushed to the UI.
    /// </summary>
    public class Recipient : INotifyPropertyChanged
    {
        /// <summary>
        /// Nullable id, used as the key when removing a recipient and as MessageUser_UserID when
        /// sending.
        /// </summary>
        public Guid? User_ID { get; set; }

        public string Full_Name { get; set; }

        public string Course_Name { get; set; }

        bool _Checked;
        public bool Checked
        {
            get { return _Checked; }
            set
            {
                // PropertyChanged fires only on a real change, so setting the same value again
                // raises no event.
                if (_Checked != value)
                {
                    _Checked = value;
                    OnPropertyChanged("Checked");
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

}
