/*
 * Shows the teacher's class sessions for today and opens the attendance page for a tapped session.
 * The constructor writes today's Persian weekday and date into lblToday. On first appearance with
 * internet access, GetSessions loads today's ClassSessionsReport rows for the customer and branch
 * in Settings, binds them and sets FooterIsVisible when the list is empty. Tapping a session
 * copies the report row into a ClassSessions object and pushes AttendancePage with it as
 * BindingContext.
 */
using Solmedex.Helpers;
using Solmedex.Model.Tables;
using Solmedex.Model.Views;
using Solmedex.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Plugin.FirebasePushNotification;

namespace Solmedex.Teacher
{
    public partial class TodaySessionsPage : ContentPage
    {

        public bool FooterIsVisible { get; private set; } = false;

        #region Constructors
        public TodaySessionsPage()
        {
            InitializeComponent();

            // The date label is computed once, when the page is built. A page that stays open past
            // midnight keeps the earlier day.
            lblToday.Text = GlobalFunctions.PersianDayOfWeek(DateTime.Now.Date) + " " + GlobalFunctions.PersianDate(DateTime.Now.Date);
        }

        #endregion


        #region FormsClick

        bool _firstAppearance = true;
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (_firstAppearance)
            {
                _firstAppearance = false;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    await GetSessions();
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }

        async System.Threading.Tasks.Task GetSessions()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());

                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                ApiTeacher api = new ApiTeacher();

                // Customer, branch and token all come from Settings, so those must be set before
                // this page loads.
                List<ClassSessionsReport> result = await api.SelectTodaySessionsAsync((Settings.Customer_ID), Settings.Branch_ID, Settings.AccessToken);
                SessionsListView.ItemsSource = result;
                FooterIsVisible = result.Count == 0;

                // Resetting BindingContext to the page makes bindings read FooterIsVisible again,
                // since the property raises no change notification.
                BindingContext = null;
                BindingContext = this;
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

        async void Handle_Clicked(object sender, EventArgs e)
        {
            // The sender is the tapped Frame, and its BindingContext is one ClassSessionsReport
            // row from SessionsListView.
            ClassSessionsReport item = ((sender as Frame).BindingContext as ClassSessionsReport);
            // Fields are copied one by one into the type AttendancePage expects, and any field not
            // listed keeps its default. Note that item.ClassTeacherRel_Payment goes into
            // ClassSessionTeacherRel_Payment, a property with a different name.
            ClassSessions session = new ClassSessions()
            {
                ClassSessions_ID = item.ClassSessions_ID,
                ClassSessions_Class_Ref = item.ClassSessions_Class_Ref,
                ClassSessions_Room_Ref = item.ClassSessions_Room_Ref,
                ClassSessions_No = item.ClassSessions_No,
                ClassSessions_Date = item.ClassSessions_Date,
                ClassSessions_BeginTime = item.ClassSessions_BeginTime,
                ClassSessions_EndTime = item.ClassSessions_EndTime,
                ClassSessions_Day = item.ClassSessions_Day,
                ClassSessions_Delay = item.ClassSessions_Delay,
                ClassSessions_Status = item.ClassSessions_Status,
                ClassSessions_SessionSalary = item.ClassSessions_SessionSalary,
                ClassSessions_Description = item.ClassSessions_Description,
                ClassSessionTeacherRel_Payment = item.ClassTeacherRel_Payment,
                ClassTeacherRel_PaymentType = item.ClassTeacherRel_PaymentType,
                ClassSessions_TeacherConfirmed = item.ClassSessions_TeacherConfirmed,
                Room_Name = item.Room_Name,
                Room_Number = item.Room_Number,

            };
            AttendancePage attendancePage = new AttendancePage() { BindingContext = session };
            await this.Navigation.PushAsync(attendancePage);
        }

        #endregion
    }
}
