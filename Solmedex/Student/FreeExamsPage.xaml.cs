/*
 * Lists every exam registration of the signed-in student and opens that registration's tabs when
 * its card is tapped. The first OnAppearing, if online, loads the list using the customer and
 * branch from Settings. FooterIsVisible switches on the footer shown for an empty list. Tapping
 * reads the registration id from a label inside the card, not from the bound item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Solmedex.Services;
using Solmedex.Model.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Student
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FreeExamsPage : ContentPage
    {
        public bool FooterIsVisible { get; private set; }
        bool _firstAppearance = true;
        public FreeExamsPage()
        {
            InitializeComponent();
            // Binding is set early, so FooterIsVisible is read as false before any data arrives.
            BindingContext = this;
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (_firstAppearance)
            {
                _firstAppearance = false;
                if (Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet)
                {
                    await GetFreeExams();
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }
        async Task GetFreeExams()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                ApiStudent api = new ApiStudent();
                // The two "0" arguments are fixed, so every call requests the same list for this
                // customer and branch.
                List<FreeExamDetails> list = await api.SelectAllFreeExamDetailsAsync(Helpers.Settings.Customer_ID, Helpers.Settings.Branch_ID, "0", "0", Helpers.Settings.AccessToken);
                ExamsListView.ItemsSource = list;
                FooterIsVisible = (list.Count == 0);
                // The null-then-this reset makes bindings reread FooterIsVisible, which raises no
                // change notice.
                BindingContext = null;
                BindingContext = this;
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception e)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // A "401" in the exception message means the login expired and opens sign-in;
                // other failures show a generic message.
                if (e.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                {
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است");
                }
            }
        }
        private async void Handle_Tapped(object sender, EventArgs e)
        {
            // The id is taken as text from the lblFreeExamDtl_ID label inside the tapped frame.
            // That label must stay in the card template, bound to the registration id.
            // FreeExamDtlTab then hands this id to both of its tabs.
            var feDtlId = ((sender as Frame).FindByName("lblFreeExamDtl_ID") as Label).Text;
            FreeExamDtlTab tab = new FreeExamDtlTab(feDtlId);
            await Navigation.PushAsync(tab);
        }
    }
}
