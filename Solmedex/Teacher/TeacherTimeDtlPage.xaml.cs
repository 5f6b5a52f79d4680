/*
 * Lists the detail rows (Edu_TeacherTimeDtl) of one teacher time period and lets the user add,
 * edit or delete them. The parent Edu_TeacherTime comes in through BindingContext, set by
 * TeacherTimePage, and its TeacherTime_ID keys both the list request and new rows. GetDetailList
 * loads the list through ApiTeacher; it runs on first appearance and again after each add, edit or
 * successful delete, so the list is refreshed from the server rather than patched locally. Add and
 * edit open NewTimeDetailPage and reload only when its Show returns true.
 */
using Plugin.FirebasePushNotification;
using Solmedex.Helpers;
using Solmedex.Model.Tables;
using Solmedex.Services;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using XF.Material.Forms.UI;

namespace Solmedex.Teacher
{
    public partial class TeacherTimeDtlPage : ContentPage
    {
        long TimeID;

        /// <summary>
        /// True when the last successful load returned no rows.
        /// </summary>
        public bool FooterIsVisible { get; private set; } = false;
        public List<Edu_TeacherTimeDtl> DetailList { get; set; }

        #region Constructors

        public TeacherTimeDtlPage()
        {
            InitializeComponent();

            // Clearing the selection removes the highlight and lets the same row raise ItemTapped
            // again. A tap with no item is ignored.
            DetailListView.ItemTapped += (sender, e) =>
            {
                if (e.Item == null) return;

                ListView list = sender as ListView;
                if (list != null) list.SelectedItem = null;
            };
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
                    await GetDetailList();
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }

        async System.Threading.Tasks.Task GetDetailList()
        {
            // The connection is checked again here because add, edit and delete also call this
            // method, not only OnAppearing.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());

                try
                {

                    ApiTeacher api = new ApiTeacher();

                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                    // The parent period's ID is read from BindingContext each time, so
                    // BindingContext must still hold the Edu_TeacherTime.
                    DetailList = await api.SelectAllTeacherTimeDtlAsync((this.BindingContext as Edu_TeacherTime).TeacherTime_ID.ToString(), Settings.AccessToken);
                    // For example, an empty result sets FooterIsVisible to true.
                    FooterIsVisible = DetailList.Count == 0;
                    DetailListView.ItemsSource = DetailList;

                    DependencyService.Get<ILodingPageService>().HideLoadingPage();

                }
                catch (Exception ex)
                {

                    DependencyService.Get<ILodingPageService>().HideLoadingPage();

                    // Errors containing "401" only hide the loading page here. No toast is shown
                    // and there is no navigation, unlike in btnDelete_Clicked.
                    if (!ex.Message.Contains("401"))
                    {
                        DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
                    }
                }
            }
            else
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
            }
        }

        protected async void btnAdd_clicked(object sender, EventArgs e)
        {
            NewTimeDetailPage newPage = new NewTimeDetailPage();
            // Passing null asks NewTimeDetailPage for a new row under this period. A true result
            // means something was saved, so the list is reloaded.
            if (await newPage.Show(null, (BindingContext as Edu_TeacherTime).TeacherTime_ID))
            {
                await GetDetailList();
            }
        }

        async void btnEdit_Clicked(object sender, EventArgs e)
        {
            NewTimeDetailPage newPage = new NewTimeDetailPage();
            // The button's BindingContext is the row being edited, and the parent period's ID goes
            // with it.
            if (await newPage.Show(((sender as Button)).BindingContext as Edu_TeacherTimeDtl, (BindingContext as Edu_TeacherTime).TeacherTime_ID))
            {
                await GetDetailList();
            }
        }
        async void btnDelete_Clicked(object sender, EventArgs e)
        {

            // If the user declines, the method returns before the loading page or any request.
            if (!await DisplayAlert("اخطار", "آیا مطمئن هستید؟", "بله", "خیر")) return;

            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());

                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                ApiTeacher api = new ApiTeacher();
                // CommandParameter must hold the detail ID. A value that is not numeric throws
                // FormatException, which goes to the catch.
                long detailId = long.Parse(((sender as Button).CommandParameter).ToString());
                string result = await api.DeleteTeacherTimeDtlAsync(detailId.ToString(), Settings.AccessToken);

                DependencyService.Get<ILodingPageService>().HideLoadingPage();

                // The server returns "1" on success. Any other string is shown to the user
                // unchanged.
                if (result == "1")
                {
                    await GetDetailList();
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
        #endregion
    }
}
