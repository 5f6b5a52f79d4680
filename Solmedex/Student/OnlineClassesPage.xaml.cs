/*
 * Lists the learner's online classes and opens a ClassRoomsPage for the one chosen. On the first
 * appearance only, and only with internet access, it fetches the classes for the stored customer,
 * branch and access token behind a loading overlay. It then fills the list and sets a flag for the
 * footer binding when the result is empty. A failure whose message contains 401 sends the user to
 * Login, and any other failure shows a generic toast.
 */
using Solmedex.Helpers;
using Solmedex.Model.Views;
using Solmedex.Services;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Student
{
    public partial class OnlineClassesPage : ContentPage
    {
        /// <summary>
        /// OnAppearing also runs when the user comes back from a pushed page, and this flag limits
        /// the fetch to the first time. So if the first visit was offline, the fetch is not tried
        /// again on return.
        /// </summary>
        private bool _firstAppearance = true;
        /// <summary>
        /// True when the fetch returned no classes. It raises no change notice, so GetRegistrations
        /// rebinds the page to make the binding read it again.
        /// </summary>
        public bool FooterIsVisible { get; private set; }

        public OnlineClassesPage()
        {
            InitializeComponent();

            BindingContext = this;

            // Clears the selection after each tap, so the row is not left highlighted and the same
            // row can be tapped again.
            ClassesListView.ItemTapped += (sender, e) =>
            {
                if (e.Item == null)
                    return;

                if (sender is ListView lv)
                    lv.SelectedItem = null;
            };
        }

        protected async override void OnAppearing()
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
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                var apiService = new ApiStudent();
                var result = await apiService.SelectAllOnlineClassAsync(
                    Settings.Customer_ID, Settings.Branch_ID, Settings.AccessToken);

                ClassesListView.ItemsSource = result;

                FooterIsVisible = result.Count == 0;

                // Setting the context to null and then back to this forces every binding on the
                // page to re-read its source, which picks up the new FooterIsVisible value.
                BindingContext = null;
                BindingContext = this;

                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // The 401 status is recognised only through the exception text.
                if (ex.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                {
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است");
                }
            }
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Reads the registration from the lblRegistrationID label inside the tapped frame and
            // opens the rooms by Registration_Class_Ref. The list tap and the button use Class_ID
            // instead.
            string clsID = ((sender as Frame).FindByName<Label>("lblRegistrationID").BindingContext as RegistrationStudent).Registration_Class_Ref.ToString();
            await Navigation.PushAsync(new ClassRoomsPage(clsID));
        }

        private async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var classObj = e.Item as RegistrationStudent;
            await Navigation.PushAsync(new ClassRoomsPage(classObj.Class_ID.ToString()));
        }

        private async void MaterialButton_ClickedAsync(object sender, EventArgs e)
        {
            // The button's BindingContext is the row's RegistrationStudent, the same object the
            // list item carries.
            var classObj = (sender as XF.Material.Forms.UI.MaterialButton).BindingContext as RegistrationStudent;
            await Navigation.PushAsync(new ClassRoomsPage(classObj.Class_ID.ToString()));
        }
    }
}
