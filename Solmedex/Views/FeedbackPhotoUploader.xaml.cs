/*
 * Pop-up where a teacher takes or picks a photo and saves it as feedback on the homework submission
 * given by HwStudent_ID. Saving uploads the image, then inserts a feedback record holding the
 * uploaded file name, the submission, the teacher and the current time. Callers set HwStudent_ID
 * and await Show, which completes with true once the feedback is saved and false on cancel.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Solmedex.Model.Tables;
using System;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using Solmedex.Services;
using Solmedex.Helpers;

namespace Solmedex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedbackPhotoUploader : PopupPage
    {
        /// <summary>
        /// The submission the feedback attaches to. It is copied unchanged into the record, so it
        /// must be set before saving; it is 0 if never set.
        /// </summary>
        public long HwStudent_ID { get; set; }
        TaskCompletionSource<bool> _tcs;
        Plugin.Media.Abstractions.MediaFile _mediafile;
        public FeedbackPhotoUploader()
        {
            InitializeComponent();
        }

        private async void Handle_Clicked(object sender, System.EventArgs e)
        {
            _mediafile = await PhotoChooser.PickAsync(this, imgPreview, _mediafile);
        }

        private async void Handle_Clicked_1(object sender, System.EventArgs e)
        {
            // Opens the rear camera, unlike the avatar uploader, which uses the front one.
            _mediafile = await PhotoChooser.TakeAsync(this, imgPreview, _mediafile, Plugin.Media.Abstractions.CameraDevice.Rear);
        }

        private async void Button_Clicked(object sender, System.EventArgs e)
        {
            if (_mediafile == null)
            {
                await DisplayAlert("خطا", "تصویری انتخاب نشده است", "تایید");
                return;
            }
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                var api = new ApiBase();
                // The returned file name becomes HomeWorkFeedback_FilePath; null or empty means
                // the upload failed and nothing is inserted.
                var filepath = await api.UploadImage(_mediafile,Settings.AccessToken);
                if (!string.IsNullOrEmpty(filepath))
                {
                    var apiTeacher = new ApiTeacher();
                    var item = new Edu_HomeWorkFeedback();
                    item.HomeWorkFeedback_HomeWorkStudent_Ref = HwStudent_ID;
                    // The timestamp comes from the device clock at save time.
                    item.HomeWorkFeedback_Date = DateTime.Now;
                    item.HomeWorkFeedback_FilePath = filepath;
                    // The signed-in customer's id serves as the teacher reference, so a
                    // non-numeric Customer_ID throws into the catch.
                    item.HomeWorkFeedback_Teacher_Ref = long.Parse(Settings.Customer_ID);
                    // The pop-up collects only a photo, so the description is sent empty.
                    item.HomeWorkFeedback_Desc = "";
                    var res = await apiTeacher.InsertHomeworkFeedbackAsync(item, Settings.AccessToken);
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    // Success is judged by the HTTP status of the response, not by a reply text as
                    // in the other savers here.
                    if (res.IsSuccessStatusCode)
                    {
                        await DisplayAlert("پیام", "بازخورد با موفقیت ثبت شد", "تایید");
                        // Show's task completes with true before the popup is removed.
                        _tcs?.SetResult(true);
                        await PopupNavigation.Instance.PopAsync();
                        return;
                    }
                    // On a non-success status, the body is read synchronously, backslashes are
                    // removed, and surrounding quotes are trimmed. A JSON string reply of "Not
                    // allowed" (quotes included) therefore shows as Not allowed. The popup stays
                    // open.
                    var content = res.Content.ReadAsStringAsync().Result;
                    content = content.Replace("\\", "").Trim('"');
                    await DisplayAlert("پیام", content, "تایید");

                }
                else
                {
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    await DisplayAlert("پیام", "متاسفانه فایل ارسال نشد", "تایید");
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // A 401 is recognised by the exception message text and leads to the login page.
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

        private async void Button_Clicked_1(object sender, System.EventArgs e)
        {
            // Cancel completes with false; TrySetResult does nothing if the task has already
            // finished.
            _tcs?.TrySetResult(false);
            await PopupNavigation.Instance.PopAsync();
        }

        public async Task<bool> Show()
        {
            _tcs = new TaskCompletionSource<bool>();
            await PopupNavigation.Instance.PushAsync(this);
            return await _tcs.Task;
        }
    }
}
