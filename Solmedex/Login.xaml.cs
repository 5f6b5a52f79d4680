/*
 * Login screen that checks the entered national code or username and the password, and makes sure
 * the installed version matches the server's. It then signs in, stores the token and identity in
 * Settings, and routes the user by role to the admin, teacher, staff or student master-detail page
 * or to SelectBranch. Each branch hides the shared loading page before it navigates or shows a
 * message. The forgot-password label and Handle_Clicked both open SendPassPage. RefreshTokenAsync
 * registers the Firebase device token for Customer_ID, which is filled in only after a successful
 * login.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.FirebasePushNotification;
using System;
using Solmedex.Helpers;
using System.Collections.Generic;
using Solmedex.Teacher;
using Solmedex.Admin;
using Solmedex.Staff;
using Solmedex.Student;
using Solmedex.CustomRenders;
using Solmedex.Model;
using Xamarin.Essentials;
using Solmedex.Services;
using QuameTia;

namespace Solmedex
{
    public partial class Login : ContentPage
    {
        /// <summary>
        /// Set from the login response. It stays 0 until a login succeeds, and RefreshTokenAsync
        /// sends it as the device's owner.
        /// </summary>
        public long Customer_ID { get; set; }
        
        public Login()
        {
            InitializeComponent();
            lblVersion.Text = "Solmedex " + ApiBase.AppVersion;
            this.BindingContext = this;
            if (Device.RuntimePlatform == "iOS")
                this.Padding = new Thickness(0, 20, 0, 0);
            else
                this.Padding = new Thickness(0, 0, 0, 0);

            
            // Tapping the forgot-password label pushes SendPassPage onto this page's navigation
            // stack.
            var tapping = new TapGestureRecognizer();
           
            tapping.Tapped += async (s, e) =>
            {
                await Navigation.PushAsync(new SendPassPage());
            };
            lblForgetPass.GestureRecognizers.Add(tapping);
        }

        /// <summary>
        /// Rejects empty fields and requires internet access. The version check, the login call and
        /// the role routing all run inside one try block, so any failure hides the loading page and
        /// shows the exception message.
        /// </summary>
        async void Button_Clicked(object sender, System.EventArgs e)
        {
            if (string.IsNullOrEmpty(EntryNCode.Text))
            {
                DependencyService.Get<IMessage>().ShortTime("کد ملی یا نام کاربری را وارد نمایید");
                return;
            }
            if (string.IsNullOrEmpty(EntryPassword.Text))
            {
                DependencyService.Get<IMessage>().ShortTime("رمز خود را وارد نمایید");
                return;
            }
            // Both inputs go through PersianArabicNumberToEnglish before use, and the password is
            // saved in Settings in this converted form.
            var nCode = EntryNCode.Text.PersianArabicNumberToEnglish();
            var pass = EntryPassword.Text.PersianArabicNumberToEnglish();
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                // Both flags are reset on every attempt; only the Teacher-and-Student branch sets
                // ShowType to "1".
                Settings.CanSwitch = "0";
                Settings.ShowType = "0";
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                ApiUsers apiUsers = new ApiUsers();
                ApiBase apiBase = new ApiBase();
                try
                {
                    var version = await apiBase.GetVersionAsync();
                    // Any difference from the server version, not only an older one, stops the
                    // login. The user is told to download the new version and DownloadApp is
                    // started.
                    if (ApiBase.AppVersion != version)
                    {
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        await DisplayAlert("اخطار مهم", "لطفا نسخه جدید نرم افزار را دانلود نمایید", "تایید");
                        await ((App)Application.Current).DownloadApp();
                        return;
                    }
                    // Only the username is trimmed; the password is sent as converted.
                    var username = nCode.Trim();
                    var result = await apiUsers.LoginAsync(username, pass);
                    
                    // An empty response and a response without access_token both end in the same
                    // wrong-credentials message.
                    if (!string.IsNullOrEmpty(result))
                    {
                        JObject response = JsonConvert.DeserializeObject<dynamic>(result);
                        var accessToken = response.Value<string>("access_token");
                        if (!string.IsNullOrEmpty(accessToken))
                        {
                            var userId = response.Value<string>("User_ID");
                            var customerId = response.Value<long>("Customer_ID");
                            var rolesString = response.Value<string>("roles");
                            // roles arrives as a JSON string inside the response, so it is parsed
                            // a second time. For example, "[\"Teacher\",\"Student\"]" becomes a
                            // two-item list, which is stored as "Teacher,Student".
                            var roles = JsonConvert.DeserializeObject<List<string>>(rolesString);
                            Customer_ID = customerId;
                            Settings.AccessToken = accessToken;
                            Settings.Username = username;
                            Settings.Password = pass;
                            Settings.Customer_ID = customerId.ToString();
                            Settings.User_ID = userId;
                            Settings.Roles = string.Join(",", roles.ToArray());

                            // Fetched for every role. The Teacher and Student branches use it to
                            // choose between SelectBranch and automatic setup.
                            var userCompanyCount = await apiUsers.getUserCompanyCountAsync(userId, accessToken);
                            // Admin is checked first, so a user who also has the Teacher or
                            // Student role still goes to the admin page.
                            if (roles.Contains("Admin"))
                            {
                                ApiAdmin apiAdmin = new ApiAdmin();
                                // The admin's company is looked up by username, while the other
                                // branches look it up by user ID.
                                var companyID = await apiAdmin.GetAdminCompanyIDAsync(Settings.Username, Settings.AccessToken);
                                var appModules = await apiUsers.SelectModulesAsync(companyID.ToString(), Settings.AccessToken);
                                // A module flag of "0" means that module is off. Login stops here
                                // after the token and identity are stored, but before Company_ID
                                // is set.
                                if (appModules.Admin == "0")
                                {
                                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                                    await DisplayAlert("پیام", "ماٰژول مدیریت فعال نمی باشد", "تایید");
                                    return;
                                }
                                
                                Settings.Company_ID = companyID.ToString();
                                var moneyUnit = await apiBase.GetCompanyMoneyUnitAsync(companyID.ToString());
                                Settings.MoneyUnit = moneyUnit;
                                // A MoneyUnit of "0" shows rial; any other value shows toman.
                                Settings.MoneyUnitText = moneyUnit == "0" ? "ریال" : "تومان";
                                // RoleKind codes set in this method: 4 for admin, 2 for teacher, 3
                                // for staff and 1 for student.
                                Settings.RoleKind = "4";
                                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                                App.Current.MainPage = new Admin.AdminMDPage();
                            }
                            else if (roles.Contains("Teacher") && roles.Contains("Student"))
                            {
                                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                                // Users with both roles always pick a branch, and ShowType "1"
                                // marks this case for later pages.
                                Settings.ShowType = "1";
                                await Navigation.PushAsync(new SelectBranch());
                            }
                            else if (roles.Contains("Teacher"))
                            {


                                // More than one company sends the user to SelectBranch. Otherwise
                                // the single company's branches are counted, and more than one
                                // branch also leads there. Only a single company with a single
                                // branch is set up here.
                                if (userCompanyCount > 1)
                                {
                                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                                    await Navigation.PushAsync(new SelectBranch());
                                }
                                else
                                {
                                    var companyID = await apiUsers.getUserCompanyIDAsync(userId, accessToken);
                                    var userBranchCount = await apiUsers.getUserBranchCountAsync(userId, companyID, accessToken);
                                    if (userBranchCount > 1)
                                    {
                                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                                        await Navigation.PushAsync(new SelectBranch());
                                    }
                                    else
                                    {
                                        // Company_ID and Branch_ID are saved before the module
                                        // check below, so they stay set even when the module is
                                        // off.
                                        var appModules = await apiUsers.SelectModulesAsync(companyID.ToString(), Settings.AccessToken);
                                        var branchID = await apiUsers.getUserBranchIDAsync(userId, companyID, accessToken);
                                        Settings.Company_ID = companyID.ToString();
                                        Settings.Branch_ID = branchID.ToString();
                                        var moneyUnit = await apiBase.GetCompanyMoneyUnitAsync(companyID.ToString());
                                        Settings.MoneyUnit = moneyUnit;
                                        Settings.MoneyUnitText = moneyUnit == "0" ? "ریال" : "تومان";
                                        Settings.RoleKind = "2";
                                        ApiCustomer apiCustomer = new ApiCustomer();
                                        // Whether this customer is a teacher in the branch decides
                                        // both where the profile-edit permission comes from and
                                        // which page opens. A Teacher role without this result is
                                        // treated as staff.
                                        var isTeacher = await apiCustomer.isCustomerTeacherAsync(branchID.ToString(), customerId.ToString(), Settings.AccessToken);

                                        if (isTeacher)
                                        {
                                            Settings.CanEditProfile = await apiUsers.TeacherCanEditProfileAsync();
                                        }
                                        else
                                        {
                                            Settings.CanEditProfile = await apiUsers.PersonelCanEditProfileAsync();
                                        }
                                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                                        if (isTeacher)
                                        {
                                            if (appModules.Teacher == "0")
                                            {
                                                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                                                await DisplayAlert("پیام", "ماٰژول اساتید فعال نمی باشد", "تایید");
                                                return;
                                            }
                                            App.Current.MainPage = new Teacher.TeacherMDPage();
                                        }
                                        else
                                        {
                                            if (appModules.Personel == "0")
                                            {
                                                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                                                await DisplayAlert("پیام", "ماٰژول پرسنل فعال نمی باشد", "تایید");
                                                return;
                                            }
                                            // Replaces the "2" set above, because this user is
                                            // staff.
                                            Settings.RoleKind = "3";
                                            App.Current.MainPage = new Staff.StaffMDPage();
                                        }

                                    }
                                }
                            }
                            else if (roles.Contains("Student"))
                            {
                                if (userCompanyCount > 1)
                                {
                                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                                    await Navigation.PushAsync(new SelectBranch());
                                }
                                else
                                {
                                    // Students fetch their profile-edit permission before the
                                    // company lookup, even when they end up at SelectBranch.
                                    Settings.CanEditProfile = await apiUsers.StudentCanEditProfileAsync();
                                    var companyID = await apiUsers.getUserCompanyIDAsync(userId, accessToken);
                                    var userBranchCount = await apiUsers.getUserBranchCountAsync(userId, companyID, accessToken);

                                    if (userBranchCount > 1)
                                    {
                                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                                        await Navigation.PushAsync(new SelectBranch());
                                    }
                                    else
                                    {
                                        var appModules = await apiUsers.SelectModulesAsync(companyID.ToString(), Settings.AccessToken);
                                        // Unlike the teacher path, the module is checked before
                                        // Company_ID and Branch_ID are saved.
                                        if (appModules.Student == "0")
                                        {
                                            DependencyService.Get<ILodingPageService>().HideLoadingPage();
                                            await DisplayAlert("پیام", "ماٰژول دانشپذیران فعال نمی باشد", "تایید");
                                            return;
                                        }
                                        var branchID = await apiUsers.getUserBranchIDAsync(userId, companyID, accessToken);
                                        Settings.Company_ID = companyID.ToString();
                                        Settings.Branch_ID = branchID.ToString();
                                        var moneyUnit = await apiBase.GetCompanyMoneyUnitAsync(companyID.ToString());
                                        Settings.MoneyUnit = moneyUnit;
                                        Settings.MoneyUnitText = moneyUnit == "0" ? "ریال" : "تومان";
                                        Settings.RoleKind = "1";
                                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                                        App.Current.MainPage = new Student.StudentMDPage();
                                    }
                                }
                            }
                            else
                            {
                                // No recognised role: the token and identity are already saved,
                                // but the user stays on this page.
                                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                                await DisplayAlert("خطا", "شما دسترسی به نرم افزار ندارید لطفا با ما تماس بگیرید", "تایید");
                            }
                        }
                        else
                        {
                            DependencyService.Get<ILodingPageService>().HideLoadingPage();
                            DependencyService.Get<IMessage>().ShortTime("کد ملی یا رمز اشتباه است");
                        }
                    }
                    else
                    {
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        DependencyService.Get<IMessage>().ShortTime("کد ملی یا رمز اشتباه است");
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the network calls or from JSON parsing ends here, for
                    // example a failed request or a roles value that cannot be parsed.
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    DependencyService.Get<IMessage>().ShortTime("متاسفانه خطایی رخ داده است" + ex.Message);
                }
            }
            else
            {
                // Without network access nothing is sent, and the loading page was never shown.
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
            }
        }
        private async void Handle_Clicked()
        {
            await Navigation.PushAsync(new SendPassPage());
        }
        private void Current_OnTokenRefresh(object source, FirebasePushNotificationTokenEventArgs e)
        {

        }
        /// <summary>
        /// Sends a device record with ID 0, the current Customer_ID and the Firebase token, so push
        /// notifications can be tied to this customer. It depends on a valid Settings.AccessToken.
        /// </summary>
        async System.Threading.Tasks.Task RefreshTokenAsync()
        {
            ApiCustomer apiCustomer = new ApiCustomer();
            var device = new Solmedex.Model.Tables.Pub_NotificationDevice()
            {
                NotificationDevice_ID = 0,
                NotificationDevice_Customer_Ref = Customer_ID,
                NotificationDevice_DeviceToken = CrossFirebasePushNotification.Current.Token
            };
            await apiCustomer.RefreshDeviceTokenAsync(device, Settings.AccessToken);
        }
    }
}
