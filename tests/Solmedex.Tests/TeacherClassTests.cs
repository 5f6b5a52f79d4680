/*
 * Drives the teacher's class screens through AppRun. Each test builds a run from the shared data,
 * optionally adding rows with SecondStudent or EndedClass, and signs in through Teacher. It then
 * sends text commands with Do and asserts on the screen text each command returns. Alerts are
 * cleared with "answer" before the next step. Results are checked on screen and in the server
 * tables read through Table and Row. Fail is called just before a step whose error toast is then
 * asserted.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using Solmedex.Server;
using Xunit;

namespace Solmedex.Tests
{
    // The teacher's classes, attendance, session confirmation, exam scores and exam sessions.
    public class TeacherClassTests
    {
        // A second student in class 1 (the first is in the shared data).
        static void SecondStudent(AppRun r) => r.Add("Registration", @"{""Registration_ID"": 2, ""Registration_Class_Ref"": 1,
            ""Registration_Student_Ref"": 5, ""Registration_Canceled"": false, ""Student_FName"": ""سارا"", ""Student_LName"": ""محمدی"", ""Student_Code"": ""S-2""}");

        // An ended class of another department and term, with a session of yesterday.
        static void EndedClass(AppRun r)
        {
            // Department 2 and term 2 give the department and term pickers a second entry, so the
            // class list can be filtered down to the added class alone.
            r.Add("Pub_Department", @"{""Department_ID"": 2, ""Department_Company_Ref"": 1, ""Department_Branch_Ref"": 1, ""Department_Name"": ""زبان آلمانی""}");
            r.Add("Edu_Term", @"{""Term_ID"": 2, ""Term_Company_Ref"": 1, ""Term_Branch_Ref"": 1, ""Term_Department_Ref"": 2, ""Term_Name"": ""ترم پاییز""}");
            // Status 2 with IsOpen false is what the attendance test expects to be refused as
            // ended. Teacher ref 2 puts the class in the signed-in teacher's list, where it sorts
            // to index 2.
            r.Add("Classes", @"{""Class_ID"": 3, ""Class_Branch_Ref"": 1, ""Class_Department_Ref"": 2, ""Class_Term_Ref"": 2, ""Class_Status"": 2, ""IsOpen"": false,
                ""Class_Title"": ""آلمانی ۱"", ""Course_Name"": ""آلمانی مقدماتی"", ""Term_Name"": ""ترم پاییز"", ""ClassTeacherRel_Teacher_Ref"": 2}");
            // The date is computed from today at run time in the sortable "s" format, so the
            // session is always one day in the past, whatever day the tests run.
            r.Add("ClassSessions", @"{""ClassSessions_ID"": 4, ""ClassSessions_Class_Ref"": 3, ""ClassSessions_No"": 1,
                ""ClassSessions_Date"": """ + DateTime.Today.AddDays(-1).ToString("s") + @""", ""ClassSessions_TeacherConfirmed"": false}");
        }

        /// <summary>
        /// Extra rows are handed to the AppRun constructor ahead of Login. Every test here signs in
        /// with the same teacher username.
        /// </summary>
        static AppRun Teacher(Action<AppRun> arrange = null)
        {
            var run = new AppRun(arrange);
            run.Login("2234567890");
            return run;
        }

        /// <summary>
        /// Filters narrow the list step by step. Department 2 leaves only the added class at index
        /// 0 and resets the term picker. Department 1 with term 1 gives the two shared classes.
        /// Status 2 keeps one of them, status 3 keeps none and shows the empty message, and status
        /// 0 lifts the status filter again.
        /// </summary>
        [Fact]
        public void MyClassesFilterByDepartmentTermAndStatusAndOpenAClass()
        {
            using var run = Teacher(EndedClass);
            var screen = run.Do("menu کلاس های من");
            Assert.Contains("ClassesListView[2]: آلمانی مقدماتی | آلمانی ۱ | ترم: ترم پاییز", screen);
            screen = run.Do("pick pickerDepartment 2");
            Assert.Contains("pickerTerm: همه", screen);
            Assert.Contains("ClassesListView[0]: آلمانی مقدماتی", screen);
            Assert.DoesNotContain("ClassesListView[1]", screen);
            run.Do("pick pickerDepartment 1");
            Assert.Contains("ClassesListView[1]: مکالمه پیشرفته", run.Do("pick pickerTerm 1"));
            screen = run.Do("pick pickerStatus 2");
            Assert.Contains("ClassesListView[0]: مکالمه پیشرفته", screen);
            Assert.DoesNotContain("ClassesListView[1]", screen);
            screen = run.Do("pick pickerStatus 3");
            Assert.Contains("موردی یافت نشد", screen);
            Assert.DoesNotContain("ClassesListView[0]", screen);
            run.Do("pick pickerStatus 0");
            // With the filters back on department 1 and term 1, row 1 is the class whose id is 2,
            // so the detail page must show that id.
            screen = run.Do("tap lblClassID 1");
            Assert.Contains("== Solmedex.Teacher.ClassDetailPage", screen);
            Assert.Contains("lblClassID: 2", screen);
        }

        /// <summary>
        /// The detail page is opened two ways. Tapping a class opens its first tab, while btnAttend
        /// lands directly on the sessions tab.
        /// </summary>
        [Fact]
        public void OneClassShowsItsDetailsTimetableSessionsAndRoster()
        {
            using var run = Teacher(SecondStudent);
            run.Do("menu کلاس های من");
            var screen = run.Do("tap lblClassID 0");
            Assert.Contains("tabs: [مشخصات] / زمانبندی / جلسات / دانشپذیران", screen);
            Assert.Contains("lblCourseName: مکالمه مقدماتی", screen);
            Assert.Contains("lblDepartment_Name: زبان انگلیسی", screen);
            Assert.Contains("lblClass_SessionCount: 15", screen);
            // The homeworks button leaves the detail page, so back must return to it before
            // btnAttend can be tapped.
            Assert.Contains("== Solmedex.Teacher.HomeworksPage", run.Do("tap تکالیف"));
            run.Do("back");
            screen = run.Do("tap btnAttend");
            Assert.Contains("tabs: مشخصات / زمانبندی / [جلسات] / دانشپذیران", screen);
            Assert.Contains("SessionsListView[1]: جلسه 2", screen);
            screen = run.Do("tab زمانبندی");
            Assert.Contains("ClassTimeListView[0]: شنبه | از ساعت: 10:00 | تا ساعت: 11:30", screen);
            Assert.Contains("ClassTimeListView[1]: دوشنبه", screen);
            screen = run.Do("tab دانشپذیران");
            Assert.Contains("StudentsListView[0]: علی | رضایی | کد: S-1", screen);
            Assert.Contains("StudentsListView[1]: سارا | محمدی | کد: S-2", screen);
        }

        /// <summary>
        /// Save is refused while any row still shows status 0. Once both rows are set, the confirm
        /// alert must be answered yes before anything is written.
        /// </summary>
        [Fact]
        public void TodaysSessionTakesAttendanceOnceEveryStudentIsMarkedAndShowsItAgain()
        {
            using var run = Teacher(SecondStudent);
            Assert.Contains("SessionsListView[0]: جلسه 2", run.Do("menu جلسات امروز"));
            var screen = run.Do("select SessionsListView 0");
            Assert.Contains("AttendanceListView[1]: سارا | محمدی | وضعیت: 0", screen);
            run.Do("tap وضعیت: 0 0");
            Assert.Contains("alert: خطا | لطفا وضعیت همه دانشپذیران را مشخص نمایید", run.Do("tap btnSave"));
            run.Do("answer تایید");
            run.Do("tap وضعیت: 0 1");
            run.Do("tap وضعیت: 1 1");
            Assert.Contains("alert: اخطار | آیا مطمئن هستید؟", run.Do("tap btnSave"));
            Assert.Contains("alert: پیام | حضور و غیاب با موفقیت ثبت شد", run.Do("answer yes"));
            // Rows are reduced to "registration:status" strings and sorted, so the check holds
            // whatever order the table keeps them in. Registration 1 must end with status 1 and
            // registration 2 with status 2.
            var marks = run.Table("Edu_Attendance").OfType<JsonObject>().Where(a => (long)a["Attendance_ClassSessions_Ref"] == 2)
                .Select(a => (long)a["Attendance_Registration_Ref"] + ":" + (long)a["Attendance_Status"]);
            Assert.Equal(new[] { "1:1", "2:2" }, marks.OrderBy(m => m));
            run.Do("answer تایید");
            run.Do("back");
            // Opening the session again must read the stored marks back rather than start every
            // row from 0.
            screen = run.Do("select SessionsListView 0");
            Assert.Contains("AttendanceListView[0]: علی | رضایی | وضعیت: 1", screen);
            Assert.Contains("AttendanceListView[1]: سارا | محمدی | وضعیت: 2", screen);
            run.Do("back");
            // With the attendance list load failing, the page shows a toast. A later save must
            // neither throw (no UNHANDLED in the screen text) nor raise any alert.
            run.Fail("SelectAttendanceList", 500);
            Assert.Contains("toast: متاسفانه خطایی رخ داده است", run.Do("select SessionsListView 0"));
            screen = run.Do("tap btnSave");
            Assert.DoesNotContain("UNHANDLED", screen);
            Assert.DoesNotContain("alert:", screen);
        }

        /// <summary>
        /// Uses the class at index 2, which EndedClass marks as ended, and the class at index 1,
        /// whose first session the refusals show to lie after today.
        /// </summary>
        [Fact]
        public void AttendanceIsRefusedForAnEndedClassAndForADateAfterToday()
        {
            using var run = Teacher(EndedClass);
            run.Do("menu کلاس های من");
            run.Do("tap lblClassID 2");
            run.Do("tab جلسات");
            var screen = run.Do("select SessionsListView 0");
            Assert.Contains("alert: پیام | این کلاس خاتمه یافته است و امکان حضور و غیاب مقدور نیست", screen);
            // Answering the ended-class alert keeps the session page open instead of leaving it.
            Assert.Contains("== Solmedex.Teacher.ClassSessionPage", run.Do("answer تایید"));
            run.Do("back");
            run.Do("tap lblClassID 1");
            run.Do("tab جلسات");
            screen = run.Do("select SessionsListView 0");
            Assert.Contains("toast: شما مجاز به ثبت در تاریخ جاری و قبل از آن می باشید", screen);
            Assert.Contains("alert: خطا | شما مجاز به ثبت حضور و غیاب در تاریخ جاری و قبل از آن می باشید", run.Do("tap btnSave"));
        }

        /// <summary>
        /// The second tap starts from a confirmed session and answers no, which clears the flag. So
        /// the alert's answer is written to ClassSessions, rather than the flag simply being
        /// flipped.
        /// </summary>
        [Fact]
        public void ConfirmingASessionSendsTheAnswerOfItsAlert()
        {
            using var run = Teacher();
            run.Do("menu جلسات امروز");
            Assert.Contains("chkConfirmed: off", run.Do("select SessionsListView 0"));
            Assert.Contains("alert: اخطار | آیا برگزاری جلسه را تایید می نمایید؟ | بله / خیر", run.Do("tap btnConfirm"));
            Assert.Contains("chkConfirmed: on", run.Do("answer yes"));
            Assert.True((bool)run.Row("ClassSessions", s => (long)s["ClassSessions_ID"] == 2)["ClassSessions_TeacherConfirmed"]);
            run.Do("tap btnConfirm");
            Assert.Contains("chkConfirmed: off", run.Do("answer no"));
            Assert.False((bool)run.Row("ClassSessions", s => (long)s["ClassSessions_ID"] == 2)["ClassSessions_TeacherConfirmed"]);
        }

        [Fact]
        public void ScoresTypedAreSavedShownAgainAndDeleted()
        {
            using var run = Teacher(SecondStudent);
            run.Do("menu کلاس های من");
            run.Do("tap lblClassID 0");
            var screen = run.Do("tap btnScores");
            // Before anything is typed, the first student's total from the shared data shows 82.
            Assert.Contains("pickerExams: میان ترم", screen);
            Assert.Contains("ScoresListView[0.2]: جمع | از 100 | 82", screen);
            Assert.Contains("ScoresListView[1]: سارا | محمدی", screen);
            run.Do("type entScore 1.0 45");
            // Typing 37/5 uses a slash as the decimal mark and is stored as 37.5. Together with 45
            // this makes the total row (exam score 3) equal 82.5, saved against exam session 1.
            run.Do("type entScore 1.1 37/5");
            run.Do("tap btnSave");
            Assert.Contains("alert: پیام | نمرات با موفقیت ثبت شد", run.Do("answer yes"));
            var saved = run.Table("Edu_Score").OfType<JsonObject>().Where(s => (long)s["Score_Registration_Ref"] == 2)
                .Select(s => (long)s["Score_ExamScore_Ref"] + ":" + (double)s["Score_Score"] + ":" + (long)s["Score_ExamSession_Ref"]);
            Assert.Equal(new[] { "1:45:1", "2:37.5:1", "3:82.5:1" }, saved.OrderBy(s => s));
            run.Do("answer تایید");
            run.Do("back");
            // Reopening the page reads the saved marks back. Deleting then clears every score, so
            // the totals show 0 and Edu_Score ends empty, including the first student's rows from
            // the shared data.
            screen = run.Do("tap btnScores");
            Assert.Contains("ScoresListView[1.0]: شفاهی | از 50 | 45", screen);
            Assert.Contains("ScoresListView[1.2]: جمع | از 100 | 82.5", screen);
            Assert.Contains("alert: اخطار | آیا مطمئن هستید؟", run.Do("tap btnDelete"));
            screen = run.Do("answer yes");
            Assert.Contains("ScoresListView[0.0]: شفاهی | از 50 | 0", screen);
            Assert.Contains("ScoresListView[1.2]: جمع | از 100 | 0", screen);
            Assert.Empty(run.Table("Edu_Score"));
        }

        [Fact]
        public void AScoreThatIsNoNumberOrAboveItsTopIsRefused()
        {
            using var run = Teacher();
            run.Do("menu کلاس های من");
            run.Do("tap lblClassID 0");
            run.Do("tap btnScores");
            // The bad text is appended to the error message. Typing 51 breaks the cap of 50 shown
            // on the written row, and after the alert that field reads 0 again.
            Assert.Contains("alert: خطا | نمره را صحیح وارد نمایید4x", run.Do("type entScore 0.0 4x"));
            run.Do("answer تایید");
            Assert.Contains("alert: خطا | سقف نمره رعایت نشده است", run.Do("type entScore 0.1 51"));
            Assert.Contains("ScoresListView[0.1]: کتبی | از 50 | 0", run.Do("answer تایید"));
        }

        /// <summary>
        /// The form checks its fields in order (exam type, then date, then start time), each with
        /// its own alert.
        /// </summary>
        [Fact]
        public void AnExamSessionIsAddedAfterItsMissingFieldsAndEdited()
        {
            using var run = Teacher();
            run.Do("menu کلاس های من");
            run.Do("tap lblClassID 0");
            run.Do("tap btnScores");
            Assert.Contains("== Solmedex.Views.ManageExamSession", run.Do("tap جلسه جدید"));
            Assert.Contains("alert: خطا | نوع آزمون را انتخاب نمایید", run.Do("tap ثبت"));
            run.Do("answer تایید");
            run.Do("pick pickerExamType 1");
            Assert.Contains("alert: خطا | تاریخ را وارد نمایید", run.Do("tap ثبت"));
            run.Do("answer تایید");
            // Picker indexes are zero-based, so month 8 and day 9 give month 09 and day 10. The
            // year stays the current Persian year.
            Assert.Contains("== Solmedex.Views.MyDatePicker", run.Do("tap stackDate"));
            run.Do("pick pickerMonth 8");
            run.Do("pick pickerDay 9");
            var year = new PersianCalendar().GetYear(DateTime.Today);
            Assert.Contains($"entDate: {year}/09/10", run.Do("tap btnOk"));
            Assert.Contains("alert: خطا | زمان شروع را وارد نمایید", run.Do("tap ثبت"));
            run.Do("answer تایید");
            // Four typed digits are shown as HH:mm, so 0930 becomes 09:30.
            Assert.Contains("entTime: 09:30", run.Do("type entTime 0930"));
            run.Do("toggle switchIsFinal");
            Assert.Contains("alert: پیام | جلسه با موفقیت ثبت شد", run.Do("tap ثبت"));
            run.Do("answer تایید");
            // The new session takes id 2. Exam type picker index 1 is stored as exam ref 2, and
            // the toggled switch sets ExamSession_Final.
            var added = run.Row("Edu_ExamSession", s => (long)s["ExamSession_ID"] == 2);
            Assert.Equal(1, Db.Num(added["ExamSession_Class_Ref"]));
            Assert.Equal(2, Db.Num(added["ExamSession_Exam_Ref"]));
            Assert.True((bool)added["ExamSession_Final"]);
            Assert.Equal($"{year}/09/10", (string)added["ExamSession_FaDate"]);
            Assert.EndsWith("T09:30:00", (string)added["ExamSession_Date"]);
            Assert.Contains("pickerExams: تعیین سطح", run.Do("pick pickerExams 1"));
            // Editing writes to the same row: its time changes to 11:45 and the table still holds
            // two sessions.
            Assert.Contains("entTime: 09:30", run.Do("tap ویرایش جلسه"));
            run.Do("type entTime 1145");
            Assert.Contains("alert: پیام | جلسه با موفقیت ذخیره شد", run.Do("tap ثبت"));
            run.Do("answer تایید");
            Assert.EndsWith("T11:45:00", (string)run.Row("Edu_ExamSession", s => (long)s["ExamSession_ID"] == 2)["ExamSession_Date"]);
            Assert.Equal(2, run.Table("Edu_ExamSession").Count);
            run.Do("back");
            run.Do("back");
            // The class at index 1 has no exam session, so the picker shows a placeholder. Its
            // edit button must not throw and must leave the score page open.
            run.Do("tap lblClassID 1");
            Assert.Contains("pickerExams: [جلسه آزمون]", run.Do("tap btnScores"));
            var screen = run.Do("tap ویرایش جلسه");
            Assert.DoesNotContain("UNHANDLED", screen);
            Assert.Contains("== Solmedex.Teacher.EnterScorePage", screen);
        }
    }
}
