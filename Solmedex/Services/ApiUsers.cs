/*
 * Calls a remote HTTP API under Settings.API_URL and turns its JSON or plain-text replies into
 * model objects, numbers or strings. LoginAsync and GetNewTokenAsync post a password grant to
 * /Token; GetNewTokenAsync is the only method here that stores the new access token, with its
 * expiry, in Settings. Every other method that uses a token takes it as a parameter and sends it
 * as a Bearer header. Each method builds its own HttpClient on a NativeMessageHandler whose
 * certificate callback accepts a server only when SslPolicyErrors is None. The class keeps no
 * state between calls, so the methods can be called in any order.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ModernHttpClient;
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
    /// The class has no fields, so instances carry no state and any instance behaves the same.
    /// Methods that return typed data read the reply through GetStringAsync, which throws
    /// HttpRequestException on a non-success status. The Insert and Set methods return the
    /// HttpResponseMessage, and the Delete methods return its body text; none of them check the
    /// status code.
    /// </summary>
    public class ApiUsers
    {
        /// <summary>
        /// Posts the given credentials as a password grant. On success it returns the raw response
        /// body; on any failure it returns the exception's message instead. The caller gets a
        /// string in both cases and must tell the two apart itself. This method writes only the
        /// expiry to Settings.
        /// </summary>
        public async Task<string> LoginAsync(string userName, string password)
        {
            string result = "";
            try
            {

                // FormUrlEncodedContent escapes each value when it builds the
                // application/x-www-form-urlencoded body, so a password containing & or = reaches
                // the server intact.
                List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>()
                {
                    new KeyValuePair<string, string>("username", userName) ,
                    new KeyValuePair<string, string>("password", password) ,
                    new KeyValuePair<string, string>("grant_type", "password") ,
                };

                HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, Settings.API_URL + "/Token");
                message.Content = new FormUrlEncodedContent(fields);
                // The callback returns true only when there are no policy errors, such as a name
                // mismatch or an untrusted chain. Any such error makes SendAsync throw, and the
                // catch below turns that into the returned message text.
                HttpClient client = new HttpClient(new NativeMessageHandler()
                {
                    ServerCertificateCustomValidationCallback = (c, cert, chain, errors) =>
                    {
                        return errors == SslPolicyErrors.None;
                    }
                });
                // SendAsync does not throw on an error status and the status is never inspected,
                // so an error reply whose body is a JSON object goes through the same parsing as a
                // successful one.
                HttpResponseMessage responseMessage = await client.SendAsync(message);
                string responseString = await responseMessage.Content.ReadAsStringAsync();
                // Json.NET's dynamic deserialization produces a JObject for a JSON object body. A
                // body that is not JSON, or that is a JSON array, throws at this line and ends up
                // in the catch.
                JObject joResponse = JsonConvert.DeserializeObject<dynamic>(responseString);
                // result is assigned before the token fields are read. If reading ".expires" then
                // throws, the catch overwrites result with the exception message, so the raw body
                // is returned only when every step succeeds.
                result = responseString;
                string accessToken = joResponse.Value<string>("access_token");
                // Json.NET converts the ".expires" value to DateTime. In this class only
                // GetNewTokenAsync writes Settings.AccessToken, so after this method the stored
                // expiry can belong to a different token than the one in Settings.
                Settings.AccessTokenExpiration = joResponse.Value<DateTime>(".expires");
            }
            catch (Exception ex)
            {
                // Network errors, certificate rejections and parse errors all reach this line, and
                // only their message text survives; the exception type is lost to the caller.
                result = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Repeats the password grant with the user name and password saved in Settings, then
        /// stores the returned token and expiry there. The method has no try/catch, so failures
        /// propagate to the caller. Both Settings writes come after both values are read, so a call
        /// that throws leaves the previous token and expiry untouched.
        /// </summary>
        public async Task GetNewTokenAsync()
        {
            List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>()
            {
                new KeyValuePair<string, string>("username", Settings.Username) ,
                new KeyValuePair<string, string>("password", Settings.Password) ,
                new KeyValuePair<string, string>("grant_type", "password") ,
            };

            HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, Settings.API_URL + "/Token");
            message.Content = new FormUrlEncodedContent(fields);
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (c, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            HttpResponseMessage responseMessage = await client.SendAsync(message);
            string responseString = await responseMessage.Content.ReadAsStringAsync();
            // This parse is the same as in LoginAsync. A body that is not JSON, or not a JSON
            // object, throws here, before Settings is modified.
            JObject joResponse = JsonConvert.DeserializeObject<dynamic>(responseString);

            string accessToken = joResponse.Value<string>("access_token");
            DateTime accessTokenExpiration = joResponse.Value<DateTime>(".expires");

            // The token and its expiry are written one after the other from the same response, so
            // in Settings they describe the same grant.
            Settings.AccessToken = accessToken;
            Settings.AccessTokenExpiration = accessTokenExpiration;
        }

        /// <summary>
        /// Gets one user record by user name and maps the JSON reply to Pub_User. GetStringAsync
        /// throws on any non-success status, for example 401 when the token is rejected, so the
        /// caller sees an exception rather than a null result. A body of the JSON literal null
        /// deserializes to null.
        /// </summary>
        public async Task<Pub_User> SelectUserInfoAsync(string username, string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            // The Bearer header is set on this client's default headers. The client is created
            // inside this method, so the token applies only to this one request.
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            string response = await client.GetStringAsync(Settings.API_URL + "/api/Account/SelectUser?username=" + username);
            Pub_User userInfo = JsonConvert.DeserializeObject<Pub_User>(response);
            return userInfo;
        }

        /// <summary>
        /// Uses the same request pattern as SelectUserInfoAsync but expects a JSON array in reply.
        /// A reply of [] gives an empty list; a reply of null gives a null list rather than an
        /// empty one.
        /// </summary>
        public async Task<List<Pub_Branch>> SelectUserBranchListAsync(string username, string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            string response = await client.GetStringAsync(Settings.API_URL + "/api/Account/SelectUserBranchList?username=" + username);
            List<Pub_Branch> value = JsonConvert.DeserializeObject<List<Pub_Branch>>(response);
            return value;
        }

        /// <summary>
        /// Gets the company record for a user name and maps the single JSON object to Pub_Company,
        /// with the same exception-on-error-status behavior as the other GET methods.
        /// </summary>
        public async Task<Pub_Company> SelectUser_CompanyAsync(string username, string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            string response = await client.GetStringAsync(Settings.API_URL + "/api/Account/SelectUser_Company?username=" + username);
            Pub_Company value = JsonConvert.DeserializeObject<Pub_Company>(response);
            return value;
        }

        /// <summary>
        /// Expects the reply body to be a bare integer. int.Parse accepts surrounding whitespace,
        /// so "2" and " 2 " both give 2. A quoted JSON string such as "\"2\"" throws
        /// FormatException, and a value outside the Int32 range throws OverflowException.
        /// </summary>
        public async Task<int> getUserCompanyCountAsync(string userId, string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            string response = await client.GetStringAsync(Settings.API_URL + "/api/Account/getUserCompanyCount?userId=" + userId);
            return int.Parse(response);
        }

        /// <summary>
        /// Works like the count call but uses long.Parse, so any ID up to Int64.MaxValue is
        /// accepted. Non-numeric bodies throw FormatException.
        /// </summary>
        public async Task<long> getUserCompanyIDAsync(string userId, string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            string response = await client.GetStringAsync(Settings.API_URL + "/api/Account/getUserCompanyID?userId=" + userId);
            return long.Parse(response);
        }

        /// <summary>
        /// The long companyId is written into the query in decimal form; for example, userId "7"
        /// and companyId 12 produce ?userId=7&amp;companyId=12. The reply must be a bare Int32.
        /// </summary>
        public async Task<int> getUserBranchCountAsync(string userId, long companyId , string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            string response = await client.GetStringAsync(Settings.API_URL + "/api/Account/getUserBranchCount?userId=" + userId + "&companyId=" + companyId);
            return int.Parse(response);
        }

        /// <summary>
        /// Uses the same query shape as getUserBranchCountAsync and parses the reply as a long ID.
        /// </summary>
        public async Task<long> getUserCustomerIDAsync(string userId , long companyId , string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            string response = await client.GetStringAsync(Settings.API_URL + "/api/Account/getUserCustomerID?userId=" + userId + "&companyId=" + companyId);
            return long.Parse(response);
        }

        /// <summary>
        /// Uses the same query shape again and parses the reply as a long ID. A reply of "0" comes
        /// back as 0; the method gives it no special treatment.
        /// </summary>
        public async Task<long> getUserBranchIDAsync(string userId , long companyId, string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            string response = await client.GetStringAsync(Settings.API_URL + "/api/Account/getUserBranchID?userId=" + userId + "&companyId=" + companyId);
            return long.Parse(response);
        }
        
        /// <summary>
        /// Sends no Bearer header, so it can be called before any token exists. The user name goes
        /// in the query string, and the body is the literal text "ok" with StringContent's default
        /// text/plain type. The response is returned unchecked, so the caller must read
        /// IsSuccessStatusCode itself.
        /// </summary>
        public async Task<HttpResponseMessage> SendPasswordAsync(string username)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            HttpContent content = new StringContent("ok");

            HttpResponseMessage responseMessage = await client.PostAsync(Settings.API_URL + "/api/Account/SendPassword?username=" + username, content);
            return responseMessage;
        }

        /// <summary>
        /// Serializes the message with Json.NET and sends it as the PUT body, with the branch
        /// passed in the query string. PutAsync does not throw on an error status, so success must
        /// be checked on the returned response.
        /// </summary>
        public async Task<HttpResponseMessage> InsertMessageAsync(Pub_Message message, string branchId, string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (c, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            HttpContent content = new StringContent(JsonConvert.SerializeObject(message));
            // This replaces StringContent's default text/plain type, so the body is labeled as
            // JSON.
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            HttpResponseMessage responseMessage = await client.PutAsync(Settings.API_URL + "/api/Account/InsertMessage?branchId=" + branchId, content);
            return responseMessage;
        }

        /// <summary>
        /// Issues a DELETE and returns the reply body as a cleaned-up string, whatever the status
        /// code was. The caller can only judge the outcome from that text.
        /// </summary>
        public async Task<string> DeleteMessageAsync(string messageId, string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            HttpResponseMessage responseMessage = await client.DeleteAsync(Settings.API_URL + "/api/Account/DeleteMessage?messageId=" + messageId);
            // Every backslash is removed, then all leading and trailing double quotes are trimmed.
            // A JSON string reply "ok" (with its quotes) becomes ok. A reply of "a \"b\"" becomes
            // a "b, because the inner closing quote is trimmed along with the outer one.
            string value = responseMessage.Content.ReadAsStringAsync().Result.Replace("\\", "").Trim('"');
            return value;
        }

        /// <summary>
        /// Fetches one message by its ID and maps it to Pub_Message. An error status throws; a null
        /// body gives null.
        /// </summary>
        public async Task<Pub_Message> SelectMessageAsync(string messageId, string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            string response = await client.GetStringAsync(Settings.API_URL + "/api/Account/SelectMessage?messageId=" + messageId);
            Pub_Message value = JsonConvert.DeserializeObject<Pub_Message>(response);
            return value;
        }

        /// <summary>
        /// The query string carries no ID, so everything the server receives about the attachment
        /// is inside the serialized Pub_MessageAttachment.
        /// </summary>
        public async Task<HttpResponseMessage> InsertMessageAttachmentAsync(Pub_MessageAttachment attachment, string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            HttpContent content = new StringContent(JsonConvert.SerializeObject(attachment));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            HttpResponseMessage responseMessage = await client.PutAsync(Settings.API_URL + "/api/Account/InsertMessageAttachment", content);
            return responseMessage;
        }

        /// <summary>
        /// Uses the same DELETE and body clean-up as DeleteMessageAsync, keyed by the attachment
        /// ID.
        /// </summary>
        public async Task<string> DeleteMessageAttachmentAsync(string attachmentId, string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            HttpResponseMessage responseMessage = await client.DeleteAsync(Settings.API_URL + "/api/Account/DeleteMessageAttachment?attachmentId=" + attachmentId);
            string value = responseMessage.Content.ReadAsStringAsync().Result.Replace("\\", "").Trim('"');
            return value;
        }

        /// <summary>
        /// Lists the attachments for one message ID as a JSON array. [] gives an empty list.
        /// </summary>
        public async Task<List<Pub_MessageAttachment>> SelectMessageAttachmentsAsync(string messageId, string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            string response = await client.GetStringAsync(Settings.API_URL + "/api/Account/SelectMessageAttachments?messageId=" + messageId);
            List<Pub_MessageAttachment> value = JsonConvert.DeserializeObject<List<Pub_MessageAttachment>>(response);
            return value;
        }

        /// <summary>
        /// PUTs a serialized Pub_MessageFile as JSON and returns the response without checking its
        /// status.
        /// </summary>
        public async Task<HttpResponseMessage> InsertMessageFileAsync(Pub_MessageFile file, string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            HttpContent content = new StringContent(JsonConvert.SerializeObject(file));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            HttpResponseMessage responseMessage = await client.PutAsync(Settings.API_URL + "/api/Account/InsertMessageFile", content);
            return responseMessage;
        }

        /// <summary>
        /// Uses the same DELETE and body clean-up as DeleteMessageAsync, keyed by the file ID.
        /// </summary>
        public async Task<string> DeleteMessageFileAsync(string fileId, string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            HttpResponseMessage responseMessage = await client.DeleteAsync(Settings.API_URL + "/api/Account/DeleteMessageFile?fileId=" + fileId);
            string value = responseMessage.Content.ReadAsStringAsync().Result.Replace("\\", "").Trim('"');
            return value;
        }

        /// <summary>
        /// PUTs a serialized Pub_MessageUser as JSON, with nothing in the query string, and returns
        /// the raw response.
        /// </summary>
        public async Task<HttpResponseMessage> InsertMessageUserAsync(Pub_MessageUser message, string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (c, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            HttpContent content = new StringContent(JsonConvert.SerializeObject(message));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            HttpResponseMessage responseMessage = await client.PutAsync(Settings.API_URL + "/api/Account/InsertMessageUser" , content);
            return responseMessage;
        }

        /// <summary>
        /// Uses the same DELETE and body clean-up as DeleteMessageAsync, keyed by the message-user
        /// ID.
        /// </summary>
        public async Task<string> DeleteMessageUserAsync(string messageUserId, string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            HttpResponseMessage responseMessage = await client.DeleteAsync(Settings.API_URL + "/api/Account/DeleteMessageUser?messageUserId=" + messageUserId);
            string value = responseMessage.Content.ReadAsStringAsync().Result.Replace("\\" , "").Trim('"');
            return value;
        }
        
        /// <summary>
        /// Lists all recipients of one message as Pub_MessageRecipient items, reading a JSON array
        /// reply.
        /// </summary>
        public async Task<List<Pub_MessageRecipient>> SelectAllMessageRecipientsAsync(string messageId, string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            string response = await client.GetStringAsync(Settings.API_URL + "/api/Account/SelectAllMessageRecipients?messageId=" + messageId);
            List<Pub_MessageRecipient> recipients = JsonConvert.DeserializeObject<List<Pub_MessageRecipient>>(response);
            return recipients;
        }

        /// <summary>
        /// All filters are strings and are appended exactly as given. An empty isRead still
        /// produces "&amp;isRead=" in the URL. The query order (companyId before folder) differs
        /// from the parameter order, so changing one does not require changing the other. The reply
        /// must be a bare Int32.
        /// </summary>
        public async Task<int> SelectUserMessagesCountAsync(string userId, string folder, string companyId , string branchId , string isRead, string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            string response = await client.GetStringAsync(Settings.API_URL + "/api/Account/SelectUserMessagesCount?userId=" + userId + "&companyId=" + companyId + "&folder=" + folder + "&branchId=" + branchId + "&isRead=" + isRead);
            int value = int.Parse(response);
            return value;
        }

        /// <summary>
        /// Returns a long, but the body is parsed with int.Parse and then widened. Only IDs within
        /// the Int32 range are accepted; a reply of 2147483648 throws OverflowException.
        /// </summary>
        public async Task<long> SelectLastMessageIDAsync(string userId, string companyId , string branchId, string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            string response = await client.GetStringAsync(Settings.API_URL + "/api/Account/SelectLastMessageID?userId=" + userId + "&companyId=" + companyId + "&branchId=" + branchId);
            int value = int.Parse(response);
            return value;
        }

        /// <summary>
        /// The paging values are strings and are passed through unchanged; for example, pageNo "2"
        /// and rowCount "20" add &amp;pageNo=2&amp;rowCount=20. There is no range check on the
        /// client, so "0" or "" reach the server as they are.
        /// </summary>
        public async Task<List<Pub_MessageUser>> SelectUserMessagesAsync(string pageNo, string rowCount, string userId, string folder, string companyId, string branchId, string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            string response = await client.GetStringAsync(Settings.API_URL + "/api/Account/SelectUserMessages?userId=" + userId + "&companyId=" + companyId + "&folder=" + folder + "&branchId=" + branchId + "&pageNo=" + pageNo + "&rowCount=" + rowCount);
            List<Pub_MessageUser> value = JsonConvert.DeserializeObject<List<Pub_MessageUser>>(response);
            return value;
        }

        /// <summary>
        /// Sends a PUT whose body is the literal text "ok", with the message-user ID and target
        /// folder in the query. It returns the body after the same backslash and quote clean-up as
        /// the Delete methods, without checking the status.
        /// </summary>
        public async Task<string> SetMessageFolderAsync(string messageUserId , string folder, string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            HttpContent content = new StringContent("ok");
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            HttpResponseMessage responseMessage = await client.PutAsync(Settings.API_URL + "/api/Account/SetMessageFolder?messageUserId=" + messageUserId + "&folder=" + folder, content);
            string value = responseMessage.Content.ReadAsStringAsync().Result.Replace("\\", "").Trim('"');
            return value;
        }


        /// <summary>
        /// Works like SetMessageFolderAsync, but the query carries isRead in place of a folder,
        /// passed through as the caller's string.
        /// </summary>
        public async Task<string> SetMessageReadAsync(string messageUserId, string isRead, string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            HttpContent content = new StringContent("ok");
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            HttpResponseMessage responseMessage = await client.PutAsync(Settings.API_URL + "/api/Account/SetMessageRead?messageUserId=" + messageUserId + "&isRead=" + isRead, content);
            string value = responseMessage.Content.ReadAsStringAsync().Result.Replace("\\", "").Trim('"');
            return value;
        }

        /// <summary>
        /// The byte flags are written in decimal form. For example, student 1, teacher 0, personel
        /// 0 and kind 2 add &amp;student=1&amp;teacher=0&amp;personel=0&amp;kind=2 after the
        /// companyId.
        /// </summary>
        public async Task<List<Req_RequestType>> SelectAllRequestTypeAsync(string companyId, byte student, byte teacher, byte personel, byte kind, string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            string response = await client.GetStringAsync(Settings.API_URL + "/api/Account/SelectAllRequestType?companyId=" + companyId + "&student=" + student + "&teacher=" + teacher +"&personel=" + personel +"&kind=" + kind);
            List<Req_RequestType> requestType = JsonConvert.DeserializeObject<List<Req_RequestType>>(response);
            return requestType;
        }

        /// <summary>
        /// Takes no filter, only the token, and returns the full list of statuses read from a JSON
        /// array.
        /// </summary>
        public async Task<List<Req_RequestStatus>> SelectAllRequestStatusAsync(string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            string response = await client.GetStringAsync(Settings.API_URL + "/api/Account/SelectAllRequestStatus");
            List<Req_RequestStatus> requestStatus = JsonConvert.DeserializeObject<List<Req_RequestStatus>>(response);
            return requestStatus;
        }

        /// <summary>
        /// branchId is a string, while customerId and userId are longs written in decimal form. The
        /// reply must be a bare Int32.
        /// </summary>
        public async Task<int> SelectAllRequestCountAsync(string branchId, long customerId, long userId, string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            string response = await client.GetStringAsync(Settings.API_URL + "/api/Account/SelectAllRequestCount?branchId=" + branchId + "&customerId=" + customerId + "&userId=" + userId);
            return int.Parse(response);
        }

        /// <summary>
        /// Gets one page of requests. The query order is branchId, customerId, userId, pageNo,
        /// rowCount, and the paging strings pass through unchecked, as in SelectUserMessagesAsync.
        /// </summary>
        public async Task<List<Req_Request>> SelectAllRequestAsync(string pageNo, string rowCount, string branchId , long customerId , long userId ,string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            string response = await client.GetStringAsync(Settings.API_URL + "/api/Account/SelectAllRequest?branchId=" + branchId + "&customerId=" + customerId + "&userId=" + userId + "&pageNo=" + pageNo + "&rowCount=" + rowCount);
            List<Req_Request> requests = JsonConvert.DeserializeObject<List<Req_Request>>(response);
            return requests;
        }

        /// <summary>
        /// Fetches one request by its ID. An error status throws, and a null body gives null.
        /// </summary>
        public async Task<Req_Request> SelectRequestAsync(string requestId , string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message , cert , chain , errors) => 
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer" , accessToken);

            string response = await client.GetStringAsync(Settings.API_URL + "/api/Account/SelectRequest?requestId=" + requestId);
            Req_Request request = JsonConvert.DeserializeObject<Req_Request>(response);
            return request;
        }

        /// <summary>
        /// PUTs a serialized Req_Request as JSON and returns the response for the caller to check.
        /// </summary>
        public async Task<HttpResponseMessage> InsertRequestAsync(Req_Request request, string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (c, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            HttpContent content = new StringContent(JsonConvert.SerializeObject(request));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            HttpResponseMessage responseMessage = await client.PutAsync(Settings.API_URL + "/api/Account/InsertRequest", content);
            return responseMessage;
        }

        /// <summary>
        /// PUTs a serialized Req_RequestComment as JSON; the request it belongs to is known only
        /// from the object's own contents.
        /// </summary>
        public async Task<HttpResponseMessage> InsertRequestCommentAsync(Req_RequestComment comment , string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (c , cert , chain, errors) => 
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            HttpContent content = new StringContent(JsonConvert.SerializeObject(comment));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer" , accessToken);

            HttpResponseMessage responseMessage = await client.PutAsync(Settings.API_URL + "/api/Account/InsertRequestComment" , content);
            return responseMessage;
        }

        /// <summary>
        /// Lists the comments of one request from a JSON array; [] gives an empty list.
        /// </summary>
        public async Task<List<Req_RequestComment>> SelectAllRequestCommentAsync(string requestId , string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            string response = await client.GetStringAsync(Settings.API_URL + "/api/Account/SelectAllRequestComment?requestId=" + requestId);
            List<Req_RequestComment> comments = JsonConvert.DeserializeObject<List<Req_RequestComment>>(response);
            return comments;
        }

        /// <summary>
        /// Unlike SetMessageFolderAsync, this returns the whole response rather than a cleaned
        /// body, so the caller must handle both the status and the body text.
        /// </summary>
        public async Task<HttpResponseMessage> SetRequestStatusAsync(string requestId, string statusId, string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });
            HttpContent content = new StringContent("ok");
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            HttpResponseMessage responseMessage = await client.PutAsync(Settings.API_URL + "/api/Account/SetRequestStatus?requestId=" + requestId + "&statusId=" + statusId , content);
            return responseMessage;
        }

        /// <summary>
        /// Sends no Bearer header. This is also the only method that raises the client timeout. The
        /// path segment is lower-case "account", unlike most of the other calls.
        /// </summary>
        public async Task<AppModules> SelectModulesAsync(string companyId, string accessToken)
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            })
            {
                // This replaces HttpClient's default of 100 seconds and covers the whole
                // GetStringAsync call, body included. A call still running after five minutes
                // throws TaskCanceledException.
                Timeout = TimeSpan.FromMinutes(5)
            };
            
            
            string jsonResponse = await client.GetStringAsync(Settings.API_URL + "/api/account/SelectModules?companyId=" + companyId);
            AppModules modules = JsonConvert.DeserializeObject<AppModules>(jsonResponse);
            return modules;
        }

        /// <summary>
        /// Sends no token and returns the raw body without parsing it. A JSON boolean reply arrives
        /// as the text true or false, and a JSON string keeps its quotes, so the caller must
        /// interpret the text.
        /// </summary>
        public async Task<string> StudentCanEditProfileAsync()
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });

            string jsonResponse = await client.GetStringAsync(Settings.API_URL + "/api/account/StudentCanEditProfile");
            return jsonResponse;
        }

        /// <summary>
        /// Uses the same unauthenticated, unparsed request as StudentCanEditProfileAsync, against
        /// its own endpoint.
        /// </summary>
        public async Task<string> TeacherCanEditProfileAsync()
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });

            string jsonResponse = await client.GetStringAsync(Settings.API_URL + "/api/account/TeacherCanEditProfile");
            return jsonResponse;
        }

        /// <summary>
        /// Uses the same unauthenticated, unparsed request as StudentCanEditProfileAsync, against
        /// its own endpoint.
        /// </summary>
        public async Task<string> PersonelCanEditProfileAsync()
        {
            HttpClient client = new HttpClient(new NativeMessageHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                }
            });

            string jsonResponse = await client.GetStringAsync(Settings.API_URL + "/api/account/PersonelCanEditProfile");
            return jsonResponse;
        }
    }
}
