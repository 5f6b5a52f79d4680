/*
 * Confirms and submits a registration for the exam held in the binding context, then routes the
 * student by the result and the exam's price. On success, the response body carries the new
 * registration id, which goes either to the payment page or to the registration details page. On
 * failure, the body text itself is shown as the message. The second button only pops this page.
 */
using Solmedex.CustomRenders;
using Solmedex.Model.Tables;
using Solmedex.Model.Views;
using Solmedex.Services;
using System;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Solmedex.Student
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FreeExamPage : ContentPage
    {
        public FreeExamPage()
        {
            InitializeComponent();
        }
        private async void Handle_Clicked(object sender, EventArgs e)
        {
            if (!await DisplayAlert("اخطار", "آیا مطمئن هستید؟", "بله", "خیر"))
                return;
            try
            {
                // The page expects whoever pushed it to set its BindingContext to a FreeExams;
                // both the id sent and the price check come from it.
                FreeExams examModel = (BindingContext as FreeExams);
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                ApiStudent api = new ApiStudent();
                // The type string "exam" goes with an exam id; the session page sends session ids
                // with "session" instead.
                HttpResponseMessage res = await api.RegisterExamAsync(Helpers.Settings.Customer_ID, Helpers.Settings.Branch_ID, examModel.FreeExam_ID.ToString(), "exam", Helpers.Settings.AccessToken);
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                if (res.IsSuccessStatusCode)
                {
                    var retID = (res.Content.ReadAsStringAsync().Result);
                    // Strips backslashes and surrounding quotes from the body to leave a bare id.
                    // For example, the body "\"42\"" becomes ""42"" and then 42.
                    retID = retID.Replace("\\", "").Trim('"');

                    // A priced exam asks the student to choose between the payment page (first
                    // button) and the details page for the new id. A free exam shows a single
                    // notice and always opens the details page.
                    if (examModel.FreeExam_Price > 0)
                    {
                        if (await DisplayAlert("پیام", " ثبت نام شما بصورت موقت و تایید نشده ثبت شد. جهت تایید خودکار حداقل شهریه را پرداخت نمایید", "پرداخت", "تایید"))
                        {
                            await Navigation.PushAsync(new CreditPaymentPage(retID, "exam"));
                        }
                        else
                        {
                            await Navigation.PushAsync(new FreeExamDtlPage(retID));
                        }
                    }
                    else
                    {
                        await DisplayAlert("", "ثبت نام آزمون شما بصورت موقت ثبت شد و منتظر تایید می باشد", "تایید");
                        await Navigation.PushAsync(new FreeExamDtlPage(retID));
                    }
                }
                else
                {
                    var result = (res.Content.ReadAsStringAsync().Result);
                    result = result.Replace("\\", "").Trim('"');
                    await DisplayAlert("پیام", result, "تایید");

                }
            }
            catch (Exception ex)
            {
                // The loading page is hidden here too, because an exception in the request skips
                // the hide that follows it.
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                DependencyService.Get<IMessage>().ShortTime("متاسفانه خطایی رخ داده است" + ex.Message);
            }


        }
        private async void Handle_Clicked_1(object sender, EventArgs e)
        {
            await Navigation.PopAsync().ConfigureAwait(false);
        }
    }
}
