/*
 * Pop-up where the user takes or picks a photo, names it and attaches it to the homework given by
 * Homework_ID. Both photo handlers store their result in _mediafile, and the last one chosen is
 * what the send button uploads. Sending works in two steps: the image is uploaded first to get a
 * server path, then a homework file record pointing at that path is inserted. Callers set
 * Homework_ID and await Show, whose task completes with true after a successful insert.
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
    public partial class HomeworkFilePhotoUploader : PopupPage
    {
        /// <summary>
        /// Read only when sending; if it is never set, it is 0.
        /// </summary>
        public long Homework_ID { get; set; }
        /// <summary>
        /// Created by Show, so it is null if the pop-up is pushed any other way; hence the
        /// null-conditional when setting the result.
        /// </summary>
        TaskCompletionSource<bool> _tcs;
        /// <summary>
        /// Latest picked or taken photo; the preview and the upload both read it.
        /// </summary>
        Plugin.Media.Abstractions.MediaFile _mediafile;
        public HomeworkFilePhotoUploader()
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
            // Returns null when the user dismisses the picker, and the preview is then left
            // unchanged.
            var mediafile = await CrossMedia.Current.PickPhotoAsync();

            if (mediafile == null)
                return;
            _mediafile = mediafile;

            // The factory calls GetStream whenever the image source loads, so the preview reads
            // the file itself.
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

            // Saves the shot under a files folder and to the album, scales it so its longer side
            // is at most 2000 pixels at quality 80, and lets the user crop it.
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
            // The file name is checked before the photo, so a missing name is reported first.
            if (entName.Text == "" || entName.Text == null)
            {
                await DisplayAlert("خطا", "لطفا نام فایل را وارد نمایید", "تایید");
                return;
            }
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
                // The returned path is the only link between the uploaded image and the record; an
                // empty or null path is treated as a failed upload.
                var filepath = await api.UploadImage(_mediafile, Settings.AccessToken);
                if (!string.IsNullOrEmpty(filepath))
                {
                    var apiTeacher = new ApiTeacher();
                    // The new record takes a zero ID, the homework reference, the typed name and
                    // the uploaded path.
                    var item = new Edu_HomeWorkFile()
                    {
                        HomeWorkFile_ID = 0,
                        HomeWorkFile_HomeWork_Ref = Homework_ID,
                        HomeWorkFile_Name = entName.Text,
                        HomeWorkFile_Path = filepath
                    };
                    var res = await apiTeacher.InsertHomeworkFileAsync(item, Settings.AccessToken);
                    // The loading page is hidden before either outcome's alert, so it never covers
                    // the dialog.
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    if (res.IsSuccessStatusCode)
                    {
                        await DisplayAlert("پیام", "فایل با موفقیت ارسال شد", "تایید");
                        // Completes the caller's await from Show with true before the pop-up
                        // closes.
                        _tcs?.SetResult(true);
                        await PopupNavigation.Instance.PopAsync();
                        return;
                    }

                    // Reads the error body synchronously and strips backslashes and surrounding
                    // quotes, so a JSON-quoted message such as "\"Invalid\"" shows as Invalid; the
                    // pop-up stays open so the user can retry.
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
                // A message containing 401 opens the login page; other errors show a long toast
                // with the message.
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
            // Closes the pop-up with false: nothing was saved.
            _tcs?.TrySetResult(false);
            await PopupNavigation.Instance.PopAsync();
        }

        public async Task<bool> Show()
        {
            // A fresh source on every Show, so each display gets its own result.
            _tcs = new TaskCompletionSource<bool>();
            await PopupNavigation.Instance.PushAsync(this);
            return await _tcs.Task;
        }
    }
}
