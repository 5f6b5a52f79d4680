/*
 * Client-side gateway to the remote back end. Almost every method builds a URL from
 * Settings.API_URL plus a fixed "/api/Base/..." path and query arguments, fetches the body with
 * HttpClient.GetStringAsync, and turns the JSON into model tables or views with Newtonsoft's
 * JsonConvert. A few methods return the raw text instead. Three upload methods post a multipart
 * form to Settings.Web_URL + "/Apps/Upload" and return the server's reply text. Each call creates
 * its own HttpClient, and the class keeps no instance state, so calls can run in any order or at
 * the same time. Ids come in from the caller rather than from fields here.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Headers;
using ModernHttpClient;
using Solmedex.Helpers;
using Plugin.Media.Abstractions;
using Solmedex.Model.Tables;
using Solmedex.Model.Views;
using Newtonsoft.Json;
using Plugin.FilePicker.Abstractions;
using System.Threading;
using Plugin.DownloadManager;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace Solmedex.Services
{
    /// <summary>
    /// Every method is an instance method, so a caller needs an ApiBase object even though no
    /// instance data is read. Any network, HTTP-status or JSON error is not caught here and reaches
    /// the caller's await.
    /// </summary>
    public class ApiBase
    {
        /// <summary>
        /// Version string compiled into the client, public and writable from anywhere.
        /// GetVersionAsync returns the server's own version text, and any comparison between the
        /// two happens outside this class.
        /// </summary>
        public static string AppVersion = "6.2";

        #region Select

        /// <summary>
        /// Takes no company or branch argument. The server alone picks which company record comes
        /// back.
        /// </summary>
        public  async Task<Model.Tables.Pub_Company> SelectDefaultCompanyAsync()
        {
            // The client sits on ModernHttpClient's NativeMessageHandler, which sends the request
            // through the platform's native network stack. The other methods in this class build
            // their clients the same way.
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            // GetStringAsync throws HttpRequestException for a non-success status code, so an
            // error page never reaches the deserializer below.
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectDefaultCompany");
            // The JSON must be an object that maps onto Pub_Company. Malformed JSON makes
            // Newtonsoft throw instead of returning a partial object.
            return JsonConvert.DeserializeObject<Model.Tables.Pub_Company>(response);
        }

        public async Task<Model.Tables.Pub_Branch> SelectBranchAsync(string branchId)
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            // String arguments are joined into the URL exactly as given. A null id adds nothing,
            // so SelectBranchAsync(null) requests "...SelectBranch?branchId=".
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectBranch?branchId=" + branchId);
            return JsonConvert.DeserializeObject<Model.Tables.Pub_Branch>(response);
        }

        public async  Task<List<Model.Tables.Pub_PhoneType>> SelectAllPhoneTypeAsync(string companyId)
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectAllPhoneType?companyId=" + companyId);
            return JsonConvert.DeserializeObject<List<Model.Tables.Pub_PhoneType>>(response);
        }

        /// <summary>
        /// Both arguments always go on the query string. A null For is still sent as an empty
        /// "&amp;For=" parameter.
        /// </summary>
        public async Task<List<Model.Tables.Pub_AttachmentType>> SelectAllAttachmentTypeAsync(string companyId, string For)
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectAllAttachmentType?companyId=" + companyId + "&For=" + For);
            return JsonConvert.DeserializeObject<List<Model.Tables.Pub_AttachmentType>>(response);
        }

        /// <summary>
        /// Takes no filter arguments, so the whole list the server returns comes back.
        /// SelectAllProvinceAsync works the same way.
        /// </summary>
        public async  Task<List<Model.Tables.Pub_Country>> SelectAllCountryAsync()
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectAllCountry");
            return JsonConvert.DeserializeObject<List<Model.Tables.Pub_Country>>(response);
        }

        public async Task<List<Model.Tables.Pub_Province>> SelectAllProvinceAsync()
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectAllProvince");
            return JsonConvert.DeserializeObject<List<Model.Tables.Pub_Province>>(response);
        }

        /// <summary>
        /// Cities are filtered by province id instead of company id, unlike most lookups in this
        /// region.
        /// </summary>
        public async Task<List<Model.Tables.Pub_City>> SelectAllCityAsync(string provId)
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectAllCity?provId=" + provId);
            return JsonConvert.DeserializeObject<List<Model.Tables.Pub_City>>(response);
        }

        public async Task<List<Model.Tables.Pub_Diploma>> SelectAllDiplomaAsync(string companyId)
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectAllDiploma?companyId=" + companyId);
            return JsonConvert.DeserializeObject<List<Model.Tables.Pub_Diploma>>(response);
        }

        public async Task<List<Model.Tables.Pub_Education>> SelectAllEducationAsync(string companyId)
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectAllEducation?companyId=" + companyId);
            return JsonConvert.DeserializeObject<List<Model.Tables.Pub_Education>>(response);
        }

        public async Task<List<Model.Tables.Pub_Job>> SelectAllJobAsync(string companyId)
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectAllJob?companyId=" + companyId);
            return JsonConvert.DeserializeObject<List<Model.Tables.Pub_Job>>(response);
        }

        public async Task<List<Model.Tables.Pub_Religion>> SelectAllReligionAsync(string companyId)
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectAllReligion?companyId=" + companyId);
            return JsonConvert.DeserializeObject<List<Model.Tables.Pub_Religion>>(response);
        }

        public async Task<List<Model.Tables.Pub_RequiredField>> SelectAllRequiredFieldAsync(string companyId)
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectAllRequiredField?companyId=" + companyId);
            return JsonConvert.DeserializeObject<List<Model.Tables.Pub_RequiredField>>(response);
        }

        /// <summary>
        /// Returns the body text as received, without JSON parsing, so any quoting or whitespace
        /// the server adds stays in the result.
        /// </summary>
        public async Task<string> GetCompanyMoneyUnitAsync(string companyId)
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/GetCompanyMoneyUnit?companyId=" + companyId);
            return response;
        }

        /// <summary>
        /// The all and forReg defaults are sent literally when omitted.
        /// SelectAllDepartmentAsync("5", "2") requests
        /// "...companyId=5&amp;branchId=2&amp;all=1&amp;forReg=0".
        /// </summary>
        public async Task<List<Model.Tables.Pub_Department>> SelectAllDepartmentAsync(string companyId, string branchId, string all = "1", string forReg = "0")
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            // branchId.ToString() is called on the string argument, so a null branchId throws
            // NullReferenceException here before any request is made. The other arguments would
            // just become empty text.
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectAllDepartment?companyId=" + companyId + "&branchId=" + branchId.ToString() + "&all=" + all + "&forReg=" + forReg);
            return JsonConvert.DeserializeObject<List<Model.Tables.Pub_Department>>(response);
        }

        public async Task<List<Model.Tables.Edu_Term>> SelectAllTermAsync(string companyId, string branchId)
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectAllTerm?companyId=" + companyId + "&branchId=" + branchId);
            return JsonConvert.DeserializeObject<List<Model.Tables.Edu_Term>>(response);
        }

        /// <summary>
        /// For defaults to an empty string, so omitting it still sends "&amp;For=" with no value.
        /// </summary>
        public async Task<List<Model.Tables.Edu_CourseGroup>> SelectAllCourseGroupAsync(string companyId, string branchId, string departmentId, string customerId,string For="")
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectAllCourseGroup?companyId=" + companyId + "&branchId=" + branchId + "&departmentId=" + departmentId + "&customerId=" + customerId + "&For=" + For);
            return JsonConvert.DeserializeObject<List<Model.Tables.Edu_CourseGroup>>(response);
        }

        public async Task<List<Model.Tables.Edu_Course>> SelectAllCourseAsync(string companyId, string branchId, string departmentId, string groupId,
            string customerId, string For = "")
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            // All six filters are always present in the query string, in this fixed order. An
            // omitted For gives a trailing "&For=".
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectAllCourse?companyId=" + companyId + "&branchId=" + branchId + "&departmentId=" + departmentId +
                "&groupId=" + groupId + "&customerId=" + customerId + "&For=" + For);
            return JsonConvert.DeserializeObject<List<Model.Tables.Edu_Course>>(response);
        }

        /// <summary>
        /// Fetches one course by its id, where SelectAllCourseAsync returns filtered lists.
        /// </summary>
        public async Task<Model.Tables.Edu_Course> SelectCourseAsync(string Id)
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectCourse?Id=" + Id);
            return JsonConvert.DeserializeObject<Model.Tables.Edu_Course>(response);
        }

        public async Task<List<Model.Tables.Por_WaitSetting>> SelectAllWaitSettingAsync(string branchId)
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectAllWaitSetting?branchId=" + branchId);
            return JsonConvert.DeserializeObject<List<Model.Tables.Por_WaitSetting>>(response);
        }

        /// <summary>
        /// Same branchId argument as SelectAllWaitSettingAsync, but the JSON is read as a single
        /// object. A server reply holding an array would make deserialization throw.
        /// </summary>
        public async Task<Model.Tables.Por_WaitSetting> SelectWaitSettingAsync(string branchId)
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectWaitSetting?branchId=" + branchId);
            return JsonConvert.DeserializeObject<Model.Tables.Por_WaitSetting>(response);
        }

        /// <summary>
        /// The WaitSettingId parameter name is sent with this exact casing.
        /// </summary>
        public async Task<List<Model.Tables.Por_WaitingTerm>> SelectAllWaitingTermAsync(string branchId, string WaitSettingId)
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectAllWaitingTerm?branchId=" + branchId + "&WaitSettingId=" + WaitSettingId);
            return JsonConvert.DeserializeObject<List<Model.Tables.Por_WaitingTerm>>(response);
        }

        /// <summary>
        /// Single-object counterpart of SelectAllRegSettingAsync, which uses the same branch
        /// filter.
        /// </summary>
        public async Task<Model.Tables.Por_RegSetting> SelectRegSettingAsync(string branchId)
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectRegSetting?branchId=" + branchId);
            return JsonConvert.DeserializeObject<Model.Tables.Por_RegSetting>(response);
        }

        public async Task<List<Model.Tables.Por_RegSetting>> SelectAllRegSettingAsync(string branchId)
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectAllRegSetting?branchId=" + branchId);
            return JsonConvert.DeserializeObject<List<Model.Tables.Por_RegSetting>>(response);
        }

        /// <summary>
        /// Terms are fetched per branch and per registration-setting id, both supplied by the
        /// caller.
        /// </summary>
        public async Task<List<Model.Tables.Por_RegistrationTerm>> SelectAllRegTermAsync(string branchId, string regSettingId)
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectAllRegTerm?branchId=" + branchId + "&regSettingId=" + regSettingId);
            return JsonConvert.DeserializeObject<List<Model.Tables.Por_RegistrationTerm>>(response);
        }

        /// <summary>
        /// Reads into the Classes view type rather than a table type. All five filters are passed
        /// through unchanged.
        /// </summary>
        public async Task<List<Model.Views.Classes>> SelectAllClassesAsync(string branchId, string departmentId, string termId, string courseGroupId, string courseId)
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            // A null filter becomes an empty value, so courseId null yields "...&courseId=" rather
            // than leaving the parameter out.
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectAllClasses?branchId=" + branchId +
                "&departmentId=" + departmentId + "&termId=" + termId + "&courseGroupId=" + courseGroupId + "&courseId=" + courseId);
            return JsonConvert.DeserializeObject<List<Model.Views.Classes>>(response);
        }

        /// <summary>
        /// Returns one Classes view object for a single class id.
        /// </summary>
        public async Task<Model.Views.Classes> SelectClassAsync(string classId)
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectClass?classId=" + classId);
            return JsonConvert.DeserializeObject<Model.Views.Classes>(response);
        }

        /// <summary>
        /// Returns a list even though the method name is singular, because the JSON is read as a
        /// List&lt;ClassTimes&gt;.
        /// </summary>
        public async Task<List<Model.Views.ClassTimes>> SelectClassTimeAsync(string classId)
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectClassTime?classId=" + classId);
            return JsonConvert.DeserializeObject<List<Model.Views.ClassTimes>>(response);
        }

        public async Task<List<Model.Views.ClassSessions>> SelectAllClassSessionsAsync(string classId)
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectAllClassSessions?classId=" + classId);
            return JsonConvert.DeserializeObject<List<Model.Views.ClassSessions>>(response);
        }

        /// <summary>
        /// Fetches the rows that link a class to its Edu_ClassStuffRel entries, keyed only by class
        /// id.
        /// </summary>
        public async Task<List<Model.Tables.Edu_ClassStuffRel>> SelectAllClassStuffAsync(string classId)
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectAllClassStuff?classId=" + classId);
            return JsonConvert.DeserializeObject<List<Model.Tables.Edu_ClassStuffRel>>(response);
        }

        /// <summary>
        /// The short return type Csh_Gateway resolves through the Solmedex.Model.Tables using, so
        /// it is the same type named in full in the deserialize call below.
        /// </summary>
        public async Task<List<Csh_Gateway>> SelectAllGatewayAsync(string branchId)
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectAllGateway?branchId=" + branchId);
            return JsonConvert.DeserializeObject<List<Model.Tables.Csh_Gateway>>(response);
        }


        public async Task<List<Por_FreeExamSetting>> SelectAllExamSettingAsync(string branchId)
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectAllExamSetting?branchId=" + branchId);
            return JsonConvert.DeserializeObject<List<Model.Tables.Por_FreeExamSetting>>(response);
        }


        /// <summary>
        /// Single-object variant of SelectAllExamSettingAsync for the same branch.
        /// </summary>
        public async Task<Por_FreeExamSetting> SelectExamSettingAsync(string branchId)
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectExamSetting?branchId=" + branchId);
            return JsonConvert.DeserializeObject<Model.Tables.Por_FreeExamSetting>(response);
        }

        /// <summary>
        /// Lists exam terms for a branch and an exam-setting id.
        /// </summary>
        public async Task<List<Por_FreeExamTerm>> SelectAllExamTermAsync(string branchId, string examSettingId)
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectAllExamTerm?branchId=" + branchId + "&examSettingId=" + examSettingId);
            return JsonConvert.DeserializeObject<List<Model.Tables.Por_FreeExamTerm>>(response);
        }


        /// <summary>
        /// Unlike the other list calls, this one replaces missing filters before building the URL.
        /// </summary>
        public async Task<List<FreeExams>> SelectAllFreeExamsAsync(string branchId, string termId, string departmentId)
        {
            // A null or empty departmentId is sent as "0". For example,
            // SelectAllFreeExamsAsync("3", "", null) requests
            // "...branchId=3&termId=0&departmentId=0". branchId gets no such handling and is sent
            // as given.
            departmentId = string.IsNullOrEmpty(departmentId) ? "0" : departmentId;
            termId = string.IsNullOrEmpty(termId) ? "0" : termId;

            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectAllFreeExams?branchId=" + branchId + "&termId=" + termId + "&departmentId=" + departmentId);
            return JsonConvert.DeserializeObject<List<FreeExams>>(response);
        }


        /// <summary>
        /// The single record is read into the FreeExams view type, the same type the list call
        /// above returns.
        /// </summary>
        public async Task<FreeExams> SelectFreeExamsAsync(string Id)
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectFreeExams?Id=" + Id);
            return JsonConvert.DeserializeObject<Model.Views.FreeExams>(response);
        }

        /// <summary>
        /// Sessions are looked up by a generic Id parameter. The exam entity it refers to is
        /// resolved by the server.
        /// </summary>
        public async Task<List<Model.Tables.Edu_FreeExamSession>> SelectAllFreeExamSessionAsync(string Id)
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectAllFreeExamSession?Id=" + Id);
            return JsonConvert.DeserializeObject<List<Model.Tables.Edu_FreeExamSession>>(response);
        }

        public async Task<List<Model.Tables.Edu_Certificate>> SelectAllCertificateAsync(string companyId, string branchId)
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectAllCertificate?companyId=" + companyId + "&branchId=" + branchId);
            return JsonConvert.DeserializeObject<List<Model.Tables.Edu_Certificate>>(response);
        }
        #endregion

        /// <summary>
        /// Posts one picked photo as a multipart form and returns the response body as text. The
        /// reply is not parsed here.
        /// </summary>
        public async Task<string> UploadImage(MediaFile mediaFile, string accessToken)
        {
            // One form part named "file", with the media path in quotes as its file name. The
            // quotes are written into the header text by hand. The stream comes from
            // mediaFile.GetStream().
            var content = new MultipartFormDataContent
            {
                {
                    new StreamContent(mediaFile.GetStream()), "\"file\"", "\"" + mediaFile.Path + "\""
                }
            };

            HttpClient httpClient = new HttpClient(new NativeMessageHandler());
            // Raises the timeout from HttpClient's default of 100 seconds to 60 minutes, so a slow
            // upload of a large file is not cut off.
            httpClient.Timeout = TimeSpan.FromMinutes(60);
            // Uploads go to Settings.Web_URL, not to Settings.API_URL like the lookups above.
            string requestUri = Settings.Web_URL + "/Apps/Upload";
            // Adds "multipart/form-data" to the Accept header on this client only. The request's
            // Content-Type comes from MultipartFormDataContent, which sets its own boundary.
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("multipart/form-data"));

            // PostAsync does not throw for an error status code, so a failed upload still returns
            // whatever error text the server sent.
            var response = await httpClient.PostAsync(requestUri, content);
            // The caller gets the raw reply string and has to interpret it.
            return await response.Content.ReadAsStringAsync();
        }

        /// <summary>
        /// Same form layout, endpoint and timeout as UploadImage, but for a FileData from the file
        /// picker, named by its FilePath.
        /// </summary>
        public async Task<string> UploadFile(FileData file, string accessToken)
        {
            var content = new MultipartFormDataContent
            {
                {
                    new StreamContent(file.GetStream()), "\"file\"", "\"" + file.FilePath + "\""
                }
            };

            HttpClient httpClient = new HttpClient(new NativeMessageHandler());
            httpClient.Timeout = TimeSpan.FromMinutes(60);
            string requestUri = Settings.Web_URL + "/Apps/Upload";
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("multipart/form-data"));

            var response = await httpClient.PostAsync(requestUri, content);
            return await response.Content.ReadAsStringAsync();
        }

        /// <summary>
        /// Xamarin.Essentials variant. The file is opened asynchronously first because FileResult
        /// exposes its content only through OpenReadAsync.
        /// </summary>
        public async Task<string> UploadFile2(Xamarin.Essentials.FileResult file, string accessToken)
        {
            // The stream is opened before the form is built and is handed to StreamContent, which
            // reads it when the request is sent.
            var stream = await file.OpenReadAsync();

            // Uses FullPath as the quoted file name, where the other uploads use Path or FilePath.
            var content = new MultipartFormDataContent
            {
                {
                    new StreamContent(stream), "\"file\"", "\"" + file.FullPath + "\""
                }
            };

            HttpClient httpClient = new HttpClient(new NativeMessageHandler());
            httpClient.Timeout = TimeSpan.FromMinutes(60);
            string requestUri = Settings.Web_URL + "/Apps/Upload";
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("multipart/form-data"));

            var response = await httpClient.PostAsync(requestUri, content);
            return await response.Content.ReadAsStringAsync();
        }

        /// <summary>
        /// Fetches the Por_Slider rows for one company.
        /// </summary>
        public async Task<List<Model.Tables.Por_Slider>> SelectCompanySliderAsync(string companyId)
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectCompanySlider?companyId=" + companyId);
            return JsonConvert.DeserializeObject<List<Model.Tables.Por_Slider>>(response);
        }

        /// <summary>
        /// branchId and termClosed default to "-1" and are sent as that literal text. A call with
        /// only company and department ids requests "...&amp;branchId=-1&amp;termClosed=-1".
        /// </summary>
        public async Task<List<Model.Tables.Edu_Term>> SelectAllDepartmentTermAsync(string companyId, string departmentId,string branchId = "-1",string termClosed = "-1")
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            // Joins the four arguments in fixed order. A null departmentId becomes an empty
            // "&departmentId=".
            var response = await client.GetStringAsync(Settings.API_URL + "/api/Base/SelectAllDepartmentTerm?companyId=" + companyId +
                "&departmentId=" + departmentId + "&branchId="+ branchId + "&termClosed=" +  termClosed);
            return JsonConvert.DeserializeObject<List<Model.Tables.Edu_Term>>(response);
        }



        #region Admin

        /// <summary>
        /// Returns the server's version reply as raw text with no JSON parsing, so it can be
        /// compared as a string with AppVersion.
        /// </summary>
        public async Task<string> GetVersionAsync()
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var versionNumber = await client.GetStringAsync(Settings.API_URL + "/api/Base/GetVersion");

            return versionNumber;
        }

        /// <summary>
        /// Raw body text is returned as is, including any quotes the server may wrap around the
        /// name.
        /// </summary>
        public async Task<string> GetAppFileNameAsync()
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var fname = await client.GetStringAsync(Settings.API_URL + "/api/Base/GetAppFileName");

            return fname;
        }

        /// <summary>
        /// Returns the server's reply unparsed. Callers have to interpret the text themselves,
        /// because no boolean conversion is done here.
        /// </summary>
        public async Task<string> AutoDownloadAsync()
        {
            HttpClient client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            var autoDownload = await client.GetStringAsync(Settings.API_URL + "/api/Base/AutoDownload");

            return autoDownload;
        }
        #endregion
    }
}
