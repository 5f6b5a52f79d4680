/*
 * Lists meeting times for the identifier given to the page, and Typ decides which endpoint
 * provides them. On its first appearance with internet access, GetClassTime loads the list into
 * ClassTimeListView. It then rebinds the page so that FooterIsVisible, which is true for an empty
 * list, takes effect. Errors hide the overlay, and a 401 in the exception text pushes Login;
 * anything else shows a toast.
 */
using System;
using Solmedex.Helpers;
using Solmedex.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Student
{
    public partial class ClassTimePage : ContentPage
    {
        /// <summary>
        /// Identifier passed to whichever endpoint Typ selects.
        /// </summary>
        private string RegID;
        private int Typ;

        public bool FooterIsVisible { get; private set; }

        bool _firstAppearance = true;

        public ClassTimePage(string regID, int typ)
        {
            InitializeComponent();
            RegID = regID;
            Typ = typ;
            // Rows are display only; a tap just clears the selection.
            ClassTimeListView.ItemTapped += (sender, e) =>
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
                    await GetClassTime();
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }

        async System.Threading.Tasks.Task GetClassTime()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                var api = new ApiStudent();
                var lst = new System.Collections.Generic.List<Model.Views.ClassTimes>();
                // Typ 0 uses the ApiStudent call keyed by registration id with the access token;
                // any other value calls ApiBase.SelectClassTimeAsync without a token.
                if (Typ == 0)
                {
                    lst = await api.SelectClassTimeWithRegIDAsync(RegID, Settings.AccessToken);
                }
                else
                {
                    var api2 = new ApiBase();
                    lst = await api2.SelectClassTimeAsync(RegID);
                }

                ClassTimeListView.ItemsSource = lst;
                if (lst.Count == 0) { FooterIsVisible = true; } else { FooterIsVisible = false; }

                // Resetting BindingContext makes the footer binding pick up FooterIsVisible, which
                // raises no change notification.
                BindingContext = null;
                BindingContext = this;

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
