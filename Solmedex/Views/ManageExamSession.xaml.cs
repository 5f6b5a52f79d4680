/*
 * Shows a popup form for creating or editing one exam session of a class. When the page appears
 * with internet access, it loads the department's exam types into the picker. If the session ID is
 * not zero, it also fetches that session and fills the type, Persian date, time and final switch.
 * The save button checks the inputs, builds an Edu_ExamSession, and updates it when the ID is
 * positive or inserts it otherwise. Show pushes the popup and awaits a completion source that the
 * save and cancel handlers complete, so callers learn whether a save happened.
 */
using Solmedex.CustomRenders;
using Solmedex.Helpers;
using Solmedex.Model.Tables;
using Solmedex.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]  
    public partial class ManageExamSession : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Created by Show; when the page is opened some other way it stays null, and the ?. calls
        /// in the button handlers skip completing it.
        /// </summary>
        TaskCompletionSource<bool> _tcs;
        public ManageExamSession()
        {
            InitializeComponent();
           
        }

        /// <summary>
        /// An examSessionID of zero means a new session: nothing is loaded on appearing, and saving
        /// inserts.
        /// </summary>
        public ManageExamSession(long classId, long departemant_ID,long examSessionID)
        {
            InitializeComponent();
            ExamSession_ID = examSessionID;
            Departemant_ID = departemant_ID;
            Class_ID = classId;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Without internet only a short message is shown, and the picker keeps no items.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                await fillExamType();
            }
            else
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");

                return;
            }
        }

        async Task fillExamType()
        {
            try
            {
                // Stays -1 when no exam type matches the loaded session.
                int indexExamType = -1;
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();



                ApiTeacher apiTeacher = new ApiTeacher();
                // The picker's items are replaced every time the page appears.
                var examTypeList = await apiTeacher.SelectAllExamAsync(Settings.Company_ID, Settings.Branch_ID, Departemant_ID.ToString(), Settings.AccessToken);
                pickerExamType.ItemsSource = examTypeList;
                if (ExamSession_ID != 0)
                {
                    var examSession= await apiTeacher.SelectExamSessionAsync(ExamSession_ID.ToString(), Settings.AccessToken);
                    if (examSession != null)
                    {
                        // Matches on Exam_ID. If the session's exam is not in this department's
                        // list, the picker stays unselected and saving stops at the first check.
                        indexExamType = examTypeList.FindIndex(x => x.Exam_ID == examSession.ExamSession_Exam_Ref);
                        if (indexExamType > -1)
                        {
                            pickerExamType.SelectedItem = examTypeList[indexExamType];
                        }
                        entDate.Text= GlobalFunctions.PersianDate(examSession.ExamSession_Date);
                        // Formats the time as two-digit hour and minute, e.g. 9:05 becomes
                        // "09:05". This is the fixed shape Button_Clicked reads back by character
                        // position.
                        entTime.Text = examSession.ExamSession_Date.Hour.ToString("00") + ":" + examSession.ExamSession_Date.Minute.ToString("00");

                        switchIsFinal.IsToggled = examSession.ExamSession_Final;
                    }
                }
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // An unauthorized reply is recognised only by "401" in the exception message and
                // sends the user to the Login page.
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

        public long ExamSession_ID { get; private set; }
        public long Class_ID { get; private set; }
        public long Departemant_ID { get; private set; }

        private async void Button_Clicked(object sender, EventArgs e)
        {
    
            // The checks run in order, and the first failure shows an alert and returns before the
            // loading page is shown.
            if (pickerExamType.SelectedIndex < 0)
            {
                await DisplayAlert("خطا", "نوع آزمون را انتخاب نمایید", "تایید");
                return;
            }
            if (entDate.Text == "")
            {
                await DisplayAlert("خطا", "تاریخ را وارد نمایید"  , "تایید");
                return;
            }
            if (entTime.Text == "")
            {
                await DisplayAlert("خطا", "زمان شروع را وارد نمایید", "تایید");
                return;
            }
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                
               DependencyService.Get<ILodingPageService>().ShowLoadingPage();



                ApiTeacher apiTeacher = new ApiTeacher();

                string timeParse = entTime.Text;
                // Reads the hour from characters 0–1 and the minute from 3–4, so "14:30" gives 14
                // and 30. Text of another shape throws, and the catch below reports it.
                int hour = int.Parse(timeParse.Substring(0, 2));
                int minute = int.Parse(timeParse.Substring(3, 2));

                // Carries the page's ExamSession_ID, so an update targets the loaded session.
                Edu_ExamSession examSession = new Edu_ExamSession
                {
                    ExamSession_ID = ExamSession_ID,
                    ExamSession_Date = GlobalFunctions.ConvertPersianDateTime(entDate.Text, hour, minute, 0, 0),
                    ExamSession_Class_Ref = Class_ID,

                    ExamSession_Exam_Ref = (pickerExamType.SelectedItem as Edu_Exam).Exam_ID,
                    ExamSession_Final = switchIsFinal.IsToggled,
                };
                // Update reports success as the string "1"; any other string is shown to the user
                // as the message.
                if (ExamSession_ID > 0)
                {
                   
                    var resultStr=  await apiTeacher.UpdateExamSessionAsync(examSession, Class_ID.ToString(), Settings.AccessToken);

                    if (resultStr == "1")
                    {
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        await DisplayAlert("پیام", "جلسه با موفقیت ذخیره شد", "تایید");
                        // The result is set before the popup is popped, so a caller awaiting Show
                        // resumes with true.
                        _tcs?.SetResult(true);
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                    }
                    else
                    {
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        await DisplayAlert("پیام",resultStr , "تایید");
                    }

                 

                }
                else
                {
                    // Insert returns an HTTP response, and success is judged by its status code.
                    var result =
                        await apiTeacher.InsertExamSessionAsync(examSession, Class_ID.ToString(), Settings.AccessToken);

                    if (result.IsSuccessStatusCode)
                    {
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        await DisplayAlert("پیام", "جلسه با موفقیت ثبت شد", "تایید");
                        _tcs?.SetResult(true);
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                    }
                    else
                    {
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        // Reads the error body synchronously, removes backslashes and trims
                        // surrounding quotes, so a body of "Duplicate" in quotes is shown as
                        // Duplicate.
                        var errorMessage = result.Content.ReadAsStringAsync().Result.Replace("\\", "").Trim('"');
                        await DisplayAlert("خطا", errorMessage, "تایید");
                    }
                }
                // Both branches have already hidden the loading page, so this second call repeats
                // the hide.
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
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
                }
            }

        }

        /// <summary>
        /// Opens the custom date picker seeded with the date currently in the entry. An empty or
        /// null entry starts the picker with no initial date.
        /// </summary>
        private async void TapDatePicker_Tapped(object sender, EventArgs e)
        {
            Entry entryDate = entDate;
            DateTime? initDate = null;

            if (entryDate.Text != "" && entryDate.Text != null)
            {
                initDate = GlobalFunctions.ConvertPersianDate(entryDate.Text);
            }

            MyDatePicker myDatePicker = new MyDatePicker(initDate);


            var result = await myDatePicker.Show();

            // Whatever the picker returns is written back as a Persian date string.
            entryDate.Text = GlobalFunctions.PersianDate(result);
        }

        private async void Button_Clicked_1(object sender, EventArgs e)
        {
            // TrySetResult does not throw if the source is already completed, and Show then
            // returns false.
            _tcs?.TrySetResult(false);
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        /// <summary>
        /// Each call makes a fresh completion source, pushes this page as an animated popup, and
        /// waits until the save or cancel handler completes it.
        /// </summary>
        public async Task<bool> Show()
        {
            _tcs = new TaskCompletionSource<bool>();
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(this, true);
            return await _tcs.Task;
        }
    }
}
