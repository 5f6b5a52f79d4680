/*
 * Lets a student choose a department, course group, course and term, apply discount codes, and
 * submit a pre-registration (waiting-list) entry to the server. On first appearance GetData checks
 * the branch's wait settings and loads departments. Selecting the first item of each picker
 * cascades through the SelectedIndexChanged handlers: departments load course groups and terms,
 * course groups load courses, and a course fills the detail labels. The active-period and debtor
 * rules from the chosen Por_WaitSetting are checked again at the department stage and at submit; a
 * failed check shows a message and stops. Discountlist is built by the discount button, cleared on
 * each course change and sent with the registration, and exceptions whose message contains "401"
 * open the Login page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Solmedex.Helpers;
using Solmedex.Model;
using Solmedex.Model.Tables;
using Solmedex.Model.Views;
using Solmedex.Services;
using Solmedex.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Solmedex.Student
{
    public partial class NewWaitingPage : ContentPage
    {
        /// <summary>
        /// The setting whose period and debtor rules currently apply. It is replaced on each
        /// department change and on submit, and it is null while no setting matches the department.
        /// </summary>
        private Por_WaitSetting WaitSetting { get; set; }

        /// <summary>
        /// Every wait setting returned for the branch. It is fetched again by GetData, the
        /// department handler and BtnReg, so each check works from fresh server data.
        /// </summary>
        private List<Por_WaitSetting> WaitSettingList { get; set; }

        /// <summary>
        /// Discount codes accepted for the selected course. The course handler recreates it as an
        /// empty list, btnDiscount adds to it, and BtnReg sends it in the WaitingModel.
        /// </summary>
        private List<RegBasketDiscount> Discountlist { get; set; }

        /// <summary>
        /// Makes OnAppearing load data once per page instance. Coming back from pages pushed on top
        /// (description, payment, Login) does not reload the pickers and wipe the student's
        /// choices.
        /// </summary>
        private bool _firstAppearance = true;

        public NewWaitingPage()
        {
            InitializeComponent();
            // Selecting an item in a picker fires its handler, and each handler selects index 0 in
            // the next picker. One selection therefore fills every picker below it.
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
                // Without a connection nothing is requested, and only a short toast is shown.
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

        private string ActivePeriodMessage()
        {
            // Builds the active-window text from the current WaitSetting, with each date converted
            // by GlobalFunctions.PersianDate and each time formatted as 24-hour HH:mm. WaitSetting
            // must not be null when this is called.
            return "زمان فعال بودن پیش ثبت نام از " + GlobalFunctions.PersianDate(WaitSetting.WaitSetting_BeginDate)
                + " ساعت " + WaitSetting.WaitSetting_BeginDate.ToString("HH:mm")
                + " تا " + GlobalFunctions.PersianDate(WaitSetting.WaitSetting_EndDate)
                + " ساعت " + WaitSetting.WaitSetting_EndDate.ToString("HH:mm") + " می باشد.";
        }

        private void ShowPanelMessage(string message)
        {
            pnlMessage.BackgroundColor = Color.FromHex("#ef9a9a");
            lblMessage.Text = message;
            pnlMessage.IsVisible = true;
            // Also hides the loading page, so a caller can show a message and return at once
            // without leaving the spinner on screen.
            DependencyService.Get<ILodingPageService>().HideLoadingPage();
        }

        private async Task GetData()
        {
            try
            {
                // Creates the loading page that the picker handlers later show and hide without
                // creating it again, so GetData must run before them.
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                ApiBase apiBase = new ApiBase();
                WaitSettingList = await apiBase.SelectAllWaitSettingAsync(Settings.Branch_ID);
                // With exactly one setting, its window and debt rules are checked before anything
                // loads. With none, loading stops. With more than one, loading continues, and the
                // department handler picks the setting that fits the chosen department.
                if (WaitSettingList.Count == 1)
                {
                    WaitSetting = WaitSettingList.First();
                    // A setting is active only while Begin <= now <= End. Both ends count as
                    // active, because only strictly earlier or later times fail.
                    if (WaitSetting.WaitSetting_BeginDate > DateTime.Now || WaitSetting.WaitSetting_EndDate < DateTime.Now)
                    {
                        ShowPanelMessage(ActivePeriodMessage());
                        return;
                    }
                    // The debt is requested only for settings that bar debtors. Any positive
                    // result blocks pre-registration.
                    if (WaitSetting.WaitSetting_PreventDebtor)
                    {
                        ApiStudent apiStudent = new ApiStudent();
                        var debt = await apiStudent.GetStudentDebtDemandAsync(Settings.Customer_ID, Settings.Branch_ID, Settings.AccessToken);
                        if (debt.Result > decimal.Zero)
                        {
                            ShowPanelMessage("شما به علت داشتن بدهی قادر به پیش ثبت نام نیستید. لطفا پس از پرداخت بدهی مجدد به این فرم مراجعه فرمایید");
                            return;
                        }
                    }
                }
                else if (WaitSettingList.Count == 0)
                {
                    ShowPanelMessage("تنظیمات پیش ثبت نام یافت نشد لطفا با شعبه تماس بگیرید");
                    return;
                }

                List<Pub_Department> departments = await apiBase.SelectAllDepartmentAsync(Settings.Company_ID, Settings.Branch_ID, "0", "1");
                pickerDepartment.ItemsSource = departments;
                if (departments.Count > 0)
                {
                    // Setting index 0 fires PickerDepartment_SelectedIndexChanged, which starts
                    // the cascade that fills course groups, terms and courses.
                    pickerDepartment.SelectedIndex = 0;
                }
                else
                {
                    // With no departments the lower pickers are cleared, so stale items from an
                    // earlier load cannot be chosen.
                    pickerCourseGroup.ItemsSource = null;
                    pickerCourse.ItemsSource = null;
                }
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // An exception whose message contains "401" is treated as an expired login and
                // opens the Login page. Any other exception shows a generic toast.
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
            // Returns when the selection is cleared, for example when ItemsSource is replaced.
            if (pickerDepartment.SelectedItem == null)
                return;

            try
            {
                // Clears any message left by an earlier department before the new checks run.
                pnlMessage.IsVisible = false;
                // Shows the loading page created earlier by GetData.
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                ApiBase apiBase = new ApiBase();
                string depId = (pickerDepartment.SelectedItem as Pub_Department).Department_ID.ToString();

                List<Edu_CourseGroup> courseGroups = await apiBase.SelectAllCourseGroupAsync(Settings.Company_ID, Settings.Branch_ID, depId, Settings.Customer_ID, "Waiting");
                pickerCourseGroup.ItemsSource = courseGroups;
                if (courseGroups.Count > 0)
                {
                    // Selecting the first course group fires
                    // pickerCourseGroup_SelectedIndexChanged, which loads that group's courses.
                    pickerCourseGroup.SelectedIndex = 0;
                }
                else
                {
                    pickerCourseGroup.ItemsSource = null;
                    pickerCourse.ItemsSource = null;
                }

                // Reset so that a setting kept from the previous department is not reused when no
                // setting matches this one.
                WaitSetting = null;
                WaitSettingList = await apiBase.SelectAllWaitSettingAsync(Settings.Branch_ID);
                // Keeps the settings for this department plus branch-wide ones (no department
                // ref). Sorting descending places null refs last, so a department-specific setting
                // wins. Example: refs {null, 5} with depId 5 sort as 5, null, and the ref-5
                // setting is chosen.
                IEnumerable<Por_WaitSetting> settings = WaitSettingList
                    .Where(x => x.WaitSetting_Department_Ref == long.Parse(depId) || !x.WaitSetting_Department_Ref.HasValue)
                    .OrderByDescending(y => y.WaitSetting_Department_Ref);
                if (settings.Count() > 0)
                {
                    WaitSetting = settings.First();
                }

                if (WaitSetting != null)
                {
                    // Same inclusive active-window rule as in GetData, now applied to the
                    // department's own setting. A failed check stops before terms load, so
                    // pickerTerm keeps its previous items.
                    if (WaitSetting.WaitSetting_BeginDate > DateTime.Now || WaitSetting.WaitSetting_EndDate < DateTime.Now)
                    {
                        ShowPanelMessage(ActivePeriodMessage());
                        return;
                    }
                    if (WaitSetting.WaitSetting_PreventDebtor)
                    {
                        ApiStudent apiStudent = new ApiStudent();
                        var debt = await apiStudent.GetStudentDebtDemandAsync(Settings.Customer_ID, Settings.Branch_ID, Settings.AccessToken);
                        if (debt.Result > decimal.Zero)
                        {
                            ShowPanelMessage("شما به علت داشتن بدهی قادر به پیش ثبت نام نیستید. لطفا پس از پرداخت بدهی مجدد به این فرم مراجعه فرمایید");
                            return;
                        }
                    }
                    // Terms are loaded for the chosen setting's ID, so the term list changes with
                    // the department.
                    List<Por_WaitingTerm> terms = await apiBase.SelectAllWaitingTermAsync(Settings.Branch_ID, WaitSetting.WaitSetting_ID.ToString());
                    pickerTerm.ItemsSource = terms;
                    if (terms.Count > 0)
                    {
                        pickerTerm.SelectedIndex = 0;
                    }
                }
                else
                {
                    // No matching setting, so the terms are not reloaded and the message panel
                    // explains why.
                    ShowPanelMessage("تنظیمات پیش ثبت نام یافت نشد لطفا با شعبه تماس بگیرید");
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

        private async void pickerCourseGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (pickerCourseGroup.SelectedItem == null)
                return;

            try
            {
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                // Assumes a department is already selected. The department handler sets this
                // picker's source only after a department is chosen.
                string depId = (pickerDepartment.SelectedItem as Pub_Department).Department_ID.ToString();
                string courseGroupId = (pickerCourseGroup.SelectedItem as Edu_CourseGroup).CourseGroup_ID.ToString();
                ApiBase apiBase = new ApiBase();
                // Passes both the department and the course group ID, with the same "Waiting"
                // argument used for course groups.
                List<Edu_Course> courses = await apiBase.SelectAllCourseAsync(Settings.Company_ID, Settings.Branch_ID, depId, courseGroupId, Settings.Customer_ID, "Waiting");
                pickerCourse.ItemsSource = courses;
                if (courses.Count > 0)
                {
                    // Selecting the first course fires pickerCourse_SelectedIndexChanged, which
                    // fills the detail labels.
                    pickerCourse.SelectedIndex = 0;
                }
                else
                {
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

        private void pickerCourse_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Returns when the selection is cleared, leaving the labels as they were.
            if (pickerCourse.SelectedItem == null)
                return;

            try
            {
                // A new course starts with no discounts, because a percentage discount is worked
                // out against the course salary. The discount label is reset to 0 below for the
                // same reason.
                Discountlist = new List<RegBasketDiscount>();
                Edu_Course course = pickerCourse.SelectedItem as Edu_Course;
                lblCourseName.Text = course.Course_Name;
                lblCourseLName.Text = course.Course_LName;
                // "N0" formats the amount with group separators and no decimals, so 2500000 shows
                // as 2,500,000 under an invariant-style culture.
                lblCourseSalary.Text = course.Course_Salary.ToString("N0");
                lblSessionSalary.Text = course.Course_SalaryPerSession.ToString("N0");
                lblSessionCount.Text = course.Course_SessionCount.ToString();
                lblDuration.Text = course.Course_Duration.ToString();
                lblMinPayment.Text = course.Course_ForceSalary.ToString("N0");
                lblDiscount.Text = "0";
            }
            catch (Exception ex)
            {
                DependencyService.Get<IMessage>().ShortTime("متاسفانه خطایی رخ داده است" + ex.Message);
            }
        }

        /// <summary>
        /// Opens the course description as HTML in a new page when there is one. Otherwise it shows
        /// a toast.
        /// </summary>
        private async void BtnDesc_Clicked(object sender, EventArgs e)
        {
            if (pickerCourse.SelectedItem == null)
                return;

            try
            {
                Edu_Course course = pickerCourse.SelectedItem as Edu_Course;
                string description = course.Course_Description;
                string title = "دوره: " + course.Course_Name;
                if (!string.IsNullOrEmpty(description))
                {
                    await Navigation.PushAsync(new ViewHtmlData(title, description));
                    return;
                }
                DependencyService.Get<IMessage>().ShortTime("شرح و سرفصل تعریف نشده است");
            }
            catch (Exception ex)
            {
                DependencyService.Get<IMessage>().ShortTime("متاسفانه خطایی رخ داده است" + ex.Message);
            }
        }

        /// <summary>
        /// Checks the three selections in the order department, term, course, then asks for
        /// confirmation. No request is sent until the user confirms.
        /// </summary>
        private async void BtnReg_Clicked(object sender, EventArgs e)
        {
            if (pickerDepartment.SelectedItem == null)
            {
                await DisplayAlert("خطا", "دپارتمان را انتخاب نمایید", "تایید");
                return;
            }
            if (pickerTerm.SelectedItem == null)
            {
                await DisplayAlert("خطا", "ترم را انتخاب نمایید", "تایید");
                return;
            }
            if (pickerCourse.SelectedItem == null)
            {
                await DisplayAlert("خطا", "دوره را انتخاب نمایید", "تایید");
                return;
            }
            if (!await DisplayAlert("اخطار", "آیا مطمئن هستید؟", "بله", "خیر"))
                return;

            try
            {
                // Creates the loading page again, because this handler can run long after GetData.
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                long depId = (pickerDepartment.SelectedItem as Pub_Department).Department_ID;
                ApiBase apiBase = new ApiBase();
                ApiStudent apiStudent = new ApiStudent();

                // Settings are fetched and chosen again at submit time with the same department
                // filter and ordering as the department handler. The window and debt checks
                // therefore use the current server state and the current time.
                WaitSetting = null;
                WaitSettingList = await apiBase.SelectAllWaitSettingAsync(Settings.Branch_ID);
                IEnumerable<Por_WaitSetting> settings = WaitSettingList
                    .Where(x => x.WaitSetting_Department_Ref == depId || !x.WaitSetting_Department_Ref.HasValue)
                    .OrderByDescending(y => y.WaitSetting_Department_Ref);
                if (settings.Count() > 0)
                {
                    WaitSetting = settings.First();
                }

                if (WaitSetting != null)
                {
                    if (WaitSetting.WaitSetting_BeginDate > DateTime.Now || WaitSetting.WaitSetting_EndDate < DateTime.Now)
                    {
                        string periodMessage = ActivePeriodMessage();
                        // The loading page is hidden before each alert, so the alert is not
                        // covered by it.
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        await DisplayAlert("خطا", periodMessage, "تایید");
                        return;
                    }
                    // Because && short-circuits, the debt request is sent only when the setting
                    // bars debtors.
                    if (WaitSetting.WaitSetting_PreventDebtor
                        && (await apiStudent.GetStudentDebtDemandAsync(Settings.Customer_ID, Settings.Branch_ID, Settings.AccessToken)).Result > decimal.Zero)
                    {
                        string debtMessage = "شما به علت داشتن بدهی قادر به پیش ثبت نام نیستید. لطفا پس از پرداخت بدهی مجدد به این فرم مراجعه فرمایید";
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        await DisplayAlert("خطا", debtMessage, "تایید");
                        return;
                    }
                }
                else
                {
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    await DisplayAlert("خطا", "تنظیمات پیش ثبت نام یافت نشد لطفا با شعبه تماس بگیرید", "تایید");
                    return;
                }

                // The term reference comes from the waiting term's WaitingTerm_Term_Ref, not from
                // the waiting-term row's own ID.
                long termId = (pickerTerm.SelectedItem as Por_WaitingTerm).WaitingTerm_Term_Ref;
                Edu_Course course = pickerCourse.SelectedItem as Edu_Course;
                // Salary, per-session salary and session count are copied from the selected
                // course. WaitingList_Ok takes the setting's WaitSetting_StudentOK flag.
                WaitingList waiting = new WaitingList
                {
                    WaitingList_Branch_Ref = long.Parse(Settings.Branch_ID),
                    WaitingList_Student_Ref = long.Parse(Settings.Customer_ID),
                    WaitingList_Course_Ref = course.Course_ID,
                    WaitingList_ClassType_Ref = null,
                    WaitingList_Description = "",
                    WaitingList_Department_Ref = depId,
                    WaitingList_Term_Ref = termId,
                    WaitingList_Salary = course.Course_Salary,
                    WaitingList_SessionSalary = course.Course_SalaryPerSession,
                    WaitingList_SessionCount = course.Course_SessionCount,
                    WaitingList_Date = DateTime.Now,
                    WaitingList_RegDate = DateTime.Now,
                    WaitingList_Referral = 0,
                    WaitingList_Registered = false,
                    WaitingList_Canceled = false,
                    WaitingList_Ok = WaitSetting.WaitSetting_StudentOK
                };
                WaitingModel model = new WaitingModel();
                model.Waiting = waiting;
                // Sends every accepted discount code with the entry.
                model.DiscountList = Discountlist;

                HttpResponseMessage response = await apiStudent.InsertWaitingAsync(Settings.Customer_ID, model, Settings.AccessToken);
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                if (response.IsSuccessStatusCode)
                {
                    // The body is a JSON-encoded string. Backslashes and surrounding quotes are
                    // removed to leave the plain waiting ID, which is passed to the next page.
                    string retWaitID = response.Content.ReadAsStringAsync().Result;
                    retWaitID = retWaitID.Replace("\\", "").Trim('"');
                    // DisplayAlert returns true for the first (accept) button, which opens the
                    // payment page for this waiting entry. The other button opens the waiting-list
                    // info page.
                    if (await DisplayAlert("پیام", "پیش ثبت نام شما بصورت موقت و تایید نشده ثبت شد. جهت تایید خودکار حداقل شهریه را پرداخت نمایید", "پرداخت", "تایید"))
                    {
                        await Navigation.PushAsync(new CreditPaymentPage(retWaitID, "wait"));
                        return;
                    }
                    await Navigation.PushAsync(new WaitinglistInfo(retWaitID, false));
                    return;
                }

                // On a non-success status, the body is shown to the user as text after the same
                // unquoting.
                string error = response.Content.ReadAsStringAsync().Result;
                error = error.Replace("\\", "").Trim('"');
                await DisplayAlert("پیام", error, "تایید");
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                DependencyService.Get<IMessage>().ShortTime("متاسفانه خطایی رخ داده است" + ex.Message);
            }
        }

        /// <summary>
        /// Validates a discount code against the server and adds it to Discountlist. It then shows
        /// the resulting amount for the selected course.
        /// </summary>
        private async void btnDiscount_Clicked(object sender, EventArgs e)
        {
            string code = entDiscountCode.Text;
            // An empty code is rejected before any request is sent.
            if (string.IsNullOrEmpty(code))
            {
                DependencyService.Get<IMessage>().ShortTime("کد تخفیف را وارد نمایید");
                return;
            }

            try
            {
                Edu_Course course = pickerCourse.SelectedItem as Edu_Course;
                // A course must be selected, because a percentage discount needs its salary.
                if (course == null)
                {
                    DependencyService.Get<IMessage>().ShortTime("دوره را انتخاب نمایید");
                    return;
                }

                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                ApiStudent apiStudent = new ApiStudent();
                Pub_DiscountType discountType = await apiStudent.SelectDiscountTypeByCodeAsync(code, Settings.Company_ID, Settings.Branch_ID, Settings.AccessToken);
                // An ID greater than zero means the code was found. Any other ID means it was not.
                if (discountType.DiscountType_ID > 0)
                {
                    // Refuses a code whose discount type is already in Discountlist, so the same
                    // discount cannot be added twice for this course.
                    if (Discountlist.FirstOrDefault(d => d.DiscountType_ID == discountType.DiscountType_ID) != null)
                    {
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        DependencyService.Get<IMessage>().LongTime("این کد تخفیف قبلا اعمال شده است");
                        return;
                    }
                    // The server returns "1" when this customer has already used the discount
                    // type. The code is then rejected.
                    if (await apiStudent.CheckCustomerUseDiscount(discountType.DiscountType_ID.ToString(), Settings.Customer_ID, Settings.AccessToken) == "1")
                    {
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        DependencyService.Get<IMessage>().LongTime("این تخفیف را قبلا استفاده نموده اید");
                        return;
                    }

                    Discountlist.Add(new RegBasketDiscount
                    {
                        DiscountType_Amount = discountType.DiscountType_Amount,
                        DiscountType_Code = discountType.DiscountType_Code,
                        DiscountType_ID = discountType.DiscountType_ID,
                        DiscountType_Type = discountType.DiscountType_Type
                    });

                    // When DiscountType_Type is not 0, the amount is treated as a fixed value.
                    // Type 0 means a percentage of the course salary, for example 10 on a salary
                    // of 2,000,000 gives 200,000.
                    decimal discount = Convert.ToDecimal(discountType.DiscountType_Amount);
                    if (discountType.DiscountType_Type == 0)
                    {
                        discount = course.Course_Salary * Convert.ToDecimal(discountType.DiscountType_Amount) / 100m;
                    }
                    // The label is overwritten with this code's amount, while Discountlist keeps
                    // every code accepted so far.
                    lblDiscount.Text = discount.ToString("N0");
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    DependencyService.Get<IMessage>().LongTime("تخفیف اعمال شد");
                }
                else
                {
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    DependencyService.Get<IMessage>().LongTime("تخفیف یافت نشد");
                    return;
                }
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // Same 401 handling as the other network handlers. Other exceptions show a longer
                // toast with the exception message added.
                if (ex.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                {
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
                }
            }
        }
    }
}
