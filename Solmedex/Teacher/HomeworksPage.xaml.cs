/*
 * Lists the homework of the class bound to the page and leads to creating, editing or reviewing
 * homework. The list is fetched on first appearance when there is internet. The create and edit
 * handlers set _firstAppearance back to true before pushing NewHomeworkPage, so the list is
 * fetched again when this page shows after returning.
 */
using Solmedex.Model;
using Solmedex.Model.Tables;
using Solmedex.Model.Views;
using Solmedex.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Teacher
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeworksPage : ContentPage
    {
        /// <summary>
        /// True until the list has been requested; set back to true by the create and edit
        /// handlers.
        /// </summary>
        bool _firstAppearance = true;
        public HomeworksPage()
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
                    await GetHomeworks();
            }
        }

        /// <summary>
        /// Fetches the class's homework using the company id from settings and the class id from
        /// the binding context, which must be a Classes; a 401 message opens Login, other errors
        /// show a toast with the exception message.
        /// </summary>
        private async Task GetHomeworks()
        {
            try
            {
                //Loading Page
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                ApiTeacher api = new ApiTeacher();
                HomeworkListView.ItemsSource = await api.SelectAllClassHomeworkAsync(Helpers.Settings.Company_ID,
                    ((Classes)BindingContext).Class_ID.ToString(), Helpers.Settings.AccessToken);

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
        /// Opens the students' submissions for the tapped homework; the card's binding context
        /// becomes that page's context.
        /// </summary>
        protected async void HomeWork_Clicked(object sender, EventArgs e)
        {
            var getHomeWorkPage = new HomeworkStudentsPage();
    
            getHomeWorkPage.BindingContext = ((XF.Material.Forms.UI.MaterialCard)sender).BindingContext as Edu_HomeWork;
            await Navigation.PushAsync(getHomeWorkPage);
        }
        /// <summary>
        /// Prepares an unsaved homework with id 0, due today and owned by the signed-in teacher;
        /// Customer_ID must hold a number or long.Parse throws before the page opens.
        /// </summary>
        protected async void BtnNew_Clicked(object sender, EventArgs e)
        {
            var homework = new Edu_HomeWork()
            {
                HomeWork_ID = 0,
                HomeWork_Class_Ref = ((Classes)BindingContext).Class_ID,
                HomeWork_HomeWork = "",
                HomeWork_Deadline = DateTime.Now.Date,
                HomeWork_Teacher_Ref = long.Parse(Helpers.Settings.Customer_ID),
                HomeWork_RegDate = DateTime.Now,

                Course_Name = ((Classes)BindingContext).Course_Name,
            };
            NewHomeworkPage NewHomeworkPage = new NewHomeworkPage()
            {
                Title = "تلکیف جدید",
                BindingContext = homework,
                ClassID = ((Classes)BindingContext).Class_ID
            };
            // the list is loaded again when the page shows after the homework is saved
            _firstAppearance = true;
            await Navigation.PushAsync(NewHomeworkPage);
        }
        /// <summary>
        /// Edits the homework bound to the tapped button; the same object is handed to the next
        /// page, not a copy.
        /// </summary>
        protected async void btnEditHomework_Clicked(object sender, EventArgs e)
        {
            var HW = ((Button)sender).BindingContext as Edu_HomeWork;
            NewHomeworkPage NewHomeworkPage = new NewHomeworkPage()
            {
                Title = "اصلاح تکلیف",
                BindingContext = HW,
                ClassID = ((Classes)BindingContext).Class_ID
            };
            // the list is loaded again when the page shows after the homework is saved
            _firstAppearance = true;
            await Navigation.PushAsync(NewHomeworkPage);
        }
    }
}
