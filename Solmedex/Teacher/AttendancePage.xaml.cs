/*
 * Loads a class session's students and any attendance already recorded for them, lets the teacher
 * cycle each student's status by tapping a button, and posts the whole list back. The page expects
 * its BindingContext to be the ClassSessions being edited before it appears, because the session
 * ID, class reference and date are all read from it. OnAppearing calls GetClassStudents once,
 * which merges the two server lists into MyAttendanceList and binds it to the ListView.
 * Handle_Clicked changes items in that list in place, and btnSave_clicked reads them back to build
 * the save request.
 */
using Solmedex.Helpers;
using Solmedex.Model.Views;
using Solmedex.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Solmedex.Model.Tables;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Solmedex.Model;

namespace Solmedex.Teacher
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttendancePage : ContentPage
    {
        /// <summary>
        /// Attendance rows already stored on the server for this session. Not every student has a
        /// row here.
        /// </summary>
        private List<Attendance> AttendanceList { get; set; }
        /// <summary>
        /// Students registered in the class. This list decides which rows the page shows.
        /// </summary>
        List<Registration> StudentsList { get; set; }
        /// <summary>
        /// One row per registered student, with any existing attendance merged in. It stays null
        /// until GetClassStudents finishes, which btnSave_clicked checks for.
        /// </summary>
        public ObservableCollection<MyAttendance> MyAttendanceList { get; private set; }

        /// <summary>
        /// Makes sure the lists load only on the first OnAppearing. Without it, coming back from a
        /// page pushed on top (such as Login) would reload the lists and throw away unsaved status
        /// changes.
        /// </summary>
        private bool _firstAppearance = true;

        public AttendancePage()
        {
            InitializeComponent();

            // Clears the selection after each tap so the row does not stay highlighted. Statuses
            // change through the row's button, not by tapping the row.
            AttendanceListView.ItemTapped += (sender, e) =>
            {
                if (e.Item == null)
                    return;

                if (sender is ListView lv)
                    lv.SelectedItem = null;
            };
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();

            if (_firstAppearance)
            {
                _firstAppearance = false;

                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    await GetClassStudents((BindingContext as ClassSessions).ClassSessions_Class_Ref.ToString(), (BindingContext as ClassSessions).ClassSessions_ID.ToString());

                    // A session dated after today still loads its list, but the teacher is warned
                    // up front, because btnSave_clicked refuses to save for future dates.
                    if ((BindingContext as ClassSessions).ClassSessions_Date > DateTime.Now.Date)
                    {
                        DependencyService.Get<IMessage>().ShortTime("شما مجاز به ثبت در تاریخ جاری و قبل از آن می باشید");
                    }
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }

            }
        }
        /// <summary>
        /// Fetches the session's attendance and the class registrations one after the other, then
        /// joins them on Attendance_Registration_Ref == Registration_ID. For example, if students 5
        /// and 7 are registered but only 5 has a record, row 5 carries its stored ID and status,
        /// while row 7 gets the field values of a fresh Attendance. An empty class binds an empty
        /// collection.
        /// </summary>
        async Task GetClassStudents(string clsID, string sessionId)
        {
            try
            {

                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                ApiTeacher api = new ApiTeacher();
                AttendanceList = await api.SelectAttendanceListAsync(clsID, sessionId, Settings.AccessToken);
                StudentsList = await api.SelectAllRegistrationAsync(clsID, Settings.AccessToken);

                MyAttendanceList = new ObservableCollection<MyAttendance>();

                if (StudentsList.Count > 0)
                {
                    foreach (var item in StudentsList)
                    {
                        // If the server returns more than one record for the same registration,
                        // only the first one is used.
                        var existItem = AttendanceList.FirstOrDefault(x => x.Attendance_Registration_Ref == item.Registration_ID);
                        if (existItem == null)
                            existItem = new Attendance();

                        var myAttendance = new MyAttendance
                        {
                            Registration_ID = item.Registration_ID,
                            Student_Code = item.Student_Code,
                            Student_NCode = item.Student_NCode,
                            Student_FName = item.Student_FName,
                            Student_LName = item.Student_LName,
                            Student_Picture = item.Student_Picture,
                            Attendance_ID = existItem.Attendance_ID,
                            Attendance_Status = existItem.Attendance_Status,
                            Attendance_Deferment = existItem.Attendance_Deferment,
                            Attendance_Description = existItem.Attendance_Description,
                            Attendance_SmallDesc = existItem.Attendance_SmallDesc
                        };
                        MyAttendanceList.Add(myAttendance);
                    }
                }

                // Sets ItemsSource on the UI thread, since this method can continue after an
                // await.
                Device.BeginInvokeOnMainThread(() =>
                {
                    AttendanceListView.ItemsSource = MyAttendanceList;

                });

                DependencyService.Get<ILodingPageService>().HideLoadingPage();

            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();

                // An expired or invalid token is detected only by "401" appearing in the exception
                // message, and it sends the user to Login. Any other failure shows a generic
                // message.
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
        /// <summary>
        /// The button's CommandParameter is the row's own MyAttendance. Each tap moves its status
        /// one step around the cycle in changeStatusValue.
        /// </summary>
        private void Handle_Clicked(object sender, EventArgs e)
        {
            var attendance = ((sender as Button).CommandParameter) as MyAttendance;
            var status = attendance.Attendance_Status;
            var newStatus = changeStatusValue(status);
            attendance.Attendance_Status = newStatus;

            MyAttendance itemToRemove = MyAttendanceList.FirstOrDefault(x => x.Registration_ID == attendance.Registration_ID);
            if (itemToRemove != null)
            {
                int index = MyAttendanceList.IndexOf(itemToRemove);
                // Puts the same object back at its index. The ObservableCollection indexer setter
                // raises a Replace notification, which makes the ListView redraw that row with the
                // new status.
                MyAttendanceList[index] = attendance;
            }
        }
        private async void btnConfirm_Clicked(object sender, EventArgs e)
        {
            bool result = await DisplayAlert("اخطار", "آیا برگزاری جلسه را تایید می نمایید؟", "بله", "خیر");
            // The confirmation request is sent whichever way the teacher answers: "1" for yes and
            // "0" for no.
            string confirm = result ? "1" : "0";

            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                ApiTeacher api = new ApiTeacher();
                var httpResponse = await api.SessionConfirmAsync((BindingContext as ClassSessions).ClassSessions_ID.ToString(),
                                                                  confirm, Settings.AccessToken);
                if (httpResponse.IsSuccessStatusCode)
                {
                    (BindingContext as ClassSessions).ClassSessions_TeacherConfirmed = result;

                    // Setting BindingContext to null and then back forces every binding on the
                    // page to re-read the session, so the changed TeacherConfirmed value shows up.
                    var tempItem = BindingContext as ClassSessions;
                    BindingContext = null;
                    BindingContext = tempItem;
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("عملیات مورد نظر متاسفانه به علت بروز خطا انجام نشد");
                }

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
                    DependencyService.Get<IMessage>().ShortTime("متاسفانه خطایی رخ داده است");
                }
            }

        }
        /// <summary>
        /// The save runs only after these checks pass, in order: internet access, a session date no
        /// later than today, a loaded list, every student marked, and the teacher's confirmation.
        /// </summary>
        private async void btnSave_clicked(object sender, EventArgs e)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                return;
            }
            // check date to allow submit
            if ((BindingContext as ClassSessions).ClassSessions_Date > DateTime.Now.Date)
            {
                await DisplayAlert("خطا", "شما مجاز به ثبت حضور و غیاب در تاریخ جاری و قبل از آن می باشید", "تایید");
                return;
            }

            // The students' list failed to load: there is nothing to save.
            if (MyAttendanceList == null)
                return;

            bool itemsAreChecked = true;
            foreach (var item in MyAttendanceList)
            {
                // A status of 0 means the student has not been marked yet. One unmarked student
                // blocks the whole save.
                if (item.Attendance_Status == 0)
                {
                    itemsAreChecked = false;
                    break;
                }

            }

            if (!itemsAreChecked)
            {
                await DisplayAlert("خطا", "لطفا وضعیت همه دانشپذیران را مشخص نمایید", "تایید");
                return;
            }

            bool result = await DisplayAlert("اخطار", "آیا مطمئن هستید؟", "بله", "خیر");
            if (result)
            {
                try
                {
                    DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                    ApiTeacher api = new ApiTeacher();

                    List<Edu_Attendance> MyAList = new List<Edu_Attendance>();
                    foreach (var item in MyAttendanceList)
                    {
                        // Rows that had no stored attendance send the default Attendance_ID from a
                        // fresh Attendance. Null text fields are sent as empty strings.
                        var tempItem = new Edu_Attendance
                        {
                            Attendance_ID = item.Attendance_ID,
                            Attendance_ClassSessions_Ref = (BindingContext as ClassSessions).ClassSessions_ID,
                            Attendance_Status = item.Attendance_Status,
                            Attendance_Deferment = item.Attendance_Deferment ?? "",
                            Attendance_Description = item.Attendance_Description ?? "",
                            Attendance_Registration_Ref = item.Registration_ID,
                            Attendance_SmallDesc = item.Attendance_SmallDesc ?? ""
                        };
                        MyAList.Add(tempItem);
                    }
                    // The whole list is serialized into a single JSON array string, which is the
                    // body SaveAttendanceAsync receives.
                    var jsonData = JArray.FromObject(MyAList).ToString();

                    var httpResponse = await api.SaveAttendanceAsync(jsonData, Settings.AccessToken);

                    // The loading page is hidden before the response is read, so the alert that
                    // follows is not covered by it.
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();

                    if (httpResponse.IsSuccessStatusCode)
                    {
                        string resp = httpResponse.Content.ReadAsStringAsync().Result;
                        // Removes backslashes and the surrounding double quotes from a
                        // JSON-encoded string reply, so a body of "ok" is shown as ok.
                        resp = resp.Replace("\\", "").Trim(new Char[] { '\"' });
                        await DisplayAlert("پیام", resp, "تایید");
                    }
                    else
                    {
                        string resp = httpResponse.Content.ReadAsStringAsync().Result;
                        resp = resp.Replace("\\", "").Trim(new Char[] { '\"' });
                        await DisplayAlert("خطا", resp, "تایید");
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
                        DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است");
                    }
                }
            }

        }
        /// <summary>
        /// Cycles a status through 0 → 1 → 2 → 3 → 0. Any value outside 0–3 also becomes 0. For
        /// example, 3 returns 0 and 7 returns 0.
        /// </summary>
        private byte changeStatusValue(int status)
        {
            byte newVal = 0;
            switch (status)
            {
                case 0:
                    newVal = 1;
                    break;
                case 1:
                    newVal = 2;
                    break;
                case 2:
                    newVal = 3;
                    break;
                case 3:
                    newVal = 0;
                    break;
                default:
                    break;
            }

            return newVal;
        }
    }
}
