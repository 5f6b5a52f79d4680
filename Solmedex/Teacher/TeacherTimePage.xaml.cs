/*
 * Lists the logged-in teacher's time periods (Edu_TeacherTime) and lets the user create, edit,
 * delete or open one. GetTimes loads TimesList through ApiTeacher for the customer in Settings and
 * binds it to TimeListView; it runs on first appearance and after each change. Creating a period
 * opens NewTimePage, reloads the list, then finds the new period by the returned ID and pushes
 * TeacherTimeDtlPage for it, so days and hours can be added at once. Tapping a card also opens
 * TeacherTimeDtlPage with that period as its context.
 */
using Plugin.FirebasePushNotification;
using Solmedex.Helpers;
using Solmedex.Model.Tables;
using Solmedex.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using XF.Material.Forms.UI;

namespace Solmedex.Teacher
{
    public partial class TeacherTimePage : ContentPage
    {
        /// <summary>
        /// True when the last successful load returned no periods. It is read by bindings after
        /// BindingContext is reset in GetTimes.
        /// </summary>
        public bool FooterIsVisible { get; private set; } = false;
        public List<Edu_TeacherTime> TimesList { get; set; }

        #region Constructors

        public TeacherTimePage()
        {
            InitializeComponent();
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
                    await GetTimes();
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }

        async System.Threading.Tasks.Task GetTimes()
        {
            // The connection is checked here as well as in OnAppearing because delete, new and
            // edit call this method directly.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());

                try
                {

                    ApiTeacher api = new ApiTeacher();

                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                    TimesList = await api.SelectAllTeacherTimeAsync(Settings.Customer_ID, Settings.AccessToken);
                    FooterIsVisible = TimesList.Count == 0;
                    TimeListView.ItemsSource = TimesList;

                    DependencyService.Get<ILodingPageService>().HideLoadingPage();

                }
                catch (Exception ex)
                {

                    DependencyService.Get<ILodingPageService>().HideLoadingPage();

                    if (!ex.Message.Contains("401"))
                    {
                        DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
                    }
                }

                // This property raises no change notification, so setting BindingContext to null
                // and then back to the page makes bindings read FooterIsVisible and TimesList
                // again. It runs after a failure too.
                BindingContext = null;
                BindingContext = this;


            }
            else
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
            }
        }

        async void btnDelete_Clicked(object sender, EventArgs e)
        {

            // If the user declines the confirmation, the method returns before any loading page or
            // request.
            if (!await DisplayAlert("اخطار", "تمام روز ها و ساعات تعریف شده این بازه خذف خواهد شد آیا مطمئن هستید؟", "بله", "خیر")) return;

            try
            {

                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());

                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                ApiTeacher api = new ApiTeacher();
                Edu_TeacherTime item = (Edu_TeacherTime)(sender as Button).BindingContext;

                // CommandParameter must hold the period ID as text or a number. A value that fails
                // to parse throws and goes to the catch.
                long ID = long.Parse(((sender as Button).CommandParameter).ToString());
                string result = await api.DeleteTeacherTimeAsync(ID.ToString(), Settings.AccessToken);

                DependencyService.Get<ILodingPageService>().HideLoadingPage();

                // "1" marks a successful delete and triggers a reload. Any other reply is shown as
                // it is.
                if (result == "1")
                {
                    await GetTimes();
                }
                else
                {
                    await DisplayAlert("پیام", result, "تایید");
                }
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


        async void ViewTimeDetail_Tapped(object sender, EventArgs e)
        {
            // The tapped card's Edu_TeacherTime becomes the detail page's BindingContext, and that
            // page reads the period ID from it.
            TeacherTimeDtlPage detailPage = new TeacherTimeDtlPage() { BindingContext = ((sender as MaterialCard).BindingContext as Edu_TeacherTime) };


            await this.Navigation.PushAsync(detailPage);

        }

        async void btnNewTime_Clicked(object sender, EventArgs e)
        {
            NewTimePage newPage = new NewTimePage();
            Dictionary<bool, long> result;
            // Show returns a dictionary whose key true marks a save, with the new period's ID as
            // its value. For example, {true: 42} reloads the list, finds the period whose
            // TeacherTime_ID is 42 and opens its detail page. If no such row is in TimesList,
            // nothing is opened.
            if ((result = await newPage.Show(null)).ContainsKey(true))
            {
                await GetTimes();
                Edu_TeacherTime createdTime = TimesList?.FirstOrDefault(X => X.TeacherTime_ID == result.Values.First());
                if (createdTime != null)
                {

                    TeacherTimeDtlPage detailPage = new TeacherTimeDtlPage() { BindingContext = createdTime };


                    await this.Navigation.PushAsync(detailPage);
                }
            }
        }

        async void btnEdit_Clicked(object sender, EventArgs e)
        {
            NewTimePage newPage = new NewTimePage();
            // For edit, only the true key matters and the returned ID is not used.
            if ((await newPage.Show(((sender as Button)).BindingContext as Edu_TeacherTime)).ContainsKey(true))
            {
                await GetTimes();
            }
        }

        #endregion
    }
}
