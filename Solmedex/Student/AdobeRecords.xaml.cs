/*
 * Shows the recordings of one online class room and opens a tapped recording in the system
 * launcher. On its first appearance the page reads an Edu_OnlineClass from BindingContext and, if
 * there is internet access, calls ApiStudent twice: once for the base address of the class's
 * online server and once for the room's recording list, which it binds to RecListView. ServerURL
 * is stored by that load and later joined with a tapped recording's UrlPath, so a recording can
 * only be opened after the load has succeeded. On failure the loading page is hidden; an error
 * whose message contains "401" pushes the Login page, and any other error shows a long toast with
 * the exception message.
 */
using Plugin.FirebasePushNotification;
using Solmedex.Helpers;
using Solmedex.Model;
using Solmedex.Model.Tables;
using Solmedex.Services;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XF.Material.Forms.UI;

namespace Solmedex.Student
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AdobeRecords : ContentPage
    {
        /// <summary>
        /// Set only by GetRecords. MaterialCard_Clicked places it in front of each recording's
        /// UrlPath, so it stays null until a load succeeds.
        /// </summary>
        string ServerURL { get; set; }

        Edu_OnlineClass Room { get; set; }
        #region Constructors
        public AdobeRecords()
        {
            InitializeComponent();

        }

        #endregion


        #region FormsClick

        bool _firstAppearance = true;
        /// <summary>
        /// Room is read again from BindingContext on every appearance, but the fetch runs only once
        /// per page instance, so coming back from the launched recording does not reload the list.
        /// </summary>
        protected override async void OnAppearing()
        {
            Room = (this.BindingContext as Edu_OnlineClass);
            base.OnAppearing();
            if (_firstAppearance)
            {
                _firstAppearance = false;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    await GetRecords(Room.OnlineClass_Room_ID);
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }

        async System.Threading.Tasks.Task GetRecords(string regID)
        {


            try
            {
                // The loading page is set up and shown before either awaited request, so it covers
                // both. It is hidden on success and again in the catch.
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());

                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                ApiStudent api = new ApiStudent();

                // This reads the same nullable server reference that the list request uses below.
                // If it has no value, .Value throws, and control goes to the catch.
                ServerURL = await api.GetOnlineServerURLAsync((this.BindingContext as Edu_OnlineClass).OnlineClass_OnlineServer_Ref.Value.ToString(), Settings.AccessToken);

                List<ACRecording> result = await api.SelectAllAdobeRecordAsync(Settings.Customer_ID, Room.OnlineClass_OnlineServer_Ref.Value, Room.OnlineClass_Room_ID, Settings.AccessToken);
                RecListView.ItemsSource = result;
                DependencyService.Get<ILodingPageService>().HideLoadingPage();


            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();

                // An auth failure is recognised by the text "401" in the exception message, not by
                // a status code.
                if (ex.Message.Contains("401"))
                {
                    await this.Navigation.PushAsync(new Login());
                }
                else
                {
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
                }
            }
        }
        async void MaterialCard_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The card's BindingContext is the ACRecording row from RecListView. The address
                // is a plain string join of ServerURL and UrlPath, and new Uri throws if the
                // result is not absolute.
                ACRecording item = ((sender as MaterialCard).BindingContext as ACRecording);

                await Launcher.OpenAsync(new Uri(ServerURL + item.UrlPath));
            }

            catch (Exception ex)
            {
            }

        }


        #endregion

    }
}
