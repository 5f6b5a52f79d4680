/*
 * Wraps the teacher endpoints of a remote HTTP API as async methods for reading and changing
 * departments, terms, classes, sessions, attendance, scores, payments, working times, homework and
 * exam sessions. Each method builds its own HttpClient on a ModernHttpClient native handler and
 * sets the caller's token as a Bearer header. It appends its arguments to Settings.API_URL as a
 * path and query string and sends a single request. Reads deserialize JSON through Json.NET into
 * model types; writes send JSON by PUT or POST and return either the raw response or its body as a
 * trimmed string. The class has no fields, so calls share no state and need no order.
 */
using Newtonsoft.Json;
using Solmedex.Helpers;
using Solmedex.Model;
using Solmedex.Model.Tables;
using Solmedex.Model.Views;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Net.Http.Headers;

namespace Solmedex.Services
{
    /// <summary>
    /// Stateless client for the teacher API: nothing is cached between calls, so every method needs
    /// the access token again and a fresh result always means a new network round trip.
    /// </summary>
    public class ApiTeacher
    {
        #region "Pub Department"

        /// <summary>
        /// Fetches the departments for one company and branch; GetStringAsync throws
        /// HttpRequestException on a non-success status, so an expired token or server error
        /// surfaces as an exception rather than an empty list.
        /// </summary>
        public async Task<List<Pub_Department>> SelectAllDepartmentAsync(string companyId, string branchId, string accessToken)
        {
            // A new native handler and client are created per call, so headers set here never leak
            // into another method's requests.
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            // The token is placed after the "Bearer" scheme as given; a null or empty token still
            // produces the header, and any rejection comes back from the server.
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            // Arguments are concatenated verbatim with no URL escaping, so callers pass ids that
            // contain no characters such as &, # or spaces; the path begins with a slash that
            // joins directly onto API_URL.
            var uri = Settings.API_URL + "/api/teacher/SelectAllDepartment?companyId=" + companyId + "&branchId=" + branchId;
            // The client has no BaseAddress, so the assembled string must form an absolute URL or
            // the request fails before it is sent.
            var response = await client.GetStringAsync(uri);
            // Json.NET maps the body onto the list; a JSON body of null yields a null list, not an
            // empty one, so callers check for null before iterating.
            return JsonConvert.DeserializeObject<List<Pub_Department>>(response);
        }

        #endregion

        #region "Edu Term"

        /// <summary>
        /// Returns terms filtered by company, department and branch; with example ids "1", "2" and
        /// "3" the query becomes companyId=1&amp;departmentId=2&amp;branchId=3, in the same order
        /// as in the signature except that departmentId precedes branchId.
        /// </summary>
        public async Task<List<Edu_Term>> SelectAllTermAsync(string companyId,string departmentId, string branchId, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            // The query names departmentId before branchId even though the parameters run the
            // other way; names, not positions, carry the values.
            var uri = Settings.API_URL + "/api/teacher/SelectAllTerm?companyId=" + companyId + "&departmentId=" + departmentId + "&branchId=" + branchId;
            var response = await client.GetStringAsync(uri);
            return JsonConvert.DeserializeObject<List<Edu_Term>>(response);
        }

        /// <summary>
        /// Department-only variant of the term lookup, hitting a separate endpoint that takes no
        /// company or branch filter.
        /// </summary>
        public async Task<List<Edu_Term>> SelectAllDepartmentTermAsync(string departmentId, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = Settings.API_URL + "/api/teacher/SelectAllDepartmentTerm?departmentId=" + departmentId;
            var response = await client.GetStringAsync(uri);
            return JsonConvert.DeserializeObject<List<Edu_Term>>(response);
        }

        #endregion

        #region "Edu Exam"

        /// <summary>
        /// Lists exams for a company, branch and department; any non-success status throws from
        /// GetStringAsync instead of returning an empty list.
        /// </summary>
        public async Task<List<Edu_Exam>> SelectAllExamAsync(string companyId,string branchId,string departmentId, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = Settings.API_URL + "/api/teacher/SelectAllExam?companyId=" + companyId + "&branchId=" + branchId + "&departmentId=" + departmentId;
            var response = await client.GetStringAsync(uri);
            return JsonConvert.DeserializeObject<List<Edu_Exam>>(response);
        }

        #endregion

        #region "Classes"

        /// <summary>
        /// Lists classes with six filters; the parameter customer_id is sent under the query name
        /// customerId, and status is passed through as whatever text the caller supplies.
        /// </summary>
        public async Task<List<Classes>> SelectAllClassesAsync(string companyId, string customer_id, string departmentId, string termId,
            string branchId, string status, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            // A null argument concatenates as an empty string, so a missing filter is sent as an
            // empty value such as termId= rather than omitted.
            var uri = Settings.API_URL + "/api/teacher/SelectAllClasses?companyId=" + companyId + "&customerId=" + customer_id +
                "&departmentId=" + departmentId + "&termId=" + termId + "&branchId=" + branchId + "&status=" + status;
            var response = await client.GetStringAsync(uri);
            return JsonConvert.DeserializeObject<List<Classes>>(response);
        }

        #endregion

        #region "Class"

        /// <summary>
        /// Loads a single class by id; the JSON must be one object, and a JSON null body gives a
        /// null Classes instance.
        /// </summary>
        public async Task<Classes> SelectClassAsync(string classId, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = Settings.API_URL + "/api/teacher/SelectClass?classId=" + classId;
            var response = await client.GetStringAsync(uri);
            // Deserializing into Classes rather than a list means an array response would make
            // Json.NET throw a serialization exception.
            return JsonConvert.DeserializeObject<Classes>(response);
        }

        #endregion

        #region "Class Sessions"

        /// <summary>
        /// Returns every session of a class without restricting it to a teacher;
        /// SelectAllTeacherClassSessionsAsync adds the customerId filter on a separate endpoint.
        /// </summary>
        public async Task<List<ClassSessions>> SelectAllClassSessionsAsync(string  classId, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = Settings.API_URL + "/api/teacher/SelectAllClassSessions?classId=" + classId;
            var response = await client.GetStringAsync(uri);
            return JsonConvert.DeserializeObject<List<ClassSessions>>(response);
        }
        /// <summary>
        /// Same result type as the unfiltered session list, but the server narrows the rows by
        /// customerId as well as classId.
        /// </summary>
        public async Task<List<ClassSessions>> SelectAllTeacherClassSessionsAsync(string classId, string customerId,string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = Settings.API_URL + "/api/teacher/SelectAllTeacherClassSessions?classId=" + classId + "&customerId=" + customerId;
            var response = await client.GetStringAsync(uri);
            return JsonConvert.DeserializeObject<List<ClassSessions>>(response);
        }

        #endregion

        #region "Class Time"

        /// <summary>
        /// Despite the singular name, the body is read as a list of ClassTimes, so one class can
        /// yield several time rows.
        /// </summary>
        public async Task<List<ClassTimes>> SelectClassTimeAsync(string classId, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            // Wrapping in Uri validates the absolute URL before sending; a malformed API_URL
            // throws UriFormatException here instead of inside the client.
            var uri = new Uri(Settings.API_URL + "/api/teacher/SelectClassTime?classId=" + classId);
            var response = await client.GetStringAsync(uri);
            return JsonConvert.DeserializeObject<List<ClassTimes>>(response);
        }

        #endregion

        #region "Session Confirm"

        /// <summary>
        /// Marks a session confirmed or not; confirmed is sent verbatim as text, and the caller
        /// reads the returned HttpResponseMessage, because this method does not check the status.
        /// </summary>
        public async Task<HttpResponseMessage> SessionConfirmAsync(string sessionId, string confirmed, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            // PutAsync needs a body, so the literal "ok" is sent as text/plain; the actual data
            // travels only in the query string.
            HttpContent httpContent = new StringContent("ok");
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            // Both sessionId and confirmed ride in the query; for sessionId 7 and confirmed "true"
            // the path ends SessionConfirm?sessionId=7&confirmed=true.
            var uri = new Uri(Settings.API_URL + "/api/teacher/SessionConfirm?sessionId=" + sessionId + "&confirmed=" + confirmed);
            var response = await client.PutAsync(uri, httpContent);
            return response;
        }

        #endregion

        #region "Registration"

        /// <summary>
        /// Lists the registrations of one class, deserialized straight from the JSON array; failure
        /// statuses throw from GetStringAsync.
        /// </summary>
        public async Task<List<Registration>> SelectAllRegistrationAsync(string classId, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/teacher/SelectAllRegistration?classId=" + classId);
            var response = await client.GetStringAsync(uri);
            return JsonConvert.DeserializeObject<List<Registration>>(response);
        }

        #endregion

        #region "ClassWork"

        /// <summary>
        /// Fetches class work rows for a class and customer, returned as TeacherWorks objects.
        /// </summary>
        public async Task<List<TeacherWorks>> SelectClassWorkAsync(string classId, string customerId, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/teacher/SelectClassWork?classId=" + classId + "&customerId=" + customerId);
            var response = await client.GetStringAsync(uri);
            return JsonConvert.DeserializeObject<List<TeacherWorks>>(response);
        }

        #endregion

        #region "Online Class"

        /// <summary>
        /// Lists online classes for a customer, department, term and branch; unlike
        /// SelectAllClassesAsync it takes no companyId and no status.
        /// </summary>
        public async Task<List<OnlineClass>> SelectAllOnlineClassAsync(string customerId, string departmentId, string termId,
            string branchId, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = Settings.API_URL + "/api/teacher/SelectAllOnlineClass?customerId=" + customerId +
                "&departmentId=" + departmentId + "&termId=" + termId + "&branchId=" + branchId;
            var response = await client.GetStringAsync(uri);
            return JsonConvert.DeserializeObject<List<OnlineClass>>(response);
        }

        #endregion

        #region "Edu_OnlineClass"

        /// <summary>
        /// Returns the Edu_OnlineClass rows linked to a class id as a list; SelectOnlineClassAsync
        /// reads a single row from another endpoint.
        /// </summary>
        public async Task<List<Edu_OnlineClass>> SelectAllClassRoomAsync(string classId, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/teacher/SelectAllClassRoom?classId=" + classId);
            var response = await client.GetStringAsync(uri);
            return JsonConvert.DeserializeObject<List<Edu_OnlineClass>>(response);
        }

        #endregion

        #region "Get Url"

        /// <summary>
        /// Requests the room URL for a room, customer and branch and returns the whole response, so
        /// the caller reads the status and parses the body itself.
        /// </summary>
        public async Task<HttpResponseMessage> GetClassRoomUrlAsync(string roomId, string customerId, string branchId, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/teacher/GetClassRoomUrl?roomId=" + roomId + "&customerId=" + customerId +
                              "&branchId=" + branchId);
            // GetAsync, unlike GetStringAsync, does not throw on error statuses, which is why a
            // failed lookup reaches the caller as a response object rather than an exception.
            var response = await client.GetAsync(uri);
            return response;
        }
        #endregion

        #region "Attendance"

        /// <summary>
        /// Loads the attendance list for one session of a class; both ids go in the query and the
        /// body must be a JSON array of Attendance.
        /// </summary>
        public async Task<List<Attendance>> SelectAttendanceListAsync(string classId, string sessionId,string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/teacher/SelectAttendanceList?classId=" + classId + "&sessionId=" + sessionId);
            var response = await client.GetStringAsync(uri);
            return JsonConvert.DeserializeObject<List<Attendance>>(response);
        }

        #endregion

        #region "Personel Payment"

        /// <summary>
        /// Lists payments for a company, branch and customer; the payId of a returned item is what
        /// SelectPersonelPaymentAsync and SelectPersonelPaymentDetailsAsync take.
        /// </summary>
        public async Task<List<PersonelPayment>> SelectAllPersonelPaymentAsync(string companyId, string branchId,string customerId, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/teacher/SelectAllPersonelPayment?companyId=" + companyId + "&branchId=" + branchId +
                              "&customerId=" + customerId);
            var response = await client.GetStringAsync(uri);
            return JsonConvert.DeserializeObject<List<PersonelPayment>>(response);
        }
        /// <summary>
        /// Loads one payment header by payId; the body must be a single JSON object.
        /// </summary>
        public async Task<PersonelPayment> SelectPersonelPaymentAsync(string payId, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/teacher/SelectPersonelPayment?payId=" + payId);
            var response = await client.GetStringAsync(uri);
            return JsonConvert.DeserializeObject<PersonelPayment>(response);
        }
        /// <summary>
        /// Loads the detail lines for a payment as a list, separate from the header object returned
        /// by SelectPersonelPaymentAsync.
        /// </summary>
        public async Task<List<PersonelPaymentsDetails>> SelectPersonelPaymentDetailsAsync(string payId,string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/teacher/SelectPersonelPaymentDetails?payId=" + payId);
            var response = await client.GetStringAsync(uri);
            return JsonConvert.DeserializeObject<List<PersonelPaymentsDetails>>(response);
        }
        #endregion

        #region "Edu_Score"

        /// <summary>
        /// Reads scores for one exam session id, producing a list of the Scores view type rather
        /// than a table type.
        /// </summary>
        public async Task<List<Scores>> SelectAllEdu_ScoreAsync(string examSessionId, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/teacher/SelectAllEdu_Score?examSessionId=" + examSessionId);
            var response = await client.GetStringAsync(uri);
            return JsonConvert.DeserializeObject<List<Scores>>(response);
        }

        #endregion

        #region "Edu_ExamScore"

        /// <summary>
        /// Reads exam score rows for an exam id; a non-success status throws from GetStringAsync.
        /// </summary>
        public async Task<List<Edu_ExamScore>> SelectAllEdu_ExamScoreAsync(string examId, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/teacher/SelectAllEdu_ExamScore?examId=" + examId);
            var response = await client.GetStringAsync(uri);
            return JsonConvert.DeserializeObject<List<Edu_ExamScore>>(response);
        }

        #endregion

        #region "Delete and save scores and attendances"

        /// <summary>
        /// Deletes scores for a class and exam and returns the response body as text; the status
        /// code is not checked, so an error body comes back the same way as a success body.
        /// </summary>
        public async Task<string> DeleteScoresAsync(string classId, string examId, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/teacher/DeleteScores?classId=" + classId + "&examId=" + examId);
            // DeleteAsync sends no body; classId and examId identify what to remove through the
            // query alone.
            var response = await client.DeleteAsync(uri);
            // Every backslash is removed and then leading and trailing double quotes are trimmed,
            // turning a JSON string body such as "done" (with its quotes) into done; inner quotes
            // survive, so "a \"b\"" becomes a "b.
            var res = response.Content.ReadAsStringAsync().Result.Replace("\\", "").Trim('"');
            return res;
        }

        /// <summary>
        /// Posts an already serialized score list; the caller must pass JSON text, because it is
        /// sent unchanged under an application/json content type.
        /// </summary>
        public async Task<HttpResponseMessage> SaveScoresAsync(string scoreList, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            // StringContent sets text/plain by default, so the next line replaces it with
            // application/json before sending.
            HttpContent httpContent = new StringContent(scoreList);
            httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = Settings.API_URL + "/api/teacher/SaveScores";
            var response = await client.PostAsync(uri, httpContent);
            return response;
        }

        /// <summary>
        /// Same shape as SaveScoresAsync but on the SaveAttendance route: a JSON string built by
        /// the caller is POSTed and the raw response is returned.
        /// </summary>
        public async Task<HttpResponseMessage> SaveAttendanceAsync(string attendanceList, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            HttpContent httpContent = new StringContent(attendanceList);
            httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = Settings.API_URL + "/api/teacher/SaveAttendance";
            var response = await client.PostAsync(uri, httpContent);
            return response;
        }

        #endregion

        #region "Statistics"

        /// <summary>
        /// Fetches a teacher's statistics as name-to-count pairs for a company, customer and
        /// branch.
        /// </summary>
        public async Task<Dictionary<string, int>> GetTeacherStatisticsAsync(string companyId, string customerId, string branchId,
            string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/teacher/GetTeacherStatistics?companyId=" + companyId +
                              "&customerId=" + customerId + "&branchId=" + branchId);
            var response = await client.GetStringAsync(uri);
            // The body must be a flat JSON object whose values are integers; {"a":3} gives key "a"
            // mapped to 3, while a decimal or string value makes Json.NET throw.
            return JsonConvert.DeserializeObject<Dictionary<string, int>>(response);
        }

        #endregion

       

        #region "Select-Today-Sessions"

        /// <summary>
        /// Lists the day's sessions for a customer in a branch; which day counts as today is
        /// decided by the server, since no date is sent.
        /// </summary>
        public async Task<List<ClassSessionsReport>> SelectTodaySessionsAsync(string customerId, string branchId, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = Settings.API_URL + "/api/teacher/SelectTodaySessions?customerId=" + customerId +
                "&branchId=" + branchId;
            var response = await client.GetStringAsync(uri);
            return JsonConvert.DeserializeObject<List<ClassSessionsReport>>(response);
        }

        #endregion

        #region "Teacher Time"
        /// <summary>
        /// Creates a working time entry by sending the serialized Edu_TeacherTime with PUT and
        /// returns the unchecked response.
        /// </summary>
        public async Task<HttpResponseMessage> InsertTeacherTimeAsync(Edu_TeacherTime time, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            // Json.NET serializes every public property of the model with default settings, so
            // null properties are sent as explicit nulls.
            HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(time));
            httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            // This route spells Teacher with a capital T while read routes use lowercase; both are
            // sent exactly as written.
            var uri = new Uri(Settings.API_URL + "/api/Teacher/InsertTeacherTime");
            var response = await client.PutAsync(uri, httpContent);
            return response;
        }

        /// <summary>
        /// Updates a working time entry and returns the cleaned body text; the caller decides
        /// success from that text, since the status is ignored.
        /// </summary>
        public async Task<string> UpdateTeacherTimeAsync(Edu_TeacherTime time, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(time));
            httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/Teacher/UpdateTeacherTime");
            var response = await client.PutAsync(uri, httpContent);
            // Same cleanup as the other string-returning calls: backslashes dropped, then
            // surrounding double quotes trimmed.
            var res = response.Content.ReadAsStringAsync().Result.Replace("\\", "").Trim('"');
            return res;
        }

        /// <summary>
        /// Deletes a working time entry by timeId and returns the cleaned body text whatever the
        /// status.
        /// </summary>
        public async Task<string> DeleteTeacherTimeAsync(string timeId, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/Teacher/DeleteTeacherTime?timeId=" + timeId);
            var response = await client.DeleteAsync(uri);
            var res = response.Content.ReadAsStringAsync().Result.Replace("\\", "").Trim('"');
            return res;
        }

        /// <summary>
        /// Loads one working time entry by id; a JSON null body yields null.
        /// </summary>
        public async Task<Edu_TeacherTime> SelectTeacherTimeAsync(string timeId, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/teacher/SelectTeacherTime?timeId=" + timeId);
            var response = await client.GetStringAsync(uri);
            return JsonConvert.DeserializeObject<Edu_TeacherTime>(response);
        }
        /// <summary>
        /// Lists every working time entry for a customer; each item's id feeds
        /// SelectAllTeacherTimeDtlAsync and the update and delete methods.
        /// </summary>
        public async Task<List<Edu_TeacherTime>> SelectAllTeacherTimeAsync(string customerId, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/teacher/SelectAllTeacherTime?customerId=" + customerId);
            var response = await client.GetStringAsync(uri);
            return JsonConvert.DeserializeObject<List<Edu_TeacherTime>>(response);
        }

        /// <summary>
        /// Inserts one detail row under a working time entry; the parent link must already be set
        /// inside the serialized object, since no timeId is sent separately.
        /// </summary>
        public async Task<HttpResponseMessage> InsertTeacherTimeDtlAsync(Edu_TeacherTimeDtl detail, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(detail));
            httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/Teacher/InsertTeacherTimeDtl");
            var response = await client.PutAsync(uri, httpContent);
            return response;
        }

        /// <summary>
        /// Updates a detail row via PUT and returns the body with backslashes and surrounding
        /// quotes removed.
        /// </summary>
        public async Task<string> UpdateTeacherTimeDtlAsync(Edu_TeacherTimeDtl detail, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(detail));
            httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/Teacher/UpdateTeacherTimeDtl");
            var response = await client.PutAsync(uri, httpContent);
            var res = response.Content.ReadAsStringAsync().Result.Replace("\\", "").Trim('"');
            return res;
        }

        /// <summary>
        /// Deletes a detail row by detailId; the returned text is the cleaned response body, not a
        /// status flag.
        /// </summary>
        public async Task<string> DeleteTeacherTimeDtlAsync(string detailId, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/Teacher/DeleteTeacherTimeDtl?detailId=" + detailId);
            var response = await client.DeleteAsync(uri);
            var res = response.Content.ReadAsStringAsync().Result.Replace("\\", "").Trim('"');
            return res;
        }

        /// <summary>
        /// Lists the detail rows belonging to one working time entry.
        /// </summary>
        public async Task<List<Edu_TeacherTimeDtl>> SelectAllTeacherTimeDtlAsync(string timeId, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/teacher/SelectAllTeacherTimeDtl?timeId=" + timeId);
            var response = await client.GetStringAsync(uri);
            return JsonConvert.DeserializeObject<List<Edu_TeacherTimeDtl>>(response);
        }
        #endregion

        #region "Edu_OnlineClass"
        /// <summary>
        /// Reads a single online class row for a class id, unlike SelectAllClassRoomAsync, which
        /// returns a list.
        /// </summary>
        public async Task<Edu_OnlineClass> SelectOnlineClassAsync(string classId, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/teacher/SelectOnlineClass?classId=" + classId);
            var response = await client.GetStringAsync(uri);
            return JsonConvert.DeserializeObject<Edu_OnlineClass>(response);
        }

        /// <summary>
        /// Lists the homework set for a class within a company.
        /// </summary>
        public async Task<List<Edu_HomeWork>> SelectAllClassHomeworkAsync(string companyId, string classId, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/teacher/SelectAllClassHomework?companyId=" + companyId + "&classId=" + classId);
            var response = await client.GetStringAsync(uri);
            return JsonConvert.DeserializeObject<List<Edu_HomeWork>>(response);
        }

        /// <summary>
        /// Creates homework by PUT of the serialized Edu_HomeWork; the caller inspects the returned
        /// response for the outcome.
        /// </summary>
        public async Task<HttpResponseMessage> InsertHomeworkAsync(Edu_HomeWork homework, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(homework));
            httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/Teacher/InsertHomework");
            var response = await client.PutAsync(uri, httpContent);
            return response;
        }

        /// <summary>
        /// Updates homework and returns the cleaned body text, with the status left unchecked.
        /// </summary>
        public async Task<string> UpdateHomeworkAsync(Edu_HomeWork homework, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(homework));
            httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/Teacher/UpdateHomework");
            var response = await client.PutAsync(uri, httpContent);
            var res = response.Content.ReadAsStringAsync().Result.Replace("\\", "").Trim('"');
            return res;
        }

        /// <summary>
        /// Deletes homework by Id through the query string and returns the cleaned body text.
        /// </summary>
        public async Task<string> DeleteHomeworkAsync(string Id, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/Teacher/DeleteHomework?Id=" + Id);
            var response = await client.DeleteAsync(uri);
            var res = response.Content.ReadAsStringAsync().Result.Replace("\\", "").Trim('"');
            return res;
        }

        /// <summary>
        /// Attaches a file record to homework by sending the serialized Edu_HomeWorkFile; any file
        /// content travels only as part of that JSON.
        /// </summary>
        public async Task<HttpResponseMessage> InsertHomeworkFileAsync(Edu_HomeWorkFile hwFile, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(hwFile));
            httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/Teacher/InsertHomeworkFile");
            var response = await client.PutAsync(uri, httpContent);
            return response;
        }

        /// <summary>
        /// Removes a homework file record by Id and returns the cleaned response text.
        /// </summary>
        public async Task<string> DeleteHomeworkFileAsync(string Id, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/Teacher/DeleteHomeworkFile?Id=" + Id);
            var response = await client.DeleteAsync(uri);
            var res = response.Content.ReadAsStringAsync().Result.Replace("\\", "").Trim('"');
            return res;
        }

        /// <summary>
        /// Adds feedback to homework by PUT of the serialized Edu_HomeWorkFeedback and returns the
        /// unchecked response.
        /// </summary>
        public async Task<HttpResponseMessage> InsertHomeworkFeedbackAsync(Edu_HomeWorkFeedback hwFeedback, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(hwFeedback));
            httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/Teacher/InsertHomeworkFeedback");
            var response = await client.PutAsync(uri, httpContent);
            return response;
        }

        /// <summary>
        /// Deletes a feedback entry by Id and returns the cleaned body text.
        /// </summary>
        public async Task<string> DeleteHomeworkFeedbackAsync(string Id, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/Teacher/DeleteHomeworkFeedback?Id=" + Id);
            var response = await client.DeleteAsync(uri);
            var res = response.Content.ReadAsStringAsync().Result.Replace("\\", "").Trim('"');
            return res;
        }

        /// <summary>
        /// Updates one student's homework record and returns the response body with backslashes and
        /// surrounding quotes removed.
        /// </summary>
        public async Task<string> UpdateHomeworkStudentAsync(Edu_HomeWorkStudent hwStudent, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(hwStudent));
            httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/Teacher/UpdateHomeworkStudent");
            var response = await client.PutAsync(uri, httpContent);
            var res = response.Content.ReadAsStringAsync().Result.Replace("\\", "").Trim('"');
            return res;
        }

        /// <summary>
        /// Sends a DescModel as JSON by PUT to store the teacher's description on homework,
        /// returning the raw response.
        /// </summary>
        public async Task<HttpResponseMessage> SaveHomeworkTeacherDescAsync(DescModel desc, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(desc));
            httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/Teacher/SaveHomeworkTeacherDesc");
            var response = await client.PutAsync(uri, httpContent);
            return response;
        }

        /// <summary>
        /// Lists the student homework rows for the given Id; the query name is Id, as in the delete
        /// methods.
        /// </summary>
        public async Task<List<Edu_HomeWorkStudent>> SelectAllHomeworkStudentAsync(string Id, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/teacher/SelectAllHomeworkStudent?Id=" + Id);
            var response = await client.GetStringAsync(uri);
            return JsonConvert.DeserializeObject<List<Edu_HomeWorkStudent>>(response);
        }
        #endregion

        #region "Exam Session"
        /// <summary>
        /// Lists exam sessions of a class; isFinal is passed verbatim as text, so its accepted
        /// values are whatever the server parses.
        /// </summary>
        public async Task<List<Edu_ExamSession>> SelectAllExamSessionAsync(string classId,string isFinal, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/teacher/SelectAllExamSession?classId=" + classId + "&isFinal=" + isFinal);
            var response = await client.GetStringAsync(uri);
            return JsonConvert.DeserializeObject<List<Edu_ExamSession>>(response);
        }

        /// <summary>
        /// Loads one exam session by id; its id is also what SelectAllEdu_ScoreAsync takes as
        /// examSessionId.
        /// </summary>
        public async Task<Edu_ExamSession> SelectExamSessionAsync(string examSessionId, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/teacher/SelectExamSession?examSessionId=" + examSessionId);
            var response = await client.GetStringAsync(uri);
            return JsonConvert.DeserializeObject<Edu_ExamSession>(response);
        }

        /// <summary>
        /// Creates an exam session: the model goes in the JSON body while classId goes separately
        /// in the query, so both must be supplied.
        /// </summary>
        public async Task<HttpResponseMessage> InsertExamSessionAsync(Edu_ExamSession examSession, string classId, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(examSession));
            httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            // classId sits in the query string instead of the body; leaving it null sends classId=
            // with an empty value.
            var uri = new Uri(Settings.API_URL + "/api/Teacher/InsertExamSession?classId=" + classId);
            var response = await client.PutAsync(uri, httpContent);
            return response;
        }

        /// <summary>
        /// Updates an exam session with the model in the body and classId in the query, then
        /// returns the cleaned response text.
        /// </summary>
        public async Task<string> UpdateExamSessionAsync(Edu_ExamSession examSession, string classId, string accessToken)
        {
            var httpClientHandler = new ModernHttpClient.NativeMessageHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(examSession));
            httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var uri = new Uri(Settings.API_URL + "/api/Teacher/UpdateExamSession?classId=" + classId);
            var response = await client.PutAsync(uri, httpContent);
            // The status code is ignored; backslashes are removed and surrounding quotes trimmed,
            // so an error message body reaches the caller as ordinary text.
            var res = response.Content.ReadAsStringAsync().Result.Replace("\\", "").Trim('"');
            return res;
        }
        #endregion
    }
}
