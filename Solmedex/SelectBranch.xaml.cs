/*
 * Lets the signed-in user choose a branch and, when the role picker is shown, a role. It then
 * checks which modules the branch's company has switched on, saves company, branch, money unit and
 * role settings, and replaces the app's root page with the student, teacher or staff page. On the
 * first appearance the branch picker is filled from the server. Confirming chains calls for the
 * module flags, the teacher lookup, profile-edit permission and money unit. Any failure whose
 * message contains "401" sends the user to the login page. Other failures and a missing connection
 * show a short toast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Solmedex.Helpers;
using Solmedex.Model.Tables;
using Solmedex.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex
{
    public partial class SelectBranch : ContentPage
    {
        /// <summary>
        /// Set false on the first OnAppearing, so the branch list loads only once and not again
        /// when the page reappears after a pushed page such as Login is popped.
        /// </summary>
        bool _firstAppearance = true;

        public SelectBranch()
        {
            InitializeComponent();
            // The role picker appears only when Settings.ShowType is "1". When it is hidden,
            // BtnConfirm_Clicked derives the role from Settings.Roles instead.
            pickerRole.IsVisible = Settings.ShowType == "1";
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (_firstAppearance)
            {
                _firstAppearance = false;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    await GetBranchList();
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }

        private async Task GetBranchList()
        {
            try
            {
                // Every path out of this method hides the overlay shown here, both after the list
                // loads and in the catch block.
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                ApiUsers apiUsers = new ApiUsers();
                // The branches become the picker's items, and BtnConfirm_Clicked reads the chosen
                // one back as a Pub_Branch.
                List<Pub_Branch> listBranch = await apiUsers.SelectUserBranchListAsync(Settings.Username, Settings.AccessToken);
                pickerBranch.ItemsSource = listBranch;
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // An unauthorized reply is recognised only by "401" in the exception text. It
                // sends the user to the login page instead of showing the error.
                if (ex.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                    DependencyService.Get<IMessage>().ShortTime("متاسفانه خطایی رخ داده است" + ex.Message);
            }
        }

        async void BtnConfirm_Clicked(object sender, EventArgs e)
        {
            var branch = pickerBranch.SelectedItem as Pub_Branch;
            if (branch == null)
            {
                await DisplayAlert("پیام", "لطفا شعبه را انتخاب نمایید", "تایید");
                return;
            }
            // SelectedIndex stays -1 until a role is picked, so a picker that is visible but
            // untouched blocks confirmation.
            if (pickerRole.IsVisible && pickerRole.SelectedIndex == -1)
            {
                await DisplayAlert("پیام", "لطفا نقش را انتخاب نمایید", "تایید");
                return;
            }
            // With the picker shown, index 0 means student. Otherwise the comma-separated
            // Settings.Roles decides: "Admin,Teacher" gives false and "Student" gives true. An
            // entry must equal "Teacher" exactly, so " Teacher" with a leading space would not
            // count.
            var isStudent = pickerRole.IsVisible ? pickerRole.SelectedIndex == 0 : !Settings.Roles.Split(',').Contains("Teacher");
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                try
                {
                    ApiUsers apiUsers = new ApiUsers();
                    ApiBase apiBase = new ApiBase();
                    var companyID = branch.Branch_Company_Ref;
                    var branchID = branch.Branch_ID;
                    // Module flags are fetched for the company of the chosen branch. A flag equal
                    // to "0" means that module is off and stops the flow below with an alert.
                    var appModules = await apiUsers.SelectModulesAsync(companyID.ToString(), Settings.AccessToken);
                    // Stays false for students, so the role choice at the end falls to the student
                    // page before this value matters.
                    var isTeacher = false;
                    if (isStudent)
                    {
                        if (appModules.Student == "0")
                        {
                            DependencyService.Get<ILodingPageService>().HideLoadingPage();
                            await DisplayAlert("پیام", "ماٰژول دانشپذیران فعال نمی باشد", "تایید");
                            return;
                        }
                        Settings.CanEditProfile = await apiUsers.StudentCanEditProfileAsync();
                    }
                    else
                    {
                        ApiCustomer apiCustomer = new ApiCustomer();
                        // For non-students the server decides, per branch and customer, whether
                        // this user is a teacher. Anyone else is treated as personnel.
                        isTeacher = await apiCustomer.isCustomerTeacherAsync(branchID.ToString(), Settings.Customer_ID, Settings.AccessToken);
                        if (isTeacher && appModules.Teacher == "0")
                        {
                            DependencyService.Get<ILodingPageService>().HideLoadingPage();
                            await DisplayAlert("پیام", "ماٰژول اساتید فعال نمی باشد", "تایید");
                            return;
                        }
                        if (!isTeacher && appModules.Personel == "0")
                        {
                            DependencyService.Get<ILodingPageService>().HideLoadingPage();
                            await DisplayAlert("پیام", "ماٰژول پرسنل فعال نمی باشد", "تایید");
                            return;
                        }
                        if (isTeacher)
                        {
                            Settings.CanEditProfile = await apiUsers.TeacherCanEditProfileAsync();
                        }
                        else
                        {
                            Settings.CanEditProfile = await apiUsers.PersonelCanEditProfileAsync();
                        }
                    }
                    // Company, branch and money unit are saved only after every module check has
                    // passed, so an early return leaves the earlier company and branch in
                    // Settings.
                    Settings.Company_ID = companyID.ToString();
                    Settings.Branch_ID = branchID.ToString();
                    var moneyUnit = await apiBase.GetCompanyMoneyUnitAsync(companyID.ToString());
                    Settings.MoneyUnit = moneyUnit;
                    // A money unit of "0" picks the first unit label; any other value, including
                    // an unexpected one, picks the second.
                    Settings.MoneyUnitText = moneyUnit == "0" ? "ریال" : "تومان";
                    Settings.CanSwitch = "1";
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    // RoleKind records 1 for student, 2 for teacher and 3 for staff. Assigning
                    // MainPage swaps the whole root page, so this page and its navigation stack
                    // are left behind.
                    if (isStudent)
                    {
                        Settings.RoleKind = "1";
                        App.Current.MainPage = new Student.StudentMDPage();
                    }
                    else if (isTeacher)
                    {
                        Settings.RoleKind = "2";
                        App.Current.MainPage = new Teacher.TeacherMDPage();
                    }
                    else
                    {
                        Settings.RoleKind = "3";
                        App.Current.MainPage = new Staff.StaffMDPage();
                    }
                }
                catch (Exception ex)
                {
                    // The overlay is hidden before navigating or toasting so it doesn't stay over
                    // the next screen.
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    if (ex.Message.Contains("401"))
                    {
                        await Navigation.PushAsync(new Login());
                    }
                    else
                        DependencyService.Get<IMessage>().ShortTime("متاسفانه خطایی رخ داده است" + ex.Message);
                }
            }
            else
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
            }
        }
    }
}
