/*
 * These tests drive the student side through AppRun: the homework list with its paging and class
 * filter, reading a homework with its files and feedback, answering by text, file or photo,
 * deleting submitted files, online class rooms and their recordings, and the profile tabs. Most
 * tests add server rows in the AppRun callback before the app starts. They check both the screen
 * text and the server's tables or files afterwards. The helpers log in as the seeded student and
 * go to a homework or profile tab, and they write local files that the "file" command hands to the
 * app's picker.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Solmedex.Server;
using Xunit;

namespace Solmedex.Tests
{
    // The student's homework (list, read, answer, files, photos), online classes and their
    // recordings, and the profile (fields, phones, education history, documents, picture).
    public class StudentHomeworkAndProfileTests
    {
        /// <summary>
        /// This is the seeded student's national code, used as the username in every test here.
        /// </summary>
        const string Student = "1234567890";

        /// <summary>
        /// Logs in as the student, opens the homework menu and selects the given list row. It
        /// returns the same run so that a call can read Phone.Output directly.
        /// </summary>
        static AppRun OpenHomework(AppRun run, int row)
        {
            run.Login(Student);
            run.Do("menu تکالیف");
            run.Do("select HomeworkListView " + row);
            return run;
        }

        /// <summary>
        /// Reaches the profile editor through the menu button and the edit button, then switches to
        /// the named tab.
        /// </summary>
        static AppRun OpenProfile(AppRun run, string tab)
        {
            run.Login(Student);
            run.Do("tap btnMenu");
            run.Do("tap btnEditProfile");
            run.Do("tab " + tab);
            return run;
        }

        /// <summary>
        /// Writes a small file into the phone folder and returns its full path. The test passes
        /// that path to the "file" command, so the next gallery, camera or file pick returns it.
        /// </summary>
        static string Picked(AppRun run, string name, string text)
        {
            var path = Path.Combine(run.Phone.Folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// Compares through Db.Num, so a column stored as a number still matches the long value
        /// given here.
        /// </summary>
        static int Count(AppRun run, string table, string column, long value) =>
            run.Table(table).Count(r => Db.Num(r[column]) == value);

        /// <summary>
        /// Formats a date as year/month/day in the Persian calendar, with a four-digit year and
        /// two-digit month and day. This matches how the app shows dates, so a test can build the
        /// expected text for today.
        /// </summary>
        static string Persian(DateTime d)
        {
            var pc = new PersianCalendar();
            return $"{pc.GetYear(d):0000}/{pc.GetMonth(d):00}/{pc.GetDayOfMonth(d):00}";
        }

        [Fact]
        public void HomeworksListByClassLoadingMoreWhenTheLastRowShows()
        {
            using var run = new AppRun(r =>
            {
                // A second registration, in class 2, gives the class picker an entry with no
                // homework. It is used below to get the empty-list message.
                r.Add("Registration", "{\"Registration_ID\": 9, \"Registration_Student_Ref\": 1, \"Registration_Class_Ref\": 2, \"Class_Branch_Ref\": 1, \"Course_Name\": \"مکالمه پیشرفته\"}");
                // Sixteen homeworks (101 to 116), plus the one already seeded, make 17 rows. That
                // is more than one page of 15, so showing the last row must load a second page.
                for (var i = 101; i <= 116; i++)
                    r.Add("Edu_HomeWork", $"{{\"HomeWork_ID\": {i}, \"HomeWork_Class_Ref\": 1, \"HomeWork_HomeWork\": \"تمرین {i}\", \"HomeWork_Deadline\": \"2030-01-01T18:00:00\"}}");
            });
            run.Login(Student);
            var screen = run.Do("menu تکالیف");
            // Row 0 holds homework 116, and its deadline is shown in the Persian calendar.
            Assert.Contains("HomeworkListView[0]: مکالمه مقدماتی | تمرین 116 | مهلت: 1408/10/12", screen);
            Assert.Contains("HomeworkListView[16]: مکالمه مقدماتی | تمرین های درس سوم", screen); // 15 a page: the second page came
            Assert.DoesNotContain("موردی یافت نشد", screen);

            // Picker index 2 is the class with no homework, so the list clears and shows the empty
            // message.
            screen = run.Do("pick pickerClasses 2");
            Assert.DoesNotContain("HomeworkListView[0]", screen);
            Assert.Contains("موردی یافت نشد", screen);

            Assert.Contains("HomeworkListView[16]", run.Do("pick pickerClasses 1"));
            screen = run.Do("select HomeworkListView 16");
            Assert.Contains("== Solmedex.Student.HomeWork", screen);
            Assert.Contains("تمرین های درس سوم را حل کنید و پاسخ را بفرستید.", screen);

            // The second page fails: a toast, and the first page stays.
            run.Do("back");
            // Only the request for page 2 of the homework list fails; other requests return 0,
            // which means no fault. The first page of 15 rows, 116 down to 102 in rows 0 to 14,
            // must stay, and no loading row may remain.
            run.Server.Fault = q => q.Path.Value.EndsWith("SelectStudentHomeworks") && q.Query["pageNo"] == "2" ? 500 : 0;
            screen = run.Do("pick pickerClasses 0");
            Assert.Contains("toast: متاسفانه خطایی رخ داده است", screen);
            Assert.Contains("HomeworkListView[14]: مکالمه مقدماتی | تمرین 102", screen);
            Assert.DoesNotContain("HomeworkListView[15]", screen);
            Assert.DoesNotContain("loading", screen);
        }

        [Fact]
        public void AHomeworkShowsTheTeachersNoteFilesToViewOrDownloadAndFeedback()
        {
            using var run = new AppRun(r =>
            {
                // The seeded answer 1 is marked done and given a teacher note, so the homework
                // page shows both.
                var answer = r.Row("Edu_HomeWorkStudent", s => Db.Num(s["HomeWorkStudent_ID"]) == 1);
                answer["HomeWorkStudent_Done"] = 1;
                answer["HomeWorkStudent_Teacher_Desc"] = "خوب بود";
                r.Add("Edu_HomeWorkFile", "{\"HomeWorkFile_ID\": 2, \"HomeWorkFile_HomeWork_Ref\": 1, \"HomeWorkFile_Name\": \"تصویر درس\", \"HomeWorkFile_Path\": \"answer1.jpg\", \"HomeWorkFile_MimeType\": \"image/jpeg\"}");
                r.Add("Edu_HomeWorkFeedback", "{\"HomeWorkFeedback_ID\": 2, \"HomeWorkFeedback_HomeWorkStudent_Ref\": 1, \"HomeWorkFeedback_Date\": \"2030-01-01T09:00:00\", \"HomeWorkFeedback_FilePath\": \"answer1.jpg\", \"HomeWorkFeedback_MimeType\": \"image/jpeg\", \"HomeWorkFeedback_Desc\": \"نمونه درست\"}");
            });
            var screen = OpenHomework(run, 0).Phone.Output;
            Assert.Contains("lblDone: انجام شده", screen);
            Assert.Contains("lblTeacherDesc: خوب بود", screen);

            // The file list for this homework holds the seeded PDF at row 0 and the added image at
            // row 1.
            Assert.Contains("HWFilesListView[1]: تصویر درس | نمایش | دانلود", run.Do("tap فایل های تکلیف"));
            // View opens the file in the in-app page, whose web view loads it from the server's
            // Files path.
            screen = run.Do("tap نمایش 1");
            Assert.Contains("lblTitle: تصویر درس", screen);
            Assert.Contains("webview: " + run.Server.Url + "/Files/answer1.jpg", screen);
            Assert.Contains("== Solmedex.Student.HomeWork", run.Do("tap بازگشت"));
            run.Do("tap فایل های تکلیف");
            var download = Path.Combine(run.Phone.Folder, "Download", "hw1.pdf");
            // Download saves the seeded file under the phone's Download folder and then opens it.
            Assert.Contains("open: " + download, run.Do("tap دانلود 0"));
            Assert.StartsWith("%PDF", File.ReadAllText(download));
            run.Do("back");

            Assert.Contains("FeedbackListView[1]: 1408/10/12 09:00 | نمونه درست | نمایش", run.Do("tap بازخورد"));
            // Viewing a feedback file shows its web view together with a download option.
            Assert.Contains("webview: " + run.Server.Url + "/Files/feedback1.pdf دانلود", run.Do("tap نمایش 0"));
        }

        [Fact]
        public void AnAnswerAsTextIsSavedAndShownWhenTheHomeworkIsOpenedAgain()
        {
            using var run = new AppRun(r => r.Add("Edu_HomeWork",
                "{\"HomeWork_ID\": 2, \"HomeWork_Class_Ref\": 1, \"HomeWork_HomeWork\": \"انشا بنویسید\", \"HomeWork_Deadline\": \"2030-01-01T18:00:00\"}"));
            // The added homework sorts to row 0, so row 1 is the seeded one, which already has an
            // answer text.
            Assert.Contains("entDesc: تمرین ها را انجام دادم.", OpenHomework(run, 1).Phone.Output);
            run.Do("type entDesc پاسخ تازه");
            Assert.Contains("alert: پیام | توضیحات با موفقیت ذخیره شد | تایید", run.Do("tap ذخیره پاسخ"));
            run.Do("answer yes");
            run.Do("back");
            // Opening the homework again must show the saved text, and the server row must hold it
            // too.
            Assert.Contains("entDesc: پاسخ تازه", run.Do("select HomeworkListView 1"));
            Assert.Equal("پاسخ تازه", (string)run.Row("Edu_HomeWorkStudent", s => Db.Num(s["HomeWorkStudent_ID"]) == 1)["HomeWorkStudent_Student_Desc"]);

            // A homework not answered yet: the first save makes the answer.
            run.Do("back");
            // A homework with no answer shows the placeholder text in the entry.
            Assert.Contains("entDesc: [پاسخ]", run.Do("select HomeworkListView 0"));
            run.Do("type entDesc انشای من");
            Assert.Contains("alert: پیام | توضیحات با موفقیت ذخیره شد | تایید", run.Do("tap ذخیره پاسخ"));
            // Saving text on an unanswered homework creates its Edu_HomeWorkStudent row.
            Assert.Equal("انشای من", (string)run.Row("Edu_HomeWorkStudent", s => Db.Num(s["HomeWorkStudent_HomeWork_Ref"]) == 2)["HomeWorkStudent_Student_Desc"]);
        }

        [Fact]
        public void AFileIsUploadedAndSavedToTheAnswerUnlessItsExtensionIsRefused()
        {
            // A homework not answered yet: the first upload makes the answer, the next ones join it.
            using var run = new AppRun(r => r.Add("Edu_HomeWork",
                "{\"HomeWork_ID\": 2, \"HomeWork_Class_Ref\": 1, \"HomeWork_HomeWork\": \"انشا بنویسید\", \"HomeWork_Deadline\": \"2030-01-01T18:00:00\"}"));
            OpenHomework(run, 0);
            run.Do("file " + Picked(run, "virus.exe", "x"));
            // The .exe file is refused before any upload, so the table still holds only the seeded
            // file row.
            Assert.Contains("toast: این فایل با این پسوند مجاز نمی باشد", run.Do("tap ارسال فایل"));
            Assert.Single(run.Table("Edu_HomeWorkStudentFile"));

            run.Do("file " + Picked(run, "answer.txt", "my answer"));
            var screen = run.Do("tap ارسال فایل");
            Assert.Contains("alert: پیام | فایل با موفقیت ثبت شد | تایید", screen);
            Assert.Contains("StdFilesListView[0]", screen);
            run.Do("answer yes");
            run.Do("file " + Picked(run, "answer2.txt", "my second answer"));
            run.Do("tap ارسال فایل");
            Assert.Contains("StdFilesListView[1]", run.Do("answer yes"));

            // Assert.Single proves that two uploads to an unanswered homework made exactly one
            // answer row. The first upload created it and the second joined it.
            var answer = Assert.Single(run.Table("Edu_HomeWorkStudent"), s => Db.Num(s["HomeWorkStudent_HomeWork_Ref"]) == 2);
            Assert.Equal(2, Count(run, "Edu_HomeWorkStudentFile", "HomeWorkStudentFile_HomeWorkStudent_Ref", (long)Db.Num(answer["HomeWorkStudent_ID"])));
            var saved = run.Table("Edu_HomeWorkStudentFile").Last();
            // The server keeps the uploaded bytes under FilesFolder, at the path saved in the row.
            Assert.Equal("my second answer", File.ReadAllText(Path.Combine(run.Server.FilesFolder, (string)saved["HomeWorkStudentFile_Path"])));
            run.Do("back");
            Assert.Contains("StdFilesListView[1]", run.Do("select HomeworkListView 0"));
        }

        [Fact]
        public void APhotoFromTheGalleryOrTheCameraIsSentToTheAnswer()
        {
            using var run = new AppRun(r => r.Add("Edu_HomeWork",
                "{\"HomeWork_ID\": 2, \"HomeWork_Class_Ref\": 1, \"HomeWork_HomeWork\": \"انشا بنویسید\", \"HomeWork_Deadline\": \"2030-01-01T18:00:00\"}"));
            OpenHomework(run, 1);
            run.Do("tap ارسال تصویر");
            // Submitting the photo page before any photo is picked is refused with an alert.
            Assert.Contains("alert: خطا | تصویری انتخاب نشده است | تایید", run.Do("tap ثبت"));
            run.Do("answer yes");
            run.Do("file " + Picked(run, "page1.jpg", "photo one"));
            // The gallery button takes the file set by the "file" command; the camera button below
            // takes one the same way.
            run.Do("tap انتخاب عکس");
            Assert.Contains("alert: پیام | فایل با موفقیت ثبت شد | تایید", run.Do("tap ثبت"));
            Assert.Contains("StdFilesListView[1]", run.Do("answer yes"));

            run.Do("tap ارسال تصویر");
            run.Do("file " + Picked(run, "page2.jpg", "photo two"));
            run.Do("tap گرفتن عکس");
            run.Do("tap ثبت");
            var screen = run.Do("answer yes");
            Assert.Contains("== Solmedex.Student.HomeWork", screen);
            Assert.Contains("StdFilesListView[2]", screen);
            // Answer 1 had one seeded file, and the gallery and camera photos make 3.
            Assert.Equal(3, Count(run, "Edu_HomeWorkStudentFile", "HomeWorkStudentFile_HomeWorkStudent_Ref", 1));

            // A homework not answered yet: the first photo makes the answer, the next one joins it.
            run.Do("back");
            run.Do("select HomeworkListView 0");
            // Two photos on the unanswered homework 2 must still share one answer row, checked by
            // Assert.Single below.
            foreach (var name in new[] { "p1.jpg", "p2.jpg" })
            {
                run.Do("tap ارسال تصویر");
                run.Do("file " + Picked(run, name, name));
                run.Do("tap انتخاب عکس");
                run.Do("tap ثبت");
                screen = run.Do("answer yes");
            }
            Assert.Contains("StdFilesListView[1]", screen);
            var answer = Assert.Single(run.Table("Edu_HomeWorkStudent"), s => Db.Num(s["HomeWorkStudent_HomeWork_Ref"]) == 2);
            Assert.Equal(2, Count(run, "Edu_HomeWorkStudentFile", "HomeWorkStudentFile_HomeWorkStudent_Ref", (long)Db.Num(answer["HomeWorkStudent_ID"])));
        }

        [Fact]
        public void MySubmittedFilesCanBeViewedAndDeletedAfterConfirming()
        {
            using var run = new AppRun(r => r.Add("Edu_HomeWorkStudentFile",
                "{\"HomeWorkStudentFile_ID\": 2, \"HomeWorkStudentFile_HomeWorkStudent_Ref\": 1, \"HomeWorkStudentFile_Date\": \"2030-01-01T10:00:00\", \"HomeWorkStudentFile_Path\": \"hw1.pdf\", \"HomeWorkStudentFile_MimeType\": \"application/pdf\"}"));
            // One added file joins the seeded file of answer 1, so the list has rows 0 and 1.
            Assert.Contains("StdFilesListView[1]: 1408/10/12 10:00 | نمایش | حذف", OpenHomework(run, 0).Phone.Output);
            var screen = run.Do("tap نمایش 0");
            Assert.Contains("lblTitle: نمایش فایل ارسالی شما", screen);
            Assert.Contains("webview: " + run.Server.Url + "/Files/answer1.jpg", screen);
            run.Do("back");

            Assert.Contains("alert: اخطار | آیا این فایل حذف شود؟ | بله / خیر", run.Do("tap حذف 0"));
            // Answering no keeps both files.
            Assert.Contains("StdFilesListView[1]", run.Do("answer no"));
            // The delete call is made to fail. The confirmed delete must show the error toast and
            // keep both rows.
            run.Fail("DeleteHomeworkStudentFile", -1);
            run.Do("tap حذف 0");
            screen = run.Do("answer yes");
            Assert.Contains("toast: متاسفانه خطایی رخ داده است", screen);
            Assert.Contains("StdFilesListView[1]", screen);
            run.Server.Fault = null;
            run.Do("tap حذف 0");
            screen = run.Do("answer yes");
            // After deletion, row 0 shows the added file's time, so the file at row 0, the seeded
            // one, was removed. One file row remains for answer 1.
            Assert.Contains("StdFilesListView[0]: 1408/10/12 10:00", screen);
            Assert.DoesNotContain("StdFilesListView[1]", screen);
            Assert.Equal(1, Count(run, "Edu_HomeWorkStudentFile", "HomeWorkStudentFile_HomeWorkStudent_Ref", 1));
        }

        [Fact]
        public void AnOnlineClassRoomOpensItsUrlUnlessItIsInactive()
        {
            // This room has status 0, and the test expects the app to refuse to open it.
            using var run = new AppRun(r => r.Add("Edu_OnlineClass",
                "{\"OnlineClass_ID\": 2, \"OnlineClass_Class_Ref\": 1, \"OnlineClass_Title\": \"کلاس بسته\", \"OnlineClass_Status\": 0, \"OnlineClass_Type\": 3, \"OnlineClass_Room_ID\": \"room-2\", \"OnlineClass_OnlineServer_Ref\": 1, \"OnlineClass_Url\": \"https://meet.example.org/room-2\"}"));
            run.Login(Student);
            Assert.Contains("ClassesListView[0]: مکالمه مقدماتی | مکالمه مقدماتی - گروه الف", run.Do("menu کلاس های آنلاین"));
            var screen = run.Do("select ClassesListView 0");
            Assert.Contains("RoomsListView[0]: کلاس آنلاین مکالمه مقدماتی | ورود به کلاس | جلسات ضبط شده", screen);
            Assert.Contains("RoomsListView[1]: کلاس بسته", screen);
            Assert.Contains("open: https://meet.example.org/room-1", run.Do("tap ورود به کلاس 0"));
            run.Do("back");
            // The inactive room shows an error alert instead of opening a URL.
            Assert.Contains("alert: خطا | این اتاق مجازی فعال نمی باشد | تایید", run.Do("tap ورود به کلاس 1"));
            run.Do("answer yes");
            Assert.Contains("== Solmedex.Student.OnlineClassesPage", run.Do("back"));
        }

        [Fact]
        public void RecordingsOfBigBlueButtonAndAdobeRoomsOpenTheirUrls()
        {
            using var run = new AppRun(r =>
            {
                // A type 2 room uses the Adobe recordings; the seeded room at row 0 uses
                // BigBlueButton recordings.
                r.Add("Edu_OnlineClass", "{\"OnlineClass_ID\": 2, \"OnlineClass_Class_Ref\": 1, \"OnlineClass_Title\": \"کلاس ادوبی\", \"OnlineClass_Status\": 1, \"OnlineClass_Type\": 2, \"OnlineClass_Room_ID\": \"room-2\", \"OnlineClass_OnlineServer_Ref\": 1}");
                r.Add("ACRecording", "{\"Room_ID\": \"room-2\", \"Name\": \"ادوبی اول\", \"DateCreated\": \"2030-01-01T10:00:00\", \"UrlPath\": \"/p1rec/\"}");
                r.Add("ACRecording", "{\"Room_ID\": \"room-2\", \"Name\": \"ادوبی دوم\", \"DateCreated\": \"2030-01-02T10:00:00\", \"UrlPath\": \"/p2rec/\"}");
                r.Add("BBBRecording", "{\"Room_ID\": \"room-1\", \"Name\": \"جلسه دوم\", \"StartTime\": \"2030-01-02T10:00:00\", \"Playbacks\": [" +
                    "{\"Type\": \"presentation\", \"Url\": \"https://meet.example.org/playback/rec-2\", \"Length\": 60}, {\"Type\": \"video\", \"Url\": \"https://meet.example.org/video/rec-2\", \"Length\": 60}]}");
            });
            run.Login(Student);
            run.Do("menu کلاس های آنلاین");
            run.Do("select ClassesListView 0");
            // Recordings are listed with their start time in the Persian calendar.
            Assert.Contains("RecListView[1]: جلسه دوم | 1408/10/13 10:00", run.Do("tap جلسات ضبط شده 0"));
            // Selecting a BigBlueButton recording lists its playbacks. Row 1 is the video
            // playback, and its length shows in minutes.
            Assert.Contains("RecListView[1]: video | 60 دقیقه", run.Do("select RecListView 1"));
            Assert.Contains("open: https://meet.example.org/video/rec-2", run.Do("select RecListView 1"));
            run.Do("back");
            run.Do("back");
            // Three backs return from the playback URL, the playback list and the recording list
            // to the room list.
            run.Do("back");
            var screen = run.Do("tap جلسات ضبط شده 1");
            // Recordings for the type 2 room open a different page, AdobeRecords.
            Assert.Contains("== Solmedex.Student.AdobeRecords", screen);
            Assert.Contains("RecListView[1]: ادوبی دوم | 1408/10/13 10:00", screen);
            // Selecting an Adobe recording opens a URL ending in that recording's UrlPath.
            Assert.Contains("open: https://meet.example.org/p2rec/", run.Do("select RecListView 1"));
        }

        [Fact]
        public void TheProfileIsSavedAfterConfirmingAndANewPasswordMustBeLongAndRepeated()
        {
            using var run = new AppRun();
            var screen = OpenProfile(run, "اطلاعات شخصی").Phone.Output;
            Assert.Contains("entFName: علی", screen);
            Assert.Contains("entBirthday: 1374/01/01", screen);
            run.Do("type entFName رضا");
            run.Do("tap stackBDate");
            // The pickers are zero-based: month index 5 gives month 6 and day index 9 gives day
            // 10. The year stays as before, and the server stores the Gregorian date for it.
            run.Do("pick pickerMonth 5");
            run.Do("pick pickerDay 9");
            Assert.Contains("entBirthday: 1374/06/10", run.Do("tap btnOk"));

            run.Do("type entPassword 12345");
            // A five-character password is refused; the six-character one below passes the length
            // check.
            Assert.Contains("alert: خطا | طول رمز باید بیشتر از ۵ حرف باشد | تایید", run.Do("tap ذخیره"));
            run.Do("answer yes");
            run.Do("type entPassword 123456");
            run.Do("type entPasswordConfirm 654321");
            // The repeat must match the new password before anything is sent.
            Assert.Contains("alert: خطا | رمز جدید و تکرار آن باید برابر باشند | تایید", run.Do("tap ذخیره"));
            run.Do("answer yes");
            run.Do("type entPasswordConfirm 123456");
            // The update call fails after the confirmation. The test expects the error toast and
            // no loading indicator left on screen.
            run.Fail("UpdateCustomer", -1);
            run.Do("tap ذخیره");
            screen = run.Do("answer yes");
            Assert.Contains("toast: متاسفانه خطایی رخ داده است", screen);
            Assert.DoesNotContain("loading", screen);
            run.Server.Fault = null;
            Assert.Contains("alert: اخطار | آیا اطلاعات ذخیره شود؟ | بله / خیر", run.Do("tap ذخیره"));
            Assert.Contains("alert: پیام | اطلاعات با موفقیت ذخیره شد | تایید", run.Do("answer yes"));

            var customer = run.Row("Pub_Customer", c => Db.Num(c["Customer_ID"]) == 1);
            Assert.Equal("رضا", (string)customer["Customer_FName"]);
            Assert.StartsWith("1995-09-01", (string)customer["Customer_BirthDay"]);
            // A saved profile with a new password also changes the user's password on the server.
            Assert.Equal("123456", (string)run.Row("Users", u => (string)u["username"] == Student)["password"]);
        }

        [Fact]
        public void WithoutProfileEditingTheEditButtonIsHiddenAndTheAvatarTakesNoTap()
        {
            // The server value switches profile editing off for students.
            using var run = new AppRun(r => r.Server.Values["StudentCanEditProfile"] = "0");
            run.Login(Student);
            Assert.DoesNotContain("btnEditProfile", run.Do("tap btnMenu"));
            // With editing off, tapping the avatar leaves the menu page as it was.
            Assert.Contains("== Solmedex.Student.StudentMDPageMaster", run.Do("tap imgAvatar"));
        }

        [Fact]
        public void PhonesAreListedAddedEditedAndDeleted()
        {
            using var run = new AppRun(r => r.Add("Pub_CustomerPhoneRel",
                "{\"CustomerPhoneRel_ID\": 9, \"CustomerPhoneRel_Customer_Ref\": 1, \"CustomerPhoneRel_PhoneType_Ref\": 2, \"CustomerPhoneRel_PhoneCaption\": \"منزل\", \"CustomerPhoneRel_Phone\": \"02122222222\"}"));
            Assert.Contains("PhonesListView[1]: منزل | 02122222222 | ویرایش | حذف", OpenProfile(run, "تلفن ها").Phone.Output);
            run.Do("tap افزودن شماره");
            // Validation runs in order: phone type first, then the number.
            Assert.Contains("alert: خطا | نوع تلفن را انتخاب نمایید | تایید", run.Do("tap ثبت"));
            run.Do("answer yes");
            run.Do("pick pickerPhoneType 0");
            Assert.Contains("alert: خطا | شماره تلفن را وارد نمایید | تایید", run.Do("tap ثبت"));
            run.Do("answer yes");
            run.Do("type entPhone 09350000000");
            Assert.Contains("alert: پیام | شماره با موفقیت ذخیره شد | تایید", run.Do("tap ثبت"));
            Assert.Contains("PhonesListView[2]: 09350000000", run.Do("answer yes"));

            // Edit on row 2 opens the form with that phone already filled in.
            Assert.Contains("entPhone: 09350000000", run.Do("tap ویرایش 2"));
            run.Do("type entPhone 09351111111");
            run.Do("tap ثبت");
            Assert.Contains("PhonesListView[2]: 09351111111", run.Do("answer yes"));

            // A failing delete keeps all three rows and shows the error toast.
            run.Fail("DeleteCustomerPhone", -1);
            run.Do("tap حذف 0");
            var screen = run.Do("answer yes");
            Assert.Contains("toast: متاسفانه خطایی رخ داده است", screen);
            Assert.Contains("PhonesListView[2]", screen);
            run.Server.Fault = null;
            Assert.Contains("alert: اخطار | آیا این شماره حذف شود؟ | بله / خیر", run.Do("tap حذف 0"));
            screen = run.Do("answer yes");
            Assert.Contains("PhonesListView[0]: منزل | 02122222222", screen);
            Assert.DoesNotContain("PhonesListView[2]", screen);
            // The server keeps the seeded phone and the edited one, in insertion order; the phone
            // deleted from row 0 is gone.
            Assert.Equal(new[] { "02122222222", "09351111111" },
                run.Table("Pub_CustomerPhoneRel").Where(p => Db.Num(p["CustomerPhoneRel_Customer_Ref"]) == 1).Select(p => (string)p["CustomerPhoneRel_Phone"]));
        }

        [Fact]
        public void EducationHistoryIsListedAddedEditedAndDeleted()
        {
            using var run = new AppRun(r => r.Add("Pub_EducationHistory",
                "{\"EducationHistory_ID\": 9, \"EducationHistory_Customer_Ref\": 1, \"EducationHistory_Course\": \"مکالمه\", \"EducationHistory_BeginDate\": \"1401/07/01\"}"));
            Assert.Contains("HistoryListView[1]: مکالمه | 1401/07/01 | ویرایش | حذف", OpenProfile(run, "تحصیلات").Phone.Output);
            run.Do("tap افزودن سابقه");
            // A course title is required before saving.
            Assert.Contains("alert: خطا | عنوان دوره را وارد نمایید | تایید", run.Do("tap ثبت"));
            run.Do("answer yes");
            run.Do("type entCourse آیلتس");
            run.Do("tap stackBDate");
            // The date picker starts on today, so confirming it unchanged gives today's Persian
            // date, built here by the same format.
            var today = Persian(DateTime.Today);
            Assert.Contains("entBeginDate: " + today, run.Do("tap btnOk"));
            Assert.Contains("alert: پیام | سابقه با موفقیت ذخیره شد | تایید", run.Do("tap ثبت"));
            Assert.Contains("HistoryListView[2]: آیلتس | " + today, run.Do("answer yes"));

            Assert.Contains("entCourse: آیلتس", run.Do("tap ویرایش 2"));
            run.Do("type entUniversity دانشگاه شریف");
            run.Do("tap ثبت");
            // Editing adds a university, which appears between the course and the date in the row.
            Assert.Contains("HistoryListView[2]: آیلتس | دانشگاه شریف | " + today, run.Do("answer yes"));

            run.Fail("DeleteEducationHistory", -1);
            run.Do("tap حذف 0");
            var screen = run.Do("answer yes");
            Assert.Contains("toast: متاسفانه خطایی رخ داده است", screen);
            Assert.Contains("HistoryListView[2]", screen);
            run.Server.Fault = null;
            Assert.Contains("alert: اخطار | آیا این سابقه حذف شود؟ | بله / خیر", run.Do("tap حذف 0"));
            screen = run.Do("answer yes");
            Assert.Contains("HistoryListView[0]: مکالمه", screen);
            Assert.DoesNotContain("HistoryListView[2]", screen);
            // After the failed delete and the real one, only the seeded history and the edited new
            // one remain for customer 1.
            Assert.Equal(new[] { "مکالمه", "آیلتس" },
                run.Table("Pub_EducationHistory").Where(h => Db.Num(h["EducationHistory_Customer_Ref"]) == 1).Select(h => (string)h["EducationHistory_Course"]));
        }

        [Fact]
        public void DocumentsAreDownloadedAndANewOneIsUploaded()
        {
            using var run = new AppRun(r => r.Add("Pub_AttachmentType",
                "{\"AttachmentType_ID\": 2, \"AttachmentType_Company_Ref\": 1, \"AttachmentType_Name\": \"مدرک تحصیلی\"}"));
            // The seeded national card attachment is at row 0 and can be downloaded.
            Assert.Contains("AttachmentListView[0]: کارت ملی | nationalcard1.jpg | دانلود", OpenProfile(run, "مدارک").Phone.Output);
            Assert.Contains("alert: پیام | دانلود انجام شد | تایید", run.Do("tap دانلود 0"));
            // The downloaded file holds the same text as the seeded file, saved under its own name
            // in the phone's Download folder.
            Assert.Equal("nationalcard1.jpg", File.ReadAllText(Path.Combine(run.Phone.Folder, "Download", "nationalcard1.jpg")));
            run.Do("answer yes");

            run.Do("tap افزودن مدرک");
            // Checks run in order: document type first, then a picked image.
            Assert.Contains("alert: خطا | نوع مدرک را انتخاب نمایید | تایید", run.Do("tap ثبت"));
            run.Do("answer yes");
            // Type index 1 is the attachment type added in the setup.
            run.Do("pick pickerType 1");
            Assert.Contains("alert: خطا | تصویری انتخاب نشده است | تایید", run.Do("tap ثبت"));
            run.Do("answer yes");
            run.Do("file " + Picked(run, "diploma.jpg", "diploma"));
            run.Do("tap انتخاب عکس");
            Assert.Contains("alert: پیام | فایل با موفقیت ثبت شد | تایید", run.Do("tap ثبت"));
            var saved = run.Row("Pub_Attachment", a => Db.Num(a["Attachment_Customer_Ref"]) == 1 && Db.Num(a["Attachment_AttachmentType_Ref"]) == 2);
            // The server gives the stored file its own name, so the expected row text uses the
            // name read from the new row.
            Assert.Contains("AttachmentListView[1]: مدرک تحصیلی | " + (string)saved["Attachment_FileName"], run.Do("answer yes"));
            Assert.Equal("diploma", File.ReadAllText(Path.Combine(run.Server.FilesFolder, (string)saved["Attachment_FileName"])));
        }

        [Fact]
        public void TheAvatarIsUploadedAndTheMenuShowsTheNewPicture()
        {
            using var run = new AppRun();
            run.Login(Student);
            // Before upload, the menu shows the default avatar image.
            Assert.Contains("imgAvatar: Avatar.png", run.Do("tap btnMenu"));
            run.Do("tap imgAvatar");
            Assert.Contains("alert: خطا | تصویری انتخاب نشده است | تایید", run.Do("tap ذخیره"));
            run.Do("answer yes");
            run.Do("file " + Picked(run, "me.jpg", "my face"));
            run.Do("tap گرفتن عکس");
            Assert.Contains("alert: پیام | اطلاعات با موفقیت ذخیره شد | تایید", run.Do("tap ذخیره"));
            var picture = (string)run.Row("Pub_Customer", c => Db.Num(c["Customer_ID"]) == 1)["Customer_Picture"];
            // After upload, the menu loads the picture from the server's Files path, using the
            // name saved in the customer row.
            Assert.Contains("imgAvatar: " + run.Server.Url + "/Files/" + picture, run.Do("answer yes"));
            Assert.Equal("my face", File.ReadAllText(Path.Combine(run.Server.FilesFolder, picture)));
        }
    }
}
