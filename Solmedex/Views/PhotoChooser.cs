using Plugin.Media;
using Plugin.Media.Abstractions;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Solmedex.Views
{
    // Picks (gallery) or takes (camera) a photo for the uploader pop-ups and shows it in their preview.
    // A cancelled choice gives null; where the gallery or camera can't be used, the page says so and
    // keeps its current photo.
    internal static class PhotoChooser
    {
        public static async Task<MediaFile> PickAsync(Page page, Image preview, MediaFile current)
        {
            await CrossMedia.Current.Initialize();
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await page.DisplayAlert("خطا", "انتخاب عکس در دسترس نمی باشد", "تایید");
                return current;
            }
            return Show(await CrossMedia.Current.PickPhotoAsync(), preview);
        }

        public static async Task<MediaFile> TakeAsync(Page page, Image preview, MediaFile current, CameraDevice camera)
        {
            await CrossMedia.Current.Initialize();
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await page.DisplayAlert("خطا", "دوربین در دسترس نمی باشد", "تایید");
                return current;
            }
            return Show(await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                Directory = "files",
                SaveToAlbum = true,
                CompressionQuality = 80,
                CustomPhotoSize = 90,
                PhotoSize = PhotoSize.MaxWidthHeight,
                MaxWidthHeight = 2000,
                DefaultCamera = camera,
                AllowCropping = true,
            }), preview);
        }

        static MediaFile Show(MediaFile file, Image preview)
        {
            if (file != null)
                preview.Source = ImageSource.FromStream(() => file.GetStream());
            return file;
        }
    }
}
