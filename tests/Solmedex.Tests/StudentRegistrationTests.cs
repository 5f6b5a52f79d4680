/*
 * Tests the student's registration and payment flows: class registration, pre-registration, exam
 * registration, the list of his exam registrations, paying by wallet or bank gateway, topping up
 * and reading the wallet, and certificates. Each test seeds extra rows in an arrange step, logs
 * in, drives screens with text commands and reads rows back from the server tables. Num compares
 * numeric fields by their text, so a value reads the same however the JSON holds it. A fault armed
 * with run.Fail makes a named server request fail, and the tests set run.Server.Fault back to null
 * before going on.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Solmedex.Tests
{
    // The student registers in a class, pre-registers, registers for an exam, sees his exam
    // registrations, pays (wallet or bank gateway), tops up and reads his wallet, and gets his certificates.
    public class StudentRegistrationTests
    {
        /// <summary>
        /// Parses the node's text as a decimal, so 3950000 held as a number or as "3950000" both
        /// give 3950000m. A missing field gives a null node, and calling ToString on it throws.
        /// </summary>
        static decimal Num(JsonNode n) => decimal.Parse(n.ToString());

        static AppRun Student(System.Action<AppRun> arrange = null)
        {
            var run = new AppRun(arrange);
            run.Login("1234567890");
            return run;
        }

        // A second class of the advanced course, so that the class list shows two rows.
        static void SecondClass(AppRun r)
        {
            // Class 2 is cloned so the copy keeps its course and fee; only the ID, now 3, and the
            // title change.
            var cls = r.Row("Classes", c => Num(c["Class_ID"]) == 2).DeepClone().AsObject();
            cls["Class_ID"] = 3;
            cls["Class_Title"] = "مکالمه پیشرفته - گروه ج";
            r.Add("Classes", cls.ToJsonString());
        }

        // A second department, so that the department picker can change.
        static void SecondDepartment(AppRun r) => r.Add("Pub_Department",
            "{\"Department_ID\": 2, \"Department_Company_Ref\": 1, \"Department_Branch_Ref\": 1, \"Department_Name\": \"زبان آلمانی\", \"Department_ShowPortal\": true}");

        [Fact]
        public void RegisterInANewClassWithAMaterialAndADiscountThenGoToPay()
        {
            using var run = Student(SecondClass);
            Assert.Contains("ClassesListView[0]: 1 | مکالمه مقدماتی - گروه الف", run.Do("menu ثبت نام"));
            // Course 1 is the advanced course, listing class 2 from the seed and class 3 from
            // SecondClass.
            var screen = run.Do("pick pickerCourse 1");
            Assert.Contains("ClassesListView[0]: 2 | مکالمه پیشرفته - گروه ب", screen);
            Assert.Contains("ClassesListView[1]: 3 | مکالمه پیشرفته - گروه ج", screen);

            Assert.Contains("== Solmedex.Student.ClassDetailPage", run.Do("select ClassesListView 0"));
            // Choosing the first material adds 350,000, giving 4,350,000, so the class's fee is
            // the other 4,000,000.
            screen = run.Do("tap انتخاب 0");
            Assert.Contains("لوازم: 350,000", screen);
            Assert.Contains("مبلغ نهایی: 4,350,000", screen);
            run.Do("type entDiscountCode OFF10");
            screen = run.Do("tap اعمال تخفیف");
            Assert.Contains("toast: تخفیف اعمال شد", screen);
            // OFF10 takes 400,000, ten percent of the 4,000,000 fee and not of the material, so
            // 4,350,000 becomes 3,950,000.
            Assert.Contains("مبلغ نهایی: 3,950,000", screen);
            Assert.Contains("ClassTimeListView[0]: یکشنبه", run.Do("tab زمان کلاس"));
            Assert.Contains("SessionsListView[0]: جلسه 1", run.Do("tab جلسات"));
            run.Do("tab مشخصات کلاس");

            Assert.Contains("alert: اخطار | آیا مطمئن هستید؟", run.Do("tap ثبت نام"));
            // After "yes", a second alert asks for the minimum tuition with pay or later; choosing
            // pay opens the payment page for the whole 3,950,000.
            Assert.Contains("جهت تایید ثبت نام٬ می بایست حداقل شهریه را پرداخت نمایید | پرداخت / بعدا", run.Do("answer yes"));
            screen = run.Do("answer پرداخت");
            Assert.Contains("== Solmedex.Student.CreditPaymentPage", screen);
            Assert.Contains("lblAmount: 3,950,000 ریال", screen);

            // The new registration is the one on class 2: student 1, material 350,000, final fee
            // 3,950,000, with one discount use recorded.
            var reg = run.Row("Registration", r => Num(r["Registration_Class_Ref"]) == 2);
            Assert.Equal(1, Num(reg["Registration_Student_Ref"]));
            Assert.Equal(350000, Num(reg["Registration_Stuff"]));
            Assert.Equal(3950000, Num(reg["Registration_FinalSalary"]));
            Assert.Single(run.Table("Pub_CustomerDiscountRel"));
        }

        [Fact]
        public void RegistrationRefusesAWrongCodeAClassTakenAndOutsideItsWindowAndAFreeClassIsDoneAtOnce()
        {
            using var run = Student(r =>
            {
                // Class 2 becomes free and has no materials, so registering in it needs no
                // payment.
                r.Row("Classes", c => Num(c["Class_ID"]) == 2)["Class_Salary"] = 0;
                r.Table("Edu_ClassStuffRel").Clear();
                SecondDepartment(r);
            });
            run.Do("menu ثبت نام");
            // A request failing on a department change, or while a class opens, is reported; a class loaded in part is not registered.
            run.Fail("SelectAllCourseGroup", 500);
            // The failed request ends in an error toast with no loading indicator left on screen.
            var screen = run.Do("pick pickerDepartment 1");
            Assert.Contains("toast: متاسفانه خطایی رخ داده است", screen);
            Assert.DoesNotContain("loading", screen);
            run.Server.Fault = null;
            // With the fault cleared, department 0 loads again and lists class 1.
            Assert.Contains("ClassesListView[0]: 1 |", run.Do("pick pickerDepartment 0"));
            run.Fail("SelectAllClassStuff", 500);
            run.Do("select ClassesListView 0");
            Assert.Contains("alert: خطا | کلاسی جهت ثبت نام یافت نشد | تایید", run.Do("tap ثبت نام"));
            run.Do("answer تایید");
            run.Do("back");
            run.Server.Fault = null;

            run.Do("select ClassesListView 0");
            // An empty code and an unknown code are refused with separate toasts.
            Assert.Contains("toast: کد تخفیف را وارد نمایید", run.Do("tap اعمال تخفیف"));
            run.Do("type entDiscountCode NONE");
            Assert.Contains("toast: تخفیف یافت نشد", run.Do("tap اعمال تخفیف"));
            run.Do("tap ثبت نام");
            Assert.Contains("alert: پیام | شما قبلا در این کلاس ثبت نام نموده اید | تایید", run.Do("answer yes"));
            run.Do("answer تایید");
            // Registering again in class 1, where registration 1 already exists, is refused and
            // leaves the single row.
            Assert.Single(run.Table("Registration"));

            run.Do("back");
            run.Do("pick pickerCourse 1");
            run.Do("select ClassesListView 0");
            run.Do("tap ثبت نام");
            // The free class 2 registers at once, with no payment prompt, and goes to its
            // registration info; the table now holds two rows.
            Assert.Contains("alert: پیام | ثبت نام شما با موفقیت انجام شد | تایید", run.Do("answer yes"));
            Assert.Contains("== Solmedex.Student.RegInfo", run.Do("answer تایید"));
            Assert.Equal(2, run.Table("Registration").Count);

            // An end date in the past closes the window, so the registration menu shows the window
            // message instead of classes.
            run.Row("Por_RegSetting", s => Num(s["RegSetting_ID"]) == 1)["RegSetting_EndDate"] = "2020-01-01T00:00:00";
            Assert.Contains("lblMessage: زمان فعال بودن ثبت نام از", run.Do("menu ثبت نام"));
        }

        [Fact]
        public void PreRegisterReadsTheSyllabusTakesADiscountAndSaves()
        {
            using var run = Student(r =>
            {
                // Course 1 with an empty description gives a toast on BtnDesc instead of a
                // syllabus page.
                r.Row("Edu_Course", c => Num(c["Course_ID"]) == 1)["Course_Description"] = "";
                SecondDepartment(r);
            });
            var screen = run.Do("menu پیش ثبت نام");
            Assert.Contains("pickerDepartment: زبان انگلیسی", screen);
            Assert.Contains("pickerCourse: مکالمه مقدماتی", screen);
            // A fault with -1 in place of an HTTP status is reported the same way as the 500 in
            // the previous test.
            run.Fail("SelectAllCourseGroup", -1);
            screen = run.Do("pick pickerDepartment 1");
            Assert.Contains("toast: متاسفانه خطایی رخ داده است", screen);
            Assert.DoesNotContain("loading", screen);
            run.Server.Fault = null;
            run.Do("pick pickerDepartment 0");
            Assert.Contains("toast: شرح و سرفصل تعریف نشده است", run.Do("tap BtnDesc"));

            Assert.Contains("lblCourseSalary: 4,000,000", run.Do("pick pickerCourse 1"));
            Assert.Contains("lblTitle: دوره: مکالمه پیشرفته", run.Do("tap BtnDesc"));
            run.Do("back");
            run.Do("type entDiscountCode OFF10");
            // The discount is 400,000 off the 4,000,000 fee, and applying the same code again is
            // refused.
            Assert.Contains("lblDiscount: 400,000", run.Do("tap btnDiscount"));
            Assert.Contains("toast: این کد تخفیف قبلا اعمال شده است", run.Do("tap btnDiscount"));
            run.Do("tap BtnReg");
            Assert.Contains("جهت تایید خودکار حداقل شهریه را پرداخت نمایید | پرداخت / تایید", run.Do("answer yes"));
            // Answering with confirm instead of pay saves the pre-registration and opens its info,
            // where 4,000,000 less 400,000 leaves 3,600,000.
            screen = run.Do("answer تایید");
            Assert.Contains("== Solmedex.Student.WaitinglistInfo", screen);
            Assert.Contains("lblCourseName: مکالمه پیشرفته", screen);
            Assert.Contains("lblTermName: ترم بهار", screen);
            Assert.Contains("lblRemain: 3,600,000", screen);
            Assert.Contains("lblPayType: پیش ثبت نام", run.Do("tap پرداخت"));

            // The saved row is ID 2, for course 2 with a final fee of 3,600,000.
            var wait = run.Row("Edu_WaitingList", w => Num(w["WaitingList_ID"]) == 2);
            Assert.Equal(2, Num(wait["WaitingList_Course_Ref"]));
            Assert.Equal(3600000, Num(wait["WaitingList_FinalSalary"]));
        }

        [Fact]
        public void RegisterForAnExamOrOneOfItsSessions()
        {
            using var run = Student(r =>
            {
                // A third session of exam 2 that cannot be chosen; its status text appears in the
                // refusal toast.
                r.Add("Edu_FreeExamSession", """
                {"FreeExamSession_ID": 3, "FreeExamSession_FreeExam_Ref": 2, "FreeExamSession_Date": "2030-01-05T00:00:00", "FreeExamSession_Time": "09:00",
                 "FreeExamSession_Capacity": 10, "CanSelect": false, "Status": "تکمیل ظرفیت"}
                """);
                SecondDepartment(r);
            });
            var screen = run.Do("menu ثبت نام آزمون");
            Assert.Contains("ExamsListView[0]: آزمون تعیین سطح", screen);
            Assert.Contains("ExamsListView[2]: آزمون پایان ترم زمستان", screen);
            Assert.DoesNotContain("toast:", screen);
            run.Fail("SelectAllExamSetting", 500);
            screen = run.Do("pick pickerDepartment 1");
            Assert.Contains("toast: متاسفانه خطایی رخ داده است", screen);
            Assert.DoesNotContain("loading", screen);
            run.Server.Fault = null;
            run.Do("pick pickerDepartment 0");
            // Row 2 of the exam list is refused at once with a capacity toast.
            Assert.Contains("toast: ظرفیت تکمیل می باشد", run.Do("select ExamsListView 2"));

            // Row 1 opens its session list, and row 2 there is the session added in arrange.
            Assert.Contains("SessionListView[1]: تاریخ:", run.Do("select ExamsListView 1"));
            Assert.Contains("toast: این جلسه قابل انتخاب نمی باشد. وضعیت: تکمیل ظرفیت", run.Do("select SessionListView 2"));
            Assert.Contains("alert: اخطار | آیا مایل به ثبت نام در این جلسه آزمون هستید؟", run.Do("select SessionListView 0"));
            run.Do("answer yes");
            Assert.Contains("== Solmedex.Student.FreeExamDtlPage", run.Do("answer تایید"));
            // Detail 2 is the new exam registration, tied to session 1, the row chosen.
            Assert.Equal(1, Num(run.Row("FreeExamDetails", d => Num(d["FreeExamDtl_ID"]) == 2)["FreeExamDtl_FreeExamSession_Ref"]));

            run.Do("back");
            run.Do("back");
            // Row 0 opens an exam page without sessions; registering and choosing pay opens the
            // payment page for that exam, and detail 3 records exam 1.
            Assert.Contains("== Solmedex.Student.FreeExamPage", run.Do("select ExamsListView 0"));
            run.Do("tap ثبت نام");
            run.Do("answer yes");
            screen = run.Do("answer پرداخت");
            Assert.Contains("lblPayType: ثبت نام آزمون", screen);
            Assert.Contains("lblForWhat: آزمون تعیین سطح", screen);
            Assert.Equal(1, Num(run.Row("FreeExamDetails", d => Num(d["FreeExamDtl_ID"]) == 3)["FreeExamDtl_FreeExam_Ref"]));
        }

        [Fact]
        public void MyExamRegistrationsShowPaymentsScoresAndPassStatus()
        {
            using var run = Student(r =>
            {
                // Copies detail 1 into an unpaid registration for exam 1, with 500,000 remaining
                // and condition "N", to set beside the seeded one.
                var dtl = r.Row("FreeExamDetails", d => Num(d["FreeExamDtl_ID"]) == 1).DeepClone().AsObject();
                dtl["FreeExamDtl_ID"] = 2; dtl["FreeExamDtl_FreeExam_Ref"] = 1; dtl["FreeExam_Name"] = "آزمون تعیین سطح";
                dtl["FreeExamDtl_Paid"] = 0; dtl["FreeExamDtl_Remain"] = 500000; dtl["FreeExamDtl_Condition"] = "N";
                r.Add("FreeExamDetails", dtl.ToJsonString());
            });
            var screen = run.Do("menu آزمون های من");
            // Row 0 is the new detail 2 and row 1 the seeded detail 1.
            Assert.Contains("ExamsListView[0]: 2 | آزمون تعیین سطح", screen);
            Assert.Contains("ExamsListView[1]: 1 | آزمون پایان ترم زمستان", screen);

            screen = run.Do("select ExamsListView 1");
            Assert.Contains("ExamListView[0]: ", screen);
            // Detail 1 lists a 500,000 credit payment for the exam registration, and its scores
            // tab shows the pass text and a row 3 score of 22 out of 25.
            Assert.Contains("| 500,000 | اعتبار | ثبت نام آزمون", screen);
            screen = run.Do("tab نمرات");
            Assert.Contains("قبول", screen);
            Assert.Contains("ScoresListView[3]: گفتاری | 22 | از 25", screen);

            run.Do("back");
            screen = run.Do("select ExamsListView 0");
            // Detail 2 has 500,000 left and no payments, and its pay button opens the payment page
            // for that exam.
            Assert.Contains("مانده: 500,000", screen);
            Assert.Contains("موردی یافت نشد", screen);
            Assert.Contains("lblForWhat: آزمون تعیین سطح", run.Do("tap پرداخت"));
        }

        [Fact]
        public void PayFromWalletCreditSucceedsWhenItCoversTheAmountAndRefusesWhenItDoesNot()
        {
            using var run = Student();
            run.Do("menu گواهینامه ها");
            run.Do("select CertListView 0");
            var screen = run.Do("tap پرداخت");
            // The wallet holds 3,000,000 and the certificate asks 200,000, so credit covers it.
            Assert.Contains("lblCredit: 3,000,000 ریال", screen);
            Assert.Contains("lblAmount: 200,000 ریال", screen);

            // The amount checks come in order: text that is not a number, then zero, then 100,000,
            // which is below the minimum payment.
            run.Do("type entAmount abc");
            Assert.Contains("alert: خطا | مبلغ را صحیح وارد نمایید", run.Do("tap btnPay"));
            run.Do("answer تایید");
            run.Do("type entAmount 0");
            Assert.Contains("toast: مبلغ وارد شده صفر است", run.Do("tap btnPay"));
            run.Do("type entAmount 100000");
            Assert.Contains("alert: خطا | مبلغ وارد شده کمتر از حداقل پرداخت است", run.Do("tap btnPay"));
            run.Do("answer تایید");

            // The credit is spent elsewhere while the page is open: the server refuses.
            run.Add("Credits", """{"Credit_Customer_Ref": 1, "Credit_Branch_Ref": 1, "Credit_Date": "2030-01-01T10:00:00", "Credit_Price": -2900000, "Credit_Description": "خرید"}""");
            // The credit row added above cuts the balance to 3,000,000 − 2,900,000 = 100,000,
            // under 200,000, so the server refuses after the confirm.
            run.Do("type entAmount 200000");
            run.Do("tap btnPay");
            Assert.Contains("alert: خطا | اعتبار شما کافی نیست", run.Do("answer yes"));
            run.Do("answer تایید");
            // Removing index 3, where the added credit sits, brings the balance back to 3,000,000.
            lock (run.Server.Sync) run.Table("Credits").RemoveAt(3);

            run.Do("tap btnPay");
            Assert.Contains("alert: پیام | پرداخت با موفقیت انجام شد", run.Do("answer yes"));
            Assert.Contains("== Solmedex.Student.CertificateDtlPage", run.Do("answer تایید"));
            Assert.Equal(200000, Num(run.Row("Edu_CertificateIssue", c => Num(c["CertificateIssue_ID"]) == 1)["CertificateIssue_Paid"]));
            // Paying stores 200,000 as paid on certificate 1 and appends a −200,000 credit row.
            Assert.Equal(-200000, Num(run.Table("Credits").Last()["Credit_Price"]));
        }

        [Fact]
        public void PayThroughTheBankGatewayReportsItsAnswerOnReturn()
        {
            // With 5,000,000 remaining, more than the 3,000,000 credit, this payment goes to the
            // bank gateway instead of the wallet.
            using var run = Student(r => r.Row("Edu_CertificateIssue", c => Num(c["CertificateIssue_ID"]) == 1)["CertificateIssue_Remain"] = 5000000);
            run.Do("menu گواهینامه ها");
            run.Do("select CertListView 0");
            run.Do("tap پرداخت");
            run.Do("tap btnPay");
            var screen = run.Do("answer yes");
            // The gateway address carries the order ID, the certificate ID 1, the type cert and
            // the payment label.
            Assert.Contains("open: " + run.Server.Url + "/Apps/Gateway?OrderID=1&ID=1&typ=cert&payType=هزینه گواهینامه", screen);
            var order = run.Row("Csh_OnlinePayment", p => Num(p["OnlinePayment_ID"]) == 1);
            Assert.Equal(5000000, Num(order["OnlinePayment_Amount"]));
            // Returning with the order still unpaid gives the failure toast.
            Assert.Contains("toast: متاسفانه پرداخت شما موفق نبود", run.Do("back"));

            // The bank's stand-in never pays: the test marks the next order paid, to see the app's paid branch.
            run.Do("tap btnPay");
            run.Do("answer yes");
            var paid = run.Row("Csh_OnlinePayment", p => Num(p["OnlinePayment_ID"]) == 2);
            // Order 2 is marked confirmed with bank ref 778899 before back, so the return shows a
            // success alert with that ref and then the certificate page.
            paid["OnlinePayment_Confirmed"] = true;
            paid["OnlinePayment_BankRef"] = "778899";
            screen = run.Do("back");
            Assert.Contains("alert: پیام | پرداخت با موفقیت انجام شد . کد پیگیری شما: 778899", screen);
            Assert.Contains("== Solmedex.Student.CertificateDtlPage", screen);
        }

        [Fact]
        public void TopUpTheWalletChecksTheAmountThenGoesToTheGateway()
        {
            using var run = Student();
            var screen = run.Do("menu کیف پول");
            // The minimum shown is 10,000: an empty amount is refused first, then 0 as below it.
            Assert.Contains("lblDesc: توجه: حداقل پرداخت جهت افزایش اعتبار مبلغ 10,000 ریال می باشد", screen);
            Assert.Contains("alert: خطا | مبلغ را وارد نمایید", run.Do("tap پرداخت"));
            run.Do("answer تایید");
            run.Do("type entAmount 0");
            Assert.Contains("alert: خطا | مبلغ وارد شده کمتر از حداقل پرداخت است", run.Do("tap پرداخت"));
            run.Do("answer تایید");
            run.Do("type entAmount 50000");
            run.Do("tap پرداخت");
            // 50,000 passes, and the gateway URL has ID 0 and typ credit; order 1 stores credit as
            // its purpose and 50,000 as its amount.
            Assert.Contains("open: " + run.Server.Url + "/Apps/Gateway?OrderID=1&ID=0&typ=credit&payType=افزایش اعتبار", run.Do("answer yes"));
            var order = run.Row("Csh_OnlinePayment", p => Num(p["OnlinePayment_ID"]) == 1);
            Assert.Equal("credit", (string)order["OnlinePayment_For"]);
            Assert.Equal(50000, Num(order["OnlinePayment_Amount"]));
            Assert.Contains("toast: متاسفانه پرداخت شما موفق نبود", run.Do("back"));
        }

        [Fact]
        public void TheWalletShowsItsBalanceAndTransactionsNewestFirst()
        {
            using var run = Student();
            run.Do("menu کیف پول");
            var screen = run.Do("tab گردش اعتبار");
            Assert.Contains("lblCredit: 3,000,000 ریال", screen);
            Assert.Contains("CreditsListView[0]: ", screen);
            Assert.Contains("| -500,000 | ثبت نام آزمون - آزمون پایان ترم زمستان", screen);
            // Taking the text after the row-2 label shows that the 5,500,000 top-up sits in row 2
            // or later.
            Assert.Contains("| 5,500,000 | افزایش اعتبار", screen.Split("CreditsListView[2]")[1]);
        }

        [Fact]
        public void CertificatesListShowOneAndDownloadItsPdf()
        {
            // Certificate 2 has an empty PDF file field, and its download at the end must show no
            // alert, unlike certificate 1.
            using var run = Student(r => r.Add("Edu_CertificateIssue", """
                {"CertificateIssue_ID": 2, "CertificateIssue_Customer_Ref": 1, "CertificateIssue_Branch_Ref": 1, "Certificate_Name": "گواهینامه دوره پیشرفته",
                 "Course_Name": "مکالمه پیشرفته", "CertificateIssue_Date": "2030-01-01T00:00:00", "CertificateIssue_PDFFile": "", "CertificateIssue_Price": 300000}
                """));
            var screen = run.Do("menu گواهینامه ها");
            Assert.Contains("CertListView[0]: 1 | گواهینامه دوره مقدماتی", screen);
            Assert.Contains("CertListView[1]: 2 | گواهینامه دوره پیشرفته", screen);

            Assert.Contains("گواهینامه: گواهینامه دوره مقدماتی", run.Do("select CertListView 0"));
            Assert.Contains("alert: پیام | دانلود انجام شد | تایید", run.Do("tap دانلود"));
            // Certificate 1's file is saved as cert1.pdf in the phone's Download folder and must
            // start with the PDF header.
            var pdf = Path.Combine(run.Phone.Folder, "Download", "cert1.pdf");
            Assert.StartsWith("%PDF", File.ReadAllText(pdf));
            run.Do("answer تایید");
            // After the download alert is dismissed, pay opens the payment page labelled as a
            // certificate fee.
            Assert.Contains("lblPayType: هزینه گواهینامه", run.Do("tap پرداخت"));

            run.Do("back");
            run.Do("back");
            run.Do("select CertListView 1");
            Assert.DoesNotContain("alert:", run.Do("tap دانلود"));
        }
    }
}
