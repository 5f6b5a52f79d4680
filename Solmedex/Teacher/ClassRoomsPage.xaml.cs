/*
 * Lists the online rooms of one class and opens a room's link. On the first appearance, when
 * online, it loads every room for ClassID into RoomsListView. Tapping a room's Frame reads the
 * Edu_OnlineClass bound to that Frame and rejects rooms whose status is 0. Otherwise it asks the
 * API for the room URL using the stored customer, branch and token, and opens that URL with the
 * system launcher. Both the load and the tap show the loading overlay and handle failures the same
 * way: a "401" in the message goes to Login, and anything else shows an error.
 */
using Solmedex.Model.Tables;
using Solmedex.Services;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Solmedex.Teacher
{
    public partial class ClassRoomsPage : ContentPage
    {
        public ClassRoomsPage()
        {
            InitializeComponent();
        }
        public ClassRoomsPage(string classID)
        {
            InitializeComponent();
            this.ClassID = classID;
        }

        /// <summary>
        /// Guards the one-time room load in OnAppearing; ClassID stays "0" with the parameterless
        /// constructor.
        /// </summary>
        bool _firstAppearance = true;
        string ClassID = "0";
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (_firstAppearance)
            {
                _firstAppearance = false;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    await GetRooms();
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }

        private async void Handle_Clicked(object sender, EventArgs e)
        {
            DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
            DependencyService.Get<ILodingPageService>().ShowLoadingPage();

            try
            {
                // The tapped Frame's BindingContext is the list item its template was created for.
                Edu_OnlineClass classRoom = (sender as Frame).BindingContext as Edu_OnlineClass;
                // A status of 0 shows an alert and stops. The overlay is hidden first because the
                // early return skips the hide call further down.
                if (classRoom.OnlineClass_Status == 0)
                {
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    await DisplayAlert("خطا", "این اتاق مجازی فعال نمی باشد", "تایید");
                    return;
                }
                ApiTeacher api = new ApiTeacher();
                var apiResult = await api.GetClassRoomUrlAsync(classRoom.OnlineClass_ID.ToString(), Helpers.Settings.Customer_ID, Helpers.Settings.Branch_ID, Helpers.Settings.AccessToken);
                // The body is read whatever the status is. On OK it holds the room URL; otherwise
                // the same text is shown as the alert message.
                string url = apiResult.Content.ReadAsStringAsync().Result;
                // Removes every double quote, so a body that arrives as a quoted string, for
                // example "abc" with its quotes, becomes abc before it is parsed as a Uri.
                url = url.Replace("\"", "");
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                if (apiResult.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    await Launcher.OpenAsync(new Uri(url));
                }
                else
                {
                    await DisplayAlert("خطا", url, "تایید");
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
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

        async System.Threading.Tasks.Task GetRooms()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                ApiTeacher api = new ApiTeacher();
                // Binds the API result directly as the list's items.
                RoomsListView.ItemsSource = await api.SelectAllClassRoomAsync(ClassID, Helpers.Settings.AccessToken);
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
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
    }
}
