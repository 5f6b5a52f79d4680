/*
 * Lists the playback formats of a single BBBRecording and opens the one that is tapped. The page
 * makes no network request: it shows Record.Playbacks from the recording that BBBRecords puts in
 * BindingContext. A tapped Format's Url is handed to the system launcher.
 */
using Plugin.FirebasePushNotification;
using Solmedex.Helpers;
using Solmedex.Model;
using Solmedex.Model.Tables;
using Solmedex.Services;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XF.Material.Forms.UI;

namespace Solmedex.Student
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BBBRecordPlaybacks : ContentPage
    {
        BBBRecording Record { get; set; }
        #region Constructors
        public BBBRecordPlaybacks()
        {
            InitializeComponent();

        }

        #endregion


        #region FormsClick

        bool _firstAppearance = true;
        protected override void OnAppearing()
        {
            // BindingContext has to be set before the page appears. The list is bound only on the
            // first appearance.
            Record = (this.BindingContext as BBBRecording);
            base.OnAppearing();
            if (_firstAppearance)
            {
                _firstAppearance = false;
                RecListView.ItemsSource = Record.Playbacks;

            }
        }

        async void MaterialCard_Clicked(object sender, EventArgs e)
        {
            try
            {


                // Each card's BindingContext is one Format from Record.Playbacks.
                Format item = ((sender as MaterialCard).BindingContext as Format);

                // Url must be an absolute address, because the Uri constructor throws otherwise.
                // Any exception ends in the catch below.
                await Launcher.OpenAsync(new Uri(item.Url));
            }

            catch (Exception ex)
            {
            }

        }


        #endregion

    }
}
