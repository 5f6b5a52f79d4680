// The institute's web server, a plain stand-in: its route table, one line for each endpoint the app's
// services call (Engine.cs says what the specs mean), and the few answers a generic line can't give
// (accounts, message folders, payments, registrations, statistics). The bank gateway never takes a payment.
using System.Globalization;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace Solmedex.Server;

/// <summary>
/// Builds the stub server's endpoint list: R makes a table-driven route from a verb, path, table,
/// Form and spec strings, S makes a route answered by a handler that takes a Ctx, and both mark a
/// route Open when its path starts with the /api/Base/ prefix or is one of the listed Account
/// paths. The handlers below read and change the tables of the shared Db through Ctx. For example,
/// PayFromCredit adds a negative Credits row and a CashPaymentCredit row, then raises Paid, lowers
/// Remain and sets Ok on the item paid for. InsertRegistration, InsertWaiting, RegisterExam and
/// FromCertificate set the money columns of their new rows through Money. The methods given to Then
/// take a Ctx and a row and add computed columns such as status names, student names and score
/// ranges.
/// </summary>
public static class Routes
{
    const string B = "/api/Base/", St = "/api/student/", Te = "/api/teacher/", Ad = "/api/admin/", Ac = "/api/Account/", Cu = "/api/Customer/";

    // The app calls these without a bearer token.
    static bool Open(string path) => path.StartsWith(B) ||
        Regex.IsMatch(path, "^/api/Account/(SelectModules|StudentCanEditProfile|TeacherCanEditProfile|PersonelCanEditProfile|SendPassword)$");

    static Route R(string verb, string path, string table, Form form, params string[] specs) =>
        new() { Verb = verb, Path = path, Table = table, Form = form, Specs = specs, Open = Open(path) };

    static Route S(string verb, string path, Func<Ctx, object?> special) =>
        new() { Verb = verb, Path = path, Special = special, Open = Open(path) };

    const string StudentClass = "@Registration.Registration_Student_Ref.Registration_Class_Ref";
    const string RegClass = "@Registration.Registration_ID.Registration_Class_Ref";

    public static IEnumerable<Route> All() =>
    [
        // ----- ApiBase -----
        R("GET", B + "SelectDefaultCompany", "Pub_Company", Form.One),
        R("GET", B + "SelectBranch", "Pub_Branch", Form.One, "branchId=Branch_ID"),
        R("GET", B + "SelectAllPhoneType", "Pub_PhoneType", Form.List, "companyId>PhoneType_Company_Ref"),
        R("GET", B + "SelectAllAttachmentType", "Pub_AttachmentType", Form.List, "companyId>AttachmentType_Company_Ref"),
        R("GET", B + "SelectAllCountry", "Pub_Country", Form.List),
        R("GET", B + "SelectAllProvince", "Pub_Province", Form.List),
        R("GET", B + "SelectAllCity", "Pub_City", Form.List, "provId=City_Province_Ref"),
        R("GET", B + "SelectAllDiploma", "Pub_Diploma", Form.List, "companyId>Diploma_Company_Ref"),
        R("GET", B + "SelectAllEducation", "Pub_Education", Form.List, "companyId>Education_Company_Ref"),
        R("GET", B + "SelectAllJob", "Pub_Job", Form.List, "companyId>Job_Company_Ref"),
        R("GET", B + "SelectAllReligion", "Pub_Religion", Form.List, "companyId>Religion_Company_Ref"),
        R("GET", B + "SelectAllRequiredField", "Pub_RequiredField", Form.List, "companyId>RequiredField_Company_Ref"),
        R("GET", B + "GetCompanyMoneyUnit", "MoneyUnit", Form.Value),
        R("GET", B + "SelectAllDepartment", "Pub_Department", Form.List, "companyId>Department_Company_Ref", "branchId>Department_Branch_Ref"),
        R("GET", B + "SelectAllTerm", "Edu_Term", Form.List, "companyId>Term_Company_Ref", "branchId>Term_Branch_Ref"),
        R("GET", B + "SelectAllDepartmentTerm", "Edu_Term", Form.List, "companyId>Term_Company_Ref", "departmentId>Term_Department_Ref", "branchId>Term_Branch_Ref"),
        R("GET", B + "SelectAllCourseGroup", "Edu_CourseGroup", Form.List, "companyId>CourseGroup_Company_Ref", "departmentId>CourseGroup_Department_Ref"),
        R("GET", B + "SelectAllCourse", "Edu_Course", Form.List, "companyId>Course_Company_Ref", "departmentId>Course_Department_Ref", "groupId>Course_CourseGroup_Ref"),
        R("GET", B + "SelectCourse", "Edu_Course", Form.One, "Id=Course_ID"),
        R("GET", B + "SelectAllWaitSetting", "Por_WaitSetting", Form.List, "branchId>WaitSetting_Branch_Ref"),
        R("GET", B + "SelectWaitSetting", "Por_WaitSetting", Form.One, "branchId>WaitSetting_Branch_Ref"),
        R("GET", B + "SelectAllWaitingTerm", "Por_WaitingTerm", Form.List, "branchId>WaitingTerm_Branch_Ref", "WaitSettingId>WaitingTerm_WaitSetting_Ref"),
        R("GET", B + "SelectRegSetting", "Por_RegSetting", Form.One, "branchId>RegSetting_Branch_Ref"),
        R("GET", B + "SelectAllRegSetting", "Por_RegSetting", Form.List, "branchId>RegSetting_Branch_Ref"),
        R("GET", B + "SelectAllRegTerm", "Por_RegistrationTerm", Form.List, "branchId>RegistrationTerm_Branch_Ref", "regSettingId>RegistrationTerm_RegSetting_Ref"),
        R("GET", B + "SelectAllClasses", "Classes", Form.List, "branchId>Class_Branch_Ref", "departmentId>Class_Department_Ref", "termId>Class_Term_Ref", "courseGroupId>CourseGroup_ID", "courseId>Class_Course_Ref"),
        R("GET", B + "SelectClass", "Classes", Form.One, "classId=Class_ID"),
        R("GET", B + "SelectClassTime", "ClassTimes", Form.List, "classId=ClassTime_Class_Ref"),
        R("GET", B + "SelectAllClassSessions", "ClassSessions", Form.List, "classId=ClassSessions_Class_Ref"),
        R("GET", B + "SelectAllClassStuff", "Edu_ClassStuffRel", Form.List, "classId=ClassStuffRel_Class_Ref"),
        R("GET", B + "SelectAllGateway", "Csh_Gateway", Form.List, "branchId>Gateway_Branch_Ref"),
        R("GET", B + "SelectAllExamSetting", "Por_FreeExamSetting", Form.List, "branchId>FreeExamSetting_Branch_Ref"),
        R("GET", B + "SelectExamSetting", "Por_FreeExamSetting", Form.One, "branchId>FreeExamSetting_Branch_Ref"),
        R("GET", B + "SelectAllExamTerm", "Por_FreeExamTerm", Form.List, "branchId>FreeExamTerm_Branch_Ref", "examSettingId>FreeExamTerm_FreeExamSetting_Ref"),
        R("GET", B + "SelectAllFreeExams", "FreeExams", Form.List, "branchId>FreeExam_Branch_Ref", "termId>FreeExam_Term_Ref", "departmentId>FreeExam_Department_Ref"),
        R("GET", B + "SelectFreeExams", "FreeExams", Form.One, "Id=FreeExam_ID"),
        R("GET", B + "SelectAllFreeExamSession", "Edu_FreeExamSession", Form.List, "Id=FreeExamSession_FreeExam_Ref"),
        R("GET", B + "SelectAllCertificate", "Edu_Certificate", Form.List, "companyId>Certificate_Company_Ref", "branchId>Certificate_Branch_Ref"),
        R("GET", B + "SelectCompanySlider", "Por_Slider", Form.List, "companyId>Slider_Company_Ref"),
        R("GET", B + "GetVersion", "Version", Form.Value),
        R("GET", B + "GetAppFileName", "AppFileName", Form.Value),
        R("GET", B + "AutoDownload", "AutoDownload", Form.Value),

        // ----- ApiStudent -----
        R("GET", St + "SelectAllRegistration", "Registration", Form.List, "customerId=Registration_Student_Ref", "branchId>Class_Branch_Ref"),
        R("GET", St + "SelectAllWaitingList", "Edu_WaitingList", Form.List, "customerId=WaitingList_Student_Ref", "branchId>WaitingList_Branch_Ref", "^WaitingList_ID"),
        R("GET", St + "SelectWaitingList", "Edu_WaitingList", Form.One, "id=WaitingList_ID"),
        R("GET", St + "SelectAllOnlineClass", "Registration", Form.List, "customerId=Registration_Student_Ref", "branchId>Class_Branch_Ref"),
        R("GET", St + "SelectAllClassRoom", "Edu_OnlineClass", Form.List, "classId=OnlineClass_Class_Ref"),
        R("GET", St + "SelectClassTimeWithRegID", "ClassTimes", Form.List, "regId=ClassTime_Class_Ref" + RegClass),
        R("GET", St + "SelectRegistration", "Registration", Form.One, "id=Registration_ID"),
        R("GET", St + "SelectRegPayments", "CashPaymentCredit", Form.List, "regId=Payment_For_Ref", "Payment_For:=reg"),
        R("GET", St + "SelectWaitPayments", "CashPaymentCredit", Form.List, "waitId=Payment_For_Ref", "Payment_For:=wait"),
        R("GET", St + "SelectRegAttendance", "Edu_Attendance", Form.List, "regId=Attendance_Registration_Ref", "+ClassSessions.Attendance_ClassSessions_Ref.ClassSessions_ID").Then(AttendanceName),
        R("GET", St + "SelectRegOtherExam", "Edu_ExamSession", Form.List, "regId=ExamSession_Class_Ref" + RegClass, "+Edu_Exam.ExamSession_Exam_Ref.Exam_ID"),
        R("GET", St + "SelectRegFinalScores", "Edu_Score", Form.List, "regId=Score_Registration_Ref", "+Edu_ExamScore.Score_ExamScore_Ref.ExamScore_ID").Then(ScoreRange),
        R("GET", St + "SelectRegScores", "Edu_Score", Form.List, "regId=Score_Registration_Ref", "examSessionId=Score_ExamSession_Ref", "+Edu_ExamScore.Score_ExamScore_Ref.ExamScore_ID").Then(ScoreRange),
        R("GET", St + "GetExamStatus", "Registration", Form.Cell, "regId=Registration_ID", "=>Registration_Condition"),
        S("GET", St + "GetStudentStatistics", StudentStatistics),
        S("GET", St + "GetStudentDebtDemand", c => new JsonObject { ["Result"] = Debt(c) }),
        R("GET", St + "GetClassRoomUrl", "Edu_OnlineClass", Form.Cell, "roomId=OnlineClass_ID", "=>OnlineClass_Url"),
        S("PUT", St + "InsertWaiting", InsertWaiting),
        S("GET", St + "SelectPaymentInfo", PaymentInfo),
        S("POST", St + "PayFromCredit", PayFromCredit),
        S("PUT", St + "InsertRegistration", InsertRegistration),
        R("GET", St + "SelectAllCreditPayment", "Credits", Form.List, "customerId=Credit_Customer_Ref", "branchId>Credit_Branch_Ref", "termId>Credit_Term_Ref", "departmentId>Credit_Department_Ref"),
        R("POST", St + "InsertOnlinePay", "Csh_OnlinePayment", Form.Insert, "customerId->OnlinePayment_Customer_Ref", "branchId->OnlinePayment_Branch_Ref",
            "gatewayId->OnlinePayment_Gateway_Ref", "amount->OnlinePayment_Amount", "id->OnlinePayment_For_Ref", "typ->OnlinePayment_For",
            "OnlinePayment_Date:=$now", "OnlinePayment_Confirmed:=false", "OnlinePayment_BankRef:="),
        R("GET", St + "SelectOnlinePayment", "Csh_OnlinePayment", Form.One, "orderId=OnlinePayment_ID"),
        R("GET", St + "SelectAllFreeExamDetails", "FreeExamDetails", Form.List, "customerId=FreeExamDtl_Customer_Ref", "branchId>FreeExam_Branch_Ref", "^FreeExamDtl_ID"),
        R("GET", St + "SelectFreeExamDetails", "FreeExamDetails", Form.One, "Id=FreeExamDtl_ID"),
        R("GET", St + "SelectFreeExamScores", "Edu_FreeExamScore", Form.List, "freeExamdtlId=FreeExamScore_FreeExamDtl_Ref"),
        R("GET", St + "SelectFreeExamCondition", "FreeExamDetails", Form.Cell, "freeExamdtlId=FreeExamDtl_ID", "=>FreeExamDtl_Condition"),
        R("GET", St + "SelectExamPayments", "CashPaymentCredit", Form.List, "Id=Payment_For_Ref", "Payment_For:=exam"),
        S("POST", St + "RegisterExam", RegisterExam),
        R("GET", St + "SelectAllCertificateIssue", "Edu_CertificateIssue", Form.List, "customerId=CertificateIssue_Customer_Ref", "branchId>CertificateIssue_Branch_Ref"),
        R("GET", St + "SelectCertificateIssue", "Edu_CertificateIssue", Form.One, "Id=CertificateIssue_ID"),
        R("POST", St + "CertificateRequest", "Edu_CertificateIssue", Form.Insert, "customerId->CertificateIssue_Customer_Ref",
            "branchId->CertificateIssue_Branch_Ref", "Id->CertificateIssue_Certificate_Ref", "CertificateIssue_Date:=$now").Then(FromCertificate),
        R("DELETE", St + "DeleteWaiting", "Edu_WaitingList", Form.Delete, "waitId=WaitingList_ID"),
        R("DELETE", St + "DeleteRegistration", "Registration", Form.Delete, "regId=Registration_ID"),
        R("PUT", St + "SessionConfirm", "ClassSessions", Form.Set, "sessionId=ClassSessions_ID", "confirmed->ClassSessions_StudentConfirmed"),
        R("GET", St + "SelectTodaySessions", "ClassSessions", Form.List, "customerId=ClassSessions_Class_Ref" + StudentClass, "ClassSessions_Date:=$today",
            "+Classes.ClassSessions_Class_Ref.Class_ID"),
        R("GET", St + "SelectRegistrationPrices", "Registration", Form.One, "id=Registration_ID"),
        R("GET", St + "SelectOnlineClass", "Edu_OnlineClass", Form.One, "classId=OnlineClass_Class_Ref"),
        R("GET", St + "SelectStudentHomeworks", "Edu_HomeWork", Form.List, "customerId=HomeWork_Class_Ref" + StudentClass, "classId>HomeWork_Class_Ref", "^HomeWork_ID", "+Classes.HomeWork_Class_Ref.Class_ID"),
        R("GET", St + "GetStudentHomeworksCount", "Edu_HomeWork", Form.Count, "customerId=HomeWork_Class_Ref" + StudentClass, "classId>HomeWork_Class_Ref"),
        R("GET", St + "SelectHomework", "Edu_HomeWork", Form.One, "Id=HomeWork_ID", "+Classes.HomeWork_Class_Ref.Class_ID"),
        R("GET", St + "SelectAllHomeworkFiles", "Edu_HomeWorkFile", Form.List, "Id=HomeWorkFile_HomeWork_Ref"),
        R("GET", St + "SelectHomeworkStudent", "Edu_HomeWorkStudent", Form.List, "Id=HomeWorkStudent_HomeWork_Ref", "customerId=HomeWorkStudent_Student_Ref").Then(HomeworkDone),
        R("GET", St + "SelectAllHomeworkStudentFiles", "Edu_HomeWorkStudentFile", Form.List, "Id=HomeWorkStudentFile_HomeWorkStudent_Ref"),
        R("GET", St + "SelectAllHomeworkFeedback", "Edu_HomeWorkFeedback", Form.List, "Id=HomeWorkFeedback_HomeWorkStudent_Ref"),
        R("PUT", St + "InsertHomeworkStudent", "Edu_HomeWorkStudent", Form.Insert),
        R("PUT", St + "SaveHomeworkStudentFile", "Edu_HomeWorkStudentFile", Form.Insert),
        R("PUT", St + "SaveHomeworkStudentDesc", "Edu_HomeWorkStudent", Form.Set, "Id=HomeWorkStudent_ID", "Description->HomeWorkStudent_Student_Desc", "=>توضیحات با موفقیت ذخیره شد"),
        R("DELETE", St + "DeleteHomeworkStudentFile", "Edu_HomeWorkStudentFile", Form.Delete, "Id=HomeWorkStudentFile_ID"),
        S("GET", St + "CanPayRegistration", CanPayRegistration),
        R("GET", St + "SelectAllAdobeRecord", "ACRecording", Form.List, "meetingId=Room_ID"),
        R("GET", St + "SelectAllBBBRecord", "BBBRecording", Form.List, "meetingId=Room_ID"),
        R("GET", St + "GetOnlineServerURL", "Edu_OnlineServer", Form.Cell, "serverId=OnlineServer_ID", "=>OnlineServer_Url"),
        S("GET", St + "CheckRegistration", c => c.Db.T("Registration").Any(r => Db.Eq(r?["Registration_Student_Ref"], c.Q("customerId"))
            && Db.Eq(r?["Registration_Class_Ref"], c.Q("classId")) && !Db.Bool(r?["Registration_Canceled"])) ? "شما قبلا در این کلاس ثبت نام نموده اید" : ""),
        R("GET", St + "SelectDiscountTypeByCode", "Pub_DiscountType", Form.One, "code=DiscountType_Code", "companyId>DiscountType_Company_Ref", "DiscountType_Active:=true"),
        R("GET", St + "CheckCustomerUseDiscount", "Pub_CustomerDiscountRel", Form.Exists, "discountId=CustomerDiscountRel_DiscountType_Ref", "customerId=CustomerDiscountRel_Customer_Ref"),

        // ----- ApiAdmin -----
        S("GET", Ad + "GetAdminCompanyID", c => Companies(c.Db, UserByName(c)).FirstOrDefault() ?? "0"),
        S("GET", Ad + "GetAllBranchStat", c => Counter(c, b => Db.Eq(b["Branch_Company_Ref"], c.Q("companyId")))),
        S("GET", Ad + "GetBranchStat", c => Counter(c, b => Db.Eq(b["Branch_ID"], c.Q("branchId")))),
        S("GET", Ad + "GetRegisterStatisticsReport", RegisterStatistics),
        R("GET", Ad + "SelectAllAppAttendanceReport", "App_Attendance", Form.List, "branchId>Attendance_Branch_Ref", "customerId>Attendance_Customer_Ref",
            "beginDate>=Attendance_Date", "endDate<=Attendance_Date", "^Attendance_ID").Then(CustomerName),
        R("GET", Ad + "SelectAllBranchCustomer", "Pub_Customer", Form.List, "companyId>Customer_Company_Ref",
            "branchId>Customer_ID@Pub_CustomerBranchRel.CustomerBranchRel_Branch_Ref.CustomerBranchRel_Customer_Ref", "keyword~Customer_FName,Customer_LName,Customer_NCode"),

        // ----- ApiUsers -----
        S("GET", Ac + "SelectUser", c => UserByName(c)?.DeepClone() is JsonObject u && u.Remove("password") ? u : new JsonObject()),
        S("GET", Ac + "SelectUserBranchList", c => new JsonArray(Branches(c.Db, UserByName(c)).Select(b => b.DeepClone()).ToArray())),
        S("GET", Ac + "SelectUser_Company", c => c.Db.Row("Pub_Company", "Company_ID", Companies(c.Db, UserByName(c)).FirstOrDefault() ?? "")?.DeepClone() ?? new JsonObject()),
        S("GET", Ac + "getUserCompanyCount", c => Companies(c.Db, UserById(c)).Count.ToString()),
        S("GET", Ac + "getUserCompanyID", c => Companies(c.Db, UserById(c)).FirstOrDefault() ?? "0"),
        S("GET", Ac + "getUserBranchCount", c => Branches(c.Db, UserById(c), c.Q("companyId")).Count.ToString()),
        S("GET", Ac + "getUserBranchID", c => Branches(c.Db, UserById(c), c.Q("companyId")).Select(b => Db.Text(b["Branch_ID"])).FirstOrDefault() ?? "0"),
        S("GET", Ac + "getUserCustomerID", c => UserById(c) is JsonObject u ? Db.Text(u["Customer_ID"]) : "0"),
        S("POST", Ac + "SendPassword", c => UserByName(c) == null ? Results.Text("کاربری با این مشخصات یافت نشد", statusCode: 404) : "رمز عبور برای شما پیامک شد"),
        S("PUT", Ac + "InsertMessage", InsertMessage),
        R("DELETE", Ac + "DeleteMessage", "Pub_Message", Form.Delete, "messageId=Message_ID", "*Pub_MessageUser.MessageUser_Message_Ref"),
        R("GET", Ac + "SelectMessage", "Pub_Message", Form.One, "messageId=Message_ID"),
        R("PUT", Ac + "InsertMessageAttachment", "Pub_MessageAttachment", Form.Insert),
        R("DELETE", Ac + "DeleteMessageAttachment", "Pub_MessageAttachment", Form.Delete, "attachmentId=MessageAttachment_ID"),
        R("GET", Ac + "SelectMessageAttachments", "Pub_MessageAttachment", Form.List, "messageId=MessageAttachment_Messgae_Ref", "+Pub_MessageFile.MessageAttachment_MessageFile_Ref.MessageFile_ID"),
        R("PUT", Ac + "InsertMessageFile", "Pub_MessageFile", Form.Insert),
        R("DELETE", Ac + "DeleteMessageFile", "Pub_MessageFile", Form.Delete, "fileId=MessageFile_ID"),
        R("PUT", Ac + "InsertMessageUser", "Pub_MessageUser", Form.Insert, "MessageUser_Trash:=false"),
        S("DELETE", Ac + "DeleteMessageUser", DeleteMessageUser),
        S("GET", Ac + "SelectAllMessageRecipients", Recipients),
        S("GET", Ac + "SelectUserMessagesCount", c => Folder(c).Count(r => c.Q("isRead") is "" or "null" || Db.Eq(r["MessageUser_IsRead"], c.Q("isRead"))).ToString()),
        S("GET", Ac + "SelectLastMessageID", c => Db.Text(Folder(c, "1").FirstOrDefault()?["MessageUser_ID"]) is var id && id != "" ? id : "0"),
        S("GET", Ac + "SelectUserMessages", c => new JsonArray(Folder(c).Skip(((int)c.N("pageNo") - 1) * (int)c.N("rowCount")).Take((int)c.N("rowCount"))
            .Select(r => Message(c.Db, r)).ToArray<JsonNode?>())),
        R("PUT", Ac + "SetMessageFolder", "Pub_MessageUser", Form.Set, "messageUserId=MessageUser_ID", "folder->MessageUser_Folder", "MessageUser_Trash:=false"),
        R("PUT", Ac + "SetMessageRead", "Pub_MessageUser", Form.Set, "messageUserId=MessageUser_ID", "isRead->MessageUser_IsRead"),
        R("GET", Ac + "SelectAllRequestType", "Req_RequestType", Form.List, "companyId>RequestType_Company_Ref", "student>RequestType_Student",
            "teacher>RequestType_Teacher", "personel>RequestType_Personel", "kind=RequestType_Kind", "RequestType_Archive:=false"),
        R("GET", Ac + "SelectAllRequestStatus", "Req_RequestStatus", Form.List),
        R("GET", Ac + "SelectAllRequestCount", "Req_Request", Form.Count, "branchId>Request_Branch_Ref", "customerId>Request_Customer_Ref"),
        R("GET", Ac + "SelectAllRequest", "Req_Request", Form.List, "branchId>Request_Branch_Ref", "customerId>Request_Customer_Ref", "^Request_ID",
            "+Req_RequestType.Request_RequestType_Ref.RequestType_ID", "+Req_RequestStatus.Request_RequestStatus_Ref.RequestStatus_ID"),
        R("GET", Ac + "SelectRequest", "Req_Request", Form.One, "requestId=Request_ID",
            "+Req_RequestType.Request_RequestType_Ref.RequestType_ID", "+Req_RequestStatus.Request_RequestStatus_Ref.RequestStatus_ID"),
        R("PUT", Ac + "InsertRequest", "Req_Request", Form.Insert),
        R("PUT", Ac + "InsertRequestComment", "Req_RequestComment", Form.Insert),
        R("GET", Ac + "SelectAllRequestComment", "Req_RequestComment", Form.List, "requestId=RequestComment_Request_Ref"),
        R("PUT", Ac + "SetRequestStatus", "Req_Request", Form.Set, "requestId=Request_ID", "statusId->Request_RequestStatus_Ref"),
        R("GET", Ac + "SelectModules", "Modules", Form.Value),
        R("GET", Ac + "StudentCanEditProfile", "StudentCanEditProfile", Form.Value),
        R("GET", Ac + "TeacherCanEditProfile", "TeacherCanEditProfile", Form.Value),
        R("GET", Ac + "PersonelCanEditProfile", "PersonelCanEditProfile", Form.Value),

        // ----- ApiTeacher -----
        R("GET", Te + "SelectAllDepartment", "Pub_Department", Form.List, "companyId>Department_Company_Ref", "branchId>Department_Branch_Ref"),
        R("GET", Te + "SelectAllTerm", "Edu_Term", Form.List, "companyId>Term_Company_Ref", "departmentId>Term_Department_Ref", "branchId>Term_Branch_Ref"),
        R("GET", Te + "SelectAllDepartmentTerm", "Edu_Term", Form.List, "departmentId>Term_Department_Ref"),
        R("GET", Te + "SelectAllExam", "Edu_Exam", Form.List, "companyId>Exam_Company_Ref", "departmentId>Exam_Department_Ref"),
        R("GET", Te + "SelectAllClasses", "Classes", Form.List, "customerId=ClassTeacherRel_Teacher_Ref", "departmentId>Class_Department_Ref",
            "termId>Class_Term_Ref", "branchId>Class_Branch_Ref", "status=Class_Status/100"),
        R("GET", Te + "SelectClass", "Classes", Form.One, "classId=Class_ID"),
        R("GET", Te + "SelectAllClassSessions", "ClassSessions", Form.List, "classId=ClassSessions_Class_Ref"),
        R("GET", Te + "SelectAllTeacherClassSessions", "ClassSessions", Form.List, "classId=ClassSessions_Class_Ref"),
        R("GET", Te + "SelectClassTime", "ClassTimes", Form.List, "classId=ClassTime_Class_Ref"),
        R("PUT", Te + "SessionConfirm", "ClassSessions", Form.Set, "sessionId=ClassSessions_ID", "confirmed->ClassSessions_TeacherConfirmed"),
        R("GET", Te + "SelectAllRegistration", "Registration", Form.List, "classId=Registration_Class_Ref", "Registration_Canceled:=false"),
        R("GET", Te + "SelectClassWork", "TeacherWorks", Form.List, "classId=TeacherWork_Class_Ref", "customerId>TeacherWork_Teacher_Ref"),
        R("GET", Te + "SelectAllOnlineClass", "Classes", Form.List, "customerId=ClassTeacherRel_Teacher_Ref", "departmentId>Class_Department_Ref",
            "termId>Class_Term_Ref", "branchId>Class_Branch_Ref"),
        R("GET", Te + "SelectAllClassRoom", "Edu_OnlineClass", Form.List, "classId=OnlineClass_Class_Ref"),
        R("GET", Te + "GetClassRoomUrl", "Edu_OnlineClass", Form.Cell, "roomId=OnlineClass_ID", "=>OnlineClass_Url"),
        R("GET", Te + "SelectAttendanceList", "Edu_Attendance", Form.List, "sessionId=Attendance_ClassSessions_Ref", "+ClassSessions.Attendance_ClassSessions_Ref.ClassSessions_ID")
            .Then(AttendanceName),
        R("GET", Te + "SelectAllPersonelPayment", "PersonelPayment", Form.List, "customerId=PersonelPayments_Customer_Ref", "branchId>PersonelPayments_Branch_Ref"),
        R("GET", Te + "SelectPersonelPayment", "PersonelPayment", Form.One, "payId=PersonelPayments_ID"),
        R("GET", Te + "SelectPersonelPaymentDetails", "PersonelPaymentsDetails", Form.List, "payId=PersonelPaymentsDtl_PersonelPayments_Ref"),
        R("GET", Te + "SelectAllEdu_Score", "Edu_Score", Form.List, "examSessionId=Score_ExamSession_Ref"),
        R("GET", Te + "SelectAllEdu_ExamScore", "Edu_ExamScore", Form.List, "examId=ExamScore_Exam_Ref"),
        R("DELETE", Te + "DeleteScores", "Edu_Score", Form.Delete, "examId=Score_Exam_Ref", "classId=Score_Registration_Ref@Registration.Registration_Class_Ref.Registration_ID"),
        R("POST", Te + "SaveScores", "Edu_Score", Form.Batch, "=>نمرات با موفقیت ثبت شد"),
        R("POST", Te + "SaveAttendance", "Edu_Attendance", Form.Batch, "=>حضور و غیاب با موفقیت ثبت شد"),
        S("GET", Te + "GetTeacherStatistics", TeacherStatistics),
        R("GET", Te + "SelectTodaySessions", "ClassSessions", Form.List, "customerId=ClassSessions_Class_Ref@Classes.ClassTeacherRel_Teacher_Ref.Class_ID",
            "ClassSessions_Date:=$today", "+Classes.ClassSessions_Class_Ref.Class_ID"),
        R("PUT", Te + "InsertTeacherTime", "Edu_TeacherTime", Form.Insert),
        R("PUT", Te + "UpdateTeacherTime", "Edu_TeacherTime", Form.Update),
        R("DELETE", Te + "DeleteTeacherTime", "Edu_TeacherTime", Form.Delete, "timeId=TeacherTime_ID", "*Edu_TeacherTimeDtl.TeacherTimeDtl_TeacherTime_Ref"),
        R("GET", Te + "SelectTeacherTime", "Edu_TeacherTime", Form.One, "timeId=TeacherTime_ID"),
        R("GET", Te + "SelectAllTeacherTime", "Edu_TeacherTime", Form.List, "customerId=TeacherTime_Teacher_Ref"),
        R("PUT", Te + "InsertTeacherTimeDtl", "Edu_TeacherTimeDtl", Form.Insert),
        R("PUT", Te + "UpdateTeacherTimeDtl", "Edu_TeacherTimeDtl", Form.Update),
        R("DELETE", Te + "DeleteTeacherTimeDtl", "Edu_TeacherTimeDtl", Form.Delete, "detailId=TeacherTimeDtl_ID"),
        R("GET", Te + "SelectAllTeacherTimeDtl", "Edu_TeacherTimeDtl", Form.List, "timeId=TeacherTimeDtl_TeacherTime_Ref"),
        R("GET", Te + "SelectOnlineClass", "Edu_OnlineClass", Form.One, "classId=OnlineClass_Class_Ref"),
        R("GET", Te + "SelectAllClassHomework", "Edu_HomeWork", Form.List, "classId=HomeWork_Class_Ref", "^HomeWork_ID", "+Classes.HomeWork_Class_Ref.Class_ID"),
        R("PUT", Te + "InsertHomework", "Edu_HomeWork", Form.Insert),
        R("PUT", Te + "UpdateHomework", "Edu_HomeWork", Form.Update),
        R("DELETE", Te + "DeleteHomework", "Edu_HomeWork", Form.Delete, "Id=HomeWork_ID", "*Edu_HomeWorkFile.HomeWorkFile_HomeWork_Ref"),
        R("PUT", Te + "InsertHomeworkFile", "Edu_HomeWorkFile", Form.Insert),
        R("DELETE", Te + "DeleteHomeworkFile", "Edu_HomeWorkFile", Form.Delete, "Id=HomeWorkFile_ID"),
        R("PUT", Te + "InsertHomeworkFeedback", "Edu_HomeWorkFeedback", Form.Insert),
        R("DELETE", Te + "DeleteHomeworkFeedback", "Edu_HomeWorkFeedback", Form.Delete, "Id=HomeWorkFeedback_ID"),
        R("PUT", Te + "UpdateHomeworkStudent", "Edu_HomeWorkStudent", Form.Update),
        R("PUT", Te + "SaveHomeworkTeacherDesc", "Edu_HomeWorkStudent", Form.Set, "Id=HomeWorkStudent_ID", "Description->HomeWorkStudent_Teacher_Desc", "=>توضیحات با موفقیت ذخیره شد"),
        R("GET", Te + "SelectAllHomeworkStudent", "Edu_HomeWorkStudent", Form.List, "Id=HomeWorkStudent_HomeWork_Ref").Then(HomeworkDone),
        R("GET", Te + "SelectAllExamSession", "Edu_ExamSession", Form.List, "classId=ExamSession_Class_Ref", "isFinal=ExamSession_Final/2", "+Edu_Exam.ExamSession_Exam_Ref.Exam_ID"),
        R("GET", Te + "SelectExamSession", "Edu_ExamSession", Form.One, "examSessionId=ExamSession_ID", "+Edu_Exam.ExamSession_Exam_Ref.Exam_ID"),
        R("PUT", Te + "InsertExamSession", "Edu_ExamSession", Form.Insert, "classId->ExamSession_Class_Ref"),
        R("PUT", Te + "UpdateExamSession", "Edu_ExamSession", Form.Update, "classId->ExamSession_Class_Ref"),

        // ----- ApiCustomer -----
        R("GET", Cu + "isCustomerTeacher", "Pub_Customer", Form.Cell, "customerId=Customer_ID", "=>Customer_IsTeacher"),
        R("PUT", Cu + "RefreshDeviceToken", "Pub_NotificationDevice", Form.Save),
        R("GET", Cu + "SelectCustomer", "Pub_Customer", Form.One, "customerId=Customer_ID"),
        R("PUT", Cu + "UpdateCustomer", "Pub_Customer", Form.Update, "customerId=Customer_ID", "=>اطلاعات با موفقیت ذخیره شد").Then(NewPassword),
        R("GET", Cu + "GetCustomerCredit", "Credits", Form.Sum, "customerId=Credit_Customer_Ref", "branchId>Credit_Branch_Ref", "=>Credit_Price"),
        R("GET", Cu + "SelectAllCustomerPhone", "Pub_CustomerPhoneRel", Form.List, "customerId=CustomerPhoneRel_Customer_Ref", "+Pub_PhoneType.CustomerPhoneRel_PhoneType_Ref.PhoneType_ID"),
        R("GET", Cu + "SelectCustomerPhone", "Pub_CustomerPhoneRel", Form.One, "customerPhoneId=CustomerPhoneRel_ID"),
        R("PUT", Cu + "SaveCustomerPhone", "Pub_CustomerPhoneRel", Form.Save),
        R("DELETE", Cu + "DeleteCustomerPhone", "Pub_CustomerPhoneRel", Form.Delete, "customerPhoneId=CustomerPhoneRel_ID"),
        R("GET", Cu + "SelectAllEducationHistory", "Pub_EducationHistory", Form.List, "customerId=EducationHistory_Customer_Ref"),
        R("GET", Cu + "SelectEducationHistory", "Pub_EducationHistory", Form.One, "educationHistoryId=EducationHistory_ID"),
        R("PUT", Cu + "SaveEducationHistory", "Pub_EducationHistory", Form.Save),
        R("DELETE", Cu + "DeleteEducationHistory", "Pub_EducationHistory", Form.Delete, "educationHistoryId=EducationHistory_ID"),
        R("GET", Cu + "SelectAllCustomerAttachment", "Pub_Attachment", Form.List, "customerId=Attachment_Customer_Ref", "+Pub_AttachmentType.Attachment_AttachmentType_Ref.AttachmentType_ID"),
        R("PUT", Cu + "SaveCustomerAttachment", "Pub_Attachment", Form.Save),
        R("GET", Cu + "SelectAllAppAttendance", "App_Attendance", Form.List, "branchId>Attendance_Branch_Ref", "customerId=Attendance_Customer_Ref",
            "date>=Attendance_Date", "date<=Attendance_Date"),
        R("PUT", Cu + "InsertAppAttendance", "App_Attendance", Form.Insert, "Attendance_Date:=$now", "=>1"),
    ];

    // ----- accounts: a user's branches are those of his customer's Pub_CustomerBranchRel rows -----
    static JsonObject? UserByName(Ctx c) => c.Db.Row("Users", "username", c.Q("username"));
    static JsonObject? UserById(Ctx c) => c.Db.Row("Users", "User_ID", c.Q("userId"));

    static List<JsonObject> Branches(Db db, JsonObject? user, string company = "") =>
        user == null ? [] :
        (from rel in db.T("Pub_CustomerBranchRel")
         where Db.Eq(rel?["CustomerBranchRel_Customer_Ref"], Db.Text(user["Customer_ID"]))
         let b = db.Row("Pub_Branch", "Branch_ID", Db.Text(rel?["CustomerBranchRel_Branch_Ref"]))
         where b != null && (company is "" or "0" || Db.Eq(b["Branch_Company_Ref"], company))
         select b).ToList();

    static List<string> Companies(Db db, JsonObject? user) => Branches(db, user).Select(b => Db.Text(b["Branch_Company_Ref"])).Distinct().ToList();

    static JsonObject? CustomerOfUser(Db db, string userId) =>
        db.Row("Users", "User_ID", userId) is JsonObject u ? db.Row("Pub_Customer", "Customer_ID", Db.Text(u["Customer_ID"])) : null;

    static void CustomerName(Ctx c, JsonObject r)
    {
        var cu = c.Db.Row("Pub_Customer", "Customer_ID", Db.Text(r["Attendance_Customer_Ref"]));
        r["Customer_FName"] = Db.Text(cu?["Customer_FName"]);
        r["Customer_LName"] = Db.Text(cu?["Customer_LName"]);
    }

    static void NewPassword(Ctx c, JsonObject customer)
    {
        var password = Db.Text(customer["Customer_Password"]);
        customer.Remove("Customer_Password");
        if (password != "")
            foreach (var u in c.Db.T("Users").Where(u => Db.Eq(u?["Customer_ID"], Db.Text(customer["Customer_ID"])))) u!["password"] = password;
    }

    // ----- messages: each Pub_MessageUser row is one user's copy, folder 1 received or 2 sent; a deleted copy goes to the trash (folder 3) -----
    static IEnumerable<JsonObject> Folder(Ctx c, string? folder = null)
    {
        folder ??= c.Q("folder");
        return c.Db.T("Pub_MessageUser").Select(r => r!.AsObject())
            .Where(r => Db.Eq(r["MessageUser_UserID"], c.Q("userId")) && (folder == "3" ? Db.Bool(r["MessageUser_Trash"])
                : !Db.Bool(r["MessageUser_Trash"]) && Db.Eq(r["MessageUser_Folder"], folder)))
            .OrderByDescending(r => Db.Num(r["MessageUser_ID"]));
    }

    static JsonObject Message(Db db, JsonObject copy)
    {
        var o = copy.DeepClone().AsObject();
        var id = Db.Text(copy["MessageUser_Message_Ref"]);
        if (db.Row("Pub_Message", "Message_ID", id) is JsonObject m) foreach (var (k, v) in m) o[k] = v?.DeepClone();
        o["Message_FileCount"] = db.T("Pub_MessageAttachment").Count(a => Db.Eq(a?["MessageAttachment_Messgae_Ref"], id));
        var to = Db.Eq(copy["MessageUser_Folder"], "2")
            ? db.T("Pub_MessageUser").FirstOrDefault(r => Db.Eq(r?["MessageUser_Message_Ref"], id) && Db.Eq(r?["MessageUser_Folder"], "1"))?["MessageUser_UserID"]
            : copy["MessageUser_UserID"];
        foreach (var (who, user) in new[] { ("Sender", Db.Text(o["Message_UserID"])), ("Recipient", Db.Text(to)) })
        {
            var cu = CustomerOfUser(db, user);
            o[who + "Customer_FName"] = Db.Text(cu?["Customer_FName"]);
            o[who + "Customer_LName"] = Db.Text(cu?["Customer_LName"]);
        }
        return o;
    }

    static object InsertMessage(Ctx c)
    {
        var message = c.Db.Add("Pub_Message", c.Body is JsonObject o ? o.DeepClone().AsObject() : new JsonObject());
        if (Db.Date(message["Message_Date"]) is not DateTime d || d.Year < 2000) message["Message_Date"] = Db.Iso(DateTime.Now);
        c.Db.Add("Pub_MessageUser", new JsonObject
        {
            ["MessageUser_Company_Ref"] = message["Message_Company_Ref"]?.DeepClone(), ["MessageUser_Branch_Ref"] = c.N("branchId"),
            ["MessageUser_Message_Ref"] = message["Message_ID"]?.DeepClone(), ["MessageUser_UserID"] = message["Message_UserID"]?.DeepClone(),
            ["MessageUser_Folder"] = 2, ["MessageUser_IsRead"] = true, ["MessageUser_Trash"] = false,
        });
        return Db.Text(message["Message_ID"]);
    }

    static object DeleteMessageUser(Ctx c)
    {
        var copy = c.Db.Row("Pub_MessageUser", "MessageUser_ID", c.Q("messageUserId"));
        if (copy == null) return Results.Text("پیام یافت نشد", statusCode: 404);
        if (Db.Bool(copy["MessageUser_Trash"])) c.Db.T("Pub_MessageUser").Remove(copy);
        else copy["MessageUser_Trash"] = true;
        return "1";
    }

    static object Recipients(Ctx c) => new JsonArray(c.Db.T("Pub_MessageUser")
        .Where(r => Db.Eq(r?["MessageUser_Message_Ref"], c.Q("messageId")) && Db.Eq(r?["MessageUser_Folder"], "1"))
        .Select(r => CustomerOfUser(c.Db, Db.Text(r?["MessageUser_UserID"])) is var cu ? new JsonObject
        {
            ["MessageRecipient_ID"] = r?["MessageUser_ID"]?.DeepClone(), ["MessageRecipient_Message_Ref"] = r?["MessageUser_Message_Ref"]?.DeepClone(),
            ["MessageRecipient_UserID"] = r?["MessageUser_UserID"]?.DeepClone(),
            ["Customer_FName"] = Db.Text(cu?["Customer_FName"]), ["Customer_LName"] = Db.Text(cu?["Customer_LName"]),
        } : null).ToArray<JsonNode?>());

    // ----- payments: what a student pays for (typ) is a row whose <prefix>Remain, Paid, Ok and ForceSalary columns count the money -----
    static readonly Dictionary<string, (string Table, string Prefix, string Name, string Title)> Items = new(StringComparer.OrdinalIgnoreCase)
    {
        ["reg"] = ("Registration", "Registration_", "Course_Name", "شهریه کلاس"),
        ["wait"] = ("Edu_WaitingList", "WaitingList_", "Course_Name", "پیش ثبت نام"),
        ["exam"] = ("FreeExamDetails", "FreeExamDtl_", "FreeExam_Name", "ثبت نام آزمون"),
        ["cert"] = ("Edu_CertificateIssue", "CertificateIssue_", "Certificate_Name", "هزینه گواهینامه"),
    };

    static JsonObject? Item(Ctx c, out (string Table, string Prefix, string Name, string Title) kind) =>
        Items.TryGetValue(c.Q("typ"), out kind) ? c.Db.Row(kind.Table, kind.Prefix + "ID", c.Q("id")) : null;

    static decimal Credit(Ctx c) => c.Db.T("Credits")
        .Where(r => Db.Eq(r?["Credit_Customer_Ref"], c.Q("customerId")) && (c.Q("branchId") is "" or "0" || Db.Eq(r?["Credit_Branch_Ref"], c.Q("branchId"))))
        .Sum(r => Db.Num(r?["Credit_Price"]));

    static decimal Debt(Ctx c) => c.Db.T("Registration")
        .Where(r => Db.Eq(r?["Registration_Student_Ref"], c.Q("customerId")) && !Db.Bool(r?["Registration_Canceled"]))
        .Sum(r => Math.Max(0, Db.Num(r?["Registration_Remain"])));

    static object? PaymentInfo(Ctx c)
    {
        if (Item(c, out var k) is not JsonObject item) return null;
        var remain = Db.Num(item[k.Prefix + "Remain"]);
        return new JsonObject
        {
            ["ID"] = Db.Num(item[k.Prefix + "ID"]), ["Credit"] = Credit(c), ["PayType"] = k.Title, ["ForWhat"] = Db.Text(item[k.Name]),
            ["ForceSalary"] = Math.Min(remain, Db.Num(item[k.Prefix + "ForceSalary"])), ["Amount"] = remain,
            ["MoneyUnit"] = Db.Text(c.Db.Values["MoneyUnit"]) == "0" ? "ریال" : "تومان", ["ManualPayment"] = true,
        };
    }

    static object PayFromCredit(Ctx c)
    {
        var amount = c.N("UserAmount");
        if (Item(c, out var k) is not JsonObject item) return Results.Text("موردی جهت پرداخت یافت نشد", statusCode: 404);
        if (amount <= 0 || Credit(c) < amount) return Results.Text("اعتبار شما کافی نیست", statusCode: 400);
        var now = Db.Iso(DateTime.Now);
        c.Db.Add("Credits", new JsonObject
        {
            ["Credit_Customer_Ref"] = c.N("customerId"), ["Credit_Branch_Ref"] = c.N("branchId"), ["Credit_Date"] = now,
            ["Credit_Price"] = -amount, ["Credit_Description"] = k.Title + " - " + Db.Text(item[k.Name]),
        });
        c.Db.Add("CashPaymentCredit", new JsonObject
        {
            ["Payment_For"] = c.Q("typ").ToLowerInvariant(), ["Payment_For_Ref"] = item[k.Prefix + "ID"]?.DeepClone(), ["Payment_Date"] = now,
            ["Payment_Price"] = amount, ["PaymentType_Name"] = "اعتبار", ["Cash_Description"] = k.Title,
        });
        item[k.Prefix + "Paid"] = Db.Num(item[k.Prefix + "Paid"]) + amount;
        item[k.Prefix + "Remain"] = Db.Num(item[k.Prefix + "Remain"]) - amount;
        item[k.Prefix + "Ok"] = true;
        return "پرداخت با موفقیت انجام شد";
    }

    static object CanPayRegistration(Ctx c)
    {
        var reg = c.Db.Row("Registration", "Registration_ID", c.Q("regId"));
        if (reg == null) return "0";
        var cls = Db.Text(reg["Registration_Class_Ref"]);
        var capacity = Db.Num(c.Db.Row("Classes", "Class_ID", cls)?["Class_Capacity"]);
        var taken = c.Db.T("Registration").Count(r => r != reg && Db.Eq(r?["Registration_Class_Ref"], cls) && Db.Bool(r?["Registration_Ok"]) && !Db.Bool(r?["Registration_Canceled"]));
        return capacity <= 0 || taken < capacity ? "1" : "0";
    }

    // ----- registrations: a new row copies its class (course, exam) and its student, and counts the money -----
    static void Copy(JsonObject to, JsonObject? from) { if (from != null) foreach (var (k, v) in from) to[k] = v?.DeepClone(); }

    static void Student(Ctx c, JsonObject row, string prefix)
    {
        var s = c.Db.Row("Pub_Customer", "Customer_ID", c.Q("customerId"));
        foreach (var f in new[] { "FName", "LName", "NCode", "UserID" }) row[prefix + f] = s?["Customer_" + f]?.DeepClone();
    }

    static decimal Discounts(Ctx c, JsonNode? list, decimal salary)
    {
        decimal sum = 0;
        foreach (var d in (list as JsonArray ?? new JsonArray()).OfType<JsonObject>())
        {
            var amount = Db.Num(d["DiscountType_Type"]) == 0 ? salary * Db.Num(d["DiscountType_Amount"]) / 100 : Db.Num(d["DiscountType_Amount"]);
            sum += amount;
            c.Db.Add("Pub_CustomerDiscountRel", new JsonObject
            {
                ["CustomerDiscountRel_Branch_Ref"] = c.N("branchId"), ["CustomerDiscountRel_Customer_Ref"] = c.N("customerId"),
                ["CustomerDiscountRel_DiscountType_Ref"] = d["DiscountType_ID"]?.DeepClone(), ["CustomerDiscountRel_Amount"] = amount,
            });
        }
        return sum;
    }

    static void Money(JsonObject row, string prefix, decimal salary, decimal final, decimal force)
    {
        row[prefix + "FinalSalary"] = final; row[prefix + "Paid"] = 0; row[prefix + "Remain"] = final; row[prefix + "Return"] = 0;
        row[prefix + "ForceSalary"] = Math.Min(force, final); row[prefix + "Ok"] = final <= 0; row[prefix + "Canceled"] = false;
        row[prefix + "Salary"] = salary;
    }

    static object InsertRegistration(Ctx c)
    {
        var basket = c.Body?["Basket"] as JsonObject;
        var cls = c.Db.Row("Classes", "Class_ID", Db.Text(basket?["Class_ID"]));
        if (basket == null || cls == null) return Results.Text("کلاسی جهت ثبت نام یافت نشد", statusCode: 400);
        var reg = cls.DeepClone().AsObject();
        decimal salary = Db.Num(basket["Class_Salary"]);
        decimal stuff = (c.Body!["StuffList"] as JsonArray ?? new JsonArray()).Sum(s => Db.Num(s?["ClassStuffRel_Price"]) * Math.Max(1, Db.Num(s?["StuffCount"])));
        decimal discount = Db.Num(basket["Class_Discount"]);
        Discounts(c, c.Body["DiscountList"], salary);
        reg["Registration_Class_Ref"] = cls["Class_ID"]?.DeepClone();
        reg["Registration_Student_Ref"] = c.N("customerId");
        reg["Registration_RegDate"] = Db.Iso(DateTime.Now);
        reg["Registration_SessionSalary"] = Db.Num(basket["Class_SessionSalary"]);
        reg["Registration_SessionCount"] = Db.Num(basket["Class_SessionCount"]);
        reg["Registration_Stuff"] = stuff;
        reg["Registration_Discount"] = discount;
        reg["Registration_FromWeb"] = true;
        reg["Registration_Condition"] = "N";
        Money(reg, "Registration_", salary, Math.Max(0, salary + stuff - discount), Db.Num(cls["Class_ForceSalary"]));
        Student(c, reg, "Student_");
        return Db.Text(c.Db.Add("Registration", reg)["Registration_ID"]);
    }

    static object InsertWaiting(Ctx c)
    {
        if ((c.Body?["Waiting"] as JsonObject)?.DeepClone() is not JsonObject wait) return Results.Text("اطلاعات پیش ثبت نام ناقص است", statusCode: 400);
        var row = new JsonObject();
        Copy(row, wait);
        Copy(row, c.Db.Row("Edu_Course", "Course_ID", Db.Text(wait["WaitingList_Course_Ref"])));
        Copy(row, c.Db.Row("Edu_Term", "Term_ID", Db.Text(wait["WaitingList_Term_Ref"])));
        Copy(row, c.Db.Row("Pub_Department", "Department_ID", Db.Text(wait["WaitingList_Department_Ref"])));
        var salary = Db.Num(wait["WaitingList_Salary"]);
        var discount = Discounts(c, c.Body!["DiscountList"], salary);
        row["WaitingList_Student_Ref"] = c.N("customerId");
        row["WaitingList_Discount"] = discount;
        Money(row, "WaitingList_", salary, Math.Max(0, salary - discount), Db.Num(row["Course_ForceSalary"]));
        row["WaitingList_Ok"] = wait["WaitingList_Ok"]?.DeepClone();
        Student(c, row, "Customer_");
        return Db.Text(c.Db.Add("Edu_WaitingList", row)["WaitingList_ID"]);
    }

    static object RegisterExam(Ctx c)
    {
        var session = c.Q("regType") == "session" ? c.Db.Row("Edu_FreeExamSession", "FreeExamSession_ID", c.Q("Id")) : null;
        var exam = c.Db.Row("FreeExams", "FreeExam_ID", session != null ? Db.Text(session["FreeExamSession_FreeExam_Ref"]) : c.Q("Id"));
        if (exam == null) return Results.Text("آزمون یافت نشد", statusCode: 400);
        var dtl = exam.DeepClone().AsObject();
        Copy(dtl, session);
        var price = Db.Num(exam["FreeExam_Price"]);
        dtl["FreeExamDtl_FreeExam_Ref"] = exam["FreeExam_ID"]?.DeepClone();
        dtl["FreeExamDtl_FreeExamSession_Ref"] = session?["FreeExamSession_ID"]?.DeepClone();
        dtl["FreeExamDtl_Customer_Ref"] = c.N("customerId");
        dtl["FreeExamDtl_Date"] = Db.Iso(DateTime.Now);
        dtl["FreeExamDtl_Registered"] = true;
        dtl["FreeExamDtl_Condition"] = "N";
        dtl["Term_ID"] = exam["FreeExam_Term_Ref"]?.DeepClone();
        Money(dtl, "FreeExamDtl_", price, price, price);
        Student(c, dtl, "Customer_");
        foreach (var (row, prefix) in new[] { (exam, "FreeExam_"), (session, "FreeExamSession_") })
            if (row != null)
            {
                row["RegisteredCount"] = Db.Num(row["RegisteredCount"]) + 1;
                if (Db.Num(row[prefix + "Capacity"]) is var cap && cap > 0 && Db.Num(row["RegisteredCount"]) >= cap) { row["CanSelect"] = false; row["Status"] = "تکمیل ظرفیت"; }
            }
        return Db.Text(c.Db.Add("FreeExamDetails", dtl)["FreeExamDtl_ID"]);
    }

    static void FromCertificate(Ctx c, JsonObject issue)
    {
        var cert = c.Db.Row("Edu_Certificate", "Certificate_ID", Db.Text(issue["CertificateIssue_Certificate_Ref"]));
        issue["Certificate_Name"] = Db.Text(cert?["Certificate_Name"]);
        issue["CertificateIssue_PDFFile"] = "";
        var price = Db.Num(cert?["Certificate_Price"]);
        issue["CertificateIssue_Price"] = price;
        Money(issue, "CertificateIssue_", price, price, price);
    }

    // ----- computed columns of rows read -----
    static readonly string[] Done = ["بررسی نشده", "انجام شده", "انجام نشده", "ناقص انجام شده"];

    static void HomeworkDone(Ctx c, JsonObject r)
    {
        r["HomeWorkStudent_DoneName"] = Done[Math.Clamp((int)Db.Num(r["HomeWorkStudent_Done"]), 0, 3)];
        r["HasTeacherDesc"] = Db.Text(r["HomeWorkStudent_Teacher_Desc"]) != "";
        var s = c.Db.Row("Pub_Customer", "Customer_ID", Db.Text(r["HomeWorkStudent_Student_Ref"]));
        r["Student_FName"] = Db.Text(s?["Customer_FName"]);
        r["Student_LName"] = Db.Text(s?["Customer_LName"]);
    }

    static readonly string[] Presence = ["نامشخص", "حاضر", "غایب", "تاخیر"];

    static void AttendanceName(Ctx c, JsonObject r) => r["Status_Name"] = Presence[Math.Clamp((int)Db.Num(r["Attendance_Status"]), 0, 3)];

    static void ScoreRange(Ctx c, JsonObject r)
    {
        var same = c.Db.T("Edu_Score").Where(s => Db.Eq(s?["Score_ExamSession_Ref"], Db.Text(r["Score_ExamSession_Ref"]))
            && Db.Eq(s?["Score_ExamScore_Ref"], Db.Text(r["Score_ExamScore_Ref"]))).Select(s => Db.Num(s?["Score_Score"])).DefaultIfEmpty(0).ToList();
        r["MaxScore"] = same.Max();
        r["MinScore"] = same.Min();
    }

    // ----- statistics, counted from the tables -----
    static DateTime Stamp(string s) =>
        DateTime.TryParseExact(s, ["yyyyMMddHHmmss", "yyyyMMdd"], CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : DateTime.Now;

    static JsonObject Counter(Ctx c, Func<JsonObject, bool> branch)
    {
        var db = c.Db;
        var branches = db.T("Pub_Branch").Select(b => b!.AsObject()).Where(branch).Select(b => Db.Text(b["Branch_ID"])).ToHashSet();
        DateTime from = Stamp(c.Q("fromDate")), to = Stamp(c.Q("toDate"));
        bool In(JsonNode? r, string col) => Db.Date(r?[col]) is DateTime d && d >= from && d <= to;
        List<JsonNode?> Of(string table, string col) => db.T(table).Where(r => branches.Contains(Db.Text(r?[col]))).ToList();
        var regs = Of("Registration", "Class_Branch_Ref");
        var classes = Of("Classes", "Class_Branch_Ref");
        var recent = regs.Where(r => In(r, "Registration_RegDate")).ToList();
        var fresh = recent.Where(r => !regs.Any(o => Db.Eq(o?["Registration_Student_Ref"], Db.Text(r?["Registration_Student_Ref"]))
            && Db.Date(o?["Registration_RegDate"]) < Db.Date(r?["Registration_RegDate"]))).ToList();
        decimal Paid(List<JsonNode?> rs) => db.T("CashPaymentCredit").Where(p => In(p, "Payment_Date") && Db.Text(p?["Payment_For"]) == "reg"
            && rs.Any(r => Db.Eq(r?["Registration_ID"], Db.Text(p?["Payment_For_Ref"])))).Sum(p => Db.Num(p?["Payment_Price"]));
        int Distinct(List<JsonNode?> rs, string col) => rs.Select(r => Db.Text(r?[col])).Distinct().Count();
        return new JsonObject
        {
            ["BranchCount"] = branches.Count, ["TeacherCount"] = Distinct(classes, "ClassTeacherRel_Teacher_Ref"),
            ["StudentCount"] = Distinct(regs, "Registration_Student_Ref"), ["CourseCount"] = Distinct(classes, "Class_Course_Ref"),
            ["ContactCount"] = Of("Adv_Contact", "Contact_Branch_Ref").Count(r => In(r, "Contact_Date")),
            ["AdviceCount"] = db.T("Adv_Follow").Count(r => In(r, "Follow_Date")),
            ["NewRegCount"] = fresh.Count, ["ExtendRegCount"] = recent.Count - fresh.Count,
            ["Income"] = Paid(regs), ["NewRegIncome"] = Paid(fresh),
            ["WaitingCount"] = Of("Edu_WaitingList", "WaitingList_Branch_Ref").Count(r => In(r, "WaitingList_RegDate")),
        };
    }

    static object RegisterStatistics(Ctx c)
    {
        var list = new JsonArray();
        for (var d = Stamp(c.Q("fromDate")).Date; d <= Stamp(c.Q("toDate")).Date; d = d.AddDays(1))
            list.Add(new JsonObject
            {
                ["Date"] = Db.Iso(d), ["PersianMonthDay"] = Db.PersianDate(d)[5..],
                ["RegCount"] = c.Db.T("Registration").Count(r => (c.Q("branchId") is "" or "0" || Db.Eq(r?["Class_Branch_Ref"], c.Q("branchId")))
                    && Db.Date(r?["Registration_RegDate"])?.Date == d),
            });
        return list;
    }

    static int Unread(Ctx c) => c.Db.T("Pub_MessageUser").Count(r => Db.Eq(r?["MessageUser_UserID"], Db.Text(c.User?["User_ID"]))
        && Db.Eq(r?["MessageUser_Folder"], "1") && !Db.Bool(r?["MessageUser_IsRead"]) && !Db.Bool(r?["MessageUser_Trash"]));

    static object StudentStatistics(Ctx c)
    {
        var classes = c.Db.T("Registration").Where(r => Db.Eq(r?["Registration_Student_Ref"], c.Q("customerId")) && !Db.Bool(r?["Registration_Canceled"]))
            .Select(r => Db.Text(r?["Registration_Class_Ref"])).ToList();
        return new JsonObject
        {
            ["ClassCount"] = classes.Count,
            ["HomeworkCount"] = c.Db.T("Edu_HomeWork").Count(h => classes.Contains(Db.Text(h?["HomeWork_Class_Ref"]))),
            ["FreeExamCount"] = c.Db.T("FreeExamDetails").Count(r => Db.Eq(r?["FreeExamDtl_Customer_Ref"], c.Q("customerId"))),
            ["CertificateCount"] = c.Db.T("Edu_CertificateIssue").Count(r => Db.Eq(r?["CertificateIssue_Customer_Ref"], c.Q("customerId"))),
            ["UnreadMessageCount"] = Unread(c),
        };
    }

    static object TeacherStatistics(Ctx c)
    {
        var classes = c.Db.T("Classes").Where(r => Db.Eq(r?["ClassTeacherRel_Teacher_Ref"], c.Q("customerId"))).Select(r => Db.Text(r?["Class_ID"])).ToList();
        return new JsonObject
        {
            ["ClassCount"] = classes.Count,
            ["StudentCount"] = c.Db.T("Registration").Count(r => classes.Contains(Db.Text(r?["Registration_Class_Ref"])) && !Db.Bool(r?["Registration_Canceled"])),
            ["TodaySessionCount"] = c.Db.T("ClassSessions").Count(r => classes.Contains(Db.Text(r?["ClassSessions_Class_Ref"])) && Db.Eq(r?["ClassSessions_Date"], "$today")),
            ["HomeworkCount"] = c.Db.T("Edu_HomeWork").Count(h => classes.Contains(Db.Text(h?["HomeWork_Class_Ref"]))),
            ["UnreadMessageCount"] = Unread(c),
        };
    }
}
