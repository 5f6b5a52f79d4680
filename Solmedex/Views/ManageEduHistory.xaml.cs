/*
 * A popup page for adding or editing one education-history entry. A zero EducationHistory_ID means
 * a new entry, and a non-zero one means the entry is loaded from ApiCustomer when the page
 * appears. Date fields are filled by a date picker, and saving builds a Pub_EducationHistory from
 * the entry texts and sends it with the stored access token. Show pushes the popup and returns a
 * task that completes with true after a successful save or false on cancel. If the page is pushed
 * without Show, _tcs stays null and nothing awaits the outcome.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Solmedex.Helpers;
using Solmedex.Model.Tables;
using Solmedex.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;

namespace Solmedex.Views
{
    public partial class ManageEduHistory : PopupPage
    {
        /// <summary>
        /// Stays 0 for a new entry. Only the ID constructor sets it, and it picks both loading and
        /// the ID sent on save.
        /// </summary>
        public long EducationHistory_ID { get; private set; }

        /// <summary>
        /// Set from the picker or cleared by its clear button. Save reads entBeginDate.Text, not
        /// this field.
        /// </summary>
        private DateTime? BeginDate;

        private DateTime? EndDate;


        public ManageEduHistory()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Edit mode: OnAppearing later loads the entry with this ID.
        /// </summary>
        public ManageEduHistory(long ID)
        {
            InitializeComponent();

            EducationHistory_ID = ID;
        }

        /// <summary>
        /// Loading needs both internet access and a non-zero ID. When offline, only a short message
        /// is shown and the fields stay empty.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                if (EducationHistory_ID != 0)
                    await getEducationHistory();
            }
            else
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
            }
        }

        private async Task getEducationHistory()
        {
            try
            {
                // The loading page is shown here and hidden on both the success path and in the
                // catch, so a failed call does not leave it on screen.
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                if (EducationHistory_ID != 0)
                {
                    ApiCustomer api = new ApiCustomer();
                    var eduHis = await api.SelectEducationHistoryAsync(EducationHistory_ID.ToString(), Settings.AccessToken);
                    // A null result leaves the fields as they were, with no message shown.
                    if (eduHis != null)
                    {
                        entCourse.Text = eduHis.EducationHistory_Course;
                        entUniversity.Text = eduHis.EducationHistory_University;
                        entTeacher.Text = eduHis.EducationHistory_Teacher;
                        entScore.Text = eduHis.EducationHistory_Score;
                        entBeginDate.Text = eduHis.EducationHistory_BeginDate;
                        entEndDate.Text = eduHis.EducationHistory_EndDate;
                        entDiploma.Text = eduHis.EducationHistory_Diploma;
                        entDuration.Text = eduHis.EducationHistory_Duration;
                    }
                }

                DependencyService.Get<ILodingPageService>().HideLoadingPage();

            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();

                // An expired session is recognised only by "401" in the exception text; it opens
                // Login, and any other error is shown with its message.
                if (ex.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                {
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
                }
            }
        }

        private void btnClearBeginDate_Clicked(object sender, EventArgs e)
        {
            BeginDate = null;
            entBeginDate.Text = "";
        }

        private void btnClearEndDate_Clicked(object sender, EventArgs e)
        {
            EndDate = null;
            entEndDate.Text = "";
        }

        /// <summary>
        /// Both date rows share this handler. The sender picks the target entry, and a tap from any
        /// other sender does nothing.
        /// </summary>
        private async void TapDatePicker_Tapped(object sender, EventArgs e)
        {
            Entry entryDate = null;

            if (sender == stackBDate)
                entryDate = entBeginDate;
            if (sender == stackEDate)
                entryDate = entEndDate;
            if (entryDate == null)
                return;

            // Existing text is converted back from the Persian date so the picker opens on it. An
            // empty or null text opens the picker with no start date.
            if (entryDate.Text != "" && entryDate.Text != null)
            {

                MyDatePicker datePicker = new MyDatePicker(GlobalFunctions.ConvertPersianDate(entryDate.Text));
                var data = await datePicker.Show();
                if (sender == stackBDate)
                    BeginDate = data;
                else
                    EndDate = data;
                // The chosen date is written back as Persian text, and that text is what save
                // sends.
                entryDate.Text = GlobalFunctions.PersianDate(data);
            }
            else
            {
                MyDatePicker datePicker = new MyDatePicker(null);

                var data = await datePicker.Show();
                if (sender == stackBDate)
                    BeginDate = data;
                else
                    EndDate = data;
                entryDate.Text = GlobalFunctions.PersianDate(data);
            }
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            // Course is the only required field; all the others may be empty or null.
            if (string.IsNullOrEmpty(entCourse.Text))
            {
                await DisplayAlert("خطا", "عنوان دوره را وارد نمایید", "تایید");
                return;
            }

            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());

                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                ApiCustomer api = new ApiCustomer();
                Pub_EducationHistory obj = new Pub_EducationHistory();
                // long.Parse throws if Customer_ID is not numeric. The catch below then shows that
                // error, and no save is made.
                obj.EducationHistory_Customer_Ref = long.Parse(Settings.Customer_ID);

                // The ID from the constructor is sent back so that the same record is targeted; it
                // is 0 for a new entry.
                obj.EducationHistory_ID = EducationHistory_ID;
                obj.EducationHistory_Course = entCourse.Text;
                obj.EducationHistory_University = entUniversity.Text;
                obj.EducationHistory_Teacher = entTeacher.Text;
                obj.EducationHistory_BeginDate = entBeginDate.Text;
                obj.EducationHistory_EndDate = entEndDate.Text;
                obj.EducationHistory_Score = entScore.Text;
                obj.EducationHistory_Diploma = entDiploma.Text;
                obj.EducationHistory_Duration = entDuration.Text;

                var result = await api.SaveEducationHistoryAsync(obj, Settings.AccessToken);

                DependencyService.Get<ILodingPageService>().HideLoadingPage();

                // Only "1" or "2" count as success. Any other reply is shown to the user as-is,
                // and the popup stays open for correction.
                if (result == "1" || result == "2")
                {
                    await DisplayAlert("پیام", "سابقه با موفقیت ذخیره شد", "تایید");
                    // Completes Show's task with true before the popup is closed.
                    _tcs?.SetResult(true);
                    await PopupNavigation.Instance.PopAsync();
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
                    await Navigation.PushAsync(new Login());
                }
                else
                {
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
                }
            }
        }

        private async void Button_Clicked_1(object sender, EventArgs e)
        {
            // Cancel completes Show with false. TrySetResult does nothing if the task has already
            // completed.
            _tcs?.TrySetResult(false);
            await PopupNavigation.Instance.PopAsync();
        }

        private TaskCompletionSource<bool> _tcs;
        /// <summary>
        /// Creates a fresh completion source on each call, pushes this page, and waits until save
        /// or cancel completes it.
        /// </summary>
        public async Task<bool> Show()
        {
            _tcs = new TaskCompletionSource<bool>();
            await PopupNavigation.Instance.PushAsync(this);
            return await _tcs.Task;
        }
    }
}
