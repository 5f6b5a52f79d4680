/*
 * Lists the signed-in student's class registrations and links each one to its details or its
 * payments. On the first appearance, and only when there is Internet access, GetRegistrations
 * fetches the registrations using the stored customer, branch and access token. It binds them to
 * ClassesListView and shows the footer only when the list is empty. Tapping a card opens the
 * registration details, and the card's button opens the payments for that registration.
 */
using Solmedex.Helpers;
using Solmedex.Model.Views;
using Solmedex.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XF.Material.Forms.UI;

namespace Solmedex.Student
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StudentClassesSalary : ContentPage
    {
        public bool FooterIsVisible { get; private set; }
        /// <summary>
        /// Makes OnAppearing fetch only once per page instance, so coming back from a pushed page
        /// does not reload the list.
        /// </summary>
        private bool _firstAppearance = true;
        public StudentClassesSalary()
        {
            InitializeComponent();
            BindingContext = this;
            // Clearing the selection after each tap stops the row from staying highlighted and
            // lets the same row be tapped again.
            ClassesListView.ItemTapped += (sender, e) =>
            {
                if (e.Item == null)
                    return;
                ListView lv = sender as ListView;
                if (lv != null)
                    lv.SelectedItem = null;
            };
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (_firstAppearance)
            {
                _firstAppearance = false;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    await GetRegistrations();
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }
        private async Task GetRegistrations()
        {
            try
            {
                // The loading page is shown before the network call and is hidden on both the
                // success path and the failure path.
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                var _service = new ApiStudent();
                List<Registration> list = await _service.SelectAllRegistrationAsync(Settings.Customer_ID, Settings.Branch_ID, Settings.AccessToken);
                ClassesListView.ItemsSource = list;
                if (list.Count == 0)
                    FooterIsVisible = true;
                else
                    FooterIsVisible = false;
                // FooterIsVisible raises no change notification, so clearing and then resetting
                // BindingContext makes the bindings read its new value.
                BindingContext = null;
                BindingContext = this;
                DependencyService.Get<ILodingPageService>().HideLoadingPage();

            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // An unauthorized reply is recognised only by "401" appearing in the exception
                // message, and it pushes the login page; any other failure shows a long error
                // message.
                if (ex.Message.Contains("401"))
                    await Navigation.PushAsync(new Login());
                else
                {
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است");
                }
            }
        }
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Frame frmContainer = sender as Frame;
            // The card's named label holds the registration id as text, and its BindingContext is
            // the row's Registration, which supplies the class reference.
            Label lblRegistrationID = (Label)frmContainer.FindByName("lblRegistrationID");
            string Id = lblRegistrationID.Text;
            string classRef = (lblRegistrationID.BindingContext as Solmedex.Model.Views.Registration).Registration_Class_Ref.ToString();
            await Navigation.PushAsync(new RegistrationInfo(Id, classRef));
        }

        private async void MaterialButton_ClickedAsync(object sender, EventArgs e)
        {
            MaterialButton btn = sender as MaterialButton;
            // The button sits inside a list row, so its BindingContext is that row's Registration.
            Registration r = btn.BindingContext as Registration;
            await Navigation.PushAsync(new RegPayments(r.Registration_ID.ToString()));
        }
    }
}
