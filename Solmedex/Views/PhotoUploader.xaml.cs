/*
 * Pop-up where the user picks a document type, takes or picks a photo of it and saves it as one of
 * the customer's attachments. The types offered are those of the company for the given role (For:
 * "student" or "teacher"). A type that already has a file in AttachmentList gets the new file in
 * place of the old one. Show completes with true once the attachment is saved and false on cancel.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Solmedex.Model.Tables;
using Solmedex.Model.Views;
using System;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using Solmedex.Services;
using Solmedex.Helpers;

namespace Solmedex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoUploader : PopupPage
    {
        /// <summary>
        /// Searched by attachment type when saving; when it is null or has no file of the chosen
        /// type, the save sends id 0 and so adds a new attachment.
        /// </summary>
        public List<CustomerAttachment> AttachmentList { get; set; }
        /// <summary>
        /// Read in OnAppearing as the role for the type lookup, so it has to be set before the
        /// popup is pushed.
        /// </summary>
        public string For { get; set; }
        /// <summary>
        /// Set by Show. Pushing the page without Show leaves it null, so the handlers complete it
        /// with ?.
        /// </summary>
        TaskCompletionSource<bool> _tcs;
        /// <summary>
        /// Holds the latest photo. Each pick or take hands the current file to PhotoChooser and
        /// keeps whatever comes back.
        /// </summary>
        Plugin.Media.Abstractions.MediaFile _mediafile;
        public PhotoUploader()
        {
            InitializeComponent();
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // With no internet, no types are loaded, so a save attempt stops at the check that a
            // type is chosen.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                return;
            }
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                // Runs each time the popup appears, so the type list is fetched again on every
                // appearance.
                pickerType.ItemsSource = await new ApiBase().SelectAllAttachmentTypeAsync(Settings.Company_ID, For);
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception ex)
            {
                // Hides the loading page that was shown before the request failed.
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
            }
        }

        private async void Handle_Clicked(object sender, System.EventArgs e)
        {
            _mediafile = await PhotoChooser.PickAsync(this, imgPreview, _mediafile);
        }

        private async void Handle_Clicked_1(object sender, System.EventArgs e)
        {
            // Same as picking, but it takes a new photo with the rear camera.
            _mediafile = await PhotoChooser.TakeAsync(this, imgPreview, _mediafile, Plugin.Media.Abstractions.CameraDevice.Rear);
        }

        private async void Button_Clicked(object sender, System.EventArgs e)
        {
            // SelectedIndex is below zero while no type is chosen.
            if (pickerType.SelectedIndex < 0)
            {
                await DisplayAlert("خطا", "نوع مدرک را انتخاب نمایید", "تایید");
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
                // The image is uploaded before anything is saved. A null or empty path counts as a
                // failed upload, and no attachment record is written.
                var filepath = await api.UploadImage(_mediafile, Settings.AccessToken);
                if (!string.IsNullOrEmpty(filepath))
                {
                    var type = pickerType.SelectedItem as Pub_AttachmentType;
                    // Reuses the id of the first attachment that has the same type. For example,
                    // an old attachment with id 15 and type 3, and type 3 chosen, gives
                    // Attachment_ID 15, so the save replaces that file. With no match the id is 0.
                    var old = AttachmentList?.FirstOrDefault(x => x.Attachment_AttachmentType_Ref == type.AttachmentType_ID);
                    // long.Parse throws when Customer_ID is not a number, and that ends in the
                    // general error message below.
                    var item = new Pub_Attachment
                    {
                        Attachment_ID = old == null ? 0 : old.Attachment_ID,
                        Attachment_AttachmentType_Ref = type.AttachmentType_ID,
                        Attachment_Customer_Ref = long.Parse(Settings.Customer_ID),
                        Attachment_FileName = filepath
                    };
                    var result = await new ApiCustomer().SaveCustomerAttachmentAsync(item, Settings.AccessToken);
                    // The loading page is hidden before any alert, so the alert is not shown
                    // beneath it.
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    // Only the results "1" and "2" count as success. Any other text is shown to
                    // the user as it is, and the popup stays open for another try.
                    if (result == "1" || result == "2")
                    {
                        await DisplayAlert("پیام", "فایل با موفقیت ثبت شد", "تایید");
                        // Ends the caller's await of Show with true before the popup is removed.
                        _tcs?.SetResult(true);
                        await PopupNavigation.Instance.PopAsync();
                    }
                    else
                    {
                        await DisplayAlert("پیام", result, "تایید");
                    }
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
                // Errors whose message contains 401 send the user to the Login page instead of
                // showing a message.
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
            // TrySetResult does not throw if the task has already been completed.
            _tcs?.TrySetResult(false);
            await PopupNavigation.Instance.PopAsync();
        }

        public async Task<bool> Show()
        {
            // Each call gets a new source. The returned task finishes only when the save succeeds
            // or cancel is tapped.
            _tcs = new TaskCompletionSource<bool>();
            await PopupNavigation.Instance.PushAsync(this);
            return await _tcs.Task;
        }
    }
}
