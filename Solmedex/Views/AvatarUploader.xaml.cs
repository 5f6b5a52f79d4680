/*
 * Pop-up where the user takes or picks a photo and saves it as the profile picture. Saving uploads
 * the image, stores the returned file name in the customer's Customer_Picture, and tells the pages
 * that show the avatar (message "RefreshAvatar") to reload it. Show completes with true after a
 * save and with false on cancel.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using Solmedex.Services;
using Solmedex.Helpers;

namespace Solmedex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AvatarUploader : PopupPage
    {
        /// <summary>
        /// Created by Show and completed with true by save or false by cancel; it stays null if the
        /// popup is pushed without Show, hence the ?. calls.
        /// </summary>
        TaskCompletionSource<bool> _tcs;
        /// <summary>
        /// Latest chosen photo. A cancelled pick or capture returns null, which clears any earlier
        /// choice.
        /// </summary>
        Plugin.Media.Abstractions.MediaFile _mediafile;
        public AvatarUploader()
        {
            InitializeComponent();
        }

        private async void Handle_Clicked(object sender, System.EventArgs e)
        {
            // Passing the current file back keeps it when the gallery is unavailable.
            _mediafile = await PhotoChooser.PickAsync(this, imgPreview, _mediafile);
        }

        private async void Handle_Clicked_1(object sender, System.EventArgs e)
        {
            // The camera opens on the front device.
            _mediafile = await PhotoChooser.TakeAsync(this, imgPreview, _mediafile, Plugin.Media.Abstractions.CameraDevice.Front);
        }

        /// <summary>
        /// Uploads first, then reads the full customer record, sets only Customer_Picture and sends
        /// the whole record back, so the other fields keep their server values.
        /// </summary>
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
                // A null or empty reply counts as a failed upload; the popup stays open for
                // another try.
                var filepath = await api.UploadImage(_mediafile, Settings.AccessToken);
                if (!string.IsNullOrEmpty(filepath))
                {
                    var apiCustomer = new ApiCustomer();
                    var customer = await apiCustomer.SelectCustomerAsync(long.Parse(Settings.Customer_ID), Settings.AccessToken);
                    customer.Customer_Picture = filepath;
                    var result = await apiCustomer.UpdateCustomerAsync(Settings.Customer_ID, Settings.Branch_ID, customer, Settings.AccessToken);
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    // The server's reply text is shown as-is; the refresh message and the true
                    // result follow whatever that text says.
                    await DisplayAlert("پیام", result, "تایید");
                    // Subscribers such as the teacher side menu reload the name and avatar on this
                    // message.
                    MessagingCenter.Send(this, "RefreshAvatar");
                    _tcs?.TrySetResult(true);
                    await PopupNavigation.Instance.PopAsync();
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
                // As on the other pages, a 401 is recognised by the text of the exception message.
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
            _tcs?.TrySetResult(false);
            await PopupNavigation.Instance.PopAsync();
        }

        public async Task<bool> Show()
        {
            _tcs = new TaskCompletionSource<bool>();
            await PopupNavigation.Instance.PushAsync(this);
            // The caller resumes only once save or cancel completes the task.
            return await _tcs.Task;
        }
    }
}
