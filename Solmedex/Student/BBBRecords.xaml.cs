/*
 * Fetches the recordings of one online class room and opens a playback list for the recording that
 * is tapped. On its first appearance with internet access, the page reads the Edu_OnlineClass from
 * BindingContext, asks ApiStudent for the recordings using the customer ID, the room's server
 * reference and room ID, and binds the result to RecListView. Tapping a card pushes
 * BBBRecordPlaybacks with that BBBRecording as its context, and that page shows its playbacks
 * without a further request. Failures hide the loading page; a "401" in the message pushes Login,
 * and any other message is shown in a long toast.
 */
using Plugin.FirebasePushNotification;
using Solmedex.Helpers;
using Solmedex.Model;
using Solmedex.Model.Tables;
using Solmedex.Services;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XF.Material.Forms.UI;

namespace Solmedex.Student
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BBBRecords : ContentPage
    {
        Edu_OnlineClass Room { get; set; }

        #region Constructors
        public BBBRecords()
        {
            InitializeComponent();

        }

        #endregion


        #region FormsClick

        bool _firstAppearance = true;
        /// <summary>
        /// The fetch is guarded by _firstAppearance, so returning from BBBRecordPlaybacks shows the
        /// list already loaded instead of fetching again.
        /// </summary>
        protected override async void OnAppearing()
        {
            Room = (this.BindingContext as Edu_OnlineClass);
            base.OnAppearing();
            if (_firstAppearance)
            {
                _firstAppearance = false;
                if (Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet)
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
                // The loading page is initialised and shown before the request and hidden both
                // after binding and in the catch.
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());

                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                ApiStudent api = new ApiStudent();

                // The request uses the customer ID and token from Settings together with the
                // room's server reference and room ID. .Value throws if the server reference has
                // no value, and that is handled as an error.
                List<BBBRecording> result = await api.SelectAllBBBRecordAsync((Settings.Customer_ID), Room.OnlineClass_OnlineServer_Ref.Value
                    , Room.OnlineClass_Room_ID, Settings.AccessToken);


                RecListView.ItemsSource = result;
                DependencyService.Get<ILodingPageService>().HideLoadingPage();


            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();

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
            // The tapped BBBRecording is passed through BindingContext, and BBBRecordPlaybacks
            // reads its Playbacks list when it appears.
            BBBRecordPlaybacks page = new BBBRecordPlaybacks() { BindingContext = ((sender as MaterialCard).BindingContext as BBBRecording) };
            await this.Navigation.PushAsync(page);


        }


        #endregion

    }
}
