/*
 * Shows the time slots of one class. On the first appearance, when online, it fetches the times
 * for ClassID with the stored access token and binds them to ClassTimeListView. It sets
 * FooterIsVisible when none come back, and rebinds the page to itself so that flag reaches the
 * XAML. Errors hide the loading overlay, send "401" failures to Login, and show a message
 * otherwise.
 */
using Solmedex.Model.Views;
using Solmedex.Services;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Solmedex.Teacher
{
    public partial class ClassTimePage : ContentPage
    {
        public string ClassID { get; set; }
        /// <summary>
        /// True only for an empty result. It is set once per load and raises no change
        /// notification.
        /// </summary>
        public bool FooterIsVisible { get; private set; }
        public ClassTimePage()
        {
            InitializeComponent();
        }
        public ClassTimePage(string clsID)
        {
            InitializeComponent();
            this.ClassID = clsID;
        }

        /// <summary>
        /// Limits the fetch to the first appearance; ClassID is null with the parameterless
        /// constructor.
        /// </summary>
        bool _firstAppearance = true;
        protected async override void OnAppearing()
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

                ApiTeacher api = new ApiTeacher();
                List<ClassTimes> lst = await api.SelectClassTimeAsync(ClassID, Helpers.Settings.AccessToken);
                ClassTimeListView.ItemsSource = lst;

                FooterIsVisible = lst.Count == 0;
                // Resetting to null and back to this makes the bindings read FooterIsVisible
                // again.
                this.BindingContext = null;
                this.BindingContext = this;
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
