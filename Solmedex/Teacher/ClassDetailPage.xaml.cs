/*
 * Shows one class's details to a teacher. On the first appearance, and only when online, it
 * fetches the class record through ApiTeacher with the stored access token. It copies the record's
 * fields into labels, formatting dates with GlobalFunctions.PersianDate and leaving a date empty
 * when it has no value, then binds the page to the record. The record is kept in clsModel and
 * handed as the BindingContext to the score and homework pages, so those buttons do nothing until
 * a record has loaded. A "401" in an exception message sends the user to Login; other failures
 * show a long error message.
 */
using Solmedex.Helpers;
using Solmedex.Model.Views;
using Solmedex.Services;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Teacher
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClassDetailPage : ContentPage
    {
        /// <summary>
        /// Class record from the last fetch. It stays null when the request failed or returned
        /// nothing, and the score and homework handlers check for that before navigating.
        /// </summary>
        Classes clsModel;
        /// <summary>
        /// Keeps the fetch to the first OnAppearing, so coming back from a pushed page does not
        /// reload the class.
        /// </summary>
        private bool _firstAppearance = true;
        /// <summary>
        /// Class identifier sent to the API. It keeps "0" when the parameterless constructor is
        /// used.
        /// </summary>
        string ClassID = "0";

        public ClassDetailPage()
        {
            InitializeComponent();
        }
        public ClassDetailPage(string clsID)
        {
            InitializeComponent();

            ClassID = clsID;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (_firstAppearance)
            {
                _firstAppearance = false;

                // When offline, only a short message appears. _firstAppearance is already false,
                // so later appearances do not retry the fetch.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    await GetClassInfo(ClassID);

                    if (clsModel != null)
                    {
                        lblCourseName.Text = clsModel.Course_Name;
                        lblClassTitle.Text = clsModel.Course_Name;
                        lblTermName.Text = clsModel.Term_Name;
                        lblClassID.Text = clsModel.Class_ID.ToString();
                        lblDepartment_Name.Text = clsModel.Department_Name;
                        lblClass_Property.Text = clsModel.Class_Property;
                        lblClassType_Name.Text = clsModel.ClassType_Name;
                        lblClass_BeginDate.Text = clsModel.Class_BeginDate.HasValue ? GlobalFunctions.PersianDate(clsModel.Class_BeginDate.Value) : "";
                        lblClass_MidTermDate.Text = clsModel.Class_MidTermDate.HasValue ? GlobalFunctions.PersianDate(clsModel.Class_MidTermDate.Value) : "";
                        lblClass_ExamDate.Text = clsModel.Class_ExamDate.HasValue ? GlobalFunctions.PersianDate(clsModel.Class_ExamDate.Value) : "";
                        lblClass_EndDate.Text = clsModel.Class_EndDate.HasValue ? GlobalFunctions.PersianDate(clsModel.Class_EndDate.Value) : "";
                        lblClass_SessionCount.Text = clsModel.Class_SessionCount.ToString();
                    }
                    // This runs even when clsModel is null, so the table is shown and the binding
                    // context ends up null in that case.
                    tblInfo.IsVisible = true;
                    // Setting the context to null first makes every binding re-evaluate, even when
                    // the same object is assigned again.
                    BindingContext = null;
                    BindingContext = clsModel;

                    // The button heights are set only after a load attempt on a connected device.
                    btnScores.HeightRequest = 40;
                    btnAttend.HeightRequest = 40;
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }

        }
        async System.Threading.Tasks.Task GetClassInfo(string clsID)
        {
            try
            {

                // The loading overlay is created and shown before the request, then hidden on both
                // the success path and the failure path.
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                ApiTeacher api = new ApiTeacher();
                clsModel = await api.SelectClassAsync(clsID, Settings.AccessToken);

                DependencyService.Get<ILodingPageService>().HideLoadingPage();


            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();

                // Unauthorized responses are detected by searching the exception message text: any
                // message containing "401" goes to Login.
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
        private async void BtnScores_Clicked(object sender, EventArgs e)
        {
            if (clsModel != null)
            {
                var scorePage = new EnterScorePage
                {
                    BindingContext = clsModel
                };
                await Navigation.PushAsync(scorePage);
            }
        }
        private void BtnAttend_Clicked(object sender, EventArgs e)
        {
            // Switches the parent TabbedPage to its third child (index 2) rather than pushing a
            // page. The page must therefore be hosted in a TabbedPage that has at least three
            // children.
            TabbedPage myTabbedPage = this.Parent as TabbedPage;
            myTabbedPage.CurrentPage = myTabbedPage.Children[2];
        }
        private async void BtnHomework_Clicked(object sender, EventArgs e)
        {
            if (clsModel != null)
            {
                var homeworkPage = new HomeworksPage
                {
                    BindingContext = clsModel
                };
                await Navigation.PushAsync(homeworkPage);
            }
        }
    }

}
