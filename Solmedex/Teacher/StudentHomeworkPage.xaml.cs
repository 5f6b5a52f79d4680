/*
 * Shows a teacher one student's homework submission and lets the teacher grade it and attach
 * feedback. The page's BindingContext must be an Edu_HomeWorkStudent before it appears; that
 * record is cached in HomeWorkStudent, and its IDs key every API call. On first appearance
 * GetHomeWorkInfo fills three lists in order behind one loading overlay: the assignment's files,
 * the student's submitted files and the feedback items. Saving, adding or deleting feedback then
 * refreshes only the feedback list through GetHomeworkFeedbacks. Every handler first checks
 * Connectivity and shows a short toast when offline; file previews go through htmlFileView,
 * downloads through Downloader.
 */
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;
using Solmedex.Helpers;
using Solmedex.Services;
using Solmedex.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Teacher
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StudentHomeworkPage : ContentPage
    {
        /// <summary>
        /// Re-read from BindingContext on every OnAppearing. HomeWorkStudent_ID keys the
        /// student-file, feedback and upload calls, and HomeWorkStudent_HomeWork_Ref keys the
        /// assignment's files. BtnSaveDesc_Clicked edits this same instance in place before sending
        /// it.
        /// </summary>
        Model.Tables.Edu_HomeWorkStudent HomeWorkStudent;
        /// <summary>
        /// Limits the network load to the first OnAppearing, so returning from a pushed Login or
        /// ViewHtmlData page does not reload. It is cleared before the connectivity check, so a
        /// first appearance while offline is not retried later.
        /// </summary>
        bool _firstAppearance = true;

        public StudentHomeworkPage()
        {
            InitializeComponent();

            // The Status_ID values 0 to 3 are what BtnSaveDesc_Clicked writes into
            // HomeWorkStudent_Done. Nothing here preselects an item, so pickerDone.SelectedItem
            // stays null until the user picks one.
            List<StatusModel> statuses = new List<StatusModel>();
            statuses.Add(new StatusModel() { Status_ID = 0, Status_Name = "بررسی نشده" });
            statuses.Add(new StatusModel() { Status_ID = 1, Status_Name = "انجام شده" });
            statuses.Add(new StatusModel() { Status_ID = 2, Status_Name = "انجام نشده" });
            statuses.Add(new StatusModel() { Status_ID = 3, Status_Name = "ناقص انجام شده" });
            pickerDone.ItemsSource = statuses;

            // All three ItemTapped handlers only clear SelectedItem, so a tapped row does not stay
            // highlighted and can be tapped again. Row actions come from the buttons' Clicked
            // handlers, which read CommandParameter or BindingContext.
            StdFilesListView.ItemTapped += (sender, e) =>
            {
                if (e.Item == null) return;
                var lv = sender as ListView;

                if (lv != null) lv.SelectedItem = null;

                return;
            };
            HWFilesListView.ItemTapped += (sender, e) =>
            {
                if (e.Item == null) return;
                var lv = sender as ListView;

                if (lv != null) lv.SelectedItem = null;

                return;
            };
            FeedbackListView.ItemTapped += (sender, e) =>
            {
                if (e.Item == null) return;
                var lv = sender as ListView;

                if (lv != null) lv.SelectedItem = null;

                return;
            };
        }

        /// <summary>
        /// The override has to be async void to await the load; GetHomeWorkInfo catches its own
        /// exceptions, so none escape from here.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Read before the first-appearance check, so the field always matches the current
            // BindingContext even when no reload happens.
            HomeWorkStudent = BindingContext as Model.Tables.Edu_HomeWorkStudent;
            if (_firstAppearance)
            {
                _firstAppearance = false;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    await GetHomeWorkInfo();
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }

            // Switcher is set back to index 1 on every appearance, including returns from pushed
            // pages, and the change is posted to the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                Switcher.SelectedIndex = 1;
            });
        }

        /// <summary>
        /// The assignment files, student files and feedbacks are awaited one after another, so a
        /// failure in any step skips the rest and lands in the single catch below. The two helpers
        /// have no try of their own, so their exceptions reach this catch.
        /// </summary>
        private async Task GetHomeWorkInfo()
        {
            try
            {
                // The overlay is initialised with a fresh indicator page, and Hide is called
                // before Show; the same sequence recurs in the feedback refresh paths.
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                //Get HomeWorkFiles
                ApiStudent app = new ApiStudent();
                // Uses the homework reference rather than the student record ID, because these
                // files belong to the assignment itself. Unlike the helpers, it does not check
                // HomeWorkStudent for null; a null record throws here and reaches the generic
                // error toast.
                var hwFiles = await app.SelectAllHomeworkFilesAsync(HomeWorkStudent.HomeWorkStudent_HomeWork_Ref.ToString(), Settings.AccessToken);

                // List and label updates are posted to the main thread because the await may
                // resume elsewhere.
                Device.BeginInvokeOnMainThread(() =>
                {
                    bFileCount.Text = hwFiles.Count.ToString();
                    HWFilesListView.ItemsSource = hwFiles;
                });

                await GetHomeworkStudentFiles();
                await GetHomeworkFeedbacks();

                DependencyService.Get<ILodingPageService>().HideLoadingPage();

            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();

                // A 401 is detected only by that text in the exception message; such a failure
                // pushes the Login page, and any other failure shows the generic toast.
                if (ex.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                {
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است");
                }
            }
        }

        /// <summary>
        /// With no record, the list stays null, so the count label reads "0" and setting
        /// ItemsSource to null empties the view.
        /// </summary>
        private async Task GetHomeworkStudentFiles()
        {
            ApiStudent app = new ApiStudent();
            List<Model.Tables.Edu_HomeWorkStudentFile> hwStudentFiles = null;
            if (HomeWorkStudent != null)
            {
                hwStudentFiles = await app.SelectAllHomeworkStudentFilesAsync(HomeWorkStudent.HomeWorkStudent_ID.ToString(), Settings.AccessToken);
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                bStdFileCount.Text = hwStudentFiles == null ? "0" : hwStudentFiles.Count.ToString();
                StdFilesListView.ItemsSource = hwStudentFiles;
            });
        }

        /// <summary>
        /// Same null handling as GetHomeworkStudentFiles. This is the refresh used after a photo
        /// send, a file feedback insert or a delete.
        /// </summary>
        private async Task GetHomeworkFeedbacks()
        {
            ApiStudent app = new ApiStudent();
            List<Model.Tables.Edu_HomeWorkFeedback> hwFeedbacks = null;
            if (HomeWorkStudent != null)
            {
                hwFeedbacks = await app.SelectAllHomeworkFeedbackAsync(HomeWorkStudent.HomeWorkStudent_ID.ToString(), Settings.AccessToken);
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                bFeedbackCount.Text = hwFeedbacks == null ? "0" : hwFeedbacks.Count.ToString();
                FeedbackListView.ItemsSource = hwFeedbacks;
            });
        }

        /// <summary>
        /// Copies the picker's Status_ID and the description entry onto the cached record, then
        /// sends the whole record. The local record keeps these edits even when the server rejects
        /// them. A response of "1" means success; any other string is shown to the user as the
        /// server's message.
        /// </summary>
        private async void BtnSaveDesc_Clicked(object sender, EventArgs e)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                return;
            }
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                //Save Desc And Status
                ApiTeacher app = new ApiTeacher();
                // With no status picked, the `as` cast yields null and this line throws, which the
                // catch below reports as an error toast with the exception text.
                HomeWorkStudent.HomeWorkStudent_Done = (pickerDone.SelectedItem as StatusModel).Status_ID;
                HomeWorkStudent.HomeWorkStudent_Teacher_Desc = entDesc.Text;
                string response = await app.UpdateHomeworkStudentAsync(HomeWorkStudent, Settings.AccessToken);

                DependencyService.Get<ILodingPageService>().HideLoadingPage();

                if (response == "1")
                {
                    await DisplayAlert("پیام", "وضعیت انجام و توضیح با موفقیت ذخیره شد", "تایید");
                }
                else
                {
                    await DisplayAlert("پیام", response, "تایید");
                }

            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();

                DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
            }
        }

        /// <summary>
        /// FeedbackPhotoUploader gets the student record ID and handles its own upload. Show
        /// returns whether something was sent, and only a true result triggers the feedback refresh
        /// behind the overlay.
        /// </summary>
        private async void btnSendPic_Clicked(object sender, EventArgs e)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                return;
            }

            if (HomeWorkStudent == null) return;
            FeedbackPhotoUploader p = new FeedbackPhotoUploader();
            p.HwStudent_ID = HomeWorkStudent.HomeWorkStudent_ID;

            bool IsSent = await p.Show();
            if (IsSent)
            {
                try
                {
                    DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                    await GetHomeworkFeedbacks();
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                }
                catch (Exception ex)
                {
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();

                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Picks a file, checks its extension, uploads it with UploadFile2 and then inserts a
        /// feedback record whose FilePath is the name the upload returned. The overlay goes up
        /// before the picker opens, so every early exit must hide it.
        /// </summary>
        private async void btnPick_Clicked(object sender, EventArgs e)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                return;
            }

            if (HomeWorkStudent == null) return;

            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                var result = await FilePicker.PickAsync();

                if (result == null)
                {
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    return;
                }

                // GetExtension keeps the leading dot and the result is lower-cased, so
                // "Report.PDF" is checked as ".pdf".
                var fileExt = System.IO.Path.GetExtension(result.FileName).ToLower();

                if (!GlobalFunctions.AllowedMessageFileExtension.Contains(fileExt))
                {
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    DependencyService.Get<IMessage>().LongTime("این فایل با این پسوند مجاز نمی باشد");
                    return;
                }

                // Upload File
                ApiBase app = new ApiBase();
                var UploadFileName = await app.UploadFile2(result, Settings.AccessToken);

                // An empty or null upload name skips the insert, and the user gets no message; the
                // overlay is still hidden below.
                if (!string.IsNullOrEmpty(UploadFileName))
                {
                    ApiTeacher appTeacher = new ApiTeacher();
                    Model.Tables.Edu_HomeWorkFeedback feedback = new Model.Tables.Edu_HomeWorkFeedback();
                    feedback.HomeWorkFeedback_HomeWorkStudent_Ref = HomeWorkStudent.HomeWorkStudent_ID;
                    feedback.HomeWorkFeedback_Date = DateTime.Now;
                    feedback.HomeWorkFeedback_FilePath = UploadFileName;
                    // Settings.Customer_ID is parsed as the teacher reference. A non-numeric value
                    // throws FormatException, which the catch reports with the file-picking error
                    // toast.
                    feedback.HomeWorkFeedback_Teacher_Ref = long.Parse(Settings.Customer_ID);
                    feedback.HomeWorkFeedback_Desc = "";
                    // Unlike the other API calls here, this returns an HttpResponseMessage, so
                    // success is judged by the status code and not by a "1" string.
                    var response = await appTeacher.InsertHomeworkFeedbackAsync(feedback, Settings.AccessToken);
                    if (response.IsSuccessStatusCode)
                    {
                        await GetHomeworkFeedbacks();
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();

                        await DisplayAlert("پیام", "بازخورد با موفقیت ثبت شد", "تایید");
                    }
                    else
                    {
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();

                        // Reads the body synchronously with .Result, then strips backslashes and
                        // surrounding quotes from what is a JSON string, so "\"Invalid\"" is shown
                        // as Invalid.
                        string errorMessage = response.Content.ReadAsStringAsync().Result;
                        errorMessage = errorMessage.Replace(@"\", "").Trim(new Char[] { '"' });
                        await DisplayAlert("پیام", errorMessage, "تایید");
                    }
                }
                // Reached after both branches and after an empty upload name, so Hide may run a
                // second time.
                DependencyService.Get<ILodingPageService>().HideLoadingPage();

            }
            catch (Exception)
            {
                // Every exception from picking, uploading, parsing or inserting is reported with
                // the same file-picking toast, and the exception text is not shown.
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                DependencyService.Get<IMessage>().ShortTime("خطا در انتخاب فایل رخ داده است");
            }
        }

        /// <summary>
        /// Asks for confirmation, then deletes the feedback whose ID is in the button's
        /// CommandParameter. The parse and the delete call sit outside the try, which covers only
        /// the refresh after a "1" response; any other response string is shown as the message.
        /// </summary>
        private async void BtnDelFile_Clicked(object sender, EventArgs e)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                return;
            }

            bool answer = await DisplayAlert("اخطار", "آیا این بازخورد حذف شود؟", "بله", "خیر");

            if (!answer) return;


            ApiTeacher app = new ApiTeacher();
            var file_id = long.Parse((sender as Button).CommandParameter.ToString());

            var response = await app.DeleteHomeworkFeedbackAsync(file_id.ToString(), Settings.AccessToken);

            if (response == "1")
            {
                try
                {
                    DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                    await GetHomeworkFeedbacks();
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                }
                catch (Exception exp)
                {
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();

                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + exp.Message);
                }
            }
            else
            {
                await DisplayAlert("پیام", response, "تایید");
            }
        }

        #region DownloadFile
        /// <summary>
        /// Runs synchronously and returns once the download starts; progress and completion arrive
        /// later through PropertyChanged on downloader.File. The captured lblPercent and downloader
        /// keep that row's label tied to this download.
        /// </summary>
        private void BtnDownloadHwFile_clicked(object sender, EventArgs e)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                return;
            }

            try
            {
                var path = (sender as Button).CommandParameter.ToString();
                // Requires the button's Parent to be a StackLayout that has an element named
                // lblPercent in its name scope; otherwise a null dereference in the handler below
                // fails when progress arrives.
                Label lblPercent = ((sender as Button).Parent as StackLayout).FindByName("lblPercent") as Label;
                // An empty CommandParameter does nothing at all, with no message.
                if (path != "")
                {
                    Downloader downloader = new Downloader(Helpers.Settings.Web_URL + "/Files/" + path);
                    // The handler may run off the UI thread, so every label change is posted with
                    // BeginInvokeOnMainThread.
                    downloader.File.PropertyChanged += (sender1, e1) =>
                    {
                        if (e1.PropertyName == "Status")
                        {
                            switch (((IDownloadFile)sender1).Status)
                            {
                                // On completion the label is hidden and, if the destination file
                                // exists, it is opened with the system's default app. The
                                // DownloadFinished message is sent at once, with this page as
                                // sender, from the event's own thread and not from the posted
                                // block.
                                case DownloadFileStatus.COMPLETED:
                                    {
                                        Device.BeginInvokeOnMainThread(async () =>
                                        {
                                            lblPercent.IsVisible = false;

                                            if (System.IO.File.Exists(downloader.File.DestinationPathName))
                                            {
                                                await Launcher.OpenAsync(new OpenFileRequest { File = new ReadOnlyFile(downloader.File.DestinationPathName) });

                                            }
                                        });

                                        MessagingCenter.Send(this, "DownloadFinished");
                                        break;
                                    }
                                // A canceled or failed download only hides the percentage label,
                                // and the user gets no error message.
                                case DownloadFileStatus.CANCELED:
                                case DownloadFileStatus.FAILED:
                                    {
                                        Device.BeginInvokeOnMainThread(() =>
                                        {
                                            lblPercent.IsVisible = false;
                                        });
                                        break;
                                    }

                                // Any unfinished state shows the label, so it reappears if a
                                // paused download resumes.
                                case DownloadFileStatus.INITIALIZED:
                                case DownloadFileStatus.PENDING:
                                case DownloadFileStatus.RUNNING:
                                case DownloadFileStatus.PAUSED:
                                    {
                                        Device.BeginInvokeOnMainThread(() =>
                                        {
                                            lblPercent.IsVisible = true;
                                        });
                                        break;
                                    }
                            }
                        }

                        // Both counters are read as float, so the division is not integer
                        // division. For example, 512 of 2048 bytes gives 0.25, then 25 and then
                        // "(25%)". The check for more than 0 skips updates while the total size is
                        // still unknown, so it never divides by zero.
                        if (e1.PropertyName == "TotalBytesWritten" || e1.PropertyName == "TotalBytesExpected")
                        {
                            float totalBytesExpected = ((IDownloadFile)sender1).TotalBytesExpected;
                            float totalBytesWritten = ((IDownloadFile)sender1).TotalBytesWritten;

                            if (totalBytesExpected > 0)
                            {
                                double percentage = Math.Round((totalBytesWritten / totalBytesExpected) * 100);

                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    lblPercent.Text = "(" + percentage.ToString() + "%)";
                                });
                            }
                        }
                    };

                    downloader.StartDownloading(true);

                }
            }
            catch (Exception ex)
            {
                // This catch hides the overlay even though this handler never showed one.
                DependencyService.Get<ILodingPageService>().HideLoadingPage();

                DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
            }
        }
        #endregion
        /// <summary>
        /// Previews a feedback file with its description as the page title. The row's
        /// BindingContext must be an Edu_HomeWorkFeedback, or model is null and the next line
        /// throws.
        /// </summary>
        private async void BtnShowFile_Clicked(object sender, EventArgs e)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                return;
            }

            Model.Tables.Edu_HomeWorkFeedback model = (sender as Button).BindingContext as Model.Tables.Edu_HomeWorkFeedback;

            string webViewData = htmlFileView(model.HomeWorkFeedback_FilePath, model.HomeWorkFeedback_MimeType);
            await Navigation.PushAsync(new ViewHtmlData(model.HomeWorkFeedback_Desc, webViewData));
        }

        /// <summary>
        /// Same flow for an assignment file, with the file's name as the title.
        /// </summary>
        private async void BtnShowHWFile_Clicked(object sender, EventArgs e)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                return;
            }

            Model.Tables.Edu_HomeWorkFile model = (sender as Button).BindingContext as Model.Tables.Edu_HomeWorkFile;
            string webViewData = htmlFileView(model.HomeWorkFile_Path, model.HomeWorkFile_MimeType);
            await Navigation.PushAsync(new ViewHtmlData(model.HomeWorkFile_Name, webViewData));
        }

        /// <summary>
        /// Same flow for a student-submitted file, with a fixed title in place of a name from the
        /// model.
        /// </summary>
        private async void BtnShowHWSFile_Clicked(object sender, EventArgs e)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                return;
            }

            Model.Tables.Edu_HomeWorkStudentFile model = (sender as Button).BindingContext as Model.Tables.Edu_HomeWorkStudentFile;
            string webViewData = htmlFileView(model.HomeWorkStudentFile_Path, model.HomeWorkStudentFile_MimeType);
            await Navigation.PushAsync(new ViewHtmlData("نمایش فایل ارسالی شما", webViewData));
        }

        /// <summary>
        /// Builds a small HTML page that embeds the file from Web_URL + "/Files/". URL and mime
        /// type are HTML-encoded before they go into attributes, so an "&amp;" in the file name
        /// becomes "&amp;amp;", which the browser decodes back. Branches test the mimeType string
        /// in order, and the first substring match wins: "video/mp4" gets a video tag, "image/png"
        /// gets an img, and an unmatched type such as "application/pdf" gets only a download link.
        /// The test is case-sensitive, and a null mimeType throws on the first Contains.
        /// </summary>
        public string htmlFileView(string fileName, string mimeType)
        {
            string fileUrl = System.Net.WebUtility.HtmlEncode(Helpers.Settings.Web_URL + "/Files/" + fileName);
            string mimeTypeAttr = System.Net.WebUtility.HtmlEncode(mimeType);
            // The container class centers the embedded element at 90% width; the matching closing
            // tags are added after the branch.
            string html = "<html xmlns =\"http://www.w3.org/1999/xhtml\"> <head><style> .container { width: 90%; margin: auto; text-align: center;} </style> </head><body><div class=\"container\" > ";

            if (mimeType.Contains("video"))
            {
                html += "<video width=\"320\" height=\"240\" controls><source src = \"" + fileUrl + "\" type=\"" + mimeTypeAttr + "\"> مرورگر شما از ویدئو پشتیبانی نمی کند.</video>";
            }
            else if (mimeType.Contains("audio"))
            {
                html += "<audio controls><source src=\"" + fileUrl + "\" type=\"" + mimeTypeAttr + "\"> مرورگر شما از صوت پشتیبانی نمی کند.</audio>";
            }
            else if (mimeType.Contains("image"))
            {
                html += "<img src=\"" + fileUrl + "\" style=\"width:100%;\" alt = \"\" />";
            }
            else if (mimeType.Contains("text"))
            {
                // Text types are framed in an iframe, so the browser fetches and renders them
                // itself.
                html += "<iframe src=\"" + fileUrl + "\" style=\"width: 100%;\"></iframe>";
            }
            else
            {
                html += "<a href=\"" + fileUrl + "\"> دانلود </a>";
            }

            html += "</div></body></html>";
            return html;
        }
    }
}
