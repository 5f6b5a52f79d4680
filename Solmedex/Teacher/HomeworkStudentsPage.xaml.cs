/*
 * Shows the students' submissions for the homework bound to the page and opens one when its card
 * is tapped. The list is fetched once, on the first appearance with internet access, and the
 * homework's footer flag is set when the list is empty.
 */
using Solmedex.Model.Tables;
using Solmedex.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Teacher
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeworkStudentsPage : ContentPage
    {
        /// <summary>
        /// Stops the list from loading again when the page reappears; if there is no internet the
        /// first time, later appearances do not retry.
        /// </summary>
        bool _firstAppearance = true;
        public HomeworkStudentsPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (_firstAppearance)
            {
                _firstAppearance = false;
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
                else
                    await GetHomeworkStudents();
            }
        }

        /// <summary>
        /// Loads the submissions by homework id; FooterIsVisible on the bound Edu_HomeWork becomes
        /// true only for an empty list. On failure a 401 message opens Login, any other error shows
        /// a toast with the exception message appended.
        /// </summary>
        private async Task GetHomeworkStudents()
        {
            try
            {
                //Loading Page
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                ApiTeacher api = new ApiTeacher();
                var list = await api.SelectAllHomeworkStudentAsync(
                    ((Edu_HomeWork)BindingContext).HomeWork_ID.ToString(),
                    Helpers.Settings.AccessToken);

                ((Edu_HomeWork)BindingContext).FooterIsVisible = list.Count == 0;

                HomeworkStudentListView.ItemsSource = list;

                //Hide Loading
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();

                if (ex.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                    return;
                }
                else
                {
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
                    return;
                }
            }
        }

        /// <summary>
        /// The tapped card's binding context becomes the opened page's context; if it is not an
        /// Edu_HomeWorkStudent, that page gets null.
        /// </summary>
        protected async void HomeWork_Clicked(object sender, EventArgs e)
        {
            var getHomeWorkPage = new StudentHomeworkPage();

            getHomeWorkPage.BindingContext = ((XF.Material.Forms.UI.MaterialCard)sender).BindingContext as Edu_HomeWorkStudent;
            await Navigation.PushAsync(getHomeWorkPage);
        }
    }
}
