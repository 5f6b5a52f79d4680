/*
 * Drives the student's record screens through AppRun. Each test hands an optional arrange step,
 * which edits the server's tables, to a new run and logs in as "1234567890". It then sends text
 * commands such as "menu", "tap", "tab", "select", "answer" and "back", and asserts on the screen
 * text each command returns. Server rows are read back to check what a screen action stored.
 * SecondClass adds a second registration copied from registration 1, Session reads whether one
 * class session is confirmed by the student, and tables cleared while a run is live are cleared
 * under run.Server.Sync.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Solmedex.Tests
{
    // The student's classes and their record: the registration's tabs, its PDF, the class sessions,
    // attendance, tuition and scores, from the student menu.
    public class StudentRecordTests
    {
        // A second registration of the student, in class 2, made from the first.
        static void SecondClass(AppRun r, Action<JsonObject> change = null)
        {
            // DeepClone makes the new row independent, so editing it leaves registration 1
            // unchanged. Setting the ID, Class_ID and class ref together to 2 makes the copy a
            // registration of class 2 rather than a second row for class 1.
            var reg = r.Row("Registration", x => (int)x["Registration_ID"] == 1).DeepClone().AsObject();
            foreach (var k in new[] { "Registration_ID", "Class_ID", "Registration_Class_Ref" }) reg[k] = 2;
            reg["Course_Name"] = "مکالمه پیشرفته";
            reg["Class_Title"] = "مکالمه پیشرفته - گروه ب";
            // The change runs before the row is added, so a caller's edit, such as Registration_Ok
            // false, is already in place when the app first reads the table.
            change?.Invoke(reg);
            r.Table("Registration").Add(reg);
        }

        static AppRun Student(Action<AppRun> arrange = null)
        {
            // The arrange step goes to AppRun before Login, so the data it sets up exists when the
            // student's first screen loads.
            var run = new AppRun(arrange);
            run.Login("1234567890");
            return run;
        }

        /// <summary>
        /// Finds the ClassSessions row by ID and casts its ClassSessions_StudentConfirmed field to
        /// bool; the tests use it to check what answering the confirm alert stored.
        /// </summary>
        static bool Session(AppRun run, int id) => (bool)run.Row("ClassSessions", s => (int)s["ClassSessions_ID"] == id)["ClassSessions_StudentConfirmed"];

        [Fact]
        public void MyClassesListsTheRegistrationsAndOpensOneWithItsTabs()
        {
            using var run = Student(r => SecondClass(r));
            var screen = run.Do("menu کلاس های من");
            // Row 0 is registration 1 and row 1 the copy made by SecondClass; each row starts with
            // the registration ID.
            Assert.Contains("ClassesListView[0]: 1 | مکالمه مقدماتی | مکالمه مقدماتی - گروه الف | ترم بهار | مریم احمدی", screen);
            Assert.Contains("ClassesListView[1]: 2 | مکالمه پیشرفته | مکالمه پیشرفته - گروه ب", screen);

            screen = run.Do("tap lblRegistrationID 0");
            Assert.Contains("tabs: [اطلاعات ثبت نام] / زمان کلاس / شهریه / نمرات / حضور و غیاب", screen);
            Assert.Contains("lblCourseName: مکالمه مقدماتی", screen);
            Assert.Contains("lblRegistration_Ok: تایید شده", screen);
            Assert.Contains("lblRegistration_Condition: نامشخص", screen);
            screen = run.Do("tab زمان کلاس");
            Assert.Contains("ClassTimeListView[0]: شنبه | از ساعت 10:00 | تا ساعت 11:30 | کلاس ۱", screen);
            Assert.Contains("ClassTimeListView[1]: دوشنبه", screen);
            screen = run.Do("tab شهریه");
            Assert.Contains("1,000,000", screen);
            Assert.Contains("PaymentsListView[0]: ", screen);
            Assert.Contains("ScoresListView[2]: جمع | نمره شما: 82", run.Do("tab نمرات"));
            Assert.Contains("AttendListView[0]: جلسه 1 | ", run.Do("tab حضور و غیاب"));
        }

        [Fact]
        public void EachListSaysWhenItIsEmpty()
        {
            using var run = Student(r =>
            {
                // Clearing these five tables before login leaves registration 1 in place but every
                // list under it empty, so each tab must show its own empty text.
                foreach (var t in new[] { "ClassTimes", "CashPaymentCredit", "Edu_Score", "Edu_Attendance", "ClassSessions" }) r.Table(t).Clear();
            });
            run.Do("menu کلاس های من");
            run.Do("tap lblRegistrationID 0");
            Assert.Contains("موردی یافت نشد", run.Do("tab زمان کلاس"));
            Assert.Contains("پرداختی یافت نشد", run.Do("tab شهریه"));
            Assert.Contains("نمره ای ثبت نشده است", run.Do("tab نمرات"));
            // For the attendance tab the check is only that no row is listed.
            Assert.DoesNotContain("AttendListView[", run.Do("tab حضور و غیاب"));
            run.Do("tab اطلاعات ثبت نام");
            Assert.Contains("موردی یافت نشد", run.Do("tap btnSession"));

            // With the registrations gone, each of the four student menus must show the empty text
            // and no class row. The clear is done under the server's Sync lock because the server
            // is already running.
            lock (run.Server.Sync) run.Table("Registration").Clear();
            foreach (var menu in new[] { "کلاس های من", "حضور و غیاب", "شهریه", "نمرات" })
            {
                var screen = run.Do("menu " + menu);
                Assert.Contains("موردی یافت نشد", screen);
                Assert.DoesNotContain("ClassesListView[", screen);
            }
        }

        [Fact]
        public void TheRegistrationPdfIsDownloadedFromInfoAndFromPayments()
        {
            using var run = Student();
            run.Do("menu کلاس های من");
            run.Do("tap lblRegistrationID 0");
            // The file is named after the registration ID, 1, inside the phone's Download folder.
            var pdf = Path.Combine(run.Phone.Folder, "Download", "1");
            Assert.Contains("btnDownload: دانلود فرم ثبت نام\n", run.Do("tap btnDownload"));
            Assert.StartsWith("%PDF", File.ReadAllText(pdf));

            // Deleting the file and then the registrations makes the second attempt prove that
            // nothing is written: the tuition tab still shows the download text, but no toast
            // appears and no file comes back.
            File.Delete(pdf);
            lock (run.Server.Sync) run.Table("Registration").Clear();
            run.Do("tab شهریه");
            var screen = run.Do("tap دانلود فرم ثبت نام");
            Assert.Contains("\nدانلود فرم ثبت نام\n", screen);
            Assert.DoesNotContain("toast:", screen);
            Assert.False(File.Exists(pdf));
        }

        [Fact]
        public void ASessionIsConfirmedOrDeniedOnlyOnAConfirmedRegistration()
        {
            // The second registration is stored unconfirmed, for the refused case at the end of
            // the test.
            using var run = Student(r => SecondClass(r, reg => reg["Registration_Ok"] = false));
            run.Do("menu کلاس های من");
            run.Do("tap lblRegistrationID 0");
            var screen = run.Do("tap btnSession");
            Assert.Contains("SessionsListView[0]: جلسه 1 | ", screen);
            Assert.Contains("SessionsListView[1]: جلسه 2 | ", screen);
            // Row 1 is session 2; selecting it asks for a yes or a no before anything is stored.
            Assert.Contains("alert: اخطار | آیا برگزاری جلسه 2 را تایید می نمایید؟ | بله / خیر", run.Do("select SessionsListView 1"));
            screen = run.Do("answer yes");
            Assert.Contains("toast: عملیات مورد نظر انجام شد", screen);
            Assert.Contains("SessionsListView[1]: جلسه 2 | ", screen);
            Assert.EndsWith("| \uf00c", screen.Split('\n').First(l => l.StartsWith("SessionsListView[1]")));
            Assert.True(Session(run, 2));
            run.Do("select SessionsListView 0");
            screen = run.Do("answer no");
            Assert.EndsWith("| \uf251", screen.Split('\n').First(l => l.StartsWith("SessionsListView[0]")));
            Assert.False(Session(run, 1));

            run.Do("back");
            run.Do("back");
            run.Do("tap lblRegistrationID 1");
            Assert.Contains("lblRegistration_Ok: تایید نشده", run.Do("show"));
            run.Do("tap btnSession");
            screen = run.Do("select SessionsListView 0");
            // On the unconfirmed registration, selecting a session only gives a toast: no alert
            // opens and session 3 stays unconfirmed.
            Assert.Contains("toast: ثبت نام شما تایید نشده است", screen);
            Assert.DoesNotContain("alert:", screen);
            Assert.False(Session(run, 3));
        }

        [Fact]
        public void MyAttendanceListsTheClassesAndTheMarksOfOne()
        {
            using var run = Student(r =>
            {
                SecondClass(r);
                // An absence mark, status 2, for session 2 of registration 1, listed beside
                // session 1, which shows as present.
                r.Add("Edu_Attendance", "{\"Attendance_ID\":2,\"Attendance_ClassSessions_Ref\":2,\"Attendance_Registration_Ref\":1,\"Attendance_Status\":2,\"Attendance_Description\":\"\"}");
            });
            var screen = run.Do("menu حضور و غیاب");
            Assert.Contains("ClassesListView[0]: مکالمه مقدماتی | مکالمه مقدماتی - گروه الف | ترم بهار | حضور و غیاب", screen);
            Assert.Contains("ClassesListView[1]: مکالمه پیشرفته", screen);
            screen = run.Do("tap حضور و غیاب 0");
            Assert.Contains("== Solmedex.Student.RegAttend", screen);
            // The date is matched by pattern, four digits then two and two, so the test holds
            // whatever day the session falls on.
            Assert.Matches(@"AttendListView\[0\]: جلسه 1 \| \d{4}/\d\d/\d\d \| حاضر", screen);
            Assert.Matches(@"AttendListView\[1\]: جلسه 2 \| \d{4}/\d\d/\d\d \| غایب", screen);
        }

        [Fact]
        public void TuitionShowsWhatIsDueAndPaidAndOffersToPayTheBalance()
        {
            using var run = Student(r =>
            {
                // The second registration is fully paid, 3,000,000 paid and 0 remaining, so its
                // payments page must show no pay button.
                SecondClass(r, reg => { reg["Registration_Paid"] = 3000000; reg["Registration_Remain"] = 0; });
                r.Add("CashPaymentCredit", "{\"Payment_ID\":3,\"Payment_For\":\"reg\",\"Payment_For_Ref\":1,\"Payment_Date\":\"2026-01-05T09:00:00\",\"Payment_Price\":500000,\"PaymentType_Name\":\"آنلاین\",\"Cash_Description\":\"قسط دوم\"}");
            });
            var screen = run.Do("menu شهریه");
            // Each row shows the fee, the paid amount and the remainder: a 3,000,000 fee less
            // 2,000,000 paid leaves 1,000,000.
            Assert.Contains("ClassesListView[0]: 1 | مکالمه مقدماتی | مکالمه مقدماتی - گروه الف | شهریه: 3,000,000 | پرداختی: 2,000,000 | مانده: 1,000,000 | پرداخت ها", screen);
            Assert.Contains("ClassesListView[1]: 2 | مکالمه پیشرفته | مکالمه پیشرفته - گروه ب | شهریه: 3,000,000 | پرداختی: 3,000,000 | مانده: 0", screen);
            screen = run.Do("tap پرداخت ها 0");
            Assert.Contains("== Solmedex.Student.RegPayments", screen);
            Assert.Contains("مانده:\n1,000,000\n", screen);
            Assert.Contains("PaymentsListView[0]: ", screen);
            Assert.Contains("PaymentsListView[1]: 1404/10/15 | 500,000 | آنلاین | قسط دوم", screen);
            // With 1,000,000 still due, the payments page has a pay button, and it opens the
            // credit payment page.
            Assert.Contains("== Solmedex.Student.CreditPaymentPage", run.Do("tap پرداخت"));

            run.Do("back");
            run.Do("back");
            screen = run.Do("tap پرداخت ها 1");
            Assert.Contains("مانده:\n0\n", screen);
            Assert.DoesNotContain("\nپرداخت\n", screen);
        }

        [Fact]
        public void ScoresShowTheChartDataAndThePassStatusOfTheFinalExam()
        {
            using var run = Student(r =>
            {
                SecondClass(r);
                // Registration 1 is marked "P", yet the pass text must appear only once the final
                // exam is picked.
                r.Row("Registration", x => (int)x["Registration_ID"] == 1)["Registration_Condition"] = "P";
                // Exam session 2 is the final one, and scores 4 and 5 give the student 45 oral and
                // 38 written in it.
                r.Add("Edu_ExamSession", "{\"ExamSession_ID\":2,\"ExamSession_Class_Ref\":1,\"ExamSession_Exam_Ref\":2,\"ExamSession_Date\":\"2026-01-10T10:00:00\",\"ExamSession_Final\":true}");
                r.Add("Edu_Score", "{\"Score_ID\":4,\"Score_Registration_Ref\":1,\"Score_Exam_Ref\":2,\"Score_ExamScore_Ref\":1,\"Score_ExamSession_Ref\":2,\"Score_Score\":45}");
                r.Add("Edu_Score", "{\"Score_ID\":5,\"Score_Registration_Ref\":1,\"Score_Exam_Ref\":2,\"Score_ExamScore_Ref\":2,\"Score_ExamSession_Ref\":2,\"Score_Score\":38}");
                // Score 6 belongs to registration 9, another student. It raises the class best in
                // written to 49 while the student's own score stays 38.
                r.Add("Edu_Score", "{\"Score_ID\":6,\"Score_Registration_Ref\":9,\"Score_Exam_Ref\":2,\"Score_ExamScore_Ref\":2,\"Score_ExamSession_Ref\":2,\"Score_Score\":49}");
            });
            var screen = run.Do("menu نمرات");
            Assert.Contains("ClassesListView[0]: 1 | مکالمه مقدماتی | مکالمه مقدماتی - گروه الف | نمره: 0 | نمرات", screen);
            Assert.Contains("ClassesListView[1]: 2 | مکالمه پیشرفته", screen);
            screen = run.Do("tap نمرات 0");
            Assert.Contains("pickerExams: میان ترم", screen);
            Assert.Contains("ScoresListView[0]: شفاهی | نمره شما: 40 | بالاترین نمره کلاس: 40", screen);
            Assert.DoesNotContain("قبول", screen);
            screen = run.Do("pick pickerExams 1");
            Assert.Contains("pickerExams: تعیین سطح", screen);
            Assert.Contains("ScoresListView[0]: شفاهی | نمره شما: 45 | بالاترین نمره کلاس: 45", screen);
            Assert.Contains("ScoresListView[1]: کتبی | نمره شما: 38 | بالاترین نمره کلاس: 49", screen);
            Assert.Contains("\nقبول\n", screen);
            // The chart: the student's scores beside the class's best.
            Assert.Contains("\nمقایسه نمرات با بالاترین نمره کلاس\nOral | Written\n45 | 38\n45 | 49\n", screen);
        }
    }
}
