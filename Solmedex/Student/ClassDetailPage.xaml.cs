/*
 * Shows one class for student registration. On its first appearance it loads the branch's
 * registration settings and the class, and picks the setting that applies. It normalises the price
 * fields by salary type, loads the class's stuff items and their total, then binds the class to
 * the page. The user can toggle stuff, apply discount codes and confirm. Confirming checks the
 * server's rejection message, the registration window and debt before inserting, then shows
 * registration info or offers payment. clsModel, Stufflist, Discountlist and RegSetting are shared
 * state filled by loading and read by the handlers.
 */
using Solmedex.Helpers;
using Solmedex.Model;
using Solmedex.Model.Tables;
using Solmedex.Model.Views;
using Solmedex.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Student
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClassDetailPage : ContentPage
    {
        /// <summary>
        /// Set once by the constructor and used only by the first OnAppearing to load the class.
        /// </summary>
        string ClassID = null;
        /// <summary>
        /// Stays null until loading succeeds and is reset to null on failure, which makes
        /// Handle_Clicked refuse registration.
        /// </summary>
        Classes clsModel = null;
        List<Edu_ClassStuffRel> Stufflist { get; set; }
        /// <summary>
        /// Starts empty and collects every applied discount code for the life of the page;
        /// Handle_Clicked copies it into the registration request.
        /// </summary>
        List<RegBasketDiscount> Discountlist { get; set; }
        Por_RegSetting RegSetting { get; set; }
        List<Por_RegSetting> RegSettingList { get; set; }
        public ClassDetailPage(string clsID)
        {
            InitializeComponent();
            ClassID = clsID;
            Discountlist = new List<RegBasketDiscount>();
        }
        /// <summary>
        /// Set false on the first appearance so that returning to this page keeps the toggled stuff
        /// and applied discounts instead of reloading them.
        /// </summary>
        bool _firstAppearance = true;
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (_firstAppearance)
            {
                _firstAppearance = false;

                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    await GetClassInfo(ClassID);

                    // Clearing the context before reassigning it forces every binding to re-read
                    // clsModel, even though it may be the same instance.
                    BindingContext = null;
                    BindingContext = clsModel;
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }
        private async System.Threading.Tasks.Task GetClassInfo(string clsID)
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                ApiBase api = new ApiBase();
                // The branch's settings are fetched before the class, and the class's department
                // decides below which setting applies.
                List<Por_RegSetting> regSettingList = await api.SelectAllRegSettingAsync(Settings.Branch_ID);
                clsModel = await api.SelectClassAsync(clsID);

                // Keeps settings for the class's department or with no department. The descending
                // sort puts null references last, so a department-specific setting wins. For a
                // class in department 5, settings for department 5 and for null both match, and
                // the one for 5 is chosen.
                IEnumerable<Por_RegSetting> regSetting = regSettingList
                .Where(x => (x.RegSetting_Department_Ref == clsModel.Class_Department_Ref || x.RegSetting_Department_Ref == null))
                .OrderByDescending(y => y.RegSetting_Department_Ref);

                // When nothing matches, a new Por_RegSetting with its default values is used, so
                // the later checks still have an object to read.
                if (regSetting.Count() == 0)
                {
                    RegSetting = new Por_RegSetting();
                }
                else
                {
                    RegSetting = regSetting.First();
                }
                decimal Price = 0;
                decimal SesPrice = 0;
                int SesCount = 0;

                // Types 0 and 1 charge the whole course, type 2 one session, and types 3 and 4 the
                // session price times the count. For example, a session salary of 50000 with 10
                // sessions gives 500000. Any other type leaves both prices at 0.
                switch (clsModel.Class_SalaryType)
                {
                    case 0://کل دوره
                        SesPrice = 0;
                        SesCount = 0;
                        Price = clsModel.Class_Salary;
                        break;

                    case 1://کل دوره
                        SesPrice = 0;
                        SesCount = 0;
                        Price = clsModel.Class_Salary;
                        break;

                    case 2:
                        SesCount = 1;
                        SesPrice = clsModel.Class_SessionSalary;
                        Price = clsModel.Class_SessionSalary;
                        break;

                    case 3://شرکت در همه جلسات
                        SesPrice = clsModel.Class_SessionSalary;
                        SesCount = clsModel.Class_SessionCount;
                        Price = SesPrice * SesCount;
                        break;

                    case 4://حضور موردی در جلسه
                        SesPrice = clsModel.Class_SessionSalary;
                        SesCount = clsModel.Class_SessionCount;
                        Price = SesPrice * SesCount;
                        break;
                }

                // The computed totals overwrite the server's values on clsModel. The percentage
                // discounts in btnDiscount_Clicked therefore work from this Class_Salary.
                clsModel.Class_Salary = Price;
                clsModel.Class_SessionSalary = SesPrice;

                // GetStuffs reads both clsModel and RegSetting, so it must run after both are set
                // above.
                await GetStuffs(clsID);

                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception ex)
            {
                // A class loaded only in part can't be registered.
                clsModel = null;
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // Only a "401" in the exception text sends the user to login; other errors show a
                // generic message.
                if (ex.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است");
            }
        }
        private async System.Threading.Tasks.Task GetStuffs(string clsID)
        {
            var Api = new ApiBase();
            // Type 0 items are counted once and all others once per session. A checked item priced
            // 20000 with type 1 in a 10-session class adds 200000 to the stuff total.
            Stufflist = await Api.SelectAllClassStuffAsync(clsID);
            decimal StuffPrice = 0;
            foreach (var item in Stufflist)
            {
                if (item.ClassStuffRel_Type == 0)
                {
                    item.StuffCount = 1;
                }
                else item.StuffCount = clsModel.Class_SessionCount;

                if (item.Stuff_Checked)
                {
                    StuffPrice += item.ClassStuffRel_Price * item.StuffCount;
                }
            }
            clsModel.Stuffs_Price = StuffPrice;
            // When the setting forces stuff purchase, the list is not shown. The user then can't
            // toggle items, and the items already checked from the server are what Handle_Clicked
            // registers.
            clsModel.ShowStuff = !RegSetting.RegSetting_ForcedBuyStuff;
            if (clsModel.ShowStuff)
            {
                ClassListView.ItemsSource = Stufflist;
            }
        }
        private async void Handle_Clicked(object sender, EventArgs e)
        {
            // The connection is checked before anything else, so no confirmation is asked while
            // offline.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                return;
            }

            // Null here means the first load failed or has not finished.
            if (clsModel == null)
            {
                await DisplayAlert("خطا", "کلاسی جهت ثبت نام یافت نشد", "تایید");
                return;
            }

            bool answer = await DisplayAlert("اخطار", "آیا مطمئن هستید؟", "بله", "خیر");
            if (!answer)
            {
                return;
            }

            // This mirrors the load switch but writes the count into Class_SessionCount itself,
            // which the server receives as part of the basket. Running it again after a failed
            // attempt gives the same value for every type.
            int Ses_Count = 0;
            switch (clsModel.Class_SalaryType)
            {
                case 0:
                    Ses_Count = 0;
                    break;

                case 1:
                    Ses_Count = 0;
                    break;

                case 2:
                    Ses_Count = 1;
                    break;

                case 3:
                    Ses_Count = clsModel.Class_SessionCount;
                    break;

                case 4:
                    Ses_Count = clsModel.Class_SessionCount;
                    break;
            }
            clsModel.Class_SessionCount = Ses_Count;

            // The request carries clsModel as the basket, only the checked stuff items and a copy
            // of the applied discounts.
            RegisterModel RegisterModel = new RegisterModel();
            RegisterModel.Basket = clsModel;
            RegisterModel.StuffList = new List<Edu_ClassStuffRel>();
            RegisterModel.DiscountList = new List<RegBasketDiscount>();

            foreach (var item in Stufflist)
            {
                if (item.Stuff_Checked)
                {
                    RegisterModel.StuffList.Add(item);
                }
            }
            foreach (var item in Discountlist)
            {
                RegisterModel.DiscountList.Add(item);
            }
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                ApiStudent Api = new ApiStudent();
                // Any non-empty text from this check is shown as is and stops registration before
                // the other checks run.
                string DublicateMessage = await Api.CheckRegistrationAsync(Settings.Branch_ID, clsModel.Class_ID.ToString(), Settings.Customer_ID, clsModel.Class_Course_Ref.ToString(), RegSetting.RegSetting_ID.ToString(), Settings.AccessToken);
                if (!string.IsNullOrEmpty(DublicateMessage))
                {
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    await DisplayAlert("پیام", DublicateMessage, "تایید");
                    return;
                }
                // The current local time must lie within the setting's begin and end dates.
                // Otherwise the window is shown as Persian dates with hours and minutes.
                if (RegSetting.RegSetting_BeginDate > DateTime.Now || RegSetting.RegSetting_EndDate < DateTime.Now)
                {
                    string Message = "زمان فعال بودن ثبت نام از " + GlobalFunctions.PersianDate(RegSetting.RegSetting_BeginDate) + " ساعت " + RegSetting.RegSetting_BeginDate.ToString("HH:mm")
                        + " تا " + GlobalFunctions.PersianDate(RegSetting.RegSetting_EndDate) + " ساعت " + RegSetting.RegSetting_EndDate.ToString("HH:mm") + " می باشد.";
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    await DisplayAlert("پیام", Message, "تایید");
                    return;
                }
                // Debt is checked only when the setting asks for it, and any Result above zero
                // blocks registration.
                if (RegSetting.RegSetting_PreventDebtorRegister)
                {
                    var debt = await Api.GetStudentDebtDemandAsync(Settings.Customer_ID, Settings.Branch_ID, Settings.AccessToken);
                    if (debt.Result > 0)
                    {
                        string msg = "شما به علت داشتن بدهی قادر به ثبت نام نیستید. لطفا پس از پرداخت بدهی مجدد به این فرم مراجعه فرمایید";
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        await DisplayAlert("پیام", msg, "تایید");
                        return;
                    }
                }
                // The overlay is hidden right after the insert returns, on both the success and
                // the failure path.
                HttpResponseMessage res = await Api.InsertRegistrationAsync(Settings.Customer_ID, Settings.Branch_ID, Settings.Company_ID, RegisterModel, Settings.AccessToken);

                DependencyService.Get<ILodingPageService>().HideLoadingPage();

                if (res.IsSuccessStatusCode)
                {
                    // The body holds the new registration's ID as a JSON string. The same
                    // backslash and quote cleaning yields the plain ID for the next calls.
                    string retRegID = res.Content.ReadAsStringAsync().Result;
                    retRegID = retRegID.Replace(@"\", "").Trim(new Char[] { '"' });
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                    // Prices are read back from the server for the new registration, so the amount
                    // due includes any adjustments the server made.
                    RegistrationPrices result = await Api.SelectRegistrationPricesAsync(retRegID, Settings.AccessToken);
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    // A final salary of zero or less means nothing is due, so registration is
                    // reported complete and its info page opens.
                    if (result.Registration_FinalSalary <= 0)
                    {                        
                        await DisplayAlert("پیام", "ثبت نام شما با موفقیت انجام شد", "تایید");
                        await Navigation.PushAsync(new RegistrationInfo(retRegID, clsModel.Class_ID.ToString()));
                        return;
                    }
                    // Otherwise the registration stays provisional until at least the minimum fee
                    // is paid. Choosing to pay opens CreditPaymentPage with the "reg" kind;
                    // declining opens the info page.
                    bool payNow = await DisplayAlert("پیام", " ثبت نام شما بصورت موقت و تایید نشده ثبت شد. جهت تایید ثبت نام٬ می بایست حداقل شهریه را پرداخت نمایید", "پرداخت", "بعدا");
                    if (payNow)
                    {
                        await Navigation.PushAsync(new CreditPaymentPage(retRegID, "reg"));
                    }
                    else
                    {
                        await Navigation.PushAsync(new RegistrationInfo(retRegID, clsModel.Class_ID.ToString()));
                    }
                }
                else
                {
                    // A failed insert shows the server's body, after the same cleaning, as the
                    // alert text.
                    string resErr = res.Content.ReadAsStringAsync().Result;
                    resErr = resErr.Replace(@"\", "").Trim(new Char[] { '"' });
                    await DisplayAlert("پیام", resErr, "تایید");
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
            }
        }

        private async void Handle_Clicked_1(object sender, EventArgs e)
        {
            await Navigation.PopAsync().ConfigureAwait(false);
        }

        private void Handle_Clicked_2(object sender, EventArgs e)
        {
            // The button's CommandParameter carries the bound stuff item, and its checked flag is
            // flipped in place.
            var stuff = (Edu_ClassStuffRel)(sender as Button).CommandParameter;
            bool check = stuff.Stuff_Checked;
            stuff.Stuff_Checked = !check;

            // The entry with the same ClassStuffRel_ID is replaced by the toggled item, so the
            // total below counts it even if the button's item is a different instance.
            Edu_ClassStuffRel temp = Stufflist.FirstOrDefault(x => x.ClassStuffRel_ID == stuff.ClassStuffRel_ID);
            if (temp != null)
            {
                int indx = Stufflist.IndexOf(temp);
                Stufflist[indx] = stuff;
            }
            // The stuff total is rebuilt from every checked item, using the counts set in
            // GetStuffs.
            decimal StuffPrice = 0;
            foreach (var item in Stufflist)
            {
                if (item.Stuff_Checked)
                {
                    StuffPrice += item.ClassStuffRel_Price * item.StuffCount;
                }
            }
            clsModel.Stuffs_Price = StuffPrice;
            clsModel.Class_FinalSalary = 0;
        }

        private async void btnDiscount_Clicked(object sender, EventArgs e)
        {
            string DiscountCode = entDiscountCode.Text;
            if (string.IsNullOrEmpty(DiscountCode))
            {
                DependencyService.Get<IMessage>().ShortTime("کد تخفیف را وارد نمایید");
                return;
            }
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                ApiStudent Api = new ApiStudent();
                Pub_DiscountType result = await Api.SelectDiscountTypeByCodeAsync(DiscountCode, Settings.Company_ID, Settings.Branch_ID, Settings.AccessToken);
                // An ID above zero means the code was found for this company and branch.
                if (result.DiscountType_ID > 0)
                {
                    // The same discount type can't be added twice on this page.
                    if (Discountlist.FirstOrDefault(d => d.DiscountType_ID == result.DiscountType_ID) != null)
                    {
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        DependencyService.Get<IMessage>().LongTime("این کد تخفیف قبلا اعمال شده است");
                        return;
                    }
                    // The server answers "1" when this customer has already used the discount.
                    var _usediscount = await Api.CheckCustomerUseDiscount(result.DiscountType_ID.ToString(), Settings.Customer_ID, Settings.AccessToken);
                    if (_usediscount == "1")
                    {
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        DependencyService.Get<IMessage>().LongTime("این تخفیف را قبلا استفاده نموده اید");
                        return;
                    }
                    Discountlist.Add(new RegBasketDiscount
                    {
                        DiscountType_Amount = result.DiscountType_Amount,
                        DiscountType_Code = result.DiscountType_Code,
                        DiscountType_ID = result.DiscountType_ID,
                        DiscountType_Type = result.DiscountType_Type
                    });

                    // Type 0 is a percentage of Class_Salary; any other type uses the amount as a
                    // fixed sum. With a salary of 500000, a 10 percent code adds 50000, and a
                    // second 10 percent code adds another 50000, because each percentage is taken
                    // from the undiscounted salary.
                    decimal Amount = Convert.ToDecimal(result.DiscountType_Amount);

                    if (result.DiscountType_Type == 0)//درصد
                    {
                        Amount = (clsModel.Class_Salary * Convert.ToDecimal(result.DiscountType_Amount) / 100);                        
                    }
                    DependencyService.Get<IMessage>().LongTime("تخفیف اعمال شد");
                    clsModel.Class_Discount += Amount;
                    clsModel.Class_FinalSalary = 0;
                    // Rebinding refreshes the page so the new discount total appears.
                    BindingContext = null;
                    BindingContext = clsModel;
                }
                else
                {
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    DependencyService.Get<IMessage>().LongTime("تخفیف یافت نشد");
                    return;
                }
                // Reached only after a discount is applied; the not-found and already-used paths
                // hide the overlay themselves before returning.
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                if (ex.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است"+ ex.Message);
            }
        }
    }
}
