/*
 * Loads the sessions of one class and lists them on a page. Only on the page's first appearance,
 * and only if there is internet access, it fetches the sessions for ClassID using the stored
 * access token while a loading page is shown; otherwise it shows a short message. The fetched list
 * fills the ListView and sets FooterIsVisible, which is true only when the list is empty. On
 * failure it hides the loading page, then either opens the login page when the error text contains
 * 401 or shows a long message.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Solmedex.Helpers;
using Solmedex.Model.Views;
using Solmedex.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Student
{
    public partial class ClassSessionForNewReg : ContentPage
    {
        public string ClassID { get; set; }
        public bool FooterIsVisible { get; private set; }
        public ObservableCollection<ClassSessions> MySessionList { get; private set; }
        /// <summary>
        /// Keeps the fetch from running again when the page reappears, for example after returning
        /// from a page pushed on top of it.
        /// </summary>
        bool _firstAppearance = true;


        public ClassSessionForNewReg()
        {
            InitializeComponent();
        }

        public ClassSessionForNewReg(string clsID)
        {
            InitializeComponent();
            ClassID = clsID;
            // Clearing the selection on each tap stops the row from staying highlighted and lets
            // the same row be tapped again.
            SessionsListView.ItemTapped += (sender, e) =>
            {
                if (e.Item == null) return;
                if (sender is ListView listView) listView.SelectedItem = null;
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
                    await GetClassSessions();
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }

        async Task GetClassSessions()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                var api = new ApiTeacher();
                var lst = await api.SelectAllClassSessionsAsync(ClassID, Settings.AccessToken);
                MySessionList = new ObservableCollection<ClassSessions>(lst);
                if (lst.Count == 0) { FooterIsVisible = true; } else { FooterIsVisible = false; }

                Device.BeginInvokeOnMainThread(() => { SessionsListView.ItemsSource = MySessionList; });

                // Setting BindingContext to null first forces bindings to re-read FooterIsVisible
                // and MySessionList, because these properties raise no change notifications.
                BindingContext = null;
                BindingContext = this;

                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // An unauthorized response is recognised only by the text of the exception
                // message.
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
