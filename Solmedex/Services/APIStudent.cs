/*
 * Wraps the server's student endpoints under "/api/student" as one async method per call, for
 * registrations, waiting lists, payments, exams, certificates, homework, online classes and
 * recordings. Every method follows the same path: it builds a NativeMessageHandler and an
 * HttpClient, sets a bearer token, joins Settings.API_URL, the endpoint path and the query values
 * into a URL, and sends a single request. Reads mostly use GetStringAsync and then deserialize the
 * JSON with Json.NET, return the raw text, or parse an integer. The PUT, POST and DELETE calls,
 * plus the classroom-URL GET, return the HttpResponseMessage without reading it. The class holds
 * no fields, so calls share no state and can run in any order, and the caller passes the access
 * token each time.
 */
using ModernHttpClient;
using Newtonsoft.Json;
using Solmedex.Helpers;
using Solmedex.Model;
using Solmedex.Model.Tables;
using Solmedex.Model.Views;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Threading.Tasks;

namespace Solmedex.Services
{
    /// <summary>
    /// Stateless client for the student API. Any instance behaves the same as any other, because
    /// each method creates and configures its own handler and client and keeps nothing after it
    /// returns.
    /// </summary>
    public class ApiStudent
    {
        /// <summary>
        /// Fetches the registrations for one customer at one branch. The steps below are repeated
        /// almost unchanged in every other method, so they are explained once here. Because
        /// GetStringAsync throws when the status is not a success code, a failed call surfaces as
        /// an exception from the awaited task rather than as an empty list.
        /// </summary>
        public async Task<List<Registration>> SelectAllRegistrationAsync(string customer_id, string branchId, string accessToken)
        {
            // The callback accepts the server certificate only when the platform reports
            // SslPolicyErrors.None. Any chain, name or missing-certificate error makes it return
            // false, and the request then fails before anything is sent.
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            // A new client is built around the handler for this single call. No client, handler or
            // header outlives the method.
            var httpClient = new HttpClient(httpClientHandler);
            // The token goes on this client's default headers, so it is sent as "Authorization:
            // Bearer <token>" on the one request this client makes.
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            // The query is built by plain string concatenation, with no encoding in this code.
            // Callers must pass identifiers that are already valid inside a query string. For
            // example, customer "7" and branch "2" give
            // ".../SelectAllRegistration?customerId=7&branchId=2".
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectAllRegistration?customerId=" + customer_id + "&branchId=" + branchId);
            // The response body is expected to be a JSON array whose items map onto Registration.
            // A body that does not match that shape makes Json.NET throw instead of returning a
            // partial list.
            return JsonConvert.DeserializeObject<List<Registration>>(response);
        }
        /// <summary>
        /// Same pattern as the registration list, against SelectAllWaitingList with the same
        /// customerId and branchId pair. The JSON array is deserialized into WaitingList items.
        /// </summary>
        public async Task<List<WaitingList>> SelectAllWaitingListAsync(string customer_id, string branchId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectAllWaitingList?customerId=" + customer_id + "&branchId=" + branchId);
            return JsonConvert.DeserializeObject<List<WaitingList>>(response);
        }
        /// <summary>
        /// Loads a single waiting-list entry. The waitId is sent under the query name "id", and the
        /// body is read as one JSON object rather than an array.
        /// </summary>
        public async Task<WaitingList> SelectWaitingListAsync(string waitId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectWaitingList?id=" + waitId);
            return JsonConvert.DeserializeObject<WaitingList>(response);
        }
        /// <summary>
        /// Lists the customer's online-class registrations at a branch. Each item deserializes into
        /// RegistrationStudent, the same type that GetRegistrationAsync returns for a single
        /// registration.
        /// </summary>
        public async Task<List<RegistrationStudent>> SelectAllOnlineClassAsync(string customer_id, string branchId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectAllOnlineClass?customerId=" + customer_id + "&branchId=" + branchId);
            return JsonConvert.DeserializeObject<List<RegistrationStudent>>(response);
        }
        /// <summary>
        /// Lists the class rooms for one class, identified by classId. The result type
        /// Edu_OnlineClass is also the single object returned by SelectOnlineClassAsync for the
        /// same classId parameter.
        /// </summary>
        public async Task<List<Edu_OnlineClass>> SelectAllClassRoomAsync(string classId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectAllClassRoom?classId=" + classId );
            return JsonConvert.DeserializeObject<List<Edu_OnlineClass>>(response);
        }
        /// <summary>
        /// Gets the class times tied to one registration, sent as regId, and deserializes them into
        /// a list of ClassTimes.
        /// </summary>
        public async Task<List<ClassTimes>> SelectClassTimeWithRegIDAsync(string regId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectClassTimeWithRegID?regId=" + regId);
            return JsonConvert.DeserializeObject<List<ClassTimes>>(response);
        }
        /// <summary>
        /// Loads one registration. The method name says Get, but the endpoint called is
        /// SelectRegistration with the query key "id". The body is a single RegistrationStudent
        /// object.
        /// </summary>
        public async Task<RegistrationStudent> GetRegistrationAsync(string registration_id, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectRegistration?id=" + registration_id);
            return JsonConvert.DeserializeObject<RegistrationStudent>(response);
        }
        /// <summary>
        /// Lists the payment and credit rows recorded against one registration. The same
        /// CashPaymentCredit type is returned by the waiting-list and exam payment methods below.
        /// </summary>
        public async Task<List<CashPaymentCredit>> SelectRegPaymentsAsync(string regId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectRegPayments?regId=" + regId);
            return JsonConvert.DeserializeObject<List<CashPaymentCredit>>(response);
        }
        /// <summary>
        /// Counterpart of SelectRegPaymentsAsync for a waiting-list entry. The identifier is sent
        /// as waitId instead of regId, and the result has the same CashPaymentCredit shape.
        /// </summary>
        public async Task<List<CashPaymentCredit>> SelectWaitPaymentsAsync(string waitId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectWaitPayments?waitId=" + waitId);
            return JsonConvert.DeserializeObject<List<CashPaymentCredit>>(response);
        }
        /// <summary>
        /// Fetches the attendance records for one registration as a list of Attendance.
        /// </summary>
        public async Task<List<Attendance>> SelectRegAttendanceAsync(string regId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectRegAttendance?regId=" + regId);
            return JsonConvert.DeserializeObject<List<Attendance>>(response);
        }
        /// <summary>
        /// Lists the exam sessions linked to a registration, as Edu_ExamSession items. An
        /// ExamSession identifier from this list is what the per-session methods
        /// SelectRegScoresAsync and GetExamStatusAsync take as examSessionId.
        /// </summary>
        public async Task<List<Edu_ExamSession>> SelectRegOtherExamAsync(string regId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectRegOtherExam?regId=" + regId);
            return JsonConvert.DeserializeObject<List<Edu_ExamSession>>(response);
        }
        /// <summary>
        /// Fetches the final scores of a registration. It returns the same ScoresStudent list type
        /// as SelectRegScoresAsync, but without any exam-session filter.
        /// </summary>
        public async Task<List<ScoresStudent>> SelectRegFinalScoresAsync(string regId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectRegFinalScores?regId=" + regId);
            return JsonConvert.DeserializeObject<List<ScoresStudent>>(response);
        }
        /// <summary>
        /// Fetches the scores of one registration within one exam session. Both identifiers go into
        /// the query in the order regId, then examSessionId.
        /// </summary>
        public async Task<List<ScoresStudent>> SelectRegScoresAsync(string regId, string examSessionId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectRegScores?regId=" + regId + "&examSessionId=" + examSessionId);
            return JsonConvert.DeserializeObject<List<ScoresStudent>>(response);
        }
        /// <summary>
        /// Returns the raw response text for the status of a registration in an exam session.
        /// Nothing is deserialized, so the caller has to interpret the string exactly as the server
        /// sends it.
        /// </summary>
        public async Task<string> GetExamStatusAsync(string regId, string examSessionId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/GetExamStatus?regId=" + regId + "&examSessionId=" + examSessionId);
            return response;
        }
        /// <summary>
        /// Reads per-customer statistics as a JSON object of name-to-integer pairs. Each property
        /// value must be an integer for the Dictionary&lt;string, int&gt; deserialization to
        /// succeed.
        /// </summary>
        public async Task<Dictionary<string, int>> GetStudentStatisticsAsync(string customerId, string branchId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/GetStudentStatistics?customerId=" + customerId + "&branchId=" + branchId);
            return JsonConvert.DeserializeObject<Dictionary<string, int>>(response);
        }
        /// <summary>
        /// Loads the customer's debt and demand summary at a branch as a single CustomerDebtDemand
        /// object.
        /// </summary>
        public async Task<CustomerDebtDemand> GetStudentDebtDemandAsync(string customerId, string branchId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/GetStudentDebtDemand?customerId=" + customerId + "&branchId=" + branchId);
            return JsonConvert.DeserializeObject<CustomerDebtDemand>(response);
        }
        /// <summary>
        /// Uses GetAsync instead of GetStringAsync, so a non-success status does not throw here.
        /// The caller receives the whole HttpResponseMessage and must check the status itself
        /// before reading the URL from the body.
        /// </summary>
        public async Task<HttpResponseMessage> GetClassRoomUrlAsync(string roomId, string customerId, string branchId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetAsync(Settings.API_URL + "/api/student/GetClassRoomUrl?roomId=" + roomId + "&customerId=" + customerId + "&branchId=" + branchId);
            return response;
        }
        /// <summary>
        /// Creates a waiting-list entry with a PUT. The model travels as the JSON body and the
        /// customerId travels in the query. The response is returned unread for the caller to
        /// inspect.
        /// </summary>
        public async Task<HttpResponseMessage> InsertWaitingAsync(string customerId, WaitingModel waitingList, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);

            // The model is serialized with Json.NET's default settings, so its property names
            // become the JSON keys the server receives.
            HttpContent content = new StringContent(JsonConvert.SerializeObject(waitingList));
            // The content type is replaced with plain "application/json". StringContent otherwise
            // labels the body "text/plain".
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.PutAsync(Settings.API_URL + "/api/student/InsertWaiting?customerId=" + customerId, content);
            return response;
        }
        /// <summary>
        /// Loads the payment details for one item identified by id and typ, within a company and
        /// branch. The query puts typ before companyId, unlike the parameter order, but named query
        /// keys make the order irrelevant to the server.
        /// </summary>
        public async Task<AppPaymentType> SelectPaymentInfoAsync(string customerId, string branchId, string id, string companyId, string typ, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectPaymentInfo?customerId=" + customerId + "&branchId=" + branchId + "&id=" + id + "&typ=" + typ + "&companyId=" + companyId);
            return JsonConvert.DeserializeObject<AppPaymentType>(response);
        }
        /// <summary>
        /// Asks the server to pay an item from the customer's credit. Every input, including the
        /// amount as text, is sent in the query string. The outcome is read from the returned
        /// response.
        /// </summary>
        public async Task<HttpResponseMessage> PayFromCreditAsync(string customerId, string branchId, string id, string companyId, string UserAmount, string typ, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            // The POST carries a fixed plain-text body "ok". The values the server acts on are all
            // in the query.
            HttpContent content = new StringContent("ok");
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.PostAsync(Settings.API_URL + "/api/student/PayFromCredit?customerId=" + customerId + "&branchId=" + branchId + "&id=" + id + "&UserAmount=" + UserAmount + "&companyId=" + companyId + "&typ=" + typ, content);
            return response;
        }
        /// <summary>
        /// Submits a new registration with a PUT. RegisterModel is sent as the JSON body, and the
        /// customer, branch and company identifiers are sent in the query.
        /// </summary>
        public async Task<HttpResponseMessage> InsertRegistrationAsync(string customerId, string branchId, string companyId, RegisterModel registerModel, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);

            // The JSON body is built and labelled the same way as in InsertWaitingAsync.
            HttpContent content = new StringContent(JsonConvert.SerializeObject(registerModel));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.PutAsync(Settings.API_URL + "/api/student/InsertRegistration?customerId=" + customerId + "&branchId=" + branchId + "&companyId=" + companyId, content);
            return response;
        }
        /// <summary>
        /// Lists the credit-payment entries for a customer, narrowed by term and department as well
        /// as branch. All four identifiers are sent in the query.
        /// </summary>
        public async Task<List<Credits>> SelectAllCreditPaymentAsync(string customerId, string branchId, string termId, string departmentId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectAllCreditPayment?customerId=" + customerId + "&branchId=" + branchId + "&termId=" + termId + "&departmentId=" + departmentId);
            return JsonConvert.DeserializeObject<List<Credits>>(response);
        }
        /// <summary>
        /// Starts an online payment through a gateway with a POST. The gateway, amount, item id and
        /// typ all travel in the query, beside the fixed "ok" body.
        /// </summary>
        public async Task<HttpResponseMessage> InsertOnlinePayAsync(string customerId, string branchId, string gatewayId, string amount, string companyId, string id, string typ, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            HttpContent content = new StringContent("ok");
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            // The amount is passed as the caller's string unchanged, so its number format has to
            // be one the server accepts.
            var response = await httpClient.PostAsync(Settings.API_URL + "/api/student/InsertOnlinePay?customerId=" + customerId + "&branchId=" + branchId + "&gatewayId=" + gatewayId + "&amount=" + amount + "&companyId=" + companyId + "&id=" + id + "&typ=" + typ, content);
            return response;
        }
        /// <summary>
        /// Looks up an online payment record by its order identifier and returns it as one
        /// Csh_OnlinePayment object.
        /// </summary>
        public async Task<Csh_OnlinePayment> SelectOnlinePaymentAsync(string orderId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectOnlinePayment?orderId=" + orderId);
            return JsonConvert.DeserializeObject<Csh_OnlinePayment>(response);
        }
        /// <summary>
        /// Lists the free-exam details for a customer. Only customerId and branchId are placed in
        /// the request query.
        /// </summary>
        public async Task<List<FreeExamDetails>> SelectAllFreeExamDetailsAsync(string customerId, string branchId, string termId, string departmentId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectAllFreeExamDetails?customerId=" + customerId + "&branchId=" + branchId );
            return JsonConvert.DeserializeObject<List<FreeExamDetails>>(response);
        }
        /// <summary>
        /// Loads one free-exam detail by its Id, sent under the query key "Id" with a capital I.
        /// </summary>
        public async Task<FreeExamDetails> SelectFreeExamDetailsAsync(string Id, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectFreeExamDetails?Id=" + Id);
            return JsonConvert.DeserializeObject<FreeExamDetails>(response);
        }
        /// <summary>
        /// Fetches the scores for a free exam. The request needs both the exam id and the detail
        /// id, sent as examId and freeExamdtlId.
        /// </summary>
        public async Task<List<Edu_FreeExamScore>> SelectFreeExamScoresAsync(string examId, string freeExamdtlId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectFreeExamScores?examId=" + examId + "&freeExamdtlId=" + freeExamdtlId);
            return JsonConvert.DeserializeObject<List<Edu_FreeExamScore>>(response);
        }
        /// <summary>
        /// Returns the condition text for a free-exam detail as the raw response string, without
        /// parsing.
        /// </summary>
        public async Task<string> SelectFreeExamConditionAsync(string freeExamdtlId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectFreeExamCondition?freeExamdtlId=" + freeExamdtlId);
            return response;
        }
        /// <summary>
        /// Lists payment rows for an exam item identified by Id, for a customer at a branch. The
        /// result uses the same CashPaymentCredit type as the registration and waiting-list payment
        /// lookups.
        /// </summary>
        public async Task<List<CashPaymentCredit>> SelectExamPaymentsAsync(string customerId, string branchId, string Id, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectExamPayments?customerId=" + customerId + "&branchId=" + branchId + "&Id=" + Id);
            return JsonConvert.DeserializeObject<List<CashPaymentCredit>>(response);
        }
        /// <summary>
        /// Registers the customer for an exam with a POST. The regType value is passed to the
        /// server unchanged, and the response is returned for the caller to check.
        /// </summary>
        public async Task<HttpResponseMessage> RegisterExamAsync(string customerId, string branchId, string Id, string regType, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            HttpContent content = new StringContent("ok");
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.PostAsync(Settings.API_URL + "/api/student/RegisterExam?customerId=" + customerId + "&branchId=" + branchId + "&Id=" + Id + "&regType=" + regType, content);
            return response;
        }
        /// <summary>
        /// Lists the certificate-issue records for a customer within a company and branch.
        /// </summary>
        public async Task<List<Edu_CertificateIssue>> SelectAllCertificateIssueAsync(string customerId, string branchId, string companyId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectAllCertificateIssue?customerId=" + customerId + "&branchId=" + branchId + "&companyId=" + companyId);
            return JsonConvert.DeserializeObject<List<Edu_CertificateIssue>>(response);
        }
        /// <summary>
        /// Loads one certificate-issue record by Id as a single Edu_CertificateIssue object.
        /// </summary>
        public async Task<Edu_CertificateIssue> SelectCertificateIssueAsync(string Id, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectCertificateIssue?Id=" + Id);
            return JsonConvert.DeserializeObject<Edu_CertificateIssue>(response);
        }
        /// <summary>
        /// Sends a certificate request as a POST. The customer, branch, company and item Id are all
        /// in the query, with the fixed "ok" text as the body.
        /// </summary>
        public async Task<HttpResponseMessage> CertificateRequestAsync(string customerId, string branchId, string companyId,string Id, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            HttpContent content = new StringContent("ok");
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.PostAsync(Settings.API_URL + "/api/student/CertificateRequest?customerId=" + customerId + "&branchId=" + branchId + "&companyId=" + companyId + "&Id=" + Id, content);
            return response;
        }
        /// <summary>
        /// Deletes a waiting-list entry through an HTTP DELETE keyed by waitId. The response is
        /// returned unread.
        /// </summary>
        public async Task<HttpResponseMessage> DeleteWaitingAsync(string waitId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.DeleteAsync(Settings.API_URL + "/api/student/DeleteWaiting?waitId=" + waitId);
            return response;
        }
        /// <summary>
        /// Deletes a registration through an HTTP DELETE keyed by regId. As with the other write
        /// calls, the caller decides success from the returned status.
        /// </summary>
        public async Task<HttpResponseMessage> DeleteRegistrationAsync(string regId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.DeleteAsync(Settings.API_URL + "/api/student/DeleteRegistration?regId=" + regId);
            return response;
        }
        /// <summary>
        /// Records a session confirmation with a PUT. The confirmed value is sent twice: in the
        /// query, and inside the text body as "confirmed=&lt;value&gt;".
        /// </summary>
        public async Task<HttpResponseMessage> SessionConfirmAsync(string sessionId, string confirmed, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            // This body keeps StringContent's default plain-text type rather than JSON or form
            // encoding. For example, confirmed "true" produces the body text "confirmed=true".
            HttpContent content = new StringContent(("confirmed=" + confirmed));
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.PutAsync(Settings.API_URL + "/api/student/SessionConfirm?sessionId=" + sessionId + "&confirmed=" + confirmed, content);
            return response;
        }
        /// <summary>
        /// Lists today's class sessions for the customer at a branch. Which day counts as today is
        /// decided by the server, since no date is sent.
        /// </summary>
        public async Task<List<ClassSessionStudents>> SelectTodaySessionsAsync(string customerId, string branchId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectTodaySessions?customerId=" + customerId + "&branchId=" + branchId);
            return JsonConvert.DeserializeObject<List<ClassSessionStudents>>(response);
        }
        /// <summary>
        /// Loads the price breakdown of a registration. The regId argument is sent under the query
        /// key "id", not "regId".
        /// </summary>
        public async Task<RegistrationPrices> SelectRegistrationPricesAsync(string regId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectRegistrationPrices?id=" + regId);
            return JsonConvert.DeserializeObject<RegistrationPrices>(response);
        }
        /// <summary>
        /// Loads one online class by classId as a single object. Compare SelectAllClassRoomAsync,
        /// which returns a list of the same type for the same parameter.
        /// </summary>
        public async Task<Edu_OnlineClass> SelectOnlineClassAsync(string classId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectOnlineClass?classId=" + classId);
            return JsonConvert.DeserializeObject<Edu_OnlineClass>(response);
        }
        /// <summary>
        /// Fetches one page of the customer's homework for a class. pageNo and rowCount come first
        /// in the signature but last in the query, so callers must pass them by position as
        /// declared. The total count for sizing the pages comes from GetStudentHomeworksCountAsync.
        /// </summary>
        public async Task<List<Edu_HomeWork>> SelectStudentHomeworksAsync(string pageNo, string rowCount, string customerId, string branchId, string classId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectStudentHomeworks?customerId=" + customerId + "&branchId=" + branchId + "&classId=" + classId + "&pageNo=" + pageNo + "&rowCount=" + rowCount);
            return JsonConvert.DeserializeObject<List<Edu_HomeWork>>(response);
        }
        /// <summary>
        /// Returns the number of homework items for the same customer, branch and class filter used
        /// by the paged list.
        /// </summary>
        public async Task<int> GetStudentHomeworksCountAsync(string customerId, string branchId, string classId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/GetStudentHomeworksCount?customerId=" + customerId + "&branchId=" + branchId + "&classId=" + classId);
            // The body must be plain integer text. Int32.Parse throws a FormatException for
            // anything else, including quoted or empty text, and an OverflowException for values
            // outside the int range.
            return Int32.Parse(response);
        }
        /// <summary>
        /// Loads one homework by its id, sent as "Id", and returns it as a single Edu_HomeWork.
        /// </summary>
        public async Task<Edu_HomeWork> SelectHomeworkAsync(string hwId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectHomework?Id=" + hwId);
            return JsonConvert.DeserializeObject<Edu_HomeWork>(response);
        }
        /// <summary>
        /// Lists the files attached to a homework, meaning the files attached to the homework item
        /// itself. The student's own submitted files come from SelectAllHomeworkStudentFilesAsync.
        /// </summary>
        public async Task<List<Edu_HomeWorkFile>> SelectAllHomeworkFilesAsync(string hwId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectAllHomeworkFiles?Id=" + hwId);
            return JsonConvert.DeserializeObject<List<Edu_HomeWorkFile>>(response);
        }
        /// <summary>
        /// Fetches the customer's submission records for one homework. Despite the singular name,
        /// it returns a list of Edu_HomeWorkStudent, and hwId is sent as "Id" beside customerId.
        /// </summary>
        public async Task<List<Edu_HomeWorkStudent>> SelectHomeworkStudentAsync(string hwId, string customerId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectHomeworkStudent?customerId=" + customerId + "&Id=" + hwId);
            return JsonConvert.DeserializeObject<List<Edu_HomeWorkStudent>>(response);
        }
        /// <summary>
        /// Lists the files under one homework-student record. The hwsId is that record's
        /// identifier, not the homework id, and is sent as "Id".
        /// </summary>
        public async Task<List<Edu_HomeWorkStudentFile>> SelectAllHomeworkStudentFilesAsync(string hwsId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectAllHomeworkStudentFiles?Id=" + hwsId);
            return JsonConvert.DeserializeObject<List<Edu_HomeWorkStudentFile>>(response);
        }
        /// <summary>
        /// Lists the feedback entries for one homework-student record, keyed by the same hwsId that
        /// the student-file listing uses.
        /// </summary>
        public async Task<List<Edu_HomeWorkFeedback>> SelectAllHomeworkFeedbackAsync(string hwsId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectAllHomeworkFeedback?Id=" + hwsId);
            return JsonConvert.DeserializeObject<List<Edu_HomeWorkFeedback>>(response);
        }
        /// <summary>
        /// Creates a homework-student record with a PUT. The entity is sent as the whole JSON body
        /// and nothing goes in the query.
        /// </summary>
        public async Task<HttpResponseMessage> InsertHomeworkStudentAsync(Edu_HomeWorkStudent hwStudent, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            // Each part of the entity to be stored must be set on hwStudent before the call,
            // because the body is the only data sent.
            HttpContent content = new StringContent(JsonConvert.SerializeObject(hwStudent));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.PutAsync(Settings.API_URL + "/api/student/InsertHomeworkStudent",content);
            return response;
        }
        /// <summary>
        /// Stores one file entry for a student's homework with a PUT. The Edu_HomeWorkStudentFile
        /// object is sent as JSON, so any file content it holds is embedded in that JSON body.
        /// </summary>
        public async Task<HttpResponseMessage> SaveHomeworkStudentFileAsync(Edu_HomeWorkStudentFile attachment, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            HttpContent content = new StringContent(JsonConvert.SerializeObject(attachment));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.PutAsync(Settings.API_URL + "/api/student/SaveHomeworkStudentFile", content);
            return response;
        }
        /// <summary>
        /// Saves a student's homework description with a PUT. The DescModel is serialized as the
        /// JSON body.
        /// </summary>
        public async Task<HttpResponseMessage> SaveHomeworkStudentDescAsync(DescModel desc, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            HttpContent content = new StringContent(JsonConvert.SerializeObject(desc));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.PutAsync(Settings.API_URL + "/api/student/SaveHomeworkStudentDesc", content);
            return response;
        }
        /// <summary>
        /// Deletes one homework-student file by Id with an HTTP DELETE and hands the response back
        /// unread.
        /// </summary>
        public async Task<HttpResponseMessage> DeleteHomeworkStudentFileAsync(string Id, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.DeleteAsync(Settings.API_URL + "/api/student/DeleteHomeworkStudentFile?Id=" + Id);
            return response;
        }
        /// <summary>
        /// Asks whether a registration can be paid and returns the server's answer as raw text. The
        /// caller has to compare that string to the values the server returns.
        /// </summary>
        public async Task<string> CanPayRegistrationAsync(string regId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/CanPayRegistration?regId=" + regId);
            return response;
        }
        /// <summary>
        /// Lists recordings of an online meeting on a given server, as ACRecording items. serverId
        /// is a long and is turned into decimal text with ToString before being placed in the
        /// query.
        /// </summary>
        public async Task<List<ACRecording>> SelectAllAdobeRecordAsync(string customerId, long serverId, string meetingId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectAllAdobeRecord?customerId=" + customerId + "&serverId=" + serverId.ToString() + "&meetingId=" + meetingId);
            return JsonConvert.DeserializeObject<List<ACRecording>>(response);
        }
        /// <summary>
        /// Same query as SelectAllAdobeRecordAsync, sent to SelectAllBBBRecord and deserialized
        /// into BBBRecording items.
        /// </summary>
        public async Task<List<BBBRecording>> SelectAllBBBRecordAsync(string customerId, long serverId, string meetingId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectAllBBBRecord?customerId=" + customerId + "&serverId=" + serverId.ToString() + "&meetingId=" + meetingId );
            return JsonConvert.DeserializeObject<List<BBBRecording>>(response);
        }
        /// <summary>
        /// Returns the address of an online-class server as the raw response text. Here serverId is
        /// taken as a string, unlike the recording methods, which take a long.
        /// </summary>
        public async Task<string> GetOnlineServerURLAsync(string serverId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/GetOnlineServerURL?serverId=" + serverId);
            return response;
        }

        /// <summary>
        /// Checks whether the customer can register for a class and course under a registration
        /// setting. The server's reply is returned as raw text for the caller to interpret.
        /// </summary>
        public async Task<string> CheckRegistrationAsync(string branchId, string classId, string customerId, string courseId, string regSettingId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/CheckRegistration?branchId=" + branchId + "&classId=" + classId + "&customerId=" + customerId + "&courseId=" + courseId + "&regSettingId=" + regSettingId);
            return response;
        }
        /// <summary>
        /// Looks up a discount type by its code within a company and branch. The code is inserted
        /// into the query exactly as typed, so it has to be valid query text.
        /// </summary>
        public async Task<Pub_DiscountType> SelectDiscountTypeByCodeAsync(string code, string companyId, string branchId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/SelectDiscountTypeByCode?code=" + code + "&companyId=" + companyId + "&branchId=" + branchId);
            return JsonConvert.DeserializeObject<Pub_DiscountType>(response);
        }
        /// <summary>
        /// Asks whether the customer has already used a discount and returns the raw reply string.
        /// Unlike every other method here, its name has no Async suffix, although it is awaited in
        /// the same way.
        /// </summary>
        public async Task<string> CheckCustomerUseDiscount(string discountId, string customerId, string accessToken)
        {
            var httpClientHandler = new NativeMessageHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == SslPolicyErrors.None; }
            };

            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var response = await httpClient.GetStringAsync(Settings.API_URL + "/api/student/CheckCustomerUseDiscount?discountId=" + discountId + "&customerId=" + customerId);
            return response;
        }
    }
}
