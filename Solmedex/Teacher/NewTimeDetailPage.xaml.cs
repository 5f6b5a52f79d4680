/*
 * Shows a popup form for one weekly slot (a day plus begin and end times) inside the date range
 * whose ID is TimeID, and either inserts a new slot or updates an existing one through ApiTeacher.
 * A caller awaits Show, which stores the range ID, binds any existing slot, pushes the popup and
 * waits on a TaskCompletionSource. OnAppearing then copies the bound slot into the day picker and
 * time entries, and Button_Clicked validates the form, saves it and completes that task with true
 * before popping the page. Whether Detail is null decides between insert and update. A failed save
 * shows the server text or a generic alert, and an exception whose message contains 401 opens the
 * sign-in page.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Solmedex.Helpers;
using Solmedex.Model;
using Solmedex.Model.Tables;
using Solmedex.Services;
using Solmedex.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Teacher
{
    public partial class NewTimeDetailPage : PopupPage
    {
        /// <summary>
        /// Created by Show and completed with true only by a successful save; the null-conditional
        /// calls below allow the page to be pushed without Show.
        /// </summary>
        TaskCompletionSource<bool> _tcs;
        /// <summary>
        /// Null means a new slot is being created. When editing, OnAppearing sets it from
        /// BindingContext, and the save changes it in place before sending the update.
        /// </summary>
        Edu_TeacherTimeDtl Detail;
        /// <summary>
        /// The ID of the chosen entry, 1 to 7, is the value stored in TeacherTimeDtl_Day.
        /// </summary>
        List<StaticPickerModel> DayList;
        /// <summary>
        /// ID of the parent date range, set by Show; only new slots use it, as their foreign key.
        /// </summary>
        long TimeID;
        public NewTimeDetailPage()
        {
            InitializeComponent();
            // IDs run from 1 to 7 in weekday order, so picker index = ID - 1.
            DayList = new List<StaticPickerModel>();
            DayList.Add(new StaticPickerModel() { ID = 1, Name = "شنبه" });
            DayList.Add(new StaticPickerModel() { ID = 2, Name = "یکشنبه" });
            DayList.Add(new StaticPickerModel() { ID = 3, Name = "دوشنبه" });
            DayList.Add(new StaticPickerModel() { ID = 4, Name = "سه شنبه" });
            DayList.Add(new StaticPickerModel() { ID = 5, Name = "چهارشنبه" });
            DayList.Add(new StaticPickerModel() { ID = 6, Name = "پنجشنبه" });
            DayList.Add(new StaticPickerModel() { ID = 7, Name = "جمعه" });
            pickerDay.ItemsSource = DayList;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (BindingContext != null)
            {
                Detail = (BindingContext as Edu_TeacherTimeDtl);
                // A stored day outside 1..7 gives -1, which leaves the picker empty, so the user
                // must pick a day before saving.
                var index = DayList.FindIndex(x => x.ID == Detail.TeacherTimeDtl_Day);
                if (index > -1)
                {
                    pickerDay.SelectedItem = DayList[index];
                }
                entBeginTime.Text = Detail.TeacherTimeDtl_BeginTime;
                entEndTime.Text = Detail.TeacherTimeDtl_EndTime;
            }
        }
        async void Button_Clicked(System.Object sender, System.EventArgs e)
        {
            // These checks run before the loading overlay is shown, so an early return has nothing
            // to hide. The time texts are not parsed; any non-empty strings are sent as typed.
            if (pickerDay.SelectedIndex < 0)
            {
                await DisplayAlert("خطا", "لطفا روز را انتخاب نمایید", "تایید");
                return;
            }
            if (string.IsNullOrEmpty(entBeginTime.Text) || string.IsNullOrEmpty(entEndTime.Text))
            {
                await DisplayAlert("خطا", "لطفا ساعت ها را وارد نمایید", "تایید");
                return;
            }
            try
            {
                // The overlay is initialised on every save, and each path below hides it again,
                // including the catch block.
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                ApiTeacher apiTeacher = new ApiTeacher();
                if (Detail == null)
                {
                    // ID 0 marks the record as new, and TimeID links it to the date range passed
                    // to Show.
                    Edu_TeacherTimeDtl NewDtl = new Edu_TeacherTimeDtl()
                    {
                        TeacherTimeDtl_ID = 0,
                        TeacherTimeDtl_BeginTime = entBeginTime.Text,
                        TeacherTimeDtl_EndTime = entEndTime.Text,
                        TeacherTimeDtl_Day = (pickerDay.SelectedItem as StaticPickerModel).ID,
                        TeacherTimeDtl_TeacherTime_Ref = TimeID
                    };
                    var result = await apiTeacher.InsertTeacherTimeDtlAsync(NewDtl, Settings.AccessToken);
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    if (result.IsSuccessStatusCode)
                    {
                        await DisplayAlert("پیام", "بازه زمانی با موفقیت ثبت شد", "تایید");
                        _tcs?.SetResult(true);
                        await PopupNavigation.Instance.PopAsync();
                        return;
                    }
                    // The failure body is shown after backslashes and surrounding quotes are
                    // removed, so a JSON string body "abc" is displayed as abc.
                    await DisplayAlert("خطا", result.Content.ReadAsStringAsync().Result.Replace(@"\", "").Trim('"'), "تایید");
                }
                else
                {
                    Detail.TeacherTimeDtl_BeginTime = entBeginTime.Text;
                    Detail.TeacherTimeDtl_EndTime = entEndTime.Text;
                    Detail.TeacherTimeDtl_Day = (pickerDay.SelectedItem as StaticPickerModel).ID;
                    // The update call returns a string, and only exactly "1" counts as success;
                    // any other value falls through to the failure alert.
                    string result = await apiTeacher.UpdateTeacherTimeDtlAsync(Detail, Settings.AccessToken);
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    if (result == "1")
                    {
                        await DisplayAlert("پیام", "بازه زمانی با موفقیت ثبت شد", "تایید");
                        _tcs?.SetResult(true);
                        await PopupNavigation.Instance.PopAsync();
                        return;
                    }
                    await DisplayAlert("خطا", "متاسفانه بازه زمانی ثبت نشد", "تایید");
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // An expired session is recognised only by "401" appearing in the exception
                // message; any other error is shown as a long toast with the message appended.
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
            _tcs?.TrySetResult(false);
            await PopupNavigation.Instance.PopAsync();
        }
        /// <summary>
        /// Call this to open the form: pass null to create a slot in range timeId, or an existing
        /// slot to edit it. The returned task completes with true after a successful save, and with
        /// false when the form is cancelled.
        /// </summary>
        public async Task<bool> Show(Edu_TeacherTimeDtl detail , long timeId)
        {
            TimeID = timeId;
            if(detail != null)
            {
                // BindingContext is set only when editing, so for a new slot OnAppearing leaves
                // the fields empty and Detail stays null.
                BindingContext = detail;
            }
            _tcs = new TaskCompletionSource<bool>();
            await PopupNavigation.Instance.PushAsync(this);
            return await _tcs.Task;
        }
    }
}
