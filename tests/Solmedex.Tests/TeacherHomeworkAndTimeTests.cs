/*
 * Drives the teacher's homework, online class, availability, salary and profile screens through
 * AppRun. Teacher builds and signs in a run, Do sends one text command and returns the screen, and
 * results are checked on screen and in tables read with Table, Row or the Rows filter. File writes
 * a real file into the phone folder and returns its path, which a "file" command is given before a
 * picker is tapped. Server.Values and Server.Fault change the server's answers mid-test to reach
 * the refusal and network-error branches.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Solmedex.Tests
{
    // The teacher's homework, its files, submissions and feedback, the online classroom, availability
    // ranges and weekly slots, salary and the profile.
    public class TeacherHomeworkAndTimeTests
    {
        /// <summary>
        /// The default username is the teacher's; the staff salary test passes another one.
        /// </summary>
        static AppRun Teacher(Action<AppRun> arrange = null, string user = "2234567890")
        {
            var run = new AppRun(arrange);
            run.Login(user);
            return run;
        }

        // A file of the given name in the phone's folder, for the file and photo pickers.
        static string File(AppRun run, string name)
        {
            // Only the name matters to the tests, because the extension is what the picker
            // refusals and the stored MIME types depend on. The file must still exist on disk.
            var path = Path.Combine(run.Phone.Folder, name);
            System.IO.File.WriteAllText(path, "sample");
            return path;
        }

        /// <summary>
        /// Compares the column as a long, so it suits id and reference columns. Returning an array
        /// lets tests index and count the result.
        /// </summary>
        static JsonObject[] Rows(AppRun run, string table, string column, long value) =>
            run.Table(table).OfType<JsonObject>().Where(r => (long)r[column] == value).ToArray();

        /// <summary>
        /// Gives every homework test the same starting page, the homework list of the first class.
        /// </summary>
        static void OpenHomeworks(AppRun run)
        {
            run.Do("menu کلاس های من");
            run.Do("tap lblClassID 0");
            run.Do("tap تکالیف");
        }

        // The shipped homework has one submission; a second student's, already marked done.
        static void SecondSubmission(AppRun r) => r.Add("Edu_HomeWorkStudent", @"{""HomeWorkStudent_ID"": 2, ""HomeWorkStudent_HomeWork_Ref"": 1,
            ""HomeWorkStudent_Student_Ref"": 5, ""HomeWorkStudent_RegDate"": ""2026-01-02T10:00:00"", ""HomeWorkStudent_Student_Desc"": ""پاسخ من"",
            ""HomeWorkStudent_Teacher_Desc"": """", ""HomeWorkStudent_Done"": 1}");

        /// <summary>
        /// The page opens with time 00:00, and an empty homework text is refused before any date is
        /// asked for.
        /// </summary>
        [Fact]
        public void NewHomeworkIsSavedEditedAndListed()
        {
            using var run = Teacher();
            OpenHomeworks(run);
            var screen = run.Do("tap تکلیف جدید");
            Assert.Contains("== Solmedex.Teacher.NewHomeworkPage \"تلکیف جدید\"", screen);
            Assert.Contains("entTime: 00:00", screen);
            Assert.Contains("alert: خطا | لطفا متن تکلیف را وارد نمایید", run.Do("tap ذخیره"));
            run.Do("answer تایید");
            run.Do("type entHomework تمرین درس چهارم");
            run.Do("tap stackMDate");
            // Year index 101 gives next Persian year, which the test computes as the current year
            // plus one. Month 0 and day 9 give 01/10.
            run.Do("pick pickerYear 101");
            run.Do("pick pickerMonth 0");
            run.Do("pick pickerDay 9");
            var pc = new PersianCalendar();
            var year = pc.GetYear(DateTime.Now) + 1;
            Assert.Contains($"entDate: {year}/01/10", run.Do("tap تایید"));
            run.Do("type entTime 1730");
            Assert.Contains("alert: پیام | تکلیف با موفقیت ثبت شد", run.Do("tap ذخیره"));
            run.Do("answer تایید");
            var saved = Rows(run, "Edu_HomeWork", "HomeWork_Class_Ref", 1).Single(h => (string)h["HomeWork_HomeWork"] == "تمرین درس چهارم");
            // The stored deadline is parsed with the invariant culture and compared with the same
            // Persian date at 17:30 converted by PersianCalendar.
            Assert.Equal(pc.ToDateTime(year, 1, 10, 17, 30, 0, 0), DateTime.Parse((string)saved["HomeWork_Deadline"], CultureInfo.InvariantCulture));
            // The page stays open after saving, so a second save edits the homework. The row
            // object read earlier is checked again, showing that the same row was changed.
            run.Do("type entHomework تمرین درس چهارم و پنجم");
            Assert.Contains("alert: پیام | تکلیف با موفقیت اصلاح شد", run.Do("tap ذخیره"));
            Assert.Equal("تمرین درس چهارم و پنجم", (string)saved["HomeWork_HomeWork"]);
            run.Do("answer تایید");
            // Reopening the page lists the new homework first with its deadline, ahead of the
            // shared homework at index 1.
            Assert.Contains("HomeworkListView[0]: تمرین درس چهارم و پنجم", run.Do("back"));
            run.Do("back");
            screen = run.Do("tap تکالیف");
            Assert.Contains("HomeworkListView[0]: تمرین درس چهارم و پنجم | مهلت: " + year + "/01/10 17:30", screen);
            Assert.Contains("HomeworkListView[1]: تمرین های درس سوم", screen);
            // Edit 1 targets the shared homework, whose text is then shortened.
            run.Do("tap ویرایش 1");
            run.Do("type entHomework تمرین درس سوم");
            run.Do("tap ذخیره");
            run.Do("answer تایید");
            Assert.Contains("HomeworkListView[1]: تمرین درس سوم |", run.Do("back"));
        }

        /// <summary>
        /// Files can be attached only once the homework is saved, clearing the date blocks the
        /// save, and with the Homework module value set to 0 saving is refused.
        /// </summary>
        [Fact]
        public void HomeworkSaveNeedsADateAndTheModuleAndFilesNeedASavedHomework()
        {
            using var run = Teacher();
            OpenHomeworks(run);
            run.Do("tap تکلیف جدید");
            run.Do("type entHomework تمرین");
            Assert.Contains("alert: پیام | ابتدا تکلیف را ثبت نمایید و سپس اقدام به ارسال فایل نمایید", run.Do("tap انتخاب فایل"));
            run.Do("answer تایید");
            run.Do("tap پاک کردن");
            Assert.Contains("alert: خطا | لطفا تاریخ مهلت ارسال را انتخاب نمایید", run.Do("tap ذخیره"));
            run.Do("answer تایید");
            run.Do("back");
            ((JsonObject)run.Server.Values["Modules"])["Homework"] = "0";
            // With the module switched off, the edit must leave the single shared row and its text
            // unchanged.
            run.Do("tap ویرایش 0");
            run.Do("type entHomework متن تازه");
            Assert.Contains("alert: خطا | متاسفانه ماژول تکالیف فعال نمی باشد", run.Do("tap ذخیره"));
            Assert.Single(run.Table("Edu_HomeWork"));
            Assert.StartsWith("تمرین های درس سوم", (string)run.Table("Edu_HomeWork")[0]["HomeWork_HomeWork"]);
        }

        /// <summary>
        /// Upload, naming, preview and delete are checked on the shared homework, which already has
        /// one file.
        /// </summary>
        [Fact]
        public void HomeworkFilesAreAttachedPreviewedAndDeleted()
        {
            using var run = Teacher();
            OpenHomeworks(run);
            run.Do("tap ویرایش 0");
            // An .exe file is refused with a toast and a .txt file is accepted, so the check rests
            // on the extension.
            run.Do("file " + File(run, "virus.exe"));
            Assert.Contains("toast: این فایل با این پسوند مجاز نمی باشد", run.Do("tap انتخاب فایل"));
            run.Do("file " + File(run, "notes.txt"));
            Assert.Contains("alert: پیام | فایل با موفقیت ثبت شد", run.Do("tap انتخاب فایل"));
            run.Do("answer تایید");
            run.Do("tap ارسال تصویر");
            // The photo form checks its name before its image.
            Assert.Contains("alert: خطا | لطفا نام فایل را وارد نمایید", run.Do("tap ارسال"));
            run.Do("answer تایید");
            run.Do("type entName عکس تخته");
            Assert.Contains("alert: خطا | تصویری انتخاب نشده است", run.Do("tap ارسال"));
            run.Do("answer تایید");
            run.Do("file " + File(run, "board.jpg"));
            run.Do("tap انتخاب عکس");
            Assert.Contains("alert: پیام | فایل با موفقیت ارسال شد", run.Do("tap ارسال"));
            var screen = run.Do("answer تایید");
            Assert.Contains("FileListView[0]: برگه تمرین | نمایش | حذف", screen);
            Assert.Contains("FileListView[1]: فایل | نمایش | حذف", screen);
            Assert.Contains("FileListView[2]: عکس تخته | نمایش | حذف", screen);
            // Entry 1 is the uploaded .txt file. Its stored MIME type is text/plain, and its
            // preview URL joins the server address, /Files/ and the stored path.
            var files = Rows(run, "Edu_HomeWorkFile", "HomeWorkFile_HomeWork_Ref", 1);
            Assert.Equal("text/plain", (string)files[1]["HomeWorkFile_MimeType"]);
            screen = run.Do("tap نمایش 1");
            Assert.Contains("lblTitle: فایل", screen);
            Assert.Contains("webview: " + run.Server.Url + "/Files/" + (string)files[1]["HomeWorkFile_Path"], screen);
            run.Do("back");
            // Deleting entry 0, the shared file, leaves the two uploads, which each move up one
            // place.
            Assert.Contains("alert: اخطار | آیا این فایل حذف شود؟ | بله / خیر", run.Do("tap حذف 0"));
            screen = run.Do("answer بله");
            Assert.Contains("FileListView[0]: فایل", screen);
            Assert.DoesNotContain("FileListView[2]", screen);
            Assert.Equal(2, Rows(run, "Edu_HomeWorkFile", "HomeWorkFile_HomeWork_Ref", 1).Length);
        }

        /// <summary>
        /// The shared submission is row 0; SecondSubmission adds row 1 for student 5, already
        /// marked done.
        /// </summary>
        [Fact]
        public void ASubmissionShowsTheStudentsWorkAndTakesItsStatusAndComment()
        {
            using var run = Teacher(SecondSubmission);
            OpenHomeworks(run);
            var screen = run.Do("select HomeworkListView 0");
            Assert.Contains("HomeworkStudentListView[0]: دانشپذیر: 1 | تاریخ ارسال:", screen);
            Assert.Contains("HomeworkStudentListView[1]: دانشپذیر: 5 | تاریخ ارسال: 1404/10/12 10:00 | انجام شده | پاسخ من", screen);
            // Opening the shared submission shows its text and its file. Preview loads the server
            // /Files/ path, while download writes into the phone's Download folder and opens the
            // file there.
            screen = run.Do("select HomeworkStudentListView 0");
            Assert.Contains("تمرین ها را انجام دادم.", screen);
            Assert.Contains("StdFilesListView[0]:", screen);
            screen = run.Do("tap نمایش 0");
            Assert.Contains("lblTitle: نمایش فایل ارسالی شما", screen);
            Assert.Contains("webview: " + run.Server.Url + "/Files/answer1.jpg", screen);
            run.Do("back");
            Assert.Contains("HWFilesListView[0]: برگه تمرین | نمایش | دانلود", run.Do("tap فایل های تکلیف"));
            Assert.Contains("open: " + Path.Combine(run.Phone.Folder, "Download", "hw1.pdf"), run.Do("tap دانلود 0"));
            run.Do("back");
            // Saving before a status is picked fails with the generic error toast.
            Assert.Contains("toast: متاسفانه خطایی رخ داده است", run.Do("tap ذخیره"));
            // Status index 3 is stored as HomeWorkStudent_Done 3, together with the typed comment,
            // on the submission row whose id is 1.
            run.Do("pick pickerDone 3");
            run.Do("type entDesc سوال دوم را کامل کنید");
            Assert.Contains("alert: پیام | وضعیت انجام و توضیح با موفقیت ذخیره شد", run.Do("tap ذخیره"));
            var row = run.Row("Edu_HomeWorkStudent", r => (long)r["HomeWorkStudent_ID"] == 1);
            Assert.Equal(3, (long)row["HomeWorkStudent_Done"]);
            Assert.Equal("سوال دوم را کامل کنید", (string)row["HomeWorkStudent_Teacher_Desc"]);
        }

        /// <summary>
        /// Feedback rows are checked in creation order: the shared PDF, then the .txt and .png
        /// uploads.
        /// </summary>
        [Fact]
        public void FeedbackIsSentAsAFileOrAPhotoAndDeleted()
        {
            using var run = Teacher();
            OpenHomeworks(run);
            run.Do("select HomeworkListView 0");
            run.Do("select HomeworkStudentListView 0");
            Assert.Contains("FeedbackListView[0]:", run.Do("tap بازخورد"));
            // A .bat file is refused like .exe. The .txt upload adds list entry 1 without leaving
            // the page.
            run.Do("file " + File(run, "notes.bat"));
            Assert.Contains("toast: این فایل با این پسوند مجاز نمی باشد", run.Do("tap انتخاب فایل"));
            run.Do("file " + File(run, "notes.txt"));
            var screen = run.Do("tap انتخاب فایل");
            Assert.Contains("alert: پیام | بازخورد با موفقیت ثبت شد", screen);
            Assert.Contains("FeedbackListView[1]:", screen);
            run.Do("answer تایید");
            // The photo uploader refuses to save until an image is chosen.
            Assert.Contains("== Solmedex.Views.FeedbackPhotoUploader", run.Do("tap ارسال تصویر"));
            Assert.Contains("alert: خطا | تصویری انتخاب نشده است", run.Do("tap ثبت"));
            run.Do("answer تایید");
            run.Do("file " + File(run, "marked.png"));
            run.Do("tap انتخاب عکس");
            Assert.Contains("alert: پیام | بازخورد با موفقیت ثبت شد", run.Do("tap ثبت"));
            screen = run.Do("answer تایید");
            // After the photo upload, the feedback button shows the count 3 on the line under its
            // label.
            Assert.Contains("بازخورد" + Environment.NewLine + "3", screen);
            Assert.Contains("FeedbackListView[2]:", screen);
            var sent = Rows(run, "Edu_HomeWorkFeedback", "HomeWorkFeedback_HomeWorkStudent_Ref", 1);
            Assert.Equal(new[] { "application/pdf", "text/plain", "image/png" }, sent.Select(f => (string)f["HomeWorkFeedback_MimeType"]));
            // The new feedback records the signed-in teacher, whose ref is 2.
            Assert.Equal(2, (long)sent[2]["HomeWorkFeedback_Teacher_Ref"]);
            // Deleting entry 0 leaves two rows, so the list ends at index 1.
            Assert.Contains("alert: اخطار | آیا این بازخورد حذف شود؟ | بله / خیر", run.Do("tap حذف 0"));
            screen = run.Do("answer بله");
            Assert.DoesNotContain("FeedbackListView[2]", screen);
            Assert.Equal(2, Rows(run, "Edu_HomeWorkFeedback", "HomeWorkFeedback_HomeWorkStudent_Ref", 1).Length);
        }

        /// <summary>
        /// The added room has status 0 and is refused with an alert, while the shared room opens
        /// its address.
        /// </summary>
        [Fact]
        public void AnOnlineClassroomOpensItsAddressUnlessItIsOff()
        {
            using var run = Teacher(r => r.Add("Edu_OnlineClass", @"{""OnlineClass_ID"": 2, ""OnlineClass_Class_Ref"": 1,
                ""OnlineClass_Title"": ""اتاق رفع اشکال"", ""OnlineClass_Status"": 0, ""OnlineClass_Url"": ""https://meet.example.org/room-2""}"));
            var screen = run.Do("menu کلاس های آنلاین");
            Assert.Contains("ClassesListView[1]: مکالمه پیشرفته", screen);
            screen = run.Do("select ClassesListView 0");
            Assert.Contains("RoomsListView[1]: اتاق رفع اشکال", screen);
            Assert.Contains("alert: خطا | این اتاق مجازی فعال نمی باشد", run.Do("select RoomsListView 1"));
            run.Do("answer تایید");
            Assert.Contains("open: https://meet.example.org/room-1", run.Do("select RoomsListView 0"));
            run.Do("back");
            // After the URL call fails, the screen must show the toast with no loading indicator
            // left.
            run.Fail("GetClassRoomUrl", -1);
            screen = run.Do("select RoomsListView 0");
            Assert.Contains("toast: متاسفانه خطایی رخ داده است", screen);
            Assert.DoesNotContain("loading", screen);
        }

        /// <summary>
        /// Both dates are required. Confirming the begin picker unchanged gives today, and end year
        /// index 101 moves the end date to next year.
        /// </summary>
        [Fact]
        public void AvailabilityRangesAreAddedEditedAndDeleted()
        {
            using var run = Teacher();
            Assert.Contains("TimeListView[0]: از تاریخ:", run.Do("menu زمان های حضور"));
            run.Do("tap بازه جدید");
            Assert.Contains("alert: خطا | لطفا تاریخ ها را وارد نمایید", run.Do("tap ثبت"));
            run.Do("answer تایید");
            run.Do("tap stackBDate");
            run.Do("tap تایید");
            run.Do("tap stackEDate");
            run.Do("pick pickerYear 101");
            run.Do("tap تایید");
            Assert.Contains("alert: پیام | بازه تاریخی با موفقیت ثبت شد", run.Do("tap ثبت"));
            var pc = new PersianCalendar();
            // Today's Persian date is built with a zero-padded month and day to match the
            // yyyy/MM/dd form shown.
            var today = $"{pc.GetYear(DateTime.Today)}/{pc.GetMonth(DateTime.Today):00}/{pc.GetDayOfMonth(DateTime.Today):00}";
            var screen = run.Do("answer تایید");
            Assert.Contains("== Solmedex.Teacher.TeacherTimeDtlPage", screen);
            Assert.Contains("از تاریخ: " + today, screen);
            // The shared range plus the new one make two rows for teacher 2. Saving opens the new
            // range's detail page.
            Assert.Equal(2, Rows(run, "Edu_TeacherTime", "TeacherTime_Teacher_Ref", 2).Length);
            screen = run.Do("back");
            Assert.Contains("TimeListView[1]: از تاریخ: " + today, screen);
            run.Do("tap ویرایش 1");
            run.Do("tap stackBDate");
            // Month indexes are zero-based, so index (month % 12) picks the next month. In month
            // 12 it picks month 1 of the same year instead. Either way the begin date stops being
            // today.
            run.Do("pick pickerMonth " + (pc.GetMonth(DateTime.Today) % 12));
            run.Do("tap تایید");
            run.Do("tap ثبت");
            screen = run.Do("answer تایید");
            Assert.DoesNotContain("TimeListView[1]: از تاریخ: " + today, screen);
            // Deleting range 0 also removes its weekly slots, so Edu_TeacherTimeDtl ends empty.
            Assert.Contains("alert: اخطار | تمام روز ها و ساعات تعریف شده این بازه خذف خواهد شد آیا مطمئن هستید؟", run.Do("tap حذف 0"));
            screen = run.Do("answer بله");
            Assert.DoesNotContain("TimeListView[1]", screen);
            Assert.Empty(run.Table("Edu_TeacherTimeDtl"));
        }

        /// <summary>
        /// Day is checked before hours. Picker index 4 is shown as day 5, and typed 1600 and 1900
        /// become 16:00 and 19:00.
        /// </summary>
        [Fact]
        public void WeeklySlotsAreAddedEditedAndDeleted()
        {
            using var run = Teacher();
            run.Do("menu زمان های حضور");
            var screen = run.Do("select TimeListView 0");
            Assert.Contains("DetailListView[0]: روز 1 | 08:00 | 12:00", screen);
            Assert.Contains("DetailListView[1]: روز 3 | 14:00 | 18:00", screen);
            run.Do("tap افزودن");
            Assert.Contains("alert: خطا | لطفا روز را انتخاب نمایید", run.Do("tap ثبت"));
            run.Do("answer تایید");
            run.Do("pick pickerDay 4");
            Assert.Contains("alert: خطا | لطفا ساعت ها را وارد نمایید", run.Do("tap ثبت"));
            run.Do("answer تایید");
            run.Do("type entBeginTime 1600");
            run.Do("type entEndTime 1900");
            Assert.Contains("alert: پیام | بازه زمانی با موفقیت ثبت شد", run.Do("tap ثبت"));
            Assert.Contains("DetailListView[2]: روز 5 | 16:00 | 19:00", run.Do("answer تایید"));
            // Slot 1 is day 3, which the picker shows by its weekday name; only its end time is
            // changed.
            Assert.Contains("pickerDay: دوشنبه", run.Do("tap ویرایش 1"));
            run.Do("type entEndTime 2000");
            run.Do("tap ثبت");
            Assert.Contains("DetailListView[1]: روز 3 | 14:00 | 20:00", run.Do("answer تایید"));
            // After slot 0 is deleted, the edited slot moves to index 0. The table keeps the
            // edited slot and the new one, in that order.
            Assert.Contains("alert: اخطار | آیا مطمئن هستید؟", run.Do("tap حذف 0"));
            screen = run.Do("answer بله");
            Assert.Contains("DetailListView[0]: روز 3 | 14:00 | 20:00", screen);
            Assert.Equal(new[] { "20:00", "19:00" }, run.Table("Edu_TeacherTimeDtl").Select(d => (string)d["TeacherTimeDtl_EndTime"]));
        }

        /// <summary>
        /// The list shows dates in the Persian calendar. Its amount comes from PricePaying, not
        /// Payable, grouped by thousands.
        /// </summary>
        [Fact]
        public void TheTeacherSeesHisPaymentsAndOpensOne()
        {
            using var run = Teacher(r => r.Add("PersonelPayment", @"{""PersonelPayments_ID"": 3, ""PersonelPayments_Customer_Ref"": 2, ""PersonelPayments_Branch_Ref"": 1,
                ""PersonelPayments_FromDate"": ""2026-01-01T00:00:00"", ""PersonelPayments_ToDate"": ""2026-01-31T00:00:00"", ""PersonelPayments_Hour"": 20,
                ""PersonelPayments_Minute"": 30, ""PersonelPayments_Description"": ""حق التدریس دی"", ""Payable"": 5000000, ""PricePaying"": 3000000, ""Remained"": 2000000}"));
            var screen = run.Do("menu حقوق و دستمزد");
            Assert.Contains("PaymentsListView[0]:", screen);
            Assert.Contains("PaymentsListView[1]: از تاریخ: 1404/10/11 | تا تاریخ: 1404/11/11 | مبلغ: 3,000,000 | حق التدریس دی", screen);
            // The detail page joins hour and minute as 20:30 and shows Remained with its currency
            // unit. Payment 0 comes from the shared data and lists its detail lines.
            screen = run.Do("select PaymentsListView 1");
            Assert.Contains("lblPeriod: از 1404/10/11 تا 1404/11/11", screen);
            Assert.Contains("lblTime: کارکرد: 20:30", screen);
            Assert.Contains("lblRemained: مانده: 2,000,000 ریال", screen);
            screen = run.Do("select PaymentsListView 0");
            Assert.Contains("DetailsListView[0]: حق التدریس | 9,000,000", screen);
        }

        /// <summary>
        /// Another user reaches the same salary menu. Clearing PersonelPayment makes the reopened
        /// menu show the empty-list message instead of rows.
        /// </summary>
        [Fact]
        public void StaffSeesSalaryFromTheMenuOrNothingFound()
        {
            using var run = Teacher(user: "3234567890");
            var screen = run.Do("menu حقوق و دستمزد");
            Assert.Contains("PaymentsListView[0]: از تاریخ:", screen);
            Assert.DoesNotContain("موردی یافت نشد", screen);
            screen = run.Do("select PaymentsListView 0");
            Assert.Contains("DetailsListView[1]: اضافه کار | 2,000,000", screen);
            run.Table("PersonelPayment").Clear();
            screen = run.Do("menu حقوق و دستمزد");
            Assert.Contains("موردی یافت نشد", screen);
            Assert.DoesNotContain("PaymentsListView[0]", screen);
        }

        /// <summary>
        /// Each profile tab is saved through its own popup or button, and each result is checked
        /// both on screen and in the tables.
        /// </summary>
        [Fact]
        public void TheProfileSavesItsFieldsHistoryPhonesDocumentsAndPhoto()
        {
            using var run = Teacher(r => r.Add("Pub_AttachmentType", @"{""AttachmentType_ID"": 2, ""AttachmentType_Company_Ref"": 1, ""AttachmentType_Name"": ""مدرک تحصیلی""}"));
            run.Do("tap btnMenu");
            var screen = run.Do("tap btnEditProfile");
            Assert.Contains("tabs: [اطلاعات شخصی] / تحصیلات / شغلی و بانکی / تلفن ها / مدارک", screen);
            // The last name keeps its zero-width non-joiner, and the Persian digit ۲ typed as the
            // child count is stored as the number 2.
            run.Do("type entLName احمدی‌نژاد");
            run.Do("type entChildCount ۲");
            Assert.Contains("alert: اخطار | آیا اطلاعات ذخیره شود؟", run.Do("tap ذخیره"));
            Assert.Contains("alert: پیام | اطلاعات با موفقیت ذخیره شد", run.Do("answer بله"));
            run.Do("answer تایید");
            var me = run.Row("Pub_Customer", c => (long)c["Customer_ID"] == 2);
            Assert.Equal("احمدی‌نژاد", (string)me["Customer_LName"]);
            Assert.Equal(2, (long)me["Customer_Children"]);

            run.Do("tab تحصیلات");
            run.Do("tap افزودن سابقه");
            run.Do("type entCourse تربیت مدرس");
            Assert.Contains("alert: پیام | سابقه با موفقیت ذخیره شد", run.Do("tap ثبت"));
            screen = run.Do("answer تایید");
            Assert.Contains("HistoryListView[1]: تربیت مدرس", screen);
            // After the add, deleting entry 0 leaves a single history entry in the list.
            Assert.Contains("alert: اخطار | آیا این سابقه حذف شود؟", run.Do("tap حذف 0"));
            Assert.DoesNotContain("HistoryListView[1]", run.Do("answer بله"));

            run.Do("tab تلفن ها");
            run.Do("tap افزودن شماره");
            run.Do("pick pickerPhoneType 0");
            run.Do("type entPhone 09350000000");
            Assert.Contains("alert: پیام | شماره با موفقیت ذخیره شد", run.Do("tap ثبت"));
            Assert.Contains("PhonesListView[1]: 09350000000", run.Do("answer تایید"));
            // Deleting phone 0 leaves the new number at index 0 and exactly one phone row for
            // customer 2.
            Assert.Contains("alert: اخطار | آیا این شماره حذف شود؟", run.Do("tap حذف 0"));
            screen = run.Do("answer بله");
            Assert.Contains("PhonesListView[0]: 09350000000", screen);
            Assert.Single(Rows(run, "Pub_CustomerPhoneRel", "CustomerPhoneRel_Customer_Ref", 2));

            run.Do("tab مدارک");
            run.Do("tap افزودن مدرک");
            // Type index 1 is the added attachment type, so the new document is listed under the
            // shared one. Downloading entry 0 writes its file into the phone's Download folder.
            run.Do("pick pickerType 1");
            run.Do("file " + File(run, "diploma.jpg"));
            run.Do("tap انتخاب عکس");
            Assert.Contains("alert: پیام | فایل با موفقیت ثبت شد", run.Do("tap ثبت"));
            screen = run.Do("answer تایید");
            Assert.Contains("AttachmentListView[0]: کارت ملی | nationalcard2.jpg", screen);
            Assert.Contains("AttachmentListView[1]: مدرک تحصیلی", screen);
            Assert.Contains("alert: پیام | دانلود انجام شد", run.Do("tap دانلود 0"));
            Assert.True(System.IO.File.Exists(Path.Combine(run.Phone.Folder, "Download", "nationalcard2.jpg")));
            run.Do("answer تایید");

            run.Do("back");
            run.Do("tap btnMenu");
            // The avatar is stored in Customer_Picture with the picked file's extension and shown
            // from the server's /Files/ path. The variable me is the same row object read earlier.
            Assert.Contains("== Solmedex.Views.AvatarUploader", run.Do("tap imgAvatar"));
            run.Do("file " + File(run, "me.png"));
            run.Do("tap انتخاب عکس");
            Assert.Contains("alert: پیام | اطلاعات با موفقیت ذخیره شد", run.Do("tap ذخیره"));
            var picture = (string)me["Customer_Picture"];
            Assert.EndsWith(".png", picture);
            Assert.Contains("imgAvatar: " + run.Server.Url + "/Files/" + picture, run.Do("answer تایید"));
        }

        /// <summary>
        /// A child count typed as a word fails with the toast and clears the loading indicator.
        /// After that, the Fault rule makes every write under /Customer/ fail.
        /// </summary>
        [Fact]
        public void ProfileChecksThePasswordAndEachPopupItsMissingField()
        {
            using var run = Teacher();
            run.Do("tap btnMenu");
            run.Do("tap btnEditProfile");
            run.Do("type entChildCount دو");
            run.Do("tap ذخیره");
            var screen = run.Do("answer بله");
            Assert.Contains("toast: متاسفانه خطایی رخ داده است", screen);
            Assert.DoesNotContain("loading", screen);
            run.Do("type entChildCount 2");
            // From here on, each save or delete of the profile loses the network.
            run.Server.Fault = r => r.Path.Value.Contains("/Customer/") && r.Method != "GET" ? -1 : 0;
            run.Do("tap ذخیره");
            Assert.Contains("toast: متاسفانه خطایی رخ داده است", run.Do("answer بله"));
            // Password rules are checked before any request is sent: five characters is too short,
            // and a mismatched confirmation is refused.
            run.Do("type entPassword 12345");
            Assert.Contains("alert: خطا | طول رمز باید بیشتر از ۵ حرف باشد", run.Do("tap ذخیره"));
            run.Do("answer تایید");
            run.Do("type entPassword 123456");
            run.Do("type entPasswordConfirm 123457");
            Assert.Contains("alert: خطا | رمز جدید و تکرار آن باید برابر باشند", run.Do("tap ذخیره"));
            run.Do("answer تایید");
            // Each popup refuses to save without its required field, and each delete fails with
            // the toast while the fault is in place.
            run.Do("tab تحصیلات");
            run.Do("tap افزودن سابقه");
            Assert.Contains("alert: خطا | عنوان دوره را وارد نمایید", run.Do("tap ثبت"));
            run.Do("answer تایید");
            run.Do("tap انصراف");
            run.Do("tap حذف 0");
            Assert.Contains("toast: متاسفانه خطایی رخ داده است", run.Do("answer بله"));
            run.Do("tab تلفن ها");
            run.Do("tap افزودن شماره");
            Assert.Contains("alert: خطا | نوع تلفن را انتخاب نمایید", run.Do("tap ثبت"));
            run.Do("answer تایید");
            run.Do("tap انصراف");
            run.Do("tap حذف 0");
            Assert.Contains("toast: متاسفانه خطایی رخ داده است", run.Do("answer بله"));
            run.Do("tab مدارک");
            run.Do("tap افزودن مدرک");
            Assert.Contains("alert: خطا | نوع مدرک را انتخاب نمایید", run.Do("tap ثبت"));
            run.Do("answer تایید");
            run.Do("tap انصراف");
            run.Do("back");
            run.Do("tap btnMenu");
            run.Do("tap imgAvatar");
            Assert.Contains("alert: خطا | تصویری انتخاب نشده است", run.Do("tap ذخیره"));
            // None of the failed saves reached the Users row, so the password still holds the
            // value from the shared data.
            Assert.Equal("123", (string)run.Row("Users", u => (string)u["username"] == "2234567890")["password"]);
        }
    }
}
