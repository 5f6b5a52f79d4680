using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Solmedex.Server;
using Xunit;

namespace Solmedex.Tests
{
    // The message folders (read, download, reply, trash, compose) and the requests and
    // suggestions, from the menus of the roles that list them.
    public class MessagesAndRequestsTests
    {
        /// <summary>
        /// Stored user IDs as they appear in the MessageUser_UserID and registration user columns.
        /// The copy checks below pair Student, Teacher and Staff with the logins 1234567890,
        /// 2234567890 and 3234567890.
        /// </summary>
        const string Student = "7d1c2f3e-5a6b-4c7d-8e9f-000000000001", Teacher = "7d1c2f3e-5a6b-4c7d-8e9f-000000000002",
            Staff = "7d1c2f3e-5a6b-4c7d-8e9f-000000000003", Admin = "7d1c2f3e-5a6b-4c7d-8e9f-000000000004";

        // A message as the server keeps it: the message, the sender's sent copy and the recipient's inbox copy.
        static void Message(AppRun r, int id, string from, string to, string subject)
        {
            // The day of the date is written as 0 followed by id, so only a single-digit id gives
            // a two-digit day; id 5 gives day 05. The body is the subject with a prefix, so each
            // seeded message has its own text.
            r.Add("Pub_Message", $"{{\"Message_ID\":{id},\"Message_Company_Ref\":1,\"Message_UserID\":\"{from}\",\"Message_Subject\":\"{subject}\",\"Message_Date\":\"2026-01-0{id}T10:00:00\",\"Message_Body\":\"متن {subject}\"}}");
            // Copy IDs are id*10 plus the folder. For id 5, the sender's copy is 52 in folder 2
            // (sent, already read) and the recipient's copy is 51 in folder 1 (inbox, unread).
            // Tests use this rule to find a copy, as with 61 below.
            foreach (var (user, folder) in new[] { (from, 2), (to, 1) })
                r.Add("Pub_MessageUser", $"{{\"MessageUser_ID\":{id * 10 + folder},\"MessageUser_Company_Ref\":1,\"MessageUser_Message_Ref\":{id},\"MessageUser_UserID\":\"{user}\",\"MessageUser_Folder\":{folder},\"MessageUser_IsRead\":{(folder == 2 ? "true" : "false")},\"MessageUser_Trash\":false}}");
        }

        // A second file attached to the shipped message 1.
        static void Attachment(AppRun r, string name)
        {
            // Both rows use ID 2, so Attachment can be called only once per run. The file row
            // carries the name and size, and the link row ties message 1 to file 2.
            r.Add("Pub_MessageFile", $"{{\"MessageFile_ID\":2,\"MessageFile_Company_Ref\":1,\"MessageFile_FileName\":\"{name}\",\"MessageFile_Size\":20}}");
            r.Add("Pub_MessageAttachment", "{\"MessageAttachment_ID\":2,\"MessageAttachment_Messgae_Ref\":1,\"MessageAttachment_MessageFile_Ref\":2}");
        }

        /// <summary>
        /// Compares the column's text form to value.ToString(), so an int such as 61 matches a JSON
        /// number 61. First throws when no row matches, which stops the test at the lookup.
        /// </summary>
        static JsonObject Row(AppRun run, string table, string column, object value) =>
            run.Row(table, r => Db.Text(r[column]) == value.ToString());

        // Each copy of the message with this subject: "user/folder".
        static string[] Copies(AppRun run, string subject)
        {
            // The message is found by its subject, so the first row with that subject wins and
            // subjects should be unique. Sorting makes the result independent of row order; a
            // reply from the student to the teacher gives Student/2 then Teacher/1.
            var id = Db.Text(Row(run, "Pub_Message", "Message_Subject", subject)["Message_ID"]);
            return run.Table("Pub_MessageUser").OfType<JsonObject>().Where(r => Db.Text(r["MessageUser_Message_Ref"]) == id)
                .Select(r => Db.Text(r["MessageUser_UserID"]) + "/" + Db.Text(r["MessageUser_Folder"])).OrderBy(c => c).ToArray();
        }

        // A copy of the shipped registration for another student, class or teacher.
        static void Registration(AppRun r, int id, int classId, int student, string studentUser, string first, string last, string teacherUser, string teacherFirst, string teacherLast, string course)
        {
            // DeepClone is needed because a JsonNode already held by the table cannot be added
            // under a second parent. Cloning registration 1 also keeps every column not
            // overwritten below.
            var reg = Row(r, "Registration", "Registration_ID", 1).DeepClone().AsObject();
            reg["Registration_ID"] = id;
            reg["Registration_Class_Ref"] = classId;
            reg["Registration_Student_Ref"] = student;
            reg["Student_UserID"] = studentUser;
            reg["Student_FName"] = first;
            reg["Student_LName"] = last;
            reg["Teacher_UserID"] = teacherUser;
            reg["Teacher_FName"] = teacherFirst;
            reg["Teacher_LName"] = teacherLast;
            reg["Course_Name"] = course;
            r.Add("Registration", reg.ToJsonString());
        }

        [Fact]
        public void TheFoldersListTheMessagesWithTheirCounts()
        {
            using var run = new AppRun(r =>
            {
                Message(r, 5, Admin, Student, "جلسه اولیا");
                Message(r, 6, Staff, Student, "تعطیلی کلاس");
                // Row 61 is message 6's inbox copy for the student (6*10+1). Setting Trash moves
                // it to the deleted tab, leaving message 5 and the shipped message in the inbox.
                Row(r, "Pub_MessageUser", "MessageUser_ID", 61)["MessageUser_Trash"] = true;
            });
            run.Login("1234567890");
            var screen = run.Do("menu پیام ها");
            // Expected counts are: inbox 2 (message 5 plus the shipped one shown with the
            // teacher's name), sent 1 (the shipped question to the teacher) and deleted 1 (message
            // 6).
            Assert.Contains("tabs: [صندوق ورودی] (2) / ارسال شده (1) / حذف شده ها (1)", screen);
            Assert.Contains("MsgListView[0]: مدیر سیستم | جلسه اولیا", screen);
            Assert.Contains("MsgListView[1]: مریم احمدی | یادآوری کلاس", screen);
            Assert.Contains("MsgListView[0]: مریم احمدی | سوال درباره تکلیف", run.Do("tab ارسال شده"));
            screen = run.Do("tab حذف شده ها");
            Assert.Contains("MsgListView[0]: حسن کریمی | تعطیلی کلاس", screen);
            Assert.DoesNotContain("MsgListView[1]", screen);
        }

        [Fact]
        public void ReadingAMessageMarksItReadAndShowsItsRecipientsAndAttachments()
        {
            using var run = new AppRun(r =>
            {
                // Adds the staff user as a second inbox recipient of shipped message 1, so the
                // teacher's sent view of it lists two recipient names.
                r.Add("Pub_MessageUser", $"{{\"MessageUser_ID\":9,\"MessageUser_Company_Ref\":1,\"MessageUser_Message_Ref\":1,\"MessageUser_UserID\":\"{Staff}\",\"MessageUser_Folder\":1,\"MessageUser_IsRead\":false,\"MessageUser_Trash\":false}}");
                Attachment(r, "plan.docx");
            });
            run.Login("2234567890");
            // Opening the unread message and going back drops the inbox count from 1 to 0. The
            // check on shipped copy 7 shows the server stored the read flag, not just the screen.
            Assert.Contains("tabs: [صندوق ورودی] (1)", run.Do("menu پیام ها"));
            Assert.Contains("آیا تمرین های درس سوم باید تایپ شوند؟", run.Do("select MsgListView 0"));
            Assert.Contains("tabs: [صندوق ورودی] (0)", run.Do("back"));
            Assert.Equal("true", Db.Text(Row(run, "Pub_MessageUser", "MessageUser_ID", 7)["MessageUser_IsRead"]));

            run.Do("tab ارسال شده");
            var screen = run.Do("select MsgListView 0");
            Assert.Contains("علی رضایی٬ حسن کریمی", screen);
            Assert.Contains("AttachListView[0]: notice.pdf | دانلود", screen);
            Assert.Contains("AttachListView[1]: plan.docx | دانلود", screen);
            run.Do("back");
            // From here on, every SelectMessage request gets 401, and the app is expected to leave
            // for the login page instead of showing the message.
            run.Fail("SelectMessage", 401);
            Assert.Contains("== Solmedex.Login", run.Do("select MsgListView 0"));
        }

        [Fact]
        public void AnAttachmentIsDownloaded()
        {
            using var run = new AppRun(r =>
            {
                // The file is placed in the server's files folder under the attachment's name
                // before the phone starts, so the download has content to fetch.
                File.WriteAllText(Path.Combine(r.Server.FilesFolder, "plan.txt"), "برنامه کلاس");
                Attachment(r, "plan.txt");
            });
            run.Login("1234567890");
            run.Do("menu پیام ها");
            Assert.Contains("AttachListView[1]: plan.txt | دانلود", run.Do("select MsgListView 0"));
            // Tapping download 1 fetches only attachment 1. The file checks show the server's
            // content saved under Download in the phone's folder, and show that notice.pdf was not
            // written.
            Assert.Contains("alert: پیام | دانلود انجام شد | تایید", run.Do("tap دانلود 1"));
            Assert.Equal("برنامه کلاس", File.ReadAllText(Path.Combine(run.Phone.Folder, "Download", "plan.txt")));
            Assert.False(File.Exists(Path.Combine(run.Phone.Folder, "Download", "notice.pdf")));
        }

        [Fact]
        public void AReplyReachesTheSendersInboxAndTheSentFolder()
        {
            using var run = new AppRun();
            // The file is written inside the phone's folder before the file command names it for
            // the attach tap.
            var file = Path.Combine(run.Phone.Folder, "reply.txt");
            File.WriteAllText(file, "جواب");
            run.Login("1234567890");
            run.Do("menu پیام ها");
            run.Do("select MsgListView 0");
            // Reply prefills the subject with the reply prefix followed by the original subject.
            Assert.Contains("entSubject: پاسخ:یادآوری کلاس", run.Do("tap پاسخ"));
            run.Do("type entBody حتما می آیم");
            run.Do("file " + file);
            Assert.Contains("ReplyListView[0]: reply.txt", run.Do("tap افزودن پیوست"));
            Assert.Contains("alert: پیام | پیام شما ارسال شد | تایید", run.Do("tap ارسال"));
            run.Do("answer تایید");
            run.Do("back");
            Assert.Contains("MsgListView[0]: مریم احمدی | پاسخ:یادآوری کلاس", run.Do("tab ارسال شده"));

            // The reply is stored as a sent copy for the student (folder 2) and an inbox copy for
            // the original sender, the teacher (folder 1). Exactly one attachment row links to the
            // new message.
            Assert.Equal(new[] { Student + "/2", Teacher + "/1" }, Copies(run, "پاسخ:یادآوری کلاس"));
            var id = Db.Text(Row(run, "Pub_Message", "Message_Subject", "پاسخ:یادآوری کلاس")["Message_ID"]);
            Assert.Single(run.Table("Pub_MessageAttachment").OfType<JsonObject>(), a => Db.Text(a["MessageAttachment_Messgae_Ref"]) == id);
        }

        [Fact]
        public void MessagesGoToTheTrashAndAreDeletedForGoodFromTheListsAndTheMessage()
        {
            // Seeds message 5 from the teacher to the staff user, giving staff two inbox messages
            // beside the shipped sent one.
            using var run = new AppRun(r => Message(r, 5, Teacher, Staff, "برنامه هفته"));
            run.Login("3234567890");
            Assert.Contains("tabs: [صندوق ورودی] (2) / ارسال شده (1) / حذف شده ها (0)", run.Do("menu پیام ها"));
            // Deleting from the list asks first. Answering no keeps both rows; answering yes moves
            // index 0 to the deleted tab and leaves the admin's shipped message at index 0.
            Assert.Contains("alert: اخطار | آیا این پیام به حذف شده ها منتقل شود؟ | بله / خیر", run.Do("tap حذف 0"));
            Assert.Contains("MsgListView[1]", run.Do("answer no"));
            run.Do("tap حذف 0");
            var screen = run.Do("answer yes");
            Assert.Contains("tabs: [صندوق ورودی] (1) / ارسال شده (1) / حذف شده ها (1)", screen);
            Assert.Contains("MsgListView[0]: مدیر سیستم | جلسه هماهنگی", screen);

            // The same move made from inside a sent message asks, then confirms. After the
            // confirmation, the sent tab is empty and the deleted tab holds 2.
            run.Do("tab ارسال شده");
            run.Do("select MsgListView 0");
            Assert.Contains("alert: اخطار | آیا این پیام به حذف شده ها منتقل شود؟", run.Do("tap حذف"));
            Assert.Contains("alert: پیام | پیام به حذف شده ها منتقل شد", run.Do("answer yes"));
            Assert.Contains("[ارسال شده] (0) / حذف شده ها (2)", run.Do("answer تایید"));

            run.Do("tab حذف شده ها");
            run.Do("select MsgListView 0");
            // In the deleted tab, the question no longer mentions moving to the deleted folder,
            // because deleting here is permanent. One delete from the message page and one from
            // the list take the count from 2 to 0.
            Assert.Contains("alert: اخطار | آیا پیام حذف شود؟", run.Do("tap حذف"));
            Assert.Contains("alert: پیام | پیام حذف شد", run.Do("answer yes"));
            Assert.Contains("حذف شده ها] (1)", run.Do("answer تایید"));
            Assert.Contains("alert: اخطار | آیا این پیام حذف شود؟", run.Do("tap حذف 0"));
            Assert.Contains("حذف شده ها] (0)", run.Do("answer yes"));

            // The permanent deletes remove the staff user's rows outright. Only message 2's inbox
            // copy is left, written as ref/folder.
            Assert.Equal(new[] { "2/1" }, run.Table("Pub_MessageUser").OfType<JsonObject>()
                .Where(r => Db.Text(r["MessageUser_UserID"]) == Staff).Select(r => Db.Text(r["MessageUser_Message_Ref"]) + "/" + Db.Text(r["MessageUser_Folder"])));
        }

        [Fact]
        public void ATeacherWritesToTheStudentsOfAClassAndAStudentToATeacher()
        {
            using var run = new AppRun(r =>
            {
                // Registration 2 puts the staff user in class 1 as a second student of the
                // teacher. Registration 3 puts the student in class 9 under the admin, so the
                // student later has two teachers to pick from.
                Registration(r, 2, 1, 3, Staff, "حسن", "کریمی", Teacher, "مریم", "احمدی", "مکالمه مقدماتی");
                Registration(r, 3, 9, 1, Student, "علی", "رضایی", Admin, "مدیر", "سیستم", "ادبیات");
            });
            var file = Path.Combine(run.Phone.Folder, "plan.txt");
            File.WriteAllText(file, "برنامه");
            run.Login("2234567890");
            run.Do("menu پیام ها");
            run.Do("tap پیام جدید");
            Assert.Contains("ClassesListView[0]: مکالمه مقدماتی | مکالمه مقدماتی - گروه الف", run.Do("tap انتخاب گیرنده"));
            var screen = run.Do("select ClassesListView 0");
            Assert.Contains("== Solmedex.Messaging.SelectStudentPage", screen);
            Assert.Contains("علی رضایی | مکالمه مقدماتی", screen);
            Assert.Contains("حسن کریمی | مکالمه مقدماتی", screen);
            Assert.Contains("\uf00c", run.Do("tap انتخاب همه"));
            // Select all followed by confirm turns both class members into recipient rows.
            screen = run.Do("tap تایید");
            Assert.Contains("ReciptListView[0]: علی رضایی", screen);
            Assert.Contains("ReciptListView[1]: حسن کریمی", screen);
            run.Do("type entSubject جلسه جبرانی");
            run.Do("type entBody پنجشنبه ساعت ۱۰");
            run.Do("file " + file);
            run.Do("tap افزودن پیوست");
            // The alert counts recipients, 2 here. The stored copies are one inbox copy per
            // student plus the teacher's sent copy. The expected array goes through the same
            // OrderBy as Copies, so both sides are sorted with the same string comparer.
            Assert.Contains("alert: پیام | پیام شما به 2 نفر ارسال شد | تایید", run.Do("tap ارسال"));
            Assert.Contains("== Solmedex.Messaging.InboxPage", run.Do("answer تایید"));
            Assert.Equal(new[] { Student + "/1", Teacher + "/2", Staff + "/1" }.OrderBy(c => c), Copies(run, "جلسه جبرانی"));

            // Logging out and back in as the student checks that the teacher's message reached
            // that inbox.
            run.Do("menu خروج");
            run.Do("answer yes");
            run.Login("1234567890");
            Assert.Contains("MsgListView[0]: مریم احمدی | جلسه جبرانی", run.Do("menu پیام ها"));
            run.Do("tap پیام جدید");
            screen = run.Do("tap انتخاب گیرنده");
            Assert.Contains("== Solmedex.Messaging.SelectTeacherPage", screen);
            Assert.Contains("مریم احمدی | مکالمه مقدماتی", screen);
            Assert.Contains("مدیر سیستم | ادبیات", screen);
            // Index 1 picks the admin's literature row rather than the teacher's class, giving one
            // recipient and the copies Student/2 and Admin/1.
            run.Do("tap انتخاب 1");
            Assert.Contains("ReciptListView[0]: مدیر سیستم | ادبیات", run.Do("tap تایید"));
            run.Do("type entSubject سوال");
            run.Do("type entBody متن سوال");
            Assert.Contains("alert: پیام | پیام شما به 1 نفر ارسال شد | تایید", run.Do("tap ارسال"));
            Assert.Equal(new[] { Student + "/2", Admin + "/1" }, Copies(run, "سوال"));
        }

        [Fact]
        public void MessageFormsRefuseAMissingRecipientSubjectOrTextAndABadOrRepeatedFile()
        {
            using var run = new AppRun();
            var dir = Path.Combine(run.Phone.Folder, "files");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "a.txt"), "a");
            File.WriteAllText(Path.Combine(dir, "b.exe"), "b");
            run.Login("1234567890");
            run.Do("menu پیام ها");
            run.Do("select MsgListView 0");
            run.Do("tap پاسخ");
            // Typing an empty text clears the prefilled reply subject, so the subject check is hit
            // first; the body check follows once a subject is set.
            run.Do("type entSubject ");
            Assert.Contains("alert: خطا | موضوع پیام را وارد نمایید", run.Do("tap ارسال"));
            run.Do("answer تایید");
            run.Do("type entSubject پاسخ");
            Assert.Contains("alert: خطا | متن پیام را وارد نمایید", run.Do("tap ارسال"));
            run.Do("answer تایید");
            // Two backs leave the reply form and the message, returning to the inbox where the
            // new-message button is.
            run.Do("back");
            run.Do("back");

            run.Do("tap پیام جدید");
            // A new message checks for recipients before it checks subject and body.
            Assert.Contains("alert: خطا | دریافت کننده پیام تعیین نشده است", run.Do("tap ارسال"));
            run.Do("answer تایید");
            run.Do("tap انتخاب گیرنده");
            run.Do("tap انتخاب 0");
            run.Do("tap تایید");
            Assert.Contains("alert: خطا | موضوع پیام را وارد نمایید", run.Do("tap ارسال"));
            run.Do("answer تایید");
            run.Do("type entSubject سوال");
            Assert.Contains("alert: خطا | متن پیام را وارد نمایید", run.Do("tap ارسال"));
            run.Do("answer تایید");
            // Attachment checks run on the attach tap. The .exe extension is refused with a toast,
            // and adding a.txt a second time is refused as already chosen.
            run.Do("file " + Path.Combine(dir, "b.exe"));
            Assert.Contains("toast: این فایل با این پسوند مجاز نمی باشد", run.Do("tap افزودن پیوست"));
            run.Do("file " + Path.Combine(dir, "a.txt"));
            run.Do("tap افزودن پیوست");
            run.Do("file " + Path.Combine(dir, "a.txt"));
            Assert.Contains("toast: فایل قبلا انتخاب شده است", run.Do("tap افزودن پیوست"));
            // There is no arrange step, so 4 is the number of shipped messages; an unchanged count
            // shows that none of the refused sends reached the server.
            Assert.Equal(4, run.Table("Pub_Message").Count);
        }

        [Fact]
        public void RecipientPickersKeepEachRowAndSurviveAFailedLoadOrAnExpiredToken()
        {
            // Registration 3 gives the student a second course with the same teacher, so the
            // teacher appears twice in the picker, once per course.
            using var run = new AppRun(r => Registration(r, 3, 9, 1, Student, "علی", "رضایی", Teacher, "مریم", "احمدی", "ادبیات"));
            run.Login("1234567890");
            run.Do("menu پیام ها");
            run.Do("tap پیام جدید");
            run.Do("tap انتخاب گیرنده");
            // Picking row 1 must add only that course's row, not every row for the same teacher.
            run.Do("tap انتخاب 1");
            var screen = run.Do("tap تایید");
            Assert.Contains("ReciptListView[0]: مریم احمدی | ادبیات", screen);
            Assert.DoesNotContain("ReciptListView[1]", screen);
            // A 500 on the registration list shows a toast, and confirming the empty picker must
            // return to the new-message form without an unhandled error.
            run.Fail("SelectAllRegistration", 500);
            Assert.Contains("toast: متاسفانه خطایی رخ داده است", run.Do("tap انتخاب گیرنده"));
            screen = run.Do("tap تایید");
            Assert.DoesNotContain("UNHANDLED", screen);
            Assert.Contains("== Solmedex.Messaging.NewMessagePage", screen);

            // Clearing Fault lets the logout and the teacher login go through. The fault is set
            // again just before the class is opened, so loading that class's students gets the
            // error.
            run.Server.Fault = null;
            run.Do("back");
            run.Do("back");
            run.Do("menu خروج");
            run.Do("answer yes");
            run.Login("2234567890");
            run.Do("menu پیام ها");
            run.Do("tap پیام جدید");
            run.Do("tap انتخاب گیرنده");
            run.Fail("SelectAllRegistration", 500);
            run.Do("select ClassesListView 0");
            screen = run.Do("tap تایید");
            Assert.DoesNotContain("UNHANDLED", screen);
            Assert.Contains("== Solmedex.Messaging.NewMessagePage", screen);
            run.Do("tap انتخاب گیرنده");
            // With 401 on the same endpoint, the app must go back to the login page.
            run.Fail("SelectAllRegistration", 401);
            Assert.Contains("== Solmedex.Login", run.Do("select ClassesListView 0"));
        }

        [Fact]
        public void AListThatFailsToLoadItsNextPageSaysSoAndKeepsItsRows()
        {
            using var run = new AppRun(r =>
            {
                // Ids 10 to 25 give 16 messages, each with a sent and an inbox copy for the
                // student, plus 16 requests for customer 3. Starting at 10 keeps the day in each
                // date at two digits.
                for (var id = 10; id < 26; id++)
                {
                    r.Add("Pub_Message", $"{{\"Message_ID\":{id},\"Message_Company_Ref\":1,\"Message_UserID\":\"{Student}\",\"Message_Subject\":\"پیام {id}\",\"Message_Date\":\"2026-01-{id}T10:00:00\",\"Message_Body\":\"متن\"}}");
                    r.Add("Pub_MessageUser", $"{{\"MessageUser_ID\":{id * 10 + 2},\"MessageUser_Company_Ref\":1,\"MessageUser_Message_Ref\":{id},\"MessageUser_UserID\":\"{Student}\",\"MessageUser_Folder\":2,\"MessageUser_IsRead\":true,\"MessageUser_Trash\":false}}");
                    r.Add("Pub_MessageUser", $"{{\"MessageUser_ID\":{id * 10 + 1},\"MessageUser_Company_Ref\":1,\"MessageUser_Message_Ref\":{id},\"MessageUser_UserID\":\"{Student}\",\"MessageUser_Folder\":1,\"MessageUser_IsRead\":true,\"MessageUser_Trash\":false}}");
                    r.Add("Req_Request", $"{{\"Request_ID\":{id},\"Request_Branch_Ref\":1,\"Request_Customer_Ref\":3,\"Request_RequestType_Ref\":2,\"Request_RequestStatus_Ref\":1,\"Request_Subject\":\"درخواست {id}\",\"Request_Date\":\"2026-01-{id}T09:00:00\",\"Request_Body\":\"متن\",\"Request_Priority\":1,\"Request_File\":\"\"}}");
                }
                // Every request for a second page gets 500, while first pages load. With the 16
                // seeded rows on top of the shipped ones, the lists below expect rows 0 to 14 and
                // no row 15, that is, a first page of 15 rows kept after the failed load.
                r.Server.Fault = q => q.Query["pageNo"] == "2" ? 500 : 0;
            });
            run.Login("1234567890");
            run.Do("menu پیام ها");
            // the inbox asks for its next page when it shows again
            foreach (var tab in new[] { "ارسال شده", "صندوق ورودی" })
            {
                var screen = run.Do("tab " + tab);
                Assert.DoesNotContain("UNHANDLED", screen);
                Assert.Contains("toast: متاسفانه خطایی رخ داده است", screen);
                Assert.Contains("MsgListView[14]", screen);
                Assert.DoesNotContain("MsgListView[15]", screen);
            }
            // The staff user is customer 3, so its request list holds the 16 seeded requests and
            // hits the same failing second page.
            run.Do("menu خروج");
            run.Do("answer yes");
            run.Login("3234567890");
            var requests = run.Do("menu درخواست ها");
            Assert.DoesNotContain("UNHANDLED", requests);
            Assert.Contains("toast: متاسفانه خطایی رخ داده است", requests);
            Assert.Contains("RequestListView[14]", requests);
            Assert.DoesNotContain("RequestListView[15]", requests);
        }

        [Fact]
        public void MyRequestsAreListedWithTheirStatus()
        {
            // The list shows status ref 3 as done, while this user's shipped request shows as
            // registered.
            using var run = new AppRun(r => r.Add("Req_Request",
                "{\"Request_ID\":5,\"Request_Branch_Ref\":1,\"Request_Customer_Ref\":3,\"Request_RequestType_Ref\":2,\"Request_RequestStatus_Ref\":3,\"Request_Subject\":\"مرخصی ساعتی\",\"Request_Date\":\"2026-01-01T09:00:00\",\"Request_Body\":\"دو ساعت\",\"Request_Priority\":1,\"Request_File\":\"\"}"));
            run.Login("3234567890");
            var screen = run.Do("menu درخواست ها");
            Assert.Contains("RequestListView[0]: مرخصی | مرخصی ساعتی | انجام شده", screen);
            Assert.Contains("RequestListView[1]: مرخصی | مرخصی روز پنجشنبه | ثبت شده", screen);
        }

        [Fact]
        public void ANewRequestIsSentDiscussedCancelledAndReopened()
        {
            using var run = new AppRun();
            run.Login("2234567890");
            run.Do("menu درخواست ها");
            // The type picker starts on the leave type.
            Assert.Contains("pickerType: مرخصی", run.Do("tap درخواست جدید"));
            run.Do("type entSubject مرخصی شنبه");
            run.Do("type entBody برای شنبه مرخصی نیاز دارم");
            Assert.Contains("alert: پیام | درخواست شما با موفقیت ثبت شد", run.Do("tap ثبت"));
            var screen = run.Do("answer تایید");
            Assert.Contains("RequestListView[0]: مرخصی | مرخصی شنبه | ثبت شده", screen);
            Assert.Contains("RequestListView[1]: مرخصی | مرخصی هفته آینده | انجام شده", screen);
            var request = Row(run, "Req_Request", "Request_Subject", "مرخصی شنبه");
            // The new row has customer 2 (this teacher), type 2 and status 1, the status the list
            // shows as registered.
            Assert.Equal(("2", "2", "1"), (Db.Text(request["Request_Customer_Ref"]), Db.Text(request["Request_RequestType_Ref"]), Db.Text(request["Request_RequestStatus_Ref"])));

            run.Do("select RequestListView 0");
            run.Do("type entComment لطفا بررسی شود");
            Assert.Contains("toast: پیام شما ثبت شد", run.Do("tap ارسال"));
            Assert.Contains("alert: اخطار | پس از لغو در خواست", run.Do("tap لغو درخواست"));
            Assert.Contains("alert: پیام | این درخواست شما لغو شد", run.Do("answer yes"));
            run.Do("answer تایید");
            // request is the server's own row object, so this read sees the status the server
            // wrote: 4 after cancelling.
            Assert.Equal("4", Db.Text(request["Request_RequestStatus_Ref"]));
            // A comment on a cancelled request reopens it: the status goes back to 1, and both
            // comments are listed as the user's own.
            run.Do("type entComment مجددا فعال شود");
            screen = run.Do("tap ارسال");
            Assert.Contains("toast: پیام شما ثبت شد و این درخواست مجدد فعال شد", screen);
            Assert.Contains("CommentListView[0]: من | لطفا بررسی شود", screen);
            Assert.Contains("CommentListView[1]: من | مجددا فعال شود", screen);
            Assert.Equal("1", Db.Text(request["Request_RequestStatus_Ref"]));
        }

        [Fact]
        public void ASuggestionIsSent()
        {
            using var run = new AppRun();
            run.Login("admin");
            // The suggestion button sits on the admin's home page. The saved row has customer 4
            // and type 3, with the body as typed.
            run.Do("tap btnSuggestion");
            run.Do("type entSubject کلاس ها");
            run.Do("type entBody کلاس ها سرد است");
            Assert.Contains("alert: پیام | با سپاس٬ نظر شما با موفقیت ثبت شد | تایید", run.Do("tap ثبت"));
            Assert.Contains("== Solmedex.Admin.AdminMDPageDetail", run.Do("answer تایید"));
            var idea = Row(run, "Req_Request", "Request_Subject", "کلاس ها");
            Assert.Equal(("4", "3", "کلاس ها سرد است"), (Db.Text(idea["Request_Customer_Ref"]), Db.Text(idea["Request_RequestType_Ref"]), Db.Text(idea["Request_Body"])));
        }

        [Fact]
        public void RequestFormsRefuseAMissingTextOrSubjectAndTalkOnARejectedRequest()
        {
            // The list shows status 6 as rejected. The request's two existing comments are shown,
            // and adding a third is refused.
            using var run = new AppRun(r => Row(r, "Req_Request", "Request_ID", 1)["Request_RequestStatus_Ref"] = 6);
            run.Login("1234567890");
            Assert.Contains("RequestListView[0]: گواهی اشتغال به تحصیل | گواهی برای دانشگاه | رد شده", run.Do("menu درخواست ها"));
            var screen = run.Do("select RequestListView 0");
            Assert.Contains("CommentListView[0]: کارشناس آموزش | درخواست شما در حال بررسی است.", screen);
            Assert.Contains("CommentListView[1]: من | متشکرم.", screen);
            run.Do("type entComment چرا؟");
            Assert.Contains("alert: خطا | درخواست شما رد شده است و ثبت گفتگو امکانپذیر نمی باشد", run.Do("tap ارسال"));
            run.Do("answer تایید");
            run.Do("back");
            // A new request without a body is refused, and so is a suggestion without a subject
            // and then one without text.
            run.Do("tap درخواست جدید");
            Assert.Contains("alert: خطا | شرح درخواست را وارد نمایید", run.Do("tap ثبت"));
            run.Do("answer تایید");

            run.Do("menu انتقادات و پیشنهادات");
            Assert.Contains("alert: خطا | لطفا موضوع را وارد نمایید", run.Do("tap ثبت"));
            run.Do("answer تایید");
            run.Do("type entSubject کلاس ها");
            Assert.Contains("alert: خطا | لطفا نظر خود را وارد نمایید", run.Do("tap ثبت"));
            // Both counts equal the shipped data, since the arrange step only changes a status, so
            // no refused comment, request or suggestion was saved.
            Assert.Equal(4, run.Table("Req_Request").Count);
            Assert.Equal(2, run.Table("Req_RequestComment").Count);
        }
    }
}
