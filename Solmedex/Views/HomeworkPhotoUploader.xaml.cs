/*
 * Pop-up where a student takes or picks a photo and saves it as a file of the homework submission
 * given by HwStudent_ID. Both photo handlers write _mediafile, and the save button uploads
 * whichever photo was chosen last. Saving first uploads the image to get a server path, then
 * stores a record holding that path, the submission reference and the current time. Callers set
 * HwStudent_ID and await Show, which completes with true once the record is saved.
 */
using Plugin.Media;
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
    public partial class HomeworkPhotoUploader : PopupPage
    {
        /// <summary>
        /// Submission the saved file is attached to; read only on save and 0 if never set.
        /// </summary>
        public long HwStudent_ID { get; set; }
        /// <summary>
        /// Exists only after Show runs, which is why the result is set with a null-conditional.
        /// </summary>
        TaskCompletionSource<bool> _tcs;
        /// <summary>
        /// Shared between the two photo handlers and the save handler; each new pick or shot
        /// replaces it.
        /// </summary>
        Plugin.Media.Abstractions.MediaFile _mediafile;
        public HomeworkPhotoUploader()
        {
            InitializeComponent();
        }

        private async void Handle_Clicked(object sender, System.EventArgs e)
        {
            await CrossMedia.Current.Initialize();
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await DisplayAlert("خطا", "انتخاب عکس در دسترس نمی باشد", "تایید");
                return;
            }
            // A cancelled picker yields null and leaves the preview as it was.
            var mediafile = await CrossMedia.Current.PickPhotoAsync();

            if (mediafile == null)
                return;
            _mediafile = mediafile;

            // The preview pulls a stream from the media file through GetStream each time it loads.
            imgPreview.Source = ImageSource.FromStream(() =>
            {
                return _mediafile.GetStream();
            });
        }

        private async void Handle_Clicked_1(object sender, System.EventArgs e)
        {
            await CrossMedia.Current.Initialize();
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await DisplayAlert("خطا", "دوربین در دسترس نمی باشد", "تایید");
                return;
            }

            // Rear camera by default, cropping allowed, longer side scaled to at most 2000 pixels
            // at quality 80, and the shot also saved to the album under a files folder.
            var mediafile = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
            {
                Directory = "files",
                SaveToAlbum = true,
                CompressionQuality = 80,
                CustomPhotoSize = 90,
                PhotoSize = Plugin.Media.Abstractions.PhotoSize.MaxWidthHeight,
                MaxWidthHeight = 2000,
                DefaultCamera = Plugin.Media.Abstractions.CameraDevice.Rear,
                AllowCropping = true,

            });

            if (mediafile == null)
                return;
            _mediafile = mediafile;

            imgPreview.Source = ImageSource.FromStream(() =>
            {
                return _mediafile.GetStream();
            });

        }

        private async void Button_Clicked(object sender, System.EventArgs e)
        {
            // No name is asked for here, so a photo is the only requirement before saving.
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
                // The upload result is the path stored in the record; an empty or null result
                // counts as failure.
                var filepath = await api.UploadImage(_mediafile,Settings.AccessToken);
                if (!string.IsNullOrEmpty(filepath))
                {
                    var apiSt = new ApiStudent();
                    var item=new Edu_HomeWorkStudentFile();
                    item.HomeWorkStudentFile_HomeWorkStudent_Ref = HwStudent_ID;
                    // Stamped with the device's local time when the save is attempted.
                    item.HomeWorkStudentFile_Date = DateTime.Now;
                    item.HomeWorkStudentFile_Path = filepath;
                    var res = await apiSt.SaveHomeworkStudentFileAsync(item, Settings.AccessToken);
                    // The loading page closes before the success or error alert appears.
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    if (res.IsSuccessStatusCode)
                    {
                        await DisplayAlert("پیام", "فایل با موفقیت ثبت شد", "تایید");
                        // Ends the caller's await on Show with true, then closes the pop-up.
                        _tcs?.SetResult(true);
                        await PopupNavigation.Instance.PopAsync();
                        return;
                    }

                    // Removes backslashes and outer quotes from a JSON-quoted error string before
                    // showing it, and keeps the pop-up open for another try.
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
                // An error message containing 401 sends the user to login; any other error appears
                // in a long toast.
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
            // Closes with false: nothing was saved.
            _tcs?.TrySetResult(false);
            await PopupNavigation.Instance.PopAsync();
        }

        public async Task<bool> Show()
        {
            // Each call makes a new completion source, replacing any earlier one.
            _tcs = new TaskCompletionSource<bool>();
            await PopupNavigation.Instance.PushAsync(this);
            return await _tcs.Task;
        }
    }
}
