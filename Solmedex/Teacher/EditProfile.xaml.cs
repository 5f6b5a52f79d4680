/*
 * Lets a teacher view and edit their own customer profile across tabs, including phone,
 * education-history and attachment lists. The constructor fills the three fixed pickers, sets the
 * Android tab placement and wires list taps and the download message. The first OnAppearing, when
 * online, loads every lookup list and then the customer record. It fills the entries, selects
 * picker items by matching IDs and loads the three lists. Values with no editor are held in
 * properties and written back by btnSave_clicked, which rebuilds a whole Pub_Customer from the
 * form. Phones and history are edited in dialog views that refresh only their own list, and
 * attachments are uploaded through PhotoUploader and downloaded with a progress label.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Solmedex.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Teacher
{
    public partial class EditProfile : Xamarin.Forms.TabbedPage
    {
        /// <summary>
        /// Makes the profile and its lookups load once, not every time the user returns to this
        /// page.
        /// </summary>
        private bool _firstAppearance = true;
        /// <summary>
        /// These values are copied from the loaded customer but have no editor on the form. They
        /// are kept so the save sends them back as they were.
        /// </summary>
        public string Customer_Picture { get; set; }
        public string Customer_Barcode { get; set; }
        public byte Customer_CompanyType { get; set; }
        /// <summary>
        /// Password sent by the save when the password entry's text is the empty string.
        /// </summary>
        public string Customer_Password { get; set; }
        public bool Customer_IsCompany { get; set; }
        public bool Customer_IsTeacher { get; set; }
        public bool Customer_Active { get; set; }
        public Guid Customer_UserID { get; set; }
        /// <summary>
        /// Website text and picture from the loaded customer, passed through unchanged on save.
        /// </summary>
        private string Customer_WebSiteLDesc { get; set; }
        private string Customer_WebSitePic { get; set; }
        /// <summary>
        /// Birthday and marriage date as DateTime values. The entries show them as Persian text,
        /// but the save sends these fields. Null means no date.
        /// </summary>
        private DateTime? Birthday;
        private DateTime? MariageDate;
        /// <summary>
        /// Fixed picker sources built in InitStaticPickers. Their ID values are matched against the
        /// customer's stored codes when the profile loads.
        /// </summary>
        private List<Model.StaticPickerModel> MarriageTypeList;
        private List<Model.StaticPickerModel> SexList;
        private List<Model.StaticPickerModel> EducationStatusList;
        /// <summary>
        /// Current attachment list. It is handed to PhotoUploader and replaced on each reload.
        /// </summary>
        private List<Model.Views.CustomerAttachment> attachList;
        public EditProfile()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because it assigns ItemsSource on pickers
            // declared in XAML.
            InitStaticPickers();
            // Puts the tab bar at the bottom on Android; this is an Android-specific platform
            // setting.
            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.TabbedPage.SetToolbarPlacement(On<Xamarin.Forms.PlatformConfiguration.Android>(), Xamarin.Forms.PlatformConfiguration.AndroidSpecific.ToolbarPlacement.Bottom);
            // Receives the message BtnDownload_clicked sends when a download completes. The alert
            // is posted to the main thread because download callbacks can arrive on another
            // thread.
            MessagingCenter.Subscribe<EditProfile>(this, "DownloadFinished", (sender) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    DisplayAlert("پیام", "دانلود انجام شد", "تایید");
                });
            });
            // Each tap clears SelectedItem so the tapped row does not stay highlighted; the same
            // is done for the phone and attachment lists.
            HistoryListView.ItemTapped += (sender, e) =>
            {
                if (e.Item == null)
                    return;
                var HistoryListView = sender as ListView;
                if (HistoryListView != null)
                    HistoryListView.SelectedItem = null;
            };
            PhonesListView.ItemTapped += (sender, e) =>
            {
                if (e.Item == null)
                    return;
                var PhonesListView = sender as ListView;
                if (PhonesListView != null)
                    PhonesListView.SelectedItem = null;
            };
            AttachmentListView.ItemTapped += (sender, e) =>
            {
                if (e.Item == null)
                    return;
                var AttachmentListView = sender as ListView;
                if (AttachmentListView != null)
                    AttachmentListView.SelectedItem = null;
            };
        }

        /// <summary>
        /// Copies the selected tab's title to the page title.
        /// </summary>
        private void TabbedPage_CurrentPageChanged(object sender, EventArgs e)
        {
            Title = CurrentPage.Title;
        }

        protected override async void OnAppearing()
        {
            // base.OnAppearing runs only after the awaited load finishes. It runs at once when
            // offline or on later appearances.
            if (_firstAppearance)
            {
                _firstAppearance = false;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    await GetProfileInfo();
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
            base.OnAppearing();
        }

        #region method

        /// <summary>
        /// Reloads only the phone list, after a phone is added, edited or deleted.
        /// </summary>
        private async Task GetPhones()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                var _api = new Services.ApiCustomer();
                PhonesListView.ItemsSource = await _api.SelectAllCustomerPhoneAsync(Settings.Customer_ID, Settings.AccessToken);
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
                    // The error text here includes the exception message.
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
                }
            }
        }
        /// <summary>
        /// Reloads only the education-history list after a history entry changes.
        /// </summary>
        private async Task GetHistory()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                var _api = new Services.ApiCustomer();
                HistoryListView.ItemsSource = await _api.SelectAllEducationHistoryAsync(Settings.Customer_ID, Settings.AccessToken);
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
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
                }
            }
        }
        /// <summary>
        /// Lookups load before the customer because the customer's reference IDs are resolved
        /// against them. Each call is awaited in turn, so the first failure skips all later calls
        /// and jumps to the catch, leaving the remaining pickers and lists unfilled.
        /// </summary>
        private async Task GetProfileInfo()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                var _api2 = new Services.ApiStudent();
                var _api = new Services.ApiBase();
                var countriesList = await _api.SelectAllCountryAsync();
                CountryPicker.ItemsSource = countriesList;
                var diplomaList = await _api.SelectAllDiplomaAsync(Settings.Company_ID);
                DiplomaPicker.ItemsSource = diplomaList;
                var religionList = await _api.SelectAllReligionAsync(Settings.Company_ID);
                ReligionPicker.ItemsSource = religionList;
                var educationList = await _api.SelectAllEducationAsync(Settings.Company_ID);
                EducationPicker.ItemsSource = educationList;
                var jobList = await _api.SelectAllJobAsync(Settings.Company_ID);
                JobPicker.ItemsSource = jobList;
                var attachTypeList = await _api.SelectAllAttachmentTypeAsync(Settings.Company_ID, "teacher");
                var phoneTypeList = await _api.SelectAllPhoneTypeAsync(Settings.Company_ID);
                var provinceList = await _api.SelectAllProvinceAsync();
                ProvincePicker.ItemsSource = provinceList;
                var _api1 = new Services.ApiCustomer();
                // Settings.Customer_ID is parsed as a long, and a non-numeric value throws into
                // the catch. A null customer leaves every entry and picker empty.
                var customer = await _api1.SelectCustomerAsync(long.Parse(Settings.Customer_ID), Settings.AccessToken);
                // Reused for every FindIndex below. A result of -1 means no match, which leaves
                // that picker without a selection.
                var index = -1;
                if (customer != null)
                {
                    entFName.Text = customer.Customer_FName;
                    entLName.Text = customer.Customer_LName;
                    entNCode.Text = customer.Customer_NCode;
                    entShsh.Text = customer.Customer_Shsh;
                    entSerial.Text = customer.Customer_SerialSh;
                    entFatherName.Text = customer.Customer_Father;
                    entBLocation.Text = customer.Customer_BirthLocation;
                    entExportFrom.Text = customer.Customer_ExportFrom;
                    entLFName.Text = customer.Customer_LFName;
                    entLLName.Text = customer.Customer_LLName;
                    entLLName.Text = customer.Customer_LLName;
                    entAddress.Text = customer.Customer_Address;
                    entEmail.Text = customer.Customer_Email;
                    entDescription.Text = customer.Customer_Description;
                    entPostalCode.Text = customer.Customer_PostalCode;
                    entBirthday.Text = customer.Customer_BirthDay.HasValue ?
                        GlobalFunctions.PersianDate(customer.Customer_BirthDay.Value)
                        : "";
                    Birthday = customer.Customer_BirthDay;
                    entMarDate.Text = customer.Customer_MarriageDate.HasValue ?
                        GlobalFunctions.PersianDate(customer.Customer_MarriageDate.Value)
                        : "";
                    MariageDate = customer.Customer_MarriageDate;
                    entUniversity.Text = customer.Customer_University;
                    entDiplomaYear.Text = customer.Customer_DiplomaYear;
                    entAverage.Text = customer.Customer_Average;
                    entJobPlaceName.Text = customer.Customer_JobPlaceName;
                    entJobPlaceType.Text = customer.Customer_JobPlaceType;
                    entJobUnit.Text = customer.Customer_JobUnit;
                    entJobDeanery.Text = customer.Customer_JobDeanery;
                    entJobHistory.Text = customer.Customer_JobHistory;
                    entJobEmail.Text = customer.Customer_JobEmail;
                    entJobPhone.Text = customer.Customer_JobPhone;
                    entJobAddress.Text = customer.Customer_JobAddress;
                    entAccountNo.Text = customer.Customer_AccountNo;
                    entBank.Text = customer.Customer_Bank;
                    entCardNo.Text = customer.Customer_CardNo;
                    entSheba.Text = customer.Customer_Sheba;
                    entChildCount.Text = customer.Customer_Children.ToString();
                    entInsCode.Text = customer.Customer_InsuranceNo;
                    entWebDesc.Text = customer.Customer_WebSiteDesc;
                    Customer_WebSiteLDesc = customer.Customer_WebSiteLDesc;
                    Customer_WebSitePic = customer.Customer_WebSitePic;
                    Customer_Active = customer.Customer_Active;
                    Customer_Barcode = customer.Customer_Barcode;
                    Customer_CompanyType = customer.Customer_CompanyType;
                    Customer_IsTeacher = customer.Customer_IsTeacher;
                    Customer_IsCompany = customer.Customer_IsCompany;
                    Customer_UserID = customer.Customer_UserID;
                    Customer_Picture = customer.Customer_Picture;

                    // The city list depends on the province, so it is fetched only after the
                    // customer's province is found in provinceList. With no province, CityPicker
                    // gets no items here.
                    if (customer.Customer_Province_Ref.HasValue)
                    {
                        // Compares with the nullable reference. For example, Customer_Province_Ref
                        // 5 selects the item whose Province_ID is 5.
                        index = provinceList.FindIndex(x => x.Province_ID == customer.Customer_Province_Ref);
                        if (index > -1)
                        {
                            ProvincePicker.SelectedItem = provinceList[index];
                            var citiesList = await _api.SelectAllCityAsync(provinceList[index].Province_ID.ToString());
                            CityPicker.ItemsSource = citiesList;
                            if (customer.Customer_City_Ref.HasValue)
                            {
                                index = citiesList.FindIndex(x => x.City_ID == customer.Customer_City_Ref);
                                if (index > -1)
                                {
                                    CityPicker.SelectedItem = citiesList[index];
                                }
                            }
                        }
                    }
                    // The remaining pickers are matched even when the customer's reference has no
                    // value; FindIndex then returns -1 unless some item compares equal.
                    index = countriesList.FindIndex(x => x.Country_ID == customer.Customer_Country_Ref);
                    if (index > -1)
                    {
                        CountryPicker.SelectedItem = countriesList[index];
                    }
                    // The static lists use the same match by ID. For example, a stored marriage
                    // type of 2 selects the third entry.
                    index = MarriageTypeList.FindIndex(x => x.ID == customer.Customer_MarriageType);
                    if (index > -1)
                    {
                        MarriageTypePicker.SelectedItem = MarriageTypeList[index];
                    }
                    index = SexList.FindIndex(x => x.ID == customer.Customer_Sex);
                    if (index > -1)
                    {
                        SexPicker.SelectedItem = SexList[index];
                    }

                    index = religionList.FindIndex(x => x.Religion_ID == customer.Customer_Religion_Ref);
                    if (index > -1)
                    {
                        ReligionPicker.SelectedItem = religionList[index];
                    }
                    index = EducationStatusList.FindIndex(x => x.ID == customer.Customer_Education_Status);
                    if (index > -1)
                    {
                        EducationStatusPicker.SelectedItem = EducationStatusList[index];
                    }
                    index = diplomaList.FindIndex(x => x.Diploma_ID == customer.Customer_Diploma_Ref);
                    if (index > -1)
                    {
                        DiplomaPicker.SelectedItem = diplomaList[index];
                    }
                    index = educationList.FindIndex(x => x.Education_ID == customer.Customer_Education_Ref);
                    if (index > -1)
                    {
                        EducationPicker.SelectedItem = educationList[index];
                    }
                    index = jobList.FindIndex(x => x.Job_ID == customer.Customer_Job_Ref);
                    if (index > -1)
                    {
                        JobPicker.SelectedItem = jobList[index];
                    }
                    // The three lists load only when a customer record came back. The overlay is
                    // hidden afterwards in both cases.
                    PhonesListView.ItemsSource = await _api1.SelectAllCustomerPhoneAsync(Settings.Customer_ID, Settings.AccessToken);
                    attachList = await _api1.SelectAllCustomerAttachmentAsync(Settings.Customer_ID, Settings.AccessToken);
                    AttachmentListView.ItemsSource = attachList;
                    HistoryListView.ItemsSource = await _api1.SelectAllEducationHistoryAsync(Settings.Customer_ID, Settings.AccessToken);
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
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Builds the three fixed lists, each with IDs 0, 1 and 2, and binds them to their pickers.
        /// GetProfileInfo selects from these lists by ID, and the save reads back the ID of the
        /// selected entry.
        /// </summary>
        private void InitStaticPickers()
        {
            MarriageTypeList = new List<Model.StaticPickerModel>();
            MarriageTypeList.Add(new Model.StaticPickerModel
            {
                ID = 0,
                Name = "نامشخص"
            });
            MarriageTypeList.Add(new Model.StaticPickerModel
            {
                ID = 1,
                Name = "متاهل"
            });
            MarriageTypeList.Add(new Model.StaticPickerModel
            {
                ID = 2,
                Name = "مجرد"
            });
            MarriageTypePicker.ItemsSource = MarriageTypeList;
            SexList = new List<Model.StaticPickerModel>();
            SexList.Add(new Model.StaticPickerModel
            {
                ID = 0,
                Name = "نامشخص"
            });
            SexList.Add(new Model.StaticPickerModel
            {
                ID = 1,
                Name = "مرد"
            });
            SexList.Add(new Model.StaticPickerModel
            {
                ID = 2,
                Name = "زن"
            });
            SexPicker.ItemsSource = SexList;
            EducationStatusList = new List<Model.StaticPickerModel>();
            EducationStatusList.Add(new Model.StaticPickerModel
            {
                ID = 0,
                Name = "نامشخص"
            });
            EducationStatusList.Add(new Model.StaticPickerModel
            {
                ID = 1,
                Name = "در حال تحصیل"
            });
            EducationStatusList.Add(new Model.StaticPickerModel
            {
                ID = 2,
                Name = "فارغ التحصیل"
            });
            EducationStatusPicker.ItemsSource = EducationStatusList;
        }

        #endregion

        #region PhoneList
        //List Phone Manage
        private async void btnAllPhone_Clicked(object sender, EventArgs e)
        {
            // ID 0 opens the dialog for a new phone. The list is reloaded only when Show returns
            // true.
            var _managePhones = new Solmedex.Views.ManagePhones(0);
            if (await _managePhones.Show())
            {
                await GetPhones();
            }
        }

        //Edit Phone
        private async void btnEditPhone_Clicked(object sender, EventArgs e)
        {
            // The button's CommandParameter carries the phone's ID, parsed as a long.
            var _managePhones = new Solmedex.Views.ManagePhones(long.Parse((sender as Button).CommandParameter.ToString()));
            if (await _managePhones.Show())
            {
                await GetPhones();
            }
        }

        //Remove Phone
        private async void btnDeletePhone_Clicked(object sender, EventArgs e)
        {
            if (await DisplayAlert("اخطار", "آیا این شماره حذف شود؟", "بله", "خیر"))
            {
                try
                {
                    var _api = new Services.ApiCustomer();
                    var Phone_ID = long.Parse((sender as Button).CommandParameter.ToString());
                    var result = await _api.DeleteCustomerPhoneAsync(Phone_ID.ToString(), Settings.AccessToken);
                    // The API answers "1" on success. Any other text is shown to the user as it
                    // is.
                    if (result == "1")
                    {
                        await GetPhones();
                    }
                    else
                    {
                        await DisplayAlert("پیام", result, "تایید");
                    }
                }
                catch (Exception ex)
                {
                    // This handler shows no loading overlay, so its catch has nothing to hide.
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

        #endregion
        #region Events

        /// <summary>
        /// Opens the date dialog for the stack that was tapped, either the birthday stack or the
        /// marriage-date stack; any other sender returns at once. A date already in the entry is
        /// converted back from Persian text to seed the dialog, and an empty entry opens the dialog
        /// with null. The chosen date goes to the matching field and is written back to the entry
        /// in Persian form.
        /// </summary>
        private async void TapDatePicker_Tapped(object sender, EventArgs e)
        {
            Entry entryDate = null;
            if (sender == stackBDate)
            {
                entryDate = entBirthday;
            }
            if (sender == stackMarDate)
            {
                entryDate = entMarDate;
            }
            if (entryDate == null)
            {
                return;
            }
            // Both null text and empty text take the else branch, which opens the dialog with no
            // starting date.
            if (entryDate.Text != "" && entryDate.Text != null)
            {
                var PersianDatePicker = new Views.MyDatePicker(GlobalFunctions.ConvertPersianDate(entryDate.Text));
                var selectedDate = await PersianDatePicker.Show();
                if (sender == stackBDate)
                {
                    Birthday = selectedDate;
                }
                if (sender == stackMarDate)
                {
                    MariageDate = selectedDate;
                }
                entryDate.Text = GlobalFunctions.PersianDate(selectedDate);
            }
            else
            {
                var PersianDatePicker = new Views.MyDatePicker(null);
                var selectedDate = await PersianDatePicker.Show();
                if (sender == stackBDate)
                {
                    Birthday = selectedDate;
                }
                if (sender == stackMarDate)
                {
                    MariageDate = selectedDate;
                }
                entryDate.Text = GlobalFunctions.PersianDate(selectedDate);
            }
        }

        /// <summary>
        /// Clears both the stored birthday and its entry, so the save sends null.
        /// </summary>
        private void btnClearBirthday_Clicked(object sender, EventArgs e)
        {
            Birthday = null;
            entBirthday.Text = "";
        }
        /// <summary>
        /// Clears the marriage date the same way btnClearBirthday_Clicked clears the birthday.
        /// </summary>
        private void Handle_Clicked(object sender, EventArgs e)
        {
            MariageDate = null;
            entMarDate.Text = "";
        }
        /// <summary>
        /// Reloads the cities for the newly chosen province and preselects the first one, replacing
        /// any city from the previous province. An empty city list leaves no selection.
        /// </summary>
        private async void ProvincePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ProvincePicker.SelectedItem != null)
            {
                try
                {
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                    var _api = new Services.ApiBase();
                    var selectedProvince = (ProvincePicker.SelectedItem as Model.Tables.Pub_Province).Province_ID.ToString();
                    var citiesList = await _api.SelectAllCityAsync(selectedProvince);
                    CityPicker.ItemsSource = citiesList;
                    if (citiesList.Count > 0)
                    {
                        CityPicker.SelectedIndex = 0;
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
                        DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است");
                    }
                }
            }
        }

        /// <summary>
        /// The password is validated only when one was typed. It must have at least 6 characters
        /// and match the confirmation; for example, "abc12" is rejected, and "abc123" with an equal
        /// confirmation passes.
        /// </summary>
        private async void btnSave_clicked(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(entPassword.Text))
            {
                if (entPassword.Text.Length < 6)
                {
                    await DisplayAlert("خطا", "طول رمز باید بیشتر از ۵ حرف باشد", "تایید");
                    return;
                }
                if (entPassword.Text != entPasswordConfirm.Text)
                {
                    await DisplayAlert("خطا", "رمز جدید و تکرار آن باید برابر باشند", "تایید");
                    return;
                }
            }
            if (await DisplayAlert("اخطار", "آیا اطلاعات ذخیره شود؟", "بله", "خیر"))
            {
                try
                {
                    // The child count and insurance code pass through
                    // GlobalFunctions.PersianArabicNumberToEnglish first. An empty child-count
                    // result becomes 0, and a value above 255 makes byte.Parse throw into the
                    // catch.
                    var childCountValue = GlobalFunctions.PersianArabicNumberToEnglish(entChildCount.Text);
                    var insCode = GlobalFunctions.PersianArabicNumberToEnglish(entInsCode.Text);
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                    // The record is built entirely from the form and the stored properties, so any
                    // member not set here is sent with its default value.
                    var customer = new Model.Tables.Pub_Customer
                    {
                        Customer_Password = entPassword.Text != "" ? entPassword.Text : Customer_Password,
                        Customer_ID = long.Parse(Settings.Customer_ID),
                        Customer_Company_Ref = long.Parse(Settings.Company_ID),
                        Customer_Active = Customer_Active,
                        Customer_Barcode = Customer_Barcode,
                        Customer_CompanyType = Customer_CompanyType,
                        Customer_IsTeacher = Customer_IsTeacher,
                        Customer_IsCompany = Customer_IsCompany,
                        Customer_UserID = Customer_UserID,
                        Customer_Picture = Customer_Picture,
                        Customer_FName = entFName.Text,
                        Customer_LName = entLName.Text,
                        Customer_NCode = entNCode.Text,
                        Customer_Shsh = entShsh.Text,
                        Customer_SerialSh = entSerial.Text,
                        Customer_Father = entFatherName.Text,
                        Customer_BirthLocation = entBLocation.Text,
                        Customer_ExportFrom = entExportFrom.Text,
                        Customer_LFName = entLFName.Text,
                        Customer_LLName = entLLName.Text,
                        Customer_Address = entAddress.Text,
                        Customer_Email = entEmail.Text,
                        Customer_Description = entDescription.Text,
                        Customer_PostalCode = entPostalCode.Text,
                        Customer_BirthDay = Birthday,
                        Customer_MarriageDate = MariageDate,
                        Customer_AccountNo = entAccountNo.Text,
                        Customer_Bank = entBank.Text,
                        Customer_CardNo = entCardNo.Text,
                        Customer_Sheba = entSheba.Text,
                        Customer_Children = childCountValue != "" ? byte.Parse(childCountValue) : (byte)0,
                        Customer_InsuranceNo = insCode,
                        Customer_University = entUniversity.Text,
                        Customer_DiplomaYear = entDiplomaYear.Text,
                        Customer_Average = entAverage.Text,
                        Customer_JobPlaceName = entJobPlaceName.Text,
                        Customer_JobPlaceType = entJobPlaceType.Text,
                        Customer_JobUnit = entJobUnit.Text,
                        Customer_JobDeanery = entJobDeanery.Text,
                        Customer_JobHistory = entJobHistory.Text,
                        Customer_JobEmail = entJobEmail.Text,
                        Customer_JobPhone = entJobPhone.Text,
                        Customer_JobAddress = entJobAddress.Text,
                        Customer_WebSiteDesc = entWebDesc.Text,
                        Customer_WebSiteLDesc = Customer_WebSiteLDesc,
                        Customer_WebSitePic = Customer_WebSitePic,
                    };
                    // Reference fields are set only for pickers that have a selection. Without
                    // one, the field keeps the new object's default.
                    if (CountryPicker.SelectedItem != null)
                    {
                        customer.Customer_Country_Ref = (CountryPicker.SelectedItem as Model.Tables.Pub_Country).Country_ID;
                    }
                    if (ReligionPicker.SelectedItem != null)
                    {
                        customer.Customer_Religion_Ref = (ReligionPicker.SelectedItem as Model.Tables.Pub_Religion).Religion_ID;
                    }
                    if (ProvincePicker.SelectedItem != null)
                    {
                        customer.Customer_Province_Ref = (ProvincePicker.SelectedItem as Model.Tables.Pub_Province).Province_ID;
                    }
                    if (CityPicker.SelectedItem != null)
                    {
                        customer.Customer_City_Ref = (CityPicker.SelectedItem as Model.Tables.Pub_City).City_ID;
                    }
                    if (MarriageTypePicker.SelectedItem != null)
                    {
                        customer.Customer_MarriageType = (MarriageTypePicker.SelectedItem as Model.StaticPickerModel).ID;
                    }
                    if (SexPicker.SelectedItem != null)
                    {
                        customer.Customer_Sex = (SexPicker.SelectedItem as Model.StaticPickerModel).ID;
                    }
                    if (EducationStatusPicker.SelectedItem != null)
                    {
                        customer.Customer_Education_Status = (EducationStatusPicker.SelectedItem as Model.StaticPickerModel).ID;
                    }
                    if (DiplomaPicker.SelectedItem != null)
                    {
                        customer.Customer_Diploma_Ref = (DiplomaPicker.SelectedItem as Model.Tables.Pub_Diploma).Diploma_ID;
                    }
                    if (EducationPicker.SelectedItem != null)
                    {
                        customer.Customer_Education_Ref = (EducationPicker.SelectedItem as Model.Tables.Pub_Education).Education_ID;
                    }
                    if (JobPicker.SelectedItem != null)
                    {
                        customer.Customer_Job_Ref = (JobPicker.SelectedItem as Model.Tables.Pub_Job).Job_ID;
                    }
                    var _api = new Services.ApiCustomer();
                    // The server's reply text is shown as it is, whether it reports success or an
                    // error.
                    var _customerResult = await _api.UpdateCustomerAsync(Settings.Customer_ID, Settings.Branch_ID, customer, Settings.AccessToken);
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    await DisplayAlert("پیام", _customerResult, "تایید");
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
                        DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
                    }
                }
            }
        }
        #endregion
        #region HistoryEvent
        //Add EduHistory
        private async void btnAddHistory_Clicked(object sender, EventArgs e)
        {
            // ID 0 opens the dialog for a new history entry. The list is refreshed only when Show
            // returns true.
            var _manageHistory = new Solmedex.Views.ManageEduHistory(0);
            if (await _manageHistory.Show())
            {
                await GetHistory();
            }
        }

        //Edit EduHistory
        private async void btnEditHistory_Clicked(object sender, EventArgs e)
        {
            // The button's CommandParameter carries the history entry's ID, parsed as a long.
            var _manageHistory = new Solmedex.Views.ManageEduHistory(long.Parse((sender as Button).CommandParameter.ToString()));
            if (await _manageHistory.Show())
            {
                await GetHistory();
            }
        }

        //Remove EduHistory
        private async void btnDeleteHistory_Clicked(object sender, EventArgs e)
        {
            if (await DisplayAlert("اخطار", "آیا این سابقه حذف شود؟", "بله", "خیر"))
            {
                try
                {
                    var _api = new Services.ApiCustomer();
                    var EduHistory_ID = long.Parse((sender as Button).CommandParameter.ToString());
                    var result = await _api.DeleteEducationHistoryAsync(EduHistory_ID.ToString(), Settings.AccessToken);
                    // As with phones, "1" means deleted. Any other reply is shown to the user.
                    if (result == "1")
                    {
                        await GetHistory();
                    }
                    else
                    {
                        await DisplayAlert("پیام", result, "تایید");
                    }
                }
                catch (Exception ex)
                {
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
        #endregion

        #region AttachEvents

        /// <summary>
        /// Downloads the attachment named by the button's CommandParameter from Settings.Web_URL
        /// plus "/Files/" plus that name, and shows progress in the lblPercent label beside the
        /// button. The method is not async: it starts the download and returns, and progress then
        /// arrives through PropertyChanged on the download's file object.
        /// </summary>
        private void BtnDownload_clicked(object sender, EventArgs e)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                return;
            }
            try
            {
                var fileName = (sender as Button).CommandParameter.ToString();
                // The label is looked up inside the button's parent StackLayout, so progress
                // appears on the row that was tapped.
                var lblPercent = ((sender as Button).Parent as StackLayout).FindByName<Label>("lblPercent");
                // An empty file name does nothing.
                if (fileName != "")
                {
                    var downloader = new Helpers.Downloader(Settings.Web_URL + "/Files/" + fileName);
                    // This handler can run off the UI thread, so every label change is posted to
                    // the main thread.
                    downloader.File.PropertyChanged += (sender1, e1) =>
                    {
                        if (e1.PropertyName == nameof(downloader.File.Status))
                        {
                            switch (((Plugin.DownloadManager.Abstractions.IDownloadFile)sender1).Status)
                            {
                                case Plugin.DownloadManager.Abstractions.DownloadFileStatus.COMPLETED:
                                    Device.BeginInvokeOnMainThread(() => { lblPercent.IsVisible = false; });
                                    // Sends the message the constructor subscribed to, which shows
                                    // the completion alert.
                                    MessagingCenter.Send(this, "DownloadFinished");
                                    break;
                                case Plugin.DownloadManager.Abstractions.DownloadFileStatus.CANCELED:
                                case Plugin.DownloadManager.Abstractions.DownloadFileStatus.FAILED:
                                    Device.BeginInvokeOnMainThread(() => { lblPercent.IsVisible = false; });
                                    break;
                                case Plugin.DownloadManager.Abstractions.DownloadFileStatus.INITIALIZED:
                                case Plugin.DownloadManager.Abstractions.DownloadFileStatus.PAUSED:
                                case Plugin.DownloadManager.Abstractions.DownloadFileStatus.PENDING:
                                case Plugin.DownloadManager.Abstractions.DownloadFileStatus.RUNNING:
                                    Device.BeginInvokeOnMainThread(() => { lblPercent.IsVisible = true; });
                                    break;
                            }
                        }
                        if (e1.PropertyName == nameof(downloader.File.TotalBytesWritten) ||
                        e1.PropertyName == nameof(downloader.File.TotalBytesExpected))
                        {
                            float totalBytes = ((Plugin.DownloadManager.Abstractions.IDownloadFile)sender1).TotalBytesExpected;
                            float totalBytesWritten = ((Plugin.DownloadManager.Abstractions.IDownloadFile)sender1).TotalBytesWritten;
                            // The percentage is skipped until the expected size is known, which
                            // avoids dividing by zero. For example, 512 of 2048 bytes gives
                            // Math.Round(25.0) = 25, and the label reads (25%).
                            if (totalBytes > 0)
                            {
                                double result = Math.Round((totalBytesWritten / totalBytes) * 100);
                                Device.BeginInvokeOnMainThread(() => { lblPercent.Text = "(" + result + "%)"; });
                            }
                        }
                    };

                    downloader.StartDownloading(true);
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
            }
        }

        /// <summary>
        /// PhotoUploader receives the current list and the "teacher" tag, the same tag
        /// GetProfileInfo uses for attachment types. The list is reloaded only when Show returns
        /// true.
        /// </summary>
        private async void btnAddAttachment_Clicked(object sender, EventArgs e)
        {
            var _view = new Solmedex.Views.PhotoUploader()
            {
                AttachmentList = attachList,
                For = "teacher"
            };
            if (await _view.Show())
            {
                await GetAttachments();
            }
        }
        /// <summary>
        /// Reloads the attachments and replaces attachList, so the next upload dialog receives the
        /// fresh list.
        /// </summary>
        private async Task GetAttachments()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                var _api = new Services.ApiCustomer();
                attachList = await _api.SelectAllCustomerAttachmentAsync(Settings.Customer_ID, Settings.AccessToken);
                AttachmentListView.ItemsSource = attachList;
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
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
                }
            }
        }
        #endregion
    }
}
