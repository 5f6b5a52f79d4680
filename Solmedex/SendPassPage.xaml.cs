/*
 * Asks the server to send a password to the account named by the national code or username typed
 * into EntryNCode. The text is normalised and passed to ApiUsers.SendPasswordAsync. A success
 * status shows a confirmation and pops this page. Any other status shows the server's text, or a
 * default not-found message when the body is empty.
 */
using System;
using Solmedex.Helpers;
using Solmedex.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex
{
    public partial class SendPassPage : ContentPage
    {
        public SendPassPage()
        {
            InitializeComponent();
        }

        async void Button_Clicked(object sender, System.EventArgs e)
        {
            // Empty or null input is rejected before the network is checked or any call is made.
            if (string.IsNullOrEmpty(EntryNCode.Text))
            {
                DependencyService.Get<IMessage>().ShortTime("کد ملی یا نام کاربری را وارد نمایید");
                return;
            }
            var username = EntryNCode.Text.PersianArabicNumberToEnglish().Trim();
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                try
                {
                    ApiUsers apiUsers = new ApiUsers();
                    var result = await apiUsers.SendPasswordAsync(username);
                    // The body is read before the status check so that failure text is available.
                    // Backslashes are removed and surrounding double quotes trimmed, so a JSON
                    // string body such as "done" in quotes becomes plain done.
                    var message = (await result.Content.ReadAsStringAsync()).Replace("\\", "").Trim('"');
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    if (result.IsSuccessStatusCode)
                    {
                        await DisplayAlert("پیام", "رمز عبور برای شما ارسال شد", "تایید");
                        await Navigation.PopAsync();
                    }
                    else
                    {
                        // An empty body after cleaning falls back to the fixed not-found message.
                        DependencyService.Get<IMessage>().ShortTime(string.IsNullOrEmpty(message) ? "کاربری با این مشخصات یافت نشد" : message);
                    }
                }
                catch (Exception ex)
                {
                    // Network and reading failures end here. Unlike the other pages, a "401" in
                    // the message gets no special handling.
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    DependencyService.Get<IMessage>().ShortTime("متاسفانه خطایی رخ داده است" + ex.Message);
                }
            }
            else
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
            }
        }
    }
}
