/*
 * Shows a popup form for a teacher's availability date range, with separate begin and end dates
 * picked through MyDatePicker and displayed as Persian calendar text. It inserts a new range or
 * updates the bound one through ApiTeacher. A caller awaits Show, which binds any existing range
 * and pushes the popup. OnAppearing copies that range into the fields, the tap handler fills
 * BeginDate and EndDate, and Button_Clicked saves and then completes the caller's task with the
 * range ID. The returned ID lets the caller go on to add weekly slots to the range. Failures show
 * the server text or a generic alert, and a 401 in an exception message opens sign-in.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Solmedex.Helpers;
using Solmedex.Model.Tables;
using Solmedex.Services;
using Solmedex.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Teacher
{
    public partial class NewTimePage : PopupPage
    {
        /// <summary>
        /// The actual dates to be saved; the entries only show their Persian text. Validation
        /// checks these fields, not the entry text.
        /// </summary>
        DateTime? BeginDate;
        DateTime? EndDate;
        /// <summary>
        /// Completed on a successful save with a single entry, true mapped to the saved range's ID.
        /// </summary>
        TaskCompletionSource<Dictionary<bool, long>> _tcs;
        /// <summary>
        /// Null means a new range; otherwise the bound range, which the save changes in place.
        /// </summary>
        Edu_TeacherTime teacherTime;
        public NewTimePage()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (BindingContext != null)
            {
                teacherTime = (BindingContext as Edu_TeacherTime);
                BeginDate = teacherTime.TeacherTime_BeginDate;
                EndDate = teacherTime.TeacherTime_EndDate;
                entBeginDate.Text = teacherTime.TeacherTime_FaBeginDate;
                entEndDate.Text = teacherTime.TeacherTime_FaEndDate;
            }
        }
        /// <summary>
        /// Clearing resets both the field and the text, so saving is refused until a date is picked
        /// again.
        /// </summary>
        void btnClearBeginDate_Clicked(System.Object sender, System.EventArgs e)
        {
            BeginDate = null;
            entBeginDate.Text = "";
        }
        void btnClearEndDate_Clicked(System.Object sender, System.EventArgs e)
        {
            EndDate = null;
            entEndDate.Text = "";
        }
        /// <summary>
        /// The tapped sender tells which date is being edited; a sender that is neither stack does
        /// nothing.
        /// </summary>
        async void TapDatePicker_Tapped(System.Object sender, System.EventArgs e)
        {
            Entry entryDate = null;
            if (sender == stackBDate)
            {
                entryDate = entBeginDate;
            }
            if(sender == stackEDate)
            {
                entryDate = entEndDate;
            }
            if (entryDate == null)
            {
                return;
            }
            // An existing date text is converted back to a DateTime with ConvertPersianDate so the
            // picker opens on it; an empty entry opens the picker with null.
            if (entryDate.Text != "" && entryDate.Text != null)
            {
                MyDatePicker myDatePicker = new MyDatePicker(GlobalFunctions.ConvertPersianDate(entryDate.Text));
                // The picked value is stored in the matching field, and the entry shows it
                // reformatted with PersianDate.
                DateTime selectDate = await myDatePicker.Show();
                if (sender == stackBDate)
                {
                    BeginDate = selectDate;
                }
                else
                {
                    EndDate = selectDate;
                }
                entryDate.Text = GlobalFunctions.PersianDate(selectDate);
            }
            else
            {
                MyDatePicker myDatePicker = new MyDatePicker(null);
                DateTime selectDate = await myDatePicker.Show();
                if (sender == stackBDate)
                {
                    BeginDate = selectDate;
                }
                else
                {
                    EndDate = selectDate;
                }
                entryDate.Text = GlobalFunctions.PersianDate(selectDate);
            }
        }
        async void Button_Clicked(System.Object sender, System.EventArgs e)
        {
            if (BeginDate == null || EndDate == null)
            {
                await DisplayAlert("خطا", "لطفا تاریخ ها را وارد نمایید", "تایید");
                return;
            }
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                ApiTeacher apiTeacher = new ApiTeacher();
                if (teacherTime == null)
                {
                    Edu_TeacherTime NewTime = new Edu_TeacherTime()
                    {
                        TeacherTime_ID = 0,
                        TeacherTime_BeginDate = BeginDate.Value,
                        TeacherTime_EndDate = EndDate.Value,
                        TeacherTime_Teacher_Ref = long.Parse(Settings.Customer_ID)
                    };
                    var result = await apiTeacher.InsertTeacherTimeAsync(NewTime, Settings.AccessToken);
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    if (result.IsSuccessStatusCode)
                    {
                        // The body is the new ID as a JSON string: backslashes and quotes are
                        // stripped before parsing, so "42" becomes 42. A non-numeric body throws
                        // and is handled by the catch.
                        var timeId = long.Parse(result.Content.ReadAsStringAsync().Result.Replace(@"\", "").Trim('"'));
                        Dictionary<bool, long> dic = new Dictionary<bool, long>();
                        dic.Add(true, timeId);
                        await DisplayAlert("پیام", "بازه تاریخی با موفقیت ثبت شد", "تایید");
                        _tcs?.SetResult(dic);
                        await PopupNavigation.Instance.PopAsync();
                        return;
                    }
                    await DisplayAlert("خطا", result.Content.ReadAsStringAsync().Result.Replace(@"\", "").Trim('"'), "تایید");
                }
                else
                {
                    teacherTime.TeacherTime_BeginDate = BeginDate.Value;
                    teacherTime.TeacherTime_EndDate = EndDate.Value;
                    string result = await apiTeacher.UpdateTeacherTimeAsync(teacherTime, Settings.AccessToken);
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    if (result == "1")
                    {
                        Dictionary<bool, long> dic = new Dictionary<bool, long>();
                        // An update keeps the range's existing ID, so the caller receives the same
                        // key shape as after an insert.
                        dic.Add(true, teacherTime.TeacherTime_ID);
                        await DisplayAlert("پیام", "بازه تاریخی با موفقیت ثبت شد", "تایید");
                        _tcs?.SetResult(dic);
                        await PopupNavigation.Instance.PopAsync();
                        return;
                    }
                    await DisplayAlert("خطا", "متاسفانه بازه تاریخی ثبت نشد", "تایید");
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                if (ex.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                    return;
                }
                DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
            }
        }
        async void Button_Clicked_1(System.Object sender, System.EventArgs e)
        {
            _tcs?.TrySetResult(new Dictionary<bool, long>());
            await PopupNavigation.Instance.PopAsync();
        }
        /// <summary>
        /// Call this with null to create a range, or with an existing range to edit it. The task
        /// completes after a successful save, with true mapped to the range ID, or with no entry
        /// when the form is cancelled.
        /// </summary>
        public async Task<Dictionary<bool, long>> Show(Edu_TeacherTime teacherTime)
        {
            if (teacherTime != null)
            {
                BindingContext = teacherTime;
            }
            _tcs = new TaskCompletionSource<Dictionary<bool, long>>();
            await PopupNavigation.Instance.PushAsync(this);
            return await _tcs.Task;
        }
    }
}
