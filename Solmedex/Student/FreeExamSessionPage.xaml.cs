/*
 * Lists the sessions of one exam and registers the student for a tapped session. _freeExam must be
 * set before the page first appears, since loading reads its id and the tap handler reads its
 * price. Tapping a session that cannot be selected only shows that session's status. Otherwise the
 * student confirms, the session id is sent with the type "session", and the returned registration
 * id leads to the payment page or the registration details page. Server rejections show the
 * response text.
 */
using Solmedex.Model.Tables;
using Solmedex.Model.Views;
using Solmedex.Services;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Solmedex.Student
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FreeExamSessionPage : ContentPage
    {
        /// <summary>
        /// The exam whose sessions are shown; it is assigned from outside this page.
        /// </summary>
        public FreeExams _freeExam { get; set; }
        /// <summary>
        /// True only when the exam has no sessions; bound in XAML and refreshed by the context
        /// reset.
        /// </summary>
        public bool FooterIsVisible { get; private set; }
        bool _firstAppearance = true;
        public FreeExamSessionPage()
        {
            InitializeComponent();
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (_firstAppearance)
            {
                // Clearing the flag first makes the load run once per instance, even when the page
                // is offline at that moment.
                _firstAppearance = false;
                if (Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet)
                {
                    await GetExamSessions();
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }
        async Task GetExamSessions()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                // Sessions come from ApiBase with only the exam id and no access token, unlike the
                // student calls.
                ApiBase api = new ApiBase();
                var list = await api.SelectAllFreeExamSessionAsync(_freeExam.FreeExam_ID.ToString());
                SessionListView.ItemsSource = list;
                FooterIsVisible = (list.Count == 0);
                BindingContext = null;
                BindingContext = this;
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception e)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                if (e.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                {
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + e.Message);
                }
            }
        }
        private async void Handle_Clicked(object sender, EventArgs e)
        {
            // Each session card is a Frame whose BindingContext is its session row, so the tapped
            // session needs no lookup.
            Edu_FreeExamSession selectedSession = (sender as Frame).BindingContext as Edu_FreeExamSession;
            // CanSelect gates the whole flow; an unselectable session never reaches the
            // confirmation or the server.
            if (selectedSession.CanSelect)
            {
                if (!await DisplayAlert("اخطار", "آیا مایل به ثبت نام در این جلسه آزمون هستید؟", "بله", "خیر"))
                    return;
                try
                {
                    DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                    ApiStudent api = new ApiStudent();
                    // The session id goes in the same argument that FreeExamPage uses for the exam
                    // id; "session" is what sets the two calls apart.
                    HttpResponseMessage res = await api.RegisterExamAsync(Helpers.Settings.Customer_ID, Helpers.Settings.Branch_ID, (selectedSession).FreeExamSession_ID.ToString(), "session", Helpers.Settings.AccessToken);
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    if (res.IsSuccessStatusCode)
                    {
                        var retID = (res.Content.ReadAsStringAsync().Result);
                        // Strips backslashes and surrounding quotes from the body to leave a bare
                        // registration id, the same way as for direct exam registration.
                        retID = retID.Replace("\\", "").Trim('"');

                        // The price comes from the exam, not from the session, so every session of
                        // a priced exam takes the payment branch.
                        if (_freeExam.FreeExam_Price > 0)
                        {
                            if (await DisplayAlert("پیام", " ثبت نام شما بصورت موقت و تایید نشده ثبت شد. جهت تایید خودکار حداقل شهریه را پرداخت نمایید", "پرداخت", "تایید"))
                            {
                                // A session registration opens the payment page with the type
                                // "exam", the same as a direct exam registration.
                                await Navigation.PushAsync(new CreditPaymentPage(retID, "exam"));
                            }
                            else
                            {
                                await Navigation.PushAsync(new FreeExamDtlPage(retID));
                            }
                        }
                        else
                        {
                            await DisplayAlert("پیام", "ثبت نام آزمون شما بصورت موقت ثبت شد و منتظر تایید می باشد", "تایید");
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
                    // The loading page may still be showing when the request throws, so it is
                    // hidden again here.
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    DependencyService.Get<IMessage>().ShortTime("متاسفانه خطایی رخ داده است" + ex.Message);
                }
            }
            else
            {
                // Shows the session's Status after the fixed text, so the student sees why the
                // session is blocked.
                DependencyService.Get<IMessage>().ShortTime("این جلسه قابل انتخاب نمی باشد. وضعیت: " + selectedSession.Status); 
            }

        }
    }
}
