/*
 * Lists the online class rooms of one class and lets the student join a room or open its
 * recordings. On its first appearance, and only with internet access, the page calls GetRooms.
 * GetRooms fetches the rooms for ClassID and binds them to RoomsListView while a shared loading
 * overlay is shown. Each row's buttons carry an Edu_OnlineClass as their BindingContext.
 * Handle_Clicked asks the server for the room's join address and opens it through the system
 * launcher. MaterialButton_ClickedAsync pushes a recordings page chosen by the room type. An
 * exception whose message contains 401 pushes the Login page.
 */
using Solmedex.CustomRenders;
using Solmedex.Helpers;
using Solmedex.Model.Tables;
using Solmedex.Services;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Student
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClassRoomsPage : ContentPage
    {
        /// <summary>
        /// Makes OnAppearing load the rooms only once, so coming back from a pushed recordings or
        /// Login page does not fetch the list again.
        /// </summary>
        bool _firstAppearance = true;
        /// <summary>
        /// Class whose rooms are requested; it stays "0" when the parameterless constructor is
        /// used.
        /// </summary>
        string ClassID = "0";
        public ClassRoomsPage()
        {
            InitializeComponent();
            // Tapping a row only clears the selection so it does not stay highlighted; the real
            // actions come from the buttons inside the row.
            RoomsListView.ItemTapped += (sender, e) =>
            {
                if (e.Item == null) return;
                if (sender is ListView listView)
                    listView.SelectedItem = null;
            };
        }

        public ClassRoomsPage(string classID)
        {
            InitializeComponent();
            ClassID = classID;
        }
        protected override async void OnAppearing()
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
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                // The button lives in the row template, so its BindingContext is the room item of
                // that row.
                Edu_OnlineClass _room = (sender as XF.Material.Forms.UI.MaterialButton).BindingContext as Edu_OnlineClass;
              
                // Status 0 marks an inactive room: an alert is shown and the method returns, while
                // the finally block still hides the overlay.
                if (_room.OnlineClass_Status == 0)
                {
                    await DisplayAlert("خطا", "این اتاق مجازی فعال نمی باشد", "تایید");
                    return;
                }
                ApiStudent Api = new ApiStudent();
                // The join address is requested with the room id, the stored customer and branch
                // ids, and the access token.
                var res = await Api.GetClassRoomUrlAsync(_room.OnlineClass_ID.ToString(), Settings.Customer_ID, Settings.Branch_ID, Settings.AccessToken);
                string Result = res.Content.ReadAsStringAsync().Result;
                // Double quotes are stripped from the body so it can be parsed as a Uri on success
                // or shown as plain text on failure.
                Result = Result.Replace("\"", "");
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // Only HTTP 200 opens the address; any other status shows the server's text in an
                // alert. An address that cannot be parsed throws in the Uri constructor and ends
                // in the catch block.
                if (res.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    await Launcher.OpenAsync(new Uri(Result));
                }
                else
                    await DisplayAlert("خطا", Result, "تایید");
            }
            catch (Exception)
            {
                DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است");
                return;
            }
            finally
            {
                // Runs on every way out of the try block, including the early return for an
                // inactive room, so the overlay is hidden each time.
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }


        }
        private async System.Threading.Tasks.Task GetRooms()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                ApiStudent Api = new ApiStudent();

                var res = await Api.SelectAllClassRoomAsync(ClassID, Settings.AccessToken);

                RoomsListView.ItemsSource = res;
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // Setting BindingContext to null and back to this makes the page reapply all of
                // its XAML bindings against its current property values.
                BindingContext = null;
                BindingContext = this;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // A 401 in the exception text is treated as an expired login and sends the user to
                // the Login page; any other failure only shows a toast.
                if (ex.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است");
            }
        }

        private async void MaterialButton_ClickedAsync(object sender, EventArgs e)
        {
            Edu_OnlineClass clsRoom = (sender as XF.Material.Forms.UI.MaterialButton).BindingContext as Edu_OnlineClass;
            // Type 2 opens AdobeRecords and type 3 opens BBBRecords, each bound to the same room;
            // rooms of any other type do nothing on this button.
            if (clsRoom.OnlineClass_Type == 2)
            {
                AdobeRecords page = new AdobeRecords { BindingContext = (sender as XF.Material.Forms.UI.MaterialButton).BindingContext as Edu_OnlineClass };
                await Navigation.PushAsync(page);
            }
            if (clsRoom.OnlineClass_Type == 3)
            {
                BBBRecords page2 = new BBBRecords { BindingContext = (sender as XF.Material.Forms.UI.MaterialButton).BindingContext as Edu_OnlineClass };
                await Navigation.PushAsync(page2);
            }
        }
    }
}
