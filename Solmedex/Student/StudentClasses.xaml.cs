/*
 * Lists all registrations of the current customer and branch. They load once, on the first
 * OnAppearing with internet, through ApiStudent using the IDs and token kept in Settings. Tapping
 * a class card reads the registration from it and opens RegistrationInfo for that registration and
 * its class.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.FirebasePushNotification;
using Newtonsoft.Json;
using Solmedex.Services;
using Solmedex.Helpers;
using Solmedex.Model.Views;

namespace Solmedex.Student
{
    public partial class StudentClasses : ContentPage
    {
        public bool FooterIsVisible { get; private set; }
        /// <summary>
        /// Makes the list load only on the first appearance, not when returning from
        /// RegistrationInfo.
        /// </summary>
        bool _firstAppearance = true;
        public StudentClasses()
        {
            InitializeComponent();
            BindingContext = this;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (_firstAppearance == true)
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

                ApiStudent apiStudent = new ApiStudent();
                var models = await apiStudent.SelectAllRegistrationAsync(
                    Settings.Customer_ID, Settings.Branch_ID, Settings.AccessToken);
                ClassesListView.ItemsSource = models;
                
                // The footer shows only when there are no registrations.
                FooterIsVisible = models.Count == 0 ? true : false;

                // Resetting through null makes FooterIsVisible, which raises no change
                // notification, be read again.
                BindingContext = null;
                BindingContext = this;

                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // A message containing 401 opens Login; any other error shows a generic message.
                if (ex.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                {
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است");
                }
                return;
            }
        }
        /// <summary>
        /// The tapped Frame holds a Label named lblRegistrationID. Its text gives the registration
        /// ID, and its BindingContext, the Registration row, gives the class reference.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var regID = (((sender as Frame).FindByName("lblRegistrationID")) as Label).Text;
            var classID = ((((sender as Frame).FindByName("lblRegistrationID")) as Label).BindingContext as Registration).Registration_Class_Ref.ToString();
            await Navigation.PushAsync(new Student.RegistrationInfo(regID, classID));
        }
    }
}
