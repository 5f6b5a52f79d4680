/*
 * Wraps the customer part of the REST API. Each public method appends its path and query
 * parameters as plain strings to Settings.API_URL and sends the request through a fresh client
 * that carries the bearer token. Reads go through GetAsync and return objects deserialized from
 * JSON. Writes use PUT or DELETE and return the response body as cleaned text whatever the status,
 * so callers receive the server's message on failure too. No method keeps state between calls.
 */
using Newtonsoft.Json;
using ModernHttpClient;
using Solmedex.Helpers;
using Solmedex.Model.Tables;
using Solmedex.Model.Views;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Solmedex.Services
{
    public class ApiCustomer
    {
        /// <summary>
        /// A new client with ModernHttpClient's NativeMessageHandler is built per call. The token
        /// goes into every request as "Authorization: Bearer &lt;token&gt;".
        /// </summary>
        private HttpClient NewClient(string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler());
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            return client;
        }

        /// <summary>
        /// Serialises with Newtonsoft's default settings and sets the content type to
        /// application/json explicitly, since StringContent would otherwise send text/plain.
        /// </summary>
        private HttpContent JsonContent(object value)
        {
            HttpContent content = new StringContent(JsonConvert.SerializeObject(value));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            return content;
        }

        /// <summary>
        /// GetStringAsync throws HttpRequestException on a non-success status, with the code in the
        /// message text. That is how callers that check for "401" in ex.Message detect an expired
        /// token.
        /// </summary>
        private async Task<T> GetAsync<T>(string path, string accessToken)
        {
            var response = await NewClient(accessToken).GetStringAsync(new Uri(Settings.API_URL + path));
            return JsonConvert.DeserializeObject<T>(response);
        }

        /// <summary>
        /// Removes every backslash and trims outer quotes, turning a JSON string body such as "ok"
        /// in quotes into ok. Backslashes inside the text are removed too.
        /// </summary>
        private async Task<string> ReadResultAsync(HttpResponseMessage response)
        {
            return (await response.Content.ReadAsStringAsync()).Replace("\\", "").Trim('"');
        }

        /// <summary>
        /// The body must be a JSON boolean such as true or false for this deserialization to
        /// succeed.
        /// </summary>
        public async Task<bool> isCustomerTeacherAsync(string branchId, string customerId, string accessToken)
        {
            return await GetAsync<bool>("/api/Customer/isCustomerTeacher?branchId=" + branchId + "&customerId=" + customerId, accessToken);
        }

        /// <summary>
        /// Returns the raw response, so the caller decides how to treat the status and body.
        /// </summary>
        public async Task<HttpResponseMessage> RefreshDeviceTokenAsync(Pub_NotificationDevice device, string accessToken)
        {
            return await NewClient(accessToken).PutAsync(new Uri(Settings.API_URL + "/api/Customer/RefreshDeviceToken"), JsonContent(device));
        }

        public async Task<Pub_Customer> SelectCustomerAsync(long customerId, string accessToken)
        {
            return await GetAsync<Pub_Customer>("/api/Customer/SelectCustomer?customerId=" + customerId, accessToken);
        }

        /// <summary>
        /// Both IDs travel in the query string and the customer object in the JSON body. The
        /// returned text is the server's message on success or failure.
        /// </summary>
        public async Task<string> UpdateCustomerAsync(string customerId, string branchId, Pub_Customer customer, string accessToken)
        {
            var response = await NewClient(accessToken).PutAsync(new Uri(Settings.API_URL + "/api/Customer/UpdateCustomer?customerId=" + customerId + "&branchId=" + branchId), JsonContent(customer));
            return await ReadResultAsync(response);
        }

        /// <summary>
        /// Unlike the PUT and DELETE methods, this read throws on a non-success status. On success
        /// it applies the same backslash and quote cleaning and returns the credit as text, not as
        /// a number.
        /// </summary>
        public async Task<string> GetCustomerCreditAsync(string customerId, string branchId, string accessToken)
        {
            var response = await NewClient(accessToken).GetStringAsync(new Uri(Settings.API_URL + "/api/Customer/GetCustomerCredit?customerId=" + customerId + "&branchId=" + branchId));
            return response.Replace("\\", "").Trim('"');
        }

        public async Task<List<Pub_CustomerPhoneRel>> SelectAllCustomerPhoneAsync(string customerId, string accessToken)
        {
            return await GetAsync<List<Pub_CustomerPhoneRel>>("/api/Customer/SelectAllCustomerPhone?customerId=" + customerId, accessToken);
        }

        public async Task<Pub_CustomerPhoneRel> SelectCustomerPhoneAsync(string customerPhoneId, string accessToken)
        {
            return await GetAsync<Pub_CustomerPhoneRel>("/api/Customer/SelectCustomerPhone?customerPhoneId=" + customerPhoneId, accessToken);
        }

        public async Task<string> SaveCustomerPhoneAsync(Pub_CustomerPhoneRel phone, string accessToken)
        {
            var response = await NewClient(accessToken).PutAsync(new Uri(Settings.API_URL + "/api/Customer/SaveCustomerPhone"), JsonContent(phone));
            return await ReadResultAsync(response);
        }

        /// <summary>
        /// The DELETE returns the cleaned body whether or not the status is a success, so the
        /// caller must judge the result from the text.
        /// </summary>
        public async Task<string> DeleteCustomerPhoneAsync(string customerPhoneId, string accessToken)
        {
            var response = await NewClient(accessToken).DeleteAsync(new Uri(Settings.API_URL + "/api/Customer/DeleteCustomerPhone?customerPhoneId=" + customerPhoneId));
            return await ReadResultAsync(response);
        }

        public async Task<List<Pub_EducationHistory>> SelectAllEducationHistoryAsync(string customerId, string accessToken)
        {
            return await GetAsync<List<Pub_EducationHistory>>("/api/Customer/SelectAllEducationHistory?customerId=" + customerId, accessToken);
        }

        public async Task<Pub_EducationHistory> SelectEducationHistoryAsync(string educationHistoryId, string accessToken)
        {
            return await GetAsync<Pub_EducationHistory>("/api/Customer/SelectEducationHistory?educationHistoryId=" + educationHistoryId, accessToken);
        }

        public async Task<string> SaveEducationHistoryAsync(Pub_EducationHistory history, string accessToken)
        {
            var response = await NewClient(accessToken).PutAsync(new Uri(Settings.API_URL + "/api/Customer/SaveEducationHistory"), JsonContent(history));
            return await ReadResultAsync(response);
        }

        public async Task<string> DeleteEducationHistoryAsync(string educationHistoryId, string accessToken)
        {
            var response = await NewClient(accessToken).DeleteAsync(new Uri(Settings.API_URL + "/api/Customer/DeleteEducationHistory?educationHistoryId=" + educationHistoryId));
            return await ReadResultAsync(response);
        }

        /// <summary>
        /// Rows come back as the CustomerAttachment view, which already includes each attachment
        /// type's name.
        /// </summary>
        public async Task<List<CustomerAttachment>> SelectAllCustomerAttachmentAsync(string customerId, string accessToken)
        {
            return await GetAsync<List<CustomerAttachment>>("/api/Customer/SelectAllCustomerAttachment?customerId=" + customerId, accessToken);
        }

        public async Task<string> SaveCustomerAttachmentAsync(Pub_Attachment attachment, string accessToken)
        {
            var response = await NewClient(accessToken).PutAsync(new Uri(Settings.API_URL + "/api/Customer/SaveCustomerAttachment"), JsonContent(attachment));
            return await ReadResultAsync(response);
        }

        /// <summary>
        /// The date and type strings are inserted into the query exactly as given, so their format
        /// is whatever the server expects.
        /// </summary>
        public async Task<List<App_Attendance>> SelectAllAppAttendanceAsync(string branchId, string customerId, string date, string type, string accessToken)
        {
            return await GetAsync<List<App_Attendance>>("/api/Customer/SelectAllAppAttendance?branchId=" + branchId + "&customerId=" + customerId + "&date=" + date + "&type=" + type, accessToken);
        }

        /// <summary>
        /// Insertion is sent as a PUT with the attendance as the JSON body, and the cleaned body
        /// text is returned.
        /// </summary>
        public async Task<string> InsertAppAttendanceAsync(App_Attendance attendance, string accessToken)
        {
            var response = await NewClient(accessToken).PutAsync(new Uri(Settings.API_URL + "/api/Customer/InsertAppAttendance"), JsonContent(attendance));
            return await ReadResultAsync(response);
        }
    }
}
