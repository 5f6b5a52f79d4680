/*
 * Calls the admin reporting endpoints of a web API. Each method builds its own HttpClient on the
 * platform-native message handler and sets the access token as a Bearer header. It then sends one
 * GET under Settings.API_URL with the arguments in the query string, and returns the body parsed
 * as a number or deserialized from JSON. The methods share no state and need no particular call
 * order.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Solmedex.Helpers;
using Solmedex.Model;
using ModernHttpClient;
using Solmedex.Model.Tables;
using Solmedex.Model.Views;

namespace Solmedex.Services
{
    /// <summary>
    /// Has no fields, so any instance behaves the same and calls do not affect one another.
    /// </summary>
    public class ApiAdmin
    {
        public async Task<long> GetAdminCompanyIDAsync(string username, string accessToken)
        {
            // The client is local to this call, so a token set on it applies only to this request.
            HttpClient client = new HttpClient(new NativeMessageHandler());

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer",
                                                         accessToken);


            // GetStringAsync throws HttpRequestException on a non-success status, so server errors
            // reach the caller as exceptions.
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Admin/GetAdminCompanyID?" +
              "username=" + System.Net.WebUtility.UrlEncode(username));

            // The body must be plain integer text, for example "42" giving 42; quoted JSON such as
            // "\"42\"" or an empty body makes long.Parse throw FormatException.
            return long.Parse(response);
        }

        public async Task<CounterModel> GetAllBranchStatAsync(string companyId, string username, string fromDate, string toDate, string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler());

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer",
                                                         accessToken);


            // Apart from the fixed names, values are appended exactly as given, so the date format
            // is whatever the caller passes.
            var response = await client.GetStringAsync(Settings.API_URL + "/api/admin/GetAllBranchStat?" +
              "companyId=" + companyId +
              "&username=" + username +
              "&fromDate=" + fromDate +
              "&toDate=" + toDate);

            // A body of JSON null deserializes to a null CounterModel rather than throwing.
            var counter = JsonConvert.DeserializeObject<CounterModel>(response);

            return counter;
        }

        public async Task<CounterModel> GetBranchStatAsync(long branchId, string username, string fromDate, string toDate, string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler());

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer",
                                                         accessToken);


            // branchId is a long here, converted with ToString, whereas the company-wide variant
            // takes companyId as a string.
            var response = await client.GetStringAsync(Settings.API_URL + "/api/admin/GetBranchStat?" +
              "branchId=" + branchId.ToString() +
              "&username=" + username +
              "&fromDate=" + fromDate +
              "&toDate=" + toDate);

            var counter = JsonConvert.DeserializeObject<CounterModel>(response);

            return counter;
        }

        public async Task<List<RegisterDateCount>> GetRegisterStatisticsReportAsync(string companyId, string username, string fromDate, string toDate, string branchId, string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler());

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer",
                                                         accessToken);


            // Both companyId and branchId are sent, so the server gets the company and branch
            // scope together.
            var response = await client.GetStringAsync(Settings.API_URL + "/api/admin/GetRegisterStatisticsReport?" +
              "companyId=" + companyId +
              "&username=" + username +
              "&fromDate=" + fromDate +
              "&toDate=" + toDate +
              "&branchId=" + branchId);

            // A JSON array maps element by element to RegisterDateCount, and an empty array "[]"
            // gives an empty list.
            var registerCounts = JsonConvert.DeserializeObject<List<RegisterDateCount>>(response);

            return registerCounts;
        }

        public async Task<List<App_Attendance>> SelectAllAppAttendanceReportAsync(string companyId, string branchId, string customerId, string beginDate, string endDate, string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler());

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer",
                                                         accessToken);


            // Sends no username. The date range uses beginDate and endDate rather than the
            // fromDate and toDate names of the other reports.
            var response = await client.GetStringAsync(Settings.API_URL + "/api/admin/SelectAllAppAttendanceReport?" +
              "companyId=" + companyId +
              "&branchId=" + branchId +
              "&customerId=" + customerId +
              "&beginDate=" + beginDate +
              "&endDate=" + endDate);

            var attendances = JsonConvert.DeserializeObject<List<App_Attendance>>(response);

            return attendances;
        }
        public async Task<List<Pub_Customer>> SelectAllBranchCustomerAsync(string companyId, string branchId, string keyword, string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler());

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer",
                                                         accessToken);


            var response = await client.GetStringAsync(Settings.API_URL + "/api/admin/SelectAllBranchCustomer?" +
              "companyId=" + companyId +
              "&branchId=" + branchId +
              "&keyword=" + System.Net.WebUtility.UrlEncode(keyword));

            var customers = JsonConvert.DeserializeObject<List<Pub_Customer>>(response);

            return customers;
        }
    }
}
