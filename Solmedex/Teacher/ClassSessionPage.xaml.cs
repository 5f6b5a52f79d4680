/*
 * Lists a teacher's sessions for one class and opens attendance for a chosen session. On the first
 * appearance, when online, it fetches the sessions for ClassID and the stored customer and binds
 * them to SessionsListView. It sets FooterIsVisible when the list is empty, then rebinds the page
 * to itself so the XAML reads that flag. Tapping a session pushes AttendancePage bound to that
 * session, unless the page was created with isOpen false; in that case only an alert appears.
 */
using Solmedex.Model.Views;
using Solmedex.Services;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Solmedex.Teacher
{
    public partial class ClassSessionPage : ContentPage
    {
        public string ClassID { get; set; }
        /// <summary>
        /// True only when the fetched list has zero sessions. It is read through the page's own
        /// BindingContext.
        /// </summary>
        public bool FooterIsVisible { get; private set; }
        public ClassSessionPage()
        {
            InitializeComponent();
        }
        public ClassSessionPage(string clsID,bool isOpen)
        {
            InitializeComponent();
            this.ClassID = clsID;
            IsOpen = isOpen;
        }
        /// <summary>
        /// IsOpen defaults to true, so the parameterless constructor allows attendance.
        /// </summary>
        bool _firstAppearance = true, IsOpen = true;
        protected async override void OnAppearing()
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

        async System.Threading.Tasks.Task GetClassSessions()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                ApiTeacher api = new ApiTeacher();
                List<ClassSessions> lst = await api.SelectAllTeacherClassSessionsAsync(ClassID, Helpers.Settings.Customer_ID, Helpers.Settings.AccessToken);
                SessionsListView.ItemsSource = lst;

                // For example, 0 sessions gives true and 3 gives false. The property raises no
                // change notification, so the next two lines reset BindingContext to make bindings
                // read it again.
                FooterIsVisible = lst.Count == 0;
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

        private async void Handle_Clicked(object sender, EventArgs e)
        {
            // A closed class stops here, before any session is read from the sender.
            if (!IsOpen) {
                await DisplayAlert("پیام", "این کلاس خاتمه یافته است و امکان حضور و غیاب مقدور نیست", "تایید");
                return;
            }
            // The tapped Frame carries the ClassSessions item it was built for, and that item
            // becomes the attendance page's context.
            ClassSessions clsSession = (sender as Frame).BindingContext as ClassSessions;
            AttendancePage page = new AttendancePage
            {
                BindingContext = clsSession
            };
            await Navigation.PushAsync(page);

        }
    }
}
