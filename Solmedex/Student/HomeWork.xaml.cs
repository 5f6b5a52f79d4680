/*
 * Code-behind for a student's page about one homework, whose BindingContext must be an
 * Edu_HomeWork. On first appearance it loads, through ApiStudent, the student's submission record
 * into the HomeWorkStudent field. It then loads the homework's own files, the student's uploaded
 * files and the teacher feedbacks, filling three list views and their count labels. Saving a
 * description, picking a file or sending a photo first creates the submission record when
 * HomeWorkStudent is null, so uploads and refreshes can use its ID. Download and view buttons
 * build server file URLs from Settings.Web_URL, either downloading and opening the file or
 * wrapping it in generated HTML for a ViewHtmlData page.
 */
using Plugin.DownloadManager.Abstractions;
using Solmedex.Helpers;
using Solmedex.Model;
using Solmedex.Model.Tables;
using Solmedex.Services;
using Solmedex.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Solmedex.Student
{
    public partial class HomeWork : ContentPage
    {
        /// <summary>
        /// Set to false on the first OnAppearing so the network load runs once per page instance;
        /// later appearances, such as returning from a pushed page, skip it.
        /// </summary>
        bool _firstAppearance = true;
        /// <summary>
        /// Submission record of the logged-in student for this homework, or null when the server
        /// returned none. GetHomeworkStudentFiles, GetHomeworkFeedbacks and the upload handlers all
        /// read it, and the insert paths reload it from the server after creating a record.
        /// </summary>
        Edu_HomeWorkStudent HomeWorkStudent;

        /// <summary>
        /// Each of the three lists gets the same ItemTapped handler, which clears SelectedItem at
        /// once so a tapped row does not stay selected; row actions are handled by the button
        /// Clicked handlers further down.
        /// </summary>
        public HomeWork()
        {
            InitializeComponent();
            StdFilesListView.ItemTapped += (sender, e) => {
                if (e.Item == null)
                {
                    return;
                }
                if (sender is ListView c)
                {
                    c.SelectedItem = null;
                }
            };
            HWFilesListView.ItemTapped += (sender, e) => {
                if (e.Item == null)
                {
                    return;
                }
                if (sender is ListView c)
                {
                    c.SelectedItem = null;
                }
            };
            FeedbackListView.ItemTapped += (sender, e) => {
                if (e.Item == null)
                {
                    return;
                }
                if (sender is ListView c)
                {
                    c.SelectedItem = null;
                }
            };
        }
        /// <summary>
        /// The data load runs only on the first appearance and only with Internet access. Without
        /// access a short message is shown and the page stays empty, and later appearances do not
        /// retry because _firstAppearance is already false.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (_firstAppearance)
            {
                _firstAppearance = false;
                // Connectivity is checked before any call so an offline start shows a message
                // instead of going through the API error path.
                if (Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet)
                {
                    await GetHomeWorkInfo();
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }

            }
            // Runs on every appearance, queued on the main thread, so the switcher is put back on
            // index 1 each time the page shows, after the first load has finished.
            Device.BeginInvokeOnMainThread(() => {
                Switcher.SelectedIndex = 1;
            });

        }

        /// <summary>
        /// Order matters: GetHomeworkStudent must finish and set HomeWorkStudent before
        /// GetHomeworkStudentFiles and GetHomeworkFeedbacks run, because both request nothing and
        /// show empty lists when it is null. Any exception hides the loading page; a message
        /// containing 401 pushes the Login page, anything else shows a generic error.
        /// </summary>
        private async Task GetHomeWorkInfo()
        {

            try
            {
                // InitLoadingPage is given a new indicator page before each ShowLoadingPage; both
                // exits of this method, success and catch, call HideLoadingPage.
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                var _apiStudent = new ApiStudent();
                HomeWorkStudent = await GetHomeworkStudent();
                // The homework's own attachments need only the Edu_HomeWork ID from
                // BindingContext, not a submission record.
                var hwFiles = await _apiStudent.SelectAllHomeworkFilesAsync((this.BindingContext as Edu_HomeWork).HomeWork_ID.ToString(), Settings.AccessToken);
                Device.BeginInvokeOnMainThread(() =>
                {
                    // List and count label are set together on the main thread so the count always
                    // matches the shown items.
                    bFileCount.Text = hwFiles.Count.ToString();
                    HWFilesListView.ItemsSource = hwFiles;
                });
                await GetHomeworkStudentFiles();
                await GetHomeworkFeedbacks();
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception err)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // The check is a substring match on the exception text, so any message containing
                // 401 leads to the login page.
                if (err.Message.Contains("401"))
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
        /// Fetches submission rows for this homework and the customer ID in Settings. The first
        /// row, if any, is returned, and its done state, student description and teacher
        /// description are copied into the labels on the main thread. With zero rows it returns
        /// null and leaves the labels untouched. It does not assign HomeWorkStudent itself; each
        /// caller does.
        /// </summary>
        private async Task<Edu_HomeWorkStudent> GetHomeworkStudent()
        {
            Edu_HomeWorkStudent homeWorkStudent = null;
            ApiStudent apiStudent = new ApiStudent();
            var data = await apiStudent.SelectHomeworkStudentAsync((this.BindingContext as Edu_HomeWork).HomeWork_ID.ToString(), Settings.Customer_ID, Settings.AccessToken);
            if (data.Count > 0)
            {
                homeWorkStudent = data.FirstOrDefault();
                Device.BeginInvokeOnMainThread(() =>
                {
                    lblDone.Text = homeWorkStudent.HomeWorkStudent_DoneName;
                    entDesc.Text = homeWorkStudent.HomeWorkStudent_Student_Desc;
                    lblTeacherDesc.Text = homeWorkStudent.HomeWorkStudent_Teacher_Desc;
                    // Teacher description and its caption label are shown or hidden together from
                    // HasTeacherDesc.
                    lblTeacherDesc.IsVisible = homeWorkStudent.HasTeacherDesc;
                    lblTeacherDescLbl.IsVisible = homeWorkStudent.HasTeacherDesc;
                });

            }
            return homeWorkStudent;
        }
        /// <summary>
        /// Student files belong to the submission record, so with no record nothing is requested.
        /// The list stays null, which gives a count of "0" and clears the list view instead of
        /// leaving old items.
        /// </summary>
        private async Task GetHomeworkStudentFiles()
        {
            var _apiStudent = new ApiStudent();
            List<Edu_HomeWorkStudentFile> hwStudentFiles = null;
            if (HomeWorkStudent != null)
            {
                hwStudentFiles = await _apiStudent.SelectAllHomeworkStudentFilesAsync(HomeWorkStudent.HomeWorkStudent_ID.ToString(), Settings.AccessToken);
            }
            Device.BeginInvokeOnMainThread(() =>
            {
                // Null and empty lists both produce "0"; a list of 3 files produces "3".
                bStdFileCount.Text = hwStudentFiles == null ? "0" : hwStudentFiles.Count.ToString();
                StdFilesListView.ItemsSource = hwStudentFiles;
            });
        }
        /// <summary>
        /// Feedbacks are also keyed by the submission ID, not the homework ID, so without
        /// HomeWorkStudent the count shows "0" and the list is cleared.
        /// </summary>
        private async Task GetHomeworkFeedbacks()
        {
            var _apiStudent = new ApiStudent();
            List<Edu_HomeWorkFeedback> hwFeedbacks = null;
            if (HomeWorkStudent != null)
            {
                hwFeedbacks = await _apiStudent.SelectAllHomeworkFeedbackAsync(HomeWorkStudent.HomeWorkStudent_ID.ToString(), Settings.AccessToken);
            }
            Device.BeginInvokeOnMainThread(() =>
            {
                bFeedbackCount.Text = hwFeedbacks == null ? "0" : hwFeedbacks.Count.ToString();
                FeedbackListView.ItemsSource = hwFeedbacks;
            });
        }

        /// <summary>
        /// Two paths. With no submission record yet, it inserts a new Edu_HomeWorkStudent holding
        /// the description and reloads HomeWorkStudent from the server. Otherwise it sends only the
        /// record ID and the new text through SaveHomeworkStudentDescAsync. Server reply bodies are
        /// shown after stripping backslashes and the surrounding double quotes, so a JSON string
        /// body "ok" is shown as ok.
        /// </summary>
        private async void BtnSaveDesc_Clicked(object sender, EventArgs e)
        {

            if (Xamarin.Essentials.Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet)
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                return;
            }
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                var _apiStudent = new ApiStudent();
                if (HomeWorkStudent == null)
                {
                    // Int64.Parse throws on a non-numeric Settings.Customer_ID, which lands in the
                    // catch below with the exception text appended. The teacher description starts
                    // as an empty string.
                    Edu_HomeWorkStudent homeWorkStudent = new Edu_HomeWorkStudent
                    {
                        HomeWorkStudent_HomeWork_Ref = (this.BindingContext as Edu_HomeWork).HomeWork_ID,
                        HomeWorkStudent_RegDate = DateTime.Now,
                        HomeWorkStudent_Student_Ref = Int64.Parse(Settings.Customer_ID),
                        HomeWorkStudent_Student_Desc = entDesc.Text,
                        HomeWorkStudent_Teacher_Desc = ""
                    };
                    var res = await _apiStudent.InsertHomeworkStudentAsync(homeWorkStudent, Settings.AccessToken);
                    // On success the record is reloaded through GetHomeworkStudent instead of kept
                    // locally, so HomeWorkStudent gets the server-assigned ID and fields and later
                    // saves take the update path.
                    if (res.IsSuccessStatusCode)
                    {
                        // The insert returns the new ID as a quoted string; backslashes and quotes
                        // are removed before parsing, so a body "42" becomes 42.
                        var id = Int64.Parse(res.Content.ReadAsStringAsync().Result.Replace("\\", "").Trim('"'));
                        HomeWorkStudent = await GetHomeworkStudent();
                        await DisplayAlert("پیام", "توضیحات با موفقیت ذخیره شد", "تایید");
                    }
                    else
                    {
                        // On a failed insert the server's message text is shown and
                        // HomeWorkStudent stays null, so the next save tries the insert again.
                        var message = res.Content.ReadAsStringAsync().Result;
                        message = message.Replace("\\", "").Trim('"');
                        await DisplayAlert("پیام", message, "تایید");
                    }

                }
                else
                {
                    // Update path: the server's message is shown whatever the status code, after
                    // the same quote and backslash stripping.
                    DescModel desc = new DescModel
                    {
                        Id = HomeWorkStudent.HomeWorkStudent_ID,
                        Description = entDesc.Text
                    };
                    var res = await _apiStudent.SaveHomeworkStudentDescAsync(desc, Settings.AccessToken);
                    var message = res.Content.ReadAsStringAsync().Result;
                    message = message.Replace("\\", "").Trim('"');
                    await DisplayAlert("پیام", message, "تایید");
                }
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception err)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + err.Message);
            }
        }
        /// <summary>
        /// The button's CommandParameter carries the file name, and a sibling Label named
        /// lblPercent in the same StackLayout shows progress; an empty name does nothing. The file
        /// comes from Settings.Web_URL + "/Files/" + name through Downloader, and status changes
        /// drive the label: visible while initialized, pending, paused or running, hidden when
        /// completed, canceled or failed. On completion the saved file is opened with the platform
        /// launcher if it exists on disk, and "DownloadFinished" is sent through MessagingCenter.
        /// </summary>
        private void BtnDownloadHwFile_clicked(object sender, EventArgs e)
        {

            if (Xamarin.Essentials.Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet)
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                return;
            }
            try
            {
                var fileName = (sender as Button).CommandParameter.ToString();
                // The button's parent must be a StackLayout holding a Label named lblPercent; its
                // visibility and text are the only progress display.
                var lblPercent = (((sender as Button).Parent as StackLayout).FindByName("lblPercent") as Label);
                if (fileName != "")
                {
                    var downloader = new Downloader(Settings.Web_URL + "/Files/" + fileName);
                    // PropertyChanged may be raised off the UI thread, so every label change below
                    // is queued through Device.BeginInvokeOnMainThread.
                    downloader.File.PropertyChanged += (sender1, e1) =>
                    {
                        if (e1.PropertyName == "Status")
                        {
                            var status = (sender1 as IDownloadFile).Status;
                            switch (status)
                            {
                                case DownloadFileStatus.COMPLETED:
                                    Device.BeginInvokeOnMainThread(async () =>
                                    {
                                        lblPercent.IsVisible = false;
                                        // The existence check guards the launcher against a
                                        // completed status whose destination file is not on disk.
                                        if (System.IO.File.Exists(downloader.File.DestinationPathName))
                                        {
                                            await Launcher.OpenAsync(new OpenFileRequest { File = new ReadOnlyFile(downloader.File.DestinationPathName) });
                                        }
                                    });
                                    // Sent at once after queuing the UI work, so subscribers may
                                    // be notified before the file has been opened.
                                    MessagingCenter.Send(this, "DownloadFinished");
                                    break;
                                case DownloadFileStatus.CANCELED:
                                case DownloadFileStatus.FAILED:
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        lblPercent.IsVisible = false;
                                    });
                                    break;
                                case DownloadFileStatus.INITIALIZED:
                                case DownloadFileStatus.PENDING:
                                case DownloadFileStatus.PAUSED:
                                case DownloadFileStatus.RUNNING:
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        lblPercent.IsVisible = true;
                                    });
                                    break;
                            }
                        }
                        // Progress is recomputed when either byte counter changes; an expected
                        // size of zero or less skips the update, which keeps the division from
                        // running on an unknown total. The label text takes the form "(N%)".
                        if (e1.PropertyName == "TotalBytesWritten" || e1.PropertyName == "TotalBytesExpected")
                        {
                            var TotalBytesExpected = (sender1 as IDownloadFile).TotalBytesExpected;
                            var TotalBytesWritten = (sender1 as IDownloadFile).TotalBytesWritten;
                            if (TotalBytesExpected > 0)
                            {
                                var percentage = Math.Round(((TotalBytesWritten / TotalBytesExpected) * 100));
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    lblPercent.Text = "(" + percentage.ToString() + "%)";
                                });
                            }
                        }
                    };
                    // Started only after the handler is attached, so the first status changes are
                    // already observed.
                    downloader.StartDownloading(true);
                }
            }
            catch (Exception err)
            {
                // Any failure while setting up the download is shown with the exception message
                // appended.
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + err.Message);
            }
        }
        /// <summary>
        /// Two phases. First it makes sure a submission record exists, creating one with the
        /// current description when HomeWorkStudent is null, and takes its ID. Then the user picks
        /// a file, it is uploaded with ApiBase.UploadFile2, and the returned server file name is
        /// saved as a student file under that ID. If the insert fails or throws, hwStudentId stays
        /// 0 and the second phase is skipped. After a successful save the student-file list is
        /// reloaded.
        /// </summary>
        private async void btnPick_Clicked(object sender, EventArgs e)
        {

            if (Xamarin.Essentials.Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet)
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                return;
            }

            // Zero means no usable submission ID; only a positive value lets the picker and upload
            // run.
            long hwStudentId = 0;
            if (HomeWorkStudent == null)
            {
                try
                {
                    DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                    var _apiStudent = new ApiStudent();
                    Edu_HomeWorkStudent homeWorkStudent = new Edu_HomeWorkStudent
                    {
                        HomeWorkStudent_HomeWork_Ref = (this.BindingContext as Edu_HomeWork).HomeWork_ID,
                        HomeWorkStudent_RegDate = DateTime.Now,
                        HomeWorkStudent_Student_Ref = Int64.Parse(Settings.Customer_ID),
                        HomeWorkStudent_Student_Desc = entDesc.Text,
                        HomeWorkStudent_Teacher_Desc = ""
                    };
                    var res = await _apiStudent.InsertHomeworkStudentAsync(homeWorkStudent, Settings.AccessToken);
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    if (res.IsSuccessStatusCode)
                    {
                        // The response body is the new record ID in quotes, so "57" is stripped to
                        // 57 and parsed. A non-numeric body throws before assignment, leaving
                        // hwStudentId at 0.
                        var id = res.Content.ReadAsStringAsync().Result;
                        id = id.Replace("\\", "").Trim('"');
                        hwStudentId = Int64.Parse(id);
                        HomeWorkStudent = await GetHomeworkStudent();
                    }
                    else
                    {
                        var message = res.Content.ReadAsStringAsync().Result;
                        message = message.Replace("\\", "").Trim('"');
                        await DisplayAlert("پیام", message, "تایید");
                    }
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                }
                catch (Exception err)
                {
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + err.Message);
                }

            }
            else
            {
                // An existing record is reused as is; no insert call is made.
                hwStudentId = HomeWorkStudent.HomeWorkStudent_ID;
            }
            if (hwStudentId > 0)
            {

                try
                {
                    DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                    var _apiBase = new ApiBase();
                    var options = new PickOptions
                    {
                        PickerTitle = "فایل مناسب را انتخاب نمایید",
                        FileTypes = Xamarin.Essentials.FilePickerFileType.Images

                    };
                    // Any file type can be picked here; the extension check below is the filter
                    // that decides what is uploaded.
                    var result = await FilePicker.PickAsync();
                    // Cancelling the picker returns null; the loading page is hidden and nothing
                    // is uploaded.
                    if (result == null)
                    {
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        return;
                    }
                    if (result != null)
                    {
                        // The extension keeps its dot and is lower-cased, so Photo.JPG gives
                        // ".jpg", which must appear in
                        // GlobalFunctions.AllowedMessageFileExtension.
                        string fileExtension = System.IO.Path.GetExtension(result.FileName).ToLower();
                        if (!GlobalFunctions.AllowedMessageFileExtension.Contains(fileExtension))
                        {
                            DependencyService.Get<ILodingPageService>().HideLoadingPage();
                            DependencyService.Get<IMessage>().LongTime("این فایل با این پسوند مجاز نمی باشد");
                            return;
                        }
                    }
                    // UploadFile2 returns the stored file name; a null or empty value means the
                    // upload did not succeed and the user is told so.
                    var fileName = await _apiBase.UploadFile2(result, Settings.AccessToken);
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        var _apiStudent = new ApiStudent();
                        // The new row links the uploaded server file name to the submission ID,
                        // not to the homework.
                        Edu_HomeWorkStudentFile hwStudentFile = new Edu_HomeWorkStudentFile();
                        hwStudentFile.HomeWorkStudentFile_HomeWorkStudent_Ref = hwStudentId;
                        hwStudentFile.HomeWorkStudentFile_Date = DateTime.Now;
                        hwStudentFile.HomeWorkStudentFile_Path = fileName;
                        var saveRes = await _apiStudent.SaveHomeworkStudentFileAsync(hwStudentFile, Settings.AccessToken);
                        if (saveRes.IsSuccessStatusCode)
                        {
                            // The list is reloaded before the success alert, so the new file is
                            // already visible when the alert appears.
                            await GetHomeworkStudentFiles();
                            DependencyService.Get<ILodingPageService>().HideLoadingPage();
                            await DisplayAlert("پیام", "فایل با موفقیت ثبت شد", "تایید");
                        }
                        else
                        {
                            DependencyService.Get<ILodingPageService>().HideLoadingPage();
                            var message = saveRes.Content.ReadAsStringAsync().Result;
                            message = message.Replace("\\", "").Trim('"');
                            await DisplayAlert("پیام", message, "تایید");
                        }
                    }
                    else
                    {
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        await DisplayAlert("پیام", "متاسفانه فایل ارسال نشد", "تایید");
                    }
                }
                catch (Exception err)
                {
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    DependencyService.Get<IMessage>().LongTime("خطا در انتخاب فایل رخ داده است" + err);
                }
            }
        }
        /// <summary>
        /// Runs the same record-creation phase as btnPick_Clicked to get a positive submission ID.
        /// It then opens a HomeworkPhotoUploader page with that ID, which does the photo upload
        /// itself. Only when its Show task returns true is the student-file list reloaded under a
        /// loading page.
        /// </summary>
        private async void btnSendPic_Clicked(object sender, EventArgs e)
        {

            if (Xamarin.Essentials.Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet)
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                return;
            }

            long hwStudentId = 0;
            if (HomeWorkStudent == null)
            {
                try
                {
                    DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                    var _apiStudent = new ApiStudent();
                    Edu_HomeWorkStudent homeWorkStudent = new Edu_HomeWorkStudent
                    {
                        HomeWorkStudent_HomeWork_Ref = (this.BindingContext as Edu_HomeWork).HomeWork_ID,
                        HomeWorkStudent_RegDate = DateTime.Now,
                        HomeWorkStudent_Student_Ref = Int64.Parse(Settings.Customer_ID),
                        HomeWorkStudent_Student_Desc = entDesc.Text,
                        HomeWorkStudent_Teacher_Desc = ""
                    };
                    var res = await _apiStudent.InsertHomeworkStudentAsync(homeWorkStudent, Settings.AccessToken);
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    if (res.IsSuccessStatusCode)
                    {
                        var id = res.Content.ReadAsStringAsync().Result;
                        id = id.Replace("\\", "").Trim('"');
                        hwStudentId = Int64.Parse(id);
                        HomeWorkStudent = await GetHomeworkStudent();
                    }
                    else
                    {
                        var message = res.Content.ReadAsStringAsync().Result;
                        message = message.Replace("\\", "").Trim('"');
                        await DisplayAlert("پیام", message, "تایید");
                    }
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                }
                catch (Exception err)
                {
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + err.Message);
                }

            }
            else
            {
                hwStudentId = HomeWorkStudent.HomeWorkStudent_ID;
            }
            // A failed or thrown insert leaves the ID at 0, so the uploader page is never opened
            // without a record.
            if (hwStudentId > 0)
            {
                // HwStudent_ID is set in the initializer, before Show runs, so the uploader knows
                // which submission to attach photos to.
                var popPage = new Views.HomeworkPhotoUploader() { HwStudent_ID = hwStudentId };
                var result = await popPage.Show();
                if (result)
                {
                    try
                    {
                        DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                        DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                        await GetHomeworkStudentFiles();
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    }
                    catch (Exception err)
                    {
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + err.Message);
                    }
                }
            }
        }
        /// <summary>
        /// Asks for confirmation, then deletes the student file whose ID is the button's
        /// CommandParameter. On success the list is reloaded inside its own try, so a reload error
        /// shows its own message. On a failed status the server text is shown. No loading page
        /// covers the delete call itself.
        /// </summary>
        private async void BtnDelFile_Clicked(object sender, EventArgs e)
        {
            if (Xamarin.Essentials.Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet)
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                return;
            }
            else
            {
                var answer = await DisplayAlert("اخطار", "آیا این فایل حذف شود؟", "بله", "خیر");
                if (answer)
                {
                    try
                    {
                        var _apiStudent = new ApiStudent();
                        // CommandParameter must hold a numeric file ID; a non-number throws into
                        // the outer catch and shows the error text.
                        var id = (Int64.Parse((sender as Button).CommandParameter.ToString()));
                        var res = await _apiStudent.DeleteHomeworkStudentFileAsync(id.ToString(), Settings.AccessToken);
                        if (res.IsSuccessStatusCode)
                        {
                            try
                            {
                                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                                await GetHomeworkStudentFiles();
                                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                            }
                            catch (Exception err)
                            {
                                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                                DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + err.Message);
                            }
                        }
                        else
                        {
                            var message = res.Content.ReadAsStringAsync().Result;
                            message = message.Replace("\\", "").Trim('"');
                            await DisplayAlert("پیام", message, "تایید");
                        }
                    }
                    catch (Exception err)
                    {
                        DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + err.Message);
                    }
                }
            }
        }
        /// <summary>
        /// The button's BindingContext must be the Edu_HomeWorkFeedback of its row. Its file path
        /// and MIME type become HTML through htmlFileView, shown in ViewHtmlData under the feedback
        /// description.
        /// </summary>
        private async void BtnShowFile_Clicked(object sender, EventArgs e)
        {
            if (Xamarin.Essentials.Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet)
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                return;
            }
            else
            {
                var clickedItem = (sender as Button).BindingContext as Edu_HomeWorkFeedback;
                var html = htmlFileView(clickedItem.HomeWorkFeedback_FilePath, clickedItem.HomeWorkFeedback_MimeType);
                await Navigation.PushAsync(new ViewHtmlData(clickedItem.HomeWorkFeedback_Desc, html));
            }
        }
        /// <summary>
        /// Same flow for the homework's own files: the row's Edu_HomeWorkFile gives path and MIME
        /// type, and its name is the page title.
        /// </summary>
        private async void BtnShowHWFile_Clicked(object sender, EventArgs e)
        {
            if (Xamarin.Essentials.Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet)
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                return;
            }
            else
            {
                var clickedItem = (sender as Button).BindingContext as Edu_HomeWorkFile;
                var html = htmlFileView(clickedItem.HomeWorkFile_Path, clickedItem.HomeWorkFile_MimeType);
                await Navigation.PushAsync(new ViewHtmlData(clickedItem.HomeWorkFile_Name, html));
            }
        }
        /// <summary>
        /// Same flow for the student's own uploads, using a fixed page title and the
        /// Edu_HomeWorkStudentFile of the row.
        /// </summary>
        private async void BtnShowHWSFile_Clicked(object sender, EventArgs e)
        {
            if (Xamarin.Essentials.Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet)
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                return;
            }
            else
            {
                var clickedItem = (sender as Button).BindingContext as Edu_HomeWorkStudentFile;
                var html = htmlFileView(clickedItem.HomeWorkStudentFile_Path, clickedItem.HomeWorkStudentFile_MimeType);
                await Navigation.PushAsync(new ViewHtmlData("نمایش فایل ارسالی شما", html));
            }
        }
        /// <summary>
        /// Builds a small HTML page around one server file at Settings.Web_URL/Files/fileName. The
        /// URL and MIME type are HTML-encoded before going into attributes. The element is chosen
        /// by substring of the raw MIME type, tested in the order video, audio, image, text. For
        /// example, video/mp4 gives a video tag, image/png an img tag, text/plain an iframe, and
        /// application/pdf falls through to a download link. mimeType must not be null, because
        /// Contains is called on it.
        /// </summary>
        public string htmlFileView(string fileName, string mimeType)
        {
            // Encoding turns characters such as quotes and ampersands in the file name into
            // entities, so the value stays inside its quoted src or href attribute.
            string addressH = System.Net.WebUtility.HtmlEncode(Settings.Web_URL + "/Files/" + fileName);
            string mimeTypeAttr = System.Net.WebUtility.HtmlEncode(mimeType);
            string html = "<html xmlns =\"http://www.w3.org/1999/xhtml\"> <head><style> .container { width: 90%; margin: auto; text-align: center;} </style> </head>" +
                  "<body><div class=\"container\" > ";

            // Where a type contains more than one keyword, the first matching branch wins.
            if (mimeType.Contains("video"))
            {
                html += "<video width=\"320\" height=\"240\" controls><source src = \"" + addressH + "\" type=\"" + mimeTypeAttr + "\"> مرورگر شما از ویدئو پشتیبانی نمی کند.</video>";
            }
            else if (mimeType.Contains("audio"))
            {
                html += "<audio controls><source src=\"" + addressH + "\" type=\"" + mimeTypeAttr + "\"> مرورگر شما از صوت پشتیبانی نمی کند.</audio>";
            }
            else if (mimeType.Contains("image"))
            {
                html += "<img src=\"" + addressH + "\" style=\"width:100%;\" alt = \"\" />";
            }
            else if (mimeType.Contains("text"))
            {
                html += "<iframe src=\"" + addressH + "\" style=\"width: 100%;\"></iframe>";
            }
            else
            {
                html += "<a href=\"" + addressH + "\"> دانلود </a>";
            }
            // Every branch closes the same container div, body and html opened above.
            html += "</div></body></html>";
            return html;
        }
    }
}
