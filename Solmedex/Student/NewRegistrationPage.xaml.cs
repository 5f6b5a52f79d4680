/*
 * Drives a registration page in cascading steps: on first appearance it loads the branch's
 * registration settings and departments, and each picker selection then loads the next level. The
 * chain is department, then course group, then course, and finally the class list. Registration
 * settings gate the flow: outside the settings' date window, or when debtors are barred and the
 * student owes money, a message panel is shown and loading stops. Every server step shows the
 * shared loading page and hides it on each exit path. Errors whose message contains "401" send the
 * user to the login page; any other error shows a short message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Solmedex.Model.Tables;
using Solmedex.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Student
{
    public partial class NewRegistrationPage : ContentPage
    {
        /// <summary>
        /// OnAppearing runs again each time the page returns to the top, for example after coming
        /// back from a class page, so this flag makes the data load only once and keeps the user's
        /// selections.
        /// </summary>
        private bool _firstAppearance = true;
        /// <summary>
        /// Has no change notification of its own; GetClasses resets BindingContext so that bindings
        /// read its new value.
        /// </summary>
        public bool FooterIsVisible { get; private set; }
        /// <summary>
        /// Holds the registration setting that applies right now. GetData sets it when the branch
        /// has exactly one setting, and the department handler clears it and chooses it again for
        /// each department.
        /// </summary>
        Por_RegSetting RegSetting { get; set; }
        List<Por_RegSetting> RegSettingList { get; set; }
        /// <summary>
        /// Handlers are attached after InitializeComponent so the pickers exist; setting
        /// SelectedIndex in code also raises these handlers, which is how one selection triggers
        /// the next level.
        /// </summary>
        public NewRegistrationPage()
        {
            InitializeComponent();
            pickerDepartment.SelectedIndexChanged += PickerDepartment_SelectedIndexChanged;
            pickerCourseGroup.SelectedIndexChanged += pickerCourseGroup_SelectedIndexChanged;
            pickerCourse.SelectedIndexChanged += pickerCourse_SelectedIndexChanged;


        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (_firstAppearance)
            {
                _firstAppearance = false;
                // Without internet nothing is loaded, and since the flag is already cleared, the
                // page stays empty until it is created again.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    await GetData();
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }
        /// <summary>
        /// Checks the registration settings before any department is listed, so a closed window or
        /// a debt blocks the page before the pickers fill.
        /// </summary>
        private async Task GetData()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                ApiBase ap = new ApiBase();
                RegSettingList = await ap.SelectAllRegSettingAsync(Helpers.Settings.Branch_ID);
                // With exactly one setting, the window and debt checks run here; with several,
                // none of them runs here and the department handler picks the matching one; with
                // none, the page stops.
                if (RegSettingList.Count == 1)
                {
                    RegSetting = RegSettingList.First();
                    // Registration is open only when Now lies between the begin and end dates
                    // inclusive; before the begin date or after the end date, the message built
                    // below shows both bounds as Persian date plus HH:mm time.
                    if (RegSetting.RegSetting_BeginDate > DateTime.Now || RegSetting.RegSetting_EndDate < DateTime.Now)
                    {
                        lblMessage.Text = "زمان فعال بودن ثبت نام از " + Helpers.GlobalFunctions.PersianDate(RegSetting.RegSetting_BeginDate)
                            + " ساعت " + RegSetting.RegSetting_BeginDate.ToString("HH:mm") + " تا " + Helpers.GlobalFunctions.PersianDate(RegSetting.RegSetting_EndDate)
                              + " ساعت " + RegSetting.RegSetting_EndDate.ToString("HH:mm") + " می باشد.";

                        pnlMessage.BackgroundColor = Color.FromHex("#ef9a9a");
                        pnlMessage.IsVisible = true;
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        return;
                    }
                    if (RegSetting.RegSetting_PreventDebtorRegister)
                    {
                        ApiStudent apiStudent = new ApiStudent();
                        // The debt lookup needs the customer, branch and access token from
                        // settings; an expired token would surface as the 401 path in the catch
                        // block.
                        var debt = await apiStudent.GetStudentDebtDemandAsync(Solmedex.Helpers.Settings.Customer_ID, Solmedex.Helpers.Settings.Branch_ID, Solmedex.Helpers.Settings.AccessToken);
                        // Any positive amount, however small, blocks registration when the setting
                        // bars debtors.
                        if (debt.Result > 0)
                        {
                            lblMessage.Text = "شما به علت داشتن بدهی قادر به ثبت نام نیستید. لطفا پس از پرداخت بدهی مجدد به این فرم مراجعه فرمایید";

                            pnlMessage.BackgroundColor = Color.FromHex("#ef9a9a");
                            pnlMessage.IsVisible = true;
                            DependencyService.Get<ILodingPageService>().HideLoadingPage();
                            return;
                        }
                    }
                }
                else if (RegSettingList.Count == 0)
                {
                    pnlMessage.BackgroundColor = Color.FromHex("#ef9a9a");
                    lblMessage.Text = "تنظیمات ثبت نام یافت نشد لطفا با شعبه تماس بگیرید";
                    pnlMessage.IsVisible = true;
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    return;
                }
                var departments = await ap.SelectAllDepartmentAsync(Helpers.Settings.Company_ID, Helpers.Settings.Branch_ID, "0", "1");
                pickerDepartment.ItemsSource = departments;
                if (departments.Count > 0)
                {
                    // Selecting the first department raises PickerDepartment_SelectedIndexChanged,
                    // which continues the cascade.
                    pickerDepartment.SelectedIndex = 0;
                }
                else
                {
                    // With no departments, the lower pickers are emptied so they don't show lists
                    // left over from earlier.
                    pickerCourseGroup.ItemsSource = null;
                    pickerCourse.ItemsSource = null;
                }
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // A 401 is detected only by its text appearing in the exception message; then the
                // login page is pushed instead of showing the generic error.
                if (ex.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("متاسفانه خطایی رخ داده است");
                }
            }
        }
        private async void PickerDepartment_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs only when a department is actually selected; clearing the ItemsSource leaves
            // SelectedItem null and skips this work.
            if (pickerDepartment.SelectedItem != null)
            {
                try
                {
                    // The panel is hidden and the stored setting cleared first, so a message or
                    // setting left from the previously selected department can't block or apply to
                    // this one.
                    pnlMessage.IsVisible = false;
                    RegSetting = null;
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                    ApiBase ap = new ApiBase();
                    var depId = ((Pub_Department)pickerDepartment.SelectedItem).Department_ID.ToString();
                    List<Edu_CourseGroup> courseGroups = await ap.SelectAllCourseGroupAsync(Helpers.Settings.Company_ID, Helpers.Settings.Branch_ID, depId, Helpers.Settings.Customer_ID, "Registration");
                    pickerCourseGroup.ItemsSource = courseGroups;
                    if (courseGroups.Count > 0)
                    {
                        // Selecting the first group raises pickerCourseGroup_SelectedIndexChanged,
                        // which loads courses while this method goes on to load settings and
                        // terms.
                        pickerCourseGroup.SelectedIndex = 0;
                    }
                    else
                    {
                        pickerCourseGroup.ItemsSource = null;
                        pickerCourse.ItemsSource = null;
                    }
                    // Keeps settings for this department plus branch-wide ones (null department),
                    // sorted descending so a department-specific setting comes before a
                    // branch-wide one. Example: refs 5 and null with depId "5" give [5, null], so
                    // First() takes the setting for department 5.
                    var regSettings = (await ap.SelectAllRegSettingAsync(Helpers.Settings.Branch_ID))
                          .Where(x => x.RegSetting_Department_Ref == long.Parse(depId) || x.RegSetting_Department_Ref == null).OrderByDescending(y => y.RegSetting_Department_Ref);
                    // If no setting matches, RegSetting stays null because it was cleared above,
                    // and the else branch shows the missing-settings message.
                    if (regSettings.Count() > 0)
                    {
                        this.RegSetting = regSettings.First();
                    }
                    if (RegSetting != null)
                    {
                        // Terms are fetched before the window and debt checks, but are bound to
                        // the term picker only after both checks pass.
                        var terms = await ap.SelectAllRegTermAsync(Helpers.Settings.Branch_ID, RegSetting.RegSetting_ID.ToString());
                        if (RegSetting.RegSetting_BeginDate > DateTime.Now || RegSetting.RegSetting_EndDate < DateTime.Now)
                        {
                            lblMessage.Text = "زمان فعال بودن ثبت نام از " + Helpers.GlobalFunctions.PersianDate(RegSetting.RegSetting_BeginDate)
                                + " ساعت " + RegSetting.RegSetting_BeginDate.ToString("HH:mm") + " تا " + Helpers.GlobalFunctions.PersianDate(RegSetting.RegSetting_EndDate)
                                  + " ساعت " + RegSetting.RegSetting_EndDate.ToString("HH:mm") + " می باشد.";
                            pnlMessage.BackgroundColor = Color.FromHex("#ef9a9a");
                            pnlMessage.IsVisible = true;
                            DependencyService.Get<ILodingPageService>().HideLoadingPage();
                            return;
                        }
                        if (RegSetting.RegSetting_PreventDebtorRegister)
                        {
                            ApiStudent apiStudent = new ApiStudent();
                            var debt = await apiStudent.GetStudentDebtDemandAsync(Solmedex.Helpers.Settings.Customer_ID, Solmedex.Helpers.Settings.Branch_ID, Solmedex.Helpers.Settings.AccessToken);
                            if (debt.Result > 0)
                            {

                                lblMessage.Text = "شما به علت داشتن بدهی قادر به ثبت نام نیستید. لطفا پس از پرداخت بدهی مجدد به این فرم مراجعه فرمایید";

                                pnlMessage.BackgroundColor = Color.FromHex("#ef9a9a");
                                pnlMessage.IsVisible = true;
                                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                                return;
                            }
                        }
                        // The term picker has no handler of its own; the selected term is read by
                        // GetClasses when a course is chosen.
                        pickerTerm.ItemsSource = terms;
                        if (terms.Count > 0)
                        {
                            pickerTerm.SelectedIndex = 0;
                        }
                    }
                    else
                    {
                        pnlMessage.BackgroundColor = Color.FromHex("#ef9a9a");
                        lblMessage.Text = "تنظیمات ثبت نام یافت نشد لطفا با شعبه تماس بگیرید";
                        pnlMessage.IsVisible = true;
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        return;
                    }
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                }
                catch (Exception ex)
                {
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    if (ex.Message.Contains("401"))
                    {
                        await Navigation.PushAsync(new Login());
                    }
                    else
                    {
                        DependencyService.Get<IMessage>().ShortTime("متاسفانه خطایی رخ داده است");
                    }
                }

            }



        }
        private async void pickerCourseGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (pickerCourseGroup.SelectedItem != null)
            {
                try
                {
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                    // The selected department is needed together with the group id because the
                    // course query filters on both.
                    var departmentId = ((Pub_Department)pickerDepartment.SelectedItem).Department_ID.ToString();
                    var courseGroupId = ((Edu_CourseGroup)pickerCourseGroup.SelectedItem).CourseGroup_ID.ToString();
                    ApiBase ap = new ApiBase();
                    var courses = await ap.SelectAllCourseAsync(Helpers.Settings.Company_ID, Helpers.Settings.Branch_ID, departmentId, courseGroupId, Helpers.Settings.Customer_ID, "Registration");
                    pickerCourse.ItemsSource = courses;
                    if (courses.Count > 0)
                    {
                        pickerCourse.SelectedIndex = 0;
                    }
                    else
                    {
                        // With no courses, pickerCourse stays empty, so its handler has no
                        // selected course and GetClasses is not called.
                        pickerCourse.ItemsSource = null;
                    }
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                }
                catch (Exception ex)
                {
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    if (ex.Message.Contains("401"))
                    {
                        await Navigation.PushAsync(new Login());
                    }
                    else
                    {
                        DependencyService.Get<IMessage>().ShortTime("متاسفانه خطایی رخ داده است");
                    }
                }
            }
        }
        private async void pickerCourse_SelectedIndexChanged(object sender, EventArgs e)
        {
            // GetClasses casts all four selections, so every picker must hold a value before it
            // runs; a change that leaves any one empty is ignored here.
            if (pickerCourse.SelectedItem != null && pickerTerm.SelectedItem != null && pickerDepartment.SelectedItem != null && pickerCourseGroup.SelectedItem != null)
            {
                await GetClasses();
            }
        }
        private async Task GetClasses()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                var depId = ((Pub_Department)pickerDepartment.SelectedItem).Department_ID.ToString();
                var courseGroupId = ((Edu_CourseGroup)pickerCourseGroup.SelectedItem).CourseGroup_ID.ToString();
                var courseId = ((Edu_Course)pickerCourse.SelectedItem).Course_ID.ToString();
                // The term filter uses the term reference stored in the registration term, not the
                // registration term's own id.
                var termId = ((Por_RegistrationTerm)pickerTerm.SelectedItem).RegistrationTerm_Term_Ref.ToString();

                ApiBase ap = new ApiBase();
                var classes = await ap.SelectAllClassesAsync(Helpers.Settings.Branch_ID, depId, termId, courseGroupId, courseId);
                this.ClassesListView.ItemsSource = classes;
                // The footer shows only when the query returns no classes; for example, a count of
                // 0 sets it true and a count of 3 sets it false.
                this.FooterIsVisible = classes.Count == 0;
                // Setting the context to null and then back to this page makes every binding
                // re-read its values, including FooterIsVisible.
                BindingContext = null;
                BindingContext = this;
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                if (ex.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                {
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است");
                }
            }
        }
        /// <summary>
        /// Each class row's Frame holds a label named lblClassID; its text is the class id passed
        /// to the class information page.
        /// </summary>
        private async void Handle_Tapped(object sender, EventArgs e)
        {
            var frame = (sender as Frame);
            // FindByName looks the label up by name from the tapped frame, so the result comes
            // from the tapped row.
            var classId = ((Label)frame.FindByName("lblClassID")).Text;
            await Navigation.PushAsync(new ClassInfoTab(classId));
        }
    }
}
