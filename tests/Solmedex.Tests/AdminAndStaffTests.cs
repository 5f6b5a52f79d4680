/*
 * Drives the app end to end through AppRun for the admin and staff roles. Each test seeds the
 * server's tables through the constructor's callback, logs in, then issues text commands (tap,
 * menu, pick, type, select, answer, back, tab), and the asserts search the returned screen text
 * for labels, list rows, alerts and page headers. Day, Branches and Unread add rows dated relative
 * to today, so the expected figures hold whatever day the tests run. Chart rebuilds the 7-day
 * chart's lines and PickDate drives the date picker. Some tests read the server's tables back with
 * Table to check what the app wrote.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Solmedex.Helpers;
using Solmedex.Server;
using Xunit;

namespace Solmedex.Tests
{
    // The admin's dashboard and reports (all branches, one branch, entry/exit), the staff
    // dashboard and the check-in pages.
    public class AdminAndStaffTests
    {
        /// <summary>
        /// ISO text of today shifted by days, so Day(-3) is three days ago; seeded rows use it so
        /// the dates stay relative to the run day.
        /// </summary>
        static string Day(int days) => Db.Iso(DateTime.Today.AddDays(days));

        // A second branch of the admin's with a new student registered and paid today, and an older
        // student registered again three days ago in the first branch.
        static void Branches(AppRun r)
        {
            r.Add("Pub_Branch", "{\"Branch_ID\": 2, \"Branch_Company_Ref\": 1, \"Branch_Name\": \"شعبه غرب\", \"City_Name\": \"تهران\"}");
            r.Add("Pub_CustomerBranchRel", "{\"CustomerBranchRel_ID\": 5, \"CustomerBranchRel_Customer_Ref\": 4, \"CustomerBranchRel_Branch_Ref\": 2}");
            // Registration 2 is in branch 2 for student 5 and dated today. Payment 3 pays it
            // through Payment_For_Ref 2, giving today's 3,000,000 income and one new registration.
            r.Add("Registration", "{\"Registration_ID\": 2, \"Class_Branch_Ref\": 2, \"Registration_Student_Ref\": 5, \"Registration_RegDate\": \"" + Day(0) + "\"}");
            // Registration 3 registers student 1 again in branch 1 three days ago. Payment 4 pays
            // it, so that day shows 1,500,000 income but no new registration.
            r.Add("Registration", "{\"Registration_ID\": 3, \"Class_Branch_Ref\": 1, \"Registration_Student_Ref\": 1, \"Registration_RegDate\": \"" + Day(-3) + "\"}");
            r.Add("CashPaymentCredit", "{\"Payment_ID\": 3, \"Payment_For\": \"reg\", \"Payment_For_Ref\": 2, \"Payment_Date\": \"" + Day(0) + "\", \"Payment_Price\": 3000000}");
            r.Add("CashPaymentCredit", "{\"Payment_ID\": 4, \"Payment_For\": \"reg\", \"Payment_For_Ref\": 3, \"Payment_Date\": \"" + Day(-3) + "\", \"Payment_Price\": 1500000}");
        }

        // The 7-day registration chart's lines on the screen: its title, the days, the registrations of each.
        static string Chart(params int[] counts) => "\nنمودار ثبت نام ۷ روز اخیر\n"
            + string.Join(" | ", Enumerable.Range(-6, 7).Select(d => DateTime.Today.AddDays(d).PersianDate()[5..])) + "\n" + string.Join(" | ", counts) + "\n";

        // Opens a date field's MyDatePicker by tapping open, turns its pickers to date and confirms.
        static string PickDate(AppRun run, string open, DateTime date)
        {
            var pc = new PersianCalendar();
            // Tapping open returns the picker's screen, and the regex reads the year it shows. The
            // year index is then 100 plus the year difference: a date in the shown year picks 100,
            // one a year earlier picks 99.
            var year = int.Parse(Regex.Match(run.Do("tap " + open), @"pickerYear: (\d+)").Groups[1].Value);
            run.Do("pick pickerYear " + (100 + pc.GetYear(date) - year));
            // The month and day pickers are zero-based: Persian month 1 is index 0 and day 15 is
            // index 14.
            run.Do("pick pickerMonth " + (pc.GetMonth(date) - 1));
            run.Do("pick pickerDay " + (pc.GetDayOfMonth(date) - 1));
            return run.Do("tap btnOk");
        }

        /// <summary>
        /// Adds an unread, untrashed copy of message 1 in folder 1 for the given user id; the
        /// dashboards' message button shows the unread count under its caption.
        /// </summary>
        static void Unread(AppRun r, int id, string user) =>
            r.Add("Pub_MessageUser", $"{{\"MessageUser_ID\": {id}, \"MessageUser_Message_Ref\": 1, \"MessageUser_UserID\": \"{user}\", \"MessageUser_Folder\": 1, \"MessageUser_IsRead\": false, \"MessageUser_Trash\": false}}");

        [Fact]
        public void AdminDashboardShowsTheCompanyAndUnreadCountAndOpensReportsMessagesAndRequests()
        {
            // The unread row goes to the id the admin login uses, so the count of 2 asserted below
            // includes it.
            using var run = new AppRun(r => Unread(r, 9, "7d1c2f3e-5a6b-4c7d-8e9f-000000000004"));
            var screen = run.Login("admin");
            Assert.Contains("lblCompanyName: آموزشگاه زبان نمونه", screen);
            Assert.Contains("btnMessage: پیام ها\n2\n", screen);
            // Each button opens its page, and back returns to the dashboard before the next tap.
            Assert.Contains("== Solmedex.Admin.AllBranchReport", run.Do("tap btnAllBranch"));
            run.Do("back");
            Assert.Contains("== Solmedex.Admin.BranchListPage", run.Do("tap btnOneBranch"));
            run.Do("back");
            Assert.Contains("== Solmedex.Admin.AttendReportPage", run.Do("tap btnEnExReport"));
            run.Do("back");
            Assert.Contains("== Solmedex.Messaging.InboxPage", run.Do("tap btnMessage"));
            run.Do("back");
            Assert.Contains("== Solmedex.Requests.RequestListPage", run.Do("tap btnRequest"));
        }

        [Fact]
        public void AdminLoginStopsWhenTheAdminModuleIsOff()
        {
            // Turns the Admin entry of the server's Modules object off before login, so the app
            // alerts and stays on the Login page.
            using var run = new AppRun(r => ((JsonObject)r.Server.Values["Modules"])["Admin"] = "0");
            var screen = run.Login("admin");
            Assert.Contains("alert: پیام | ماٰژول مدیریت فعال نمی باشد", screen);
            Assert.Contains("== Solmedex.Login", screen);
        }

        [Fact]
        public void AllBranchReportShowsEveryBranchsFiguresTheWeeksChartAndAnotherDate()
        {
            using var run = new AppRun(Branches);
            run.Login("admin");
            var screen = run.Do("menu گزارش همه شعب");
            // Two branches: the seed's first one and branch 2. The registration, income and
            // new-registration figures cover today only, which here means registration 2 and
            // payment 3.
            Assert.Contains("lblBranchCount: 2", screen);
            Assert.Contains("lblStudentCount: 2", screen);
            Assert.Contains("lblRegCount: 1", screen);
            Assert.Contains("lblIncome: 3,000,000 ریال", screen);
            Assert.Contains("lblNewRegCount: 1", screen);
            // Counts run from six days ago to today, oldest first. Registration 3, at day -3,
            // lands at index 3, and registration 2, today, at index 6.
            Assert.Contains(Chart(0, 0, 0, 1, 0, 0, 1), screen);

            // Moving the date to three days ago swaps in registration 3 and payment 4. Student 1
            // was registered before, so the new-registration count drops to 0.
            screen = PickDate(run, "تاریخ:", DateTime.Today.AddDays(-3));
            Assert.Contains("entDate: " + GlobalFunctions.PersianDate(DateTime.Today.AddDays(-3)), screen);
            Assert.Contains("lblRegCount: 1", screen);
            Assert.Contains("lblIncome: 1,500,000 ریال", screen);
            Assert.Contains("lblNewRegCount: 0", screen);
            // Opening the picker again and cancelling keeps the figures of the last chosen date.
            run.Do("tap تاریخ:");
            Assert.Contains("lblIncome: 1,500,000 ریال", run.Do("tap btnCancel"));
        }

        [Fact]
        public void BranchListOpensABranchsReportWithItsFiguresAndChart()
        {
            using var run = new AppRun(Branches);
            run.Login("admin");
            var screen = run.Do("menu گزارش هر شعبه");
            Assert.Contains("BranchListView[0]: شعبه مرکزی", screen);
            Assert.Contains("BranchListView[1]: شعبه غرب", screen);
            // Index 1 is branch 2, whose report counts only student 5 and today's payment.
            // Registration 3 is in branch 1, so this chart shows only today's registration.
            screen = run.Do("select BranchListView 1");
            Assert.Contains("== Solmedex.Admin.BranchReportPage", screen);
            Assert.Contains("ReportListView[0]: تعداد دانشپذیران: 1 | تعداد اساتید: 0 | تعداد دوره ها: 0 | تعداد تماس ها: 0 | ثبت نام جدید: 1 | درآمد: 3,000,000", screen);
            Assert.Contains(Chart(0, 0, 0, 0, 0, 0, 1), screen);
        }

        [Fact]
        public void AttendReportListsABranchsRecordsOfThePersonChosenBetweenTwoDates()
        {
            // Seeds an exit (type 1) at 17:00 yesterday for customer 3 in branch 1. The report
            // lists it first, ahead of the 08:05 entry for today.
            using var run = new AppRun(r => r.Add("App_Attendance",
                "{\"Attendance_ID\": 3, \"Attendance_Customer_Ref\": 3, \"Attendance_Branch_Ref\": 1, \"Attendance_Date\": \"" + Day(-1) + "\", \"Attendance_Time\": \"17:00\", \"Attendance_Type\": 1}"));
            run.Login("admin");
            run.Do("menu گزارش ورود و خروج");
            run.Do("pick pickerBranch 0");
            // Once a branch is picked, opening the person list shows that branch's people; the
            // keyword search then narrows the list to one row.
            Assert.Contains("PersonelListView[3]: مدیر | سیستم", run.Do("tap stackPersonel"));
            run.Do("type entKeyword کریمی");
            var screen = run.Do("tap جستجو");
            Assert.Contains("PersonelListView[0]: حسن | کریمی | 3234567890", screen);
            Assert.DoesNotContain("PersonelListView[1]", screen);
            Assert.Contains("entPersonel: حسن کریمی", run.Do("select PersonelListView 0"));
            // Sets the start date to yesterday, so both yesterday's exit and today's entry fall
            // inside the range.
            PickDate(run, "stackBDate", DateTime.Today.AddDays(-1));
            screen = run.Do("tap btnReport");
            Assert.Contains("btnReport: مشاهده فیلتر", screen);
            Assert.Contains("AttendListView[0]: حسن | کریمی | " + DateTime.Today.AddDays(-1).PersianDate() + " | خروج | 17:00", screen);
            Assert.Contains("AttendListView[1]: حسن | کریمی | " + DateTime.Today.PersianDate() + " | ورود | 08:05", screen);
            Assert.DoesNotContain("AttendListView[2]", screen);
        }

        [Fact]
        public void AttendReportAsksForABranchKeepsThePersonOnCancelAndSaysWhenNothingIsFound()
        {
            using var run = new AppRun();
            run.Login("admin");
            run.Do("tap btnEnExReport");
            // The report button and the person field both need a branch first, and answer yes
            // dismisses each alert.
            Assert.Contains("alert: پیام | لطفا شعبه را انتخاب نمایید", run.Do("tap btnReport"));
            run.Do("answer yes");
            Assert.Contains("alert: پیام | لطفا شعبه را انتخاب نمایید", run.Do("tap stackPersonel"));
            run.Do("answer yes");
            run.Do("pick pickerBranch 0");
            run.Do("tap stackPersonel");
            run.Do("select PersonelListView 2");
            run.Do("tap stackPersonel");
            // Reopening the list and cancelling keeps the person chosen before.
            Assert.Contains("entPersonel: حسن کریمی", run.Do("tap انصراف"));
            // Sets the end date to yesterday; the search then finds nothing, so an alert appears
            // and, after it, the list's empty text.
            PickDate(run, "stackEDate", DateTime.Today.AddDays(-1));
            var screen = run.Do("tap btnReport");
            Assert.Contains("alert: پیام | موردی یافت نشد", screen);
            Assert.Contains("btnReport: مشاهده گزارش", screen);
            Assert.Contains("\nموردی یافت نشد\n", run.Do("answer yes"));
            // From here the SelectAllBranchCustomer call answers 401. Opening the person list then
            // leads back to Login without an unhandled error.
            run.Fail("SelectAllBranchCustomer", 401);
            screen = run.Do("tap stackPersonel");
            Assert.DoesNotContain("UNHANDLED", screen);
            Assert.Contains("== Solmedex.Login", screen);
        }

        [Fact]
        public void StaffDashboardShowsNamePhotoAndUnreadCountAndOpensSalaryCheckInMessagesAndRequests()
        {
            using var run = new AppRun(r =>
            {
                // Gives staff customer 3 a picture and Latin first and last names. The picture URL
                // is the server's Url plus /Files/ and the file name.
                var staff = r.Row("Pub_Customer", c => Db.Num(c["Customer_ID"]) == 3);
                staff["Customer_Picture"] = "staff3.jpg";
                staff["Customer_LFName"] = "Hasan";
                staff["Customer_LLName"] = "Karimi";
                Unread(r, 9, "7d1c2f3e-5a6b-4c7d-8e9f-000000000003");
            });
            var screen = run.Login("3234567890");
            Assert.Contains("btnMessage: پیام ها\n2\n", screen);
            Assert.Contains("CustomerPic: " + run.Server.Url + "/Files/staff3.jpg", screen);
            Assert.Contains("lblCustomerName: حسن کریمی", screen);
            Assert.Contains("lblCustomerLName: Hasan Karimi", screen);
            Assert.Contains("== Solmedex.Teacher.PaymentsPage", run.Do("tap btnSalary"));
            run.Do("back");
            Assert.Contains("== Solmedex.Views.GPSAttendPage", run.Do("tap btnCheckIn"));
            run.Do("back");
            Assert.Contains("== Solmedex.Messaging.InboxPage", run.Do("tap btnMessage"));
            run.Do("back");
            Assert.Contains("== Solmedex.Requests.RequestListPage", run.Do("tap btnRequest"));
        }

        [Fact]
        public void StaffWhoMayNotEditTheProfileTapsThePhotoAndNameInVain()
        {
            // With PersonelCanEditProfile off, tapping the photo or the name leaves the
            // dashboard's detail page in place.
            using var run = new AppRun(r => r.Server.Values["PersonelCanEditProfile"] = "0");
            run.Login("3234567890");
            Assert.Contains("== Solmedex.Staff.StaffMDPageDetail", run.Do("tap CustomerPic"));
            Assert.Contains("== Solmedex.Staff.StaffMDPageDetail", run.Do("tap lblCustomerName"));
        }

        [Fact]
        public void CheckInRecordsEntryAndExitAndTheRecordsTabListsTheChosenDay()
        {
            using var run = new AppRun(r => r.Add("App_Attendance",
                "{\"Attendance_ID\": 3, \"Attendance_Customer_Ref\": 3, \"Attendance_Branch_Ref\": 1, \"Attendance_Date\": \"" + Day(-1) + "\", \"Attendance_Time\": \"17:00\", \"Attendance_Type\": 1}"));
            run.Login("3234567890");
            run.Do("menu ثبت ورود و خروج");
            // Each tap writes a new App_Attendance row for customer 3: first an entry of type 0,
            // then an exit of type 1, both in branch 1.
            Assert.Contains("toast: ورود شما ثبت شد", run.Do("tap ثبت ورود"));
            Assert.Contains("toast: خروج شما ثبت شد", run.Do("tap ثبت خروج"));
            // IDs above 3 leave out the row seeded with ID 3, so the list holds only the two rows
            // the taps wrote.
            var mine = run.Table("App_Attendance").Where(a => Db.Num(a["Attendance_Customer_Ref"]) == 3 && Db.Num(a["Attendance_ID"]) > 3).ToList();
            Assert.Equal(new[] { "0", "1" }, mine.Select(a => Db.Text(a["Attendance_Type"])));
            Assert.All(mine, a => Assert.Equal("1", Db.Text(a["Attendance_Branch_Ref"])));

            // The records tab lists today's rows: the 08:05 entry, then the two new rows with the
            // times the server stored.
            var screen = run.Do("tab سوابق ورود و خروج");
            Assert.Contains("AttendListView[0]: ورود | 08:05", screen);
            Assert.Contains("AttendListView[1]: ورود | " + Db.Text(mine[0]["Attendance_Time"]), screen);
            Assert.Contains("AttendListView[2]: خروج | " + Db.Text(mine[1]["Attendance_Time"]), screen);
            // Yesterday holds only the seeded 17:00 exit. Two days ago holds none, so the list is
            // empty and shows its empty text.
            screen = PickDate(run, "stackDate", DateTime.Today.AddDays(-1));
            Assert.Contains("AttendListView[0]: خروج | 17:00", screen);
            Assert.DoesNotContain("AttendListView[1]", screen);
            screen = PickDate(run, "stackDate", DateTime.Today.AddDays(-2));
            Assert.DoesNotContain("AttendListView[0]", screen);
            Assert.Contains("\nموردی یافت نشد\n", screen);
        }
    }
}
