/*
 * Lets a student view and edit their own profile across the tabs of this page: personal fields,
 * phones, education history and attachments. On the first appearance GetProfileInfo loads every
 * lookup list into its picker and then the customer record. It fills the entries, preselects each
 * picker by id and loads the three related lists. btnSave_clicked builds a new Pub_Customer from
 * the entries, the two date fields, the selected pickers and the hidden properties copied at load
 * time, and sends it in one update. Phones, history and attachments are edited on separate pages,
 * and the matching list is reloaded only when their Show call returns true. Attachment files
 * download with a percentage label shown inside their row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;
using Solmedex.Helpers;
using Solmedex.Model;
using Solmedex.Model.Tables;
using Solmedex.Model.Views;
using Solmedex.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Solmedex.Student
{
    public partial class EditProfile : TabbedPage
    {
        /// <summary>
        /// These properties hold customer values that have no input on this page. All but
        /// Customer_Password are copied from the loaded record in GetProfileInfo and written back
        /// by btnSave_clicked, so the update carries them unchanged.
        /// </summary>
        public string Customer_Picture { get; set; }
        public string Customer_Barcode { get; set; }
        public string Customer_Bank { get; set; }
        public string Customer_AccountNo { get; set; }
        public string Customer_CardNo { get; set; }
        public string Customer_Sheba { get; set; }
        public Byte Customer_CompanyType { get; set; }
        /// <summary>
        /// btnSave_clicked sends this value as the password only when the new-password entry is
        /// left empty.
        /// </summary>
        public string Customer_Password { get; set; }
        public Boolean Customer_IsCompany { get; set; }
        public Boolean Customer_IsTeacher { get; set; }
        public Boolean Customer_Active { get; set; }
        public Guid Customer_UserID { get; set; }
        string Customer_WebSiteDesc { get; set; }
        string Customer_WebSiteLDesc { get; set; }
        string Customer_WebSitePic { get; set; }

        /// <summary>
        /// These fields hold the dates behind the Persian-formatted birthday and marriage entries.
        /// Saving sends these fields, not the entry text, and null clears the date.
        /// </summary>
        private DateTime? Birthday;
        private DateTime? MariageDate;

        /// <summary>
        /// Fixed choices built by InitStaticPickers; each ID is the code stored on the customer
        /// record.
        /// </summary>
        private List<StaticPickerModel> MarriageTypeList;
        private List<StaticPickerModel> SexList;
        private List<StaticPickerModel> EducationStatusList;

        /// <summary>
        /// The latest attachment list, kept so btnAddAttachment can hand it to the uploader page.
        /// </summary>
        List<CustomerAttachment> attachList;
        /// <summary>
        /// Limits the full profile load to the first appearance, so returning from the phone,
        /// history, date or upload pages does not overwrite unsaved edits.
        /// </summary>
        bool _firstAppearance = true;
        public EditProfile()
        {
            InitializeComponent();
            // Runs before any data load so that GetProfileInfo can match the customer's codes
            // against these lists.
            InitStaticPickers();

            // On Android the tab bar is moved to the bottom of the screen.
            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.TabbedPage.SetToolbarPlacement(On<Xamarin.Forms.PlatformConfiguration.Android>(), Xamarin.Forms.PlatformConfiguration.AndroidSpecific.ToolbarPlacement.Bottom);
            // Receives the DownloadFinished message sent by BtnDownload_clicked when a download
            // completes, and shows the alert on the main thread because the download callback may
            // not run there.
            MessagingCenter.Subscribe<EditProfile>(this, "DownloadFinished", (sender) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    DisplayAlert("پیام", "دانلود انجام شد", "تایید");
                });
            });

            // For the three lists, a row tap only clears the selection; editing and deleting go
            // through the buttons inside the rows.
            HistoryListView.ItemTapped += (sender, e) =>
            {
                if (e.Item == null) return;
                var listView = sender as ListView;
                if (listView != null) listView.SelectedItem = null;
            };
            PhonesListView.ItemTapped += (sender, e) =>
            {
                if (e.Item == null) return;
                var listView = sender as ListView;
                if (listView != null) listView.SelectedItem = null;
            };
            AttachmentListView.ItemTapped += (sender, e) =>
            {
                if (e.Item == null) return;
                var listView = sender as ListView;
                if (listView != null) listView.SelectedItem = null;
            };
        }
        private void TabbedPage_CurrentPageChanged(object sender, EventArgs e)
        {
            // The page title follows whichever tab is selected.
            Title = CurrentPage.Title;
        }
        /// <summary>
        /// On the first appearance base.OnAppearing runs only after the profile load finishes,
        /// because it comes after the await.
        /// </summary>
        protected override async void OnAppearing()
        {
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

        private void OnFileDownloaded(object sender, DownloadEventArgs e)
        {
            // Reports the outcome based on DownloadEventArgs.FileSaved, one alert for a saved file
            // and another for a failure.
            if (e.FileSaved)
            {
                DisplayAlert("پیام", "فایل با موفقیت ذخیره شد", "تایید");
            }
            else
            {
                DisplayAlert("پیام", "خطایی در ذخیره سازی فایل رخ داد", "تایید");
            }
        }
        /// <summary>
        /// Reloads only the phone list after a phone is added, edited or deleted. Unlike the other
        /// student pages, its error toast appends the exception message.
        /// </summary>
        async Task GetPhones()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                var _apiCustomer = new ApiCustomer();
                var customerPhoneList = await _apiCustomer.SelectAllCustomerPhoneAsync(Settings.Customer_ID, Settings.AccessToken);
                // Replacing ItemsSource redraws the whole list with the server's current phones.
                PhonesListView.ItemsSource = customerPhoneList;
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception x)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                if (x.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                {
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + x.Message);
                }
            }
        }
        /// <summary>
        /// Reloads the education history list with the same pattern as GetPhones.
        /// </summary>
        async Task GetHistory()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                var _apiCustomer = new ApiCustomer();
                var customerHistoryList = await _apiCustomer.SelectAllEducationHistoryAsync(Settings.Customer_ID, Settings.AccessToken);
                HistoryListView.ItemsSource = customerHistoryList;
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception x)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                if (x.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                {
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + x.Message);
                }
            }
        }
        /// <summary>
        /// Reloads the attachments with the same pattern; attachList is replaced so the next upload
        /// page receives the fresh list.
        /// </summary>
        async Task GetAttachments()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                var _apiCustomer = new ApiCustomer();
                attachList = await _apiCustomer.SelectAllCustomerAttachmentAsync(Settings.Customer_ID, Settings.AccessToken);

                AttachmentListView.ItemsSource = attachList;
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception x)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                if (x.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                {
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + x.Message);
                }
            }
        }
        async Task GetProfileInfo()
        {
            try
            {
                // Holds the result of each FindIndex below; -1 means no match and leaves that
                // picker unselected.
                int index = -1;

                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                var _apiStudent = new ApiStudent();
                var _apiBase = new ApiBase();
                // Lookup lists load one after another and are bound before the customer is
                // fetched, so SelectedItem can later be set to an element of the very list each
                // picker shows. Company-scoped lists use Settings.Company_ID.
                var countriesList = await _apiBase.SelectAllCountryAsync();
                CountryPicker.ItemsSource = countriesList;
                var diplomaList = await _apiBase.SelectAllDiplomaAsync(Settings.Company_ID);
                DiplomaPicker.ItemsSource = diplomaList;
                var religionList = await _apiBase.SelectAllReligionAsync(Settings.Company_ID);
                ReligionPicker.ItemsSource = religionList;
                var educationList = await _apiBase.SelectAllEducationAsync(Settings.Company_ID);
                EducationPicker.ItemsSource = educationList;
                var jobList = await _apiBase.SelectAllJobAsync(Settings.Company_ID);
                JobPicker.ItemsSource = jobList;
                var attachmentTypeList = await _apiBase.SelectAllAttachmentTypeAsync(Settings.Company_ID, "student");
                var phoneTypeList = await _apiBase.SelectAllPhoneTypeAsync(Settings.Company_ID);
                var provinceList = await _apiBase.SelectAllProvinceAsync();
                ProvincePicker.ItemsSource = provinceList;

                var _apiCustomer = new ApiCustomer();

                // Settings.Customer_ID is parsed as a long here; a non-numeric value throws and
                // ends in the generic error branch.
                var customer = await _apiCustomer.SelectCustomerAsync(long.Parse(Settings.Customer_ID), Settings.AccessToken);
                // A null customer leaves the form and the three related lists empty and only hides
                // the overlay.
                if (customer != null)
                {
                    // Entries are filled straight from the record; a null field leaves its entry
                    // empty.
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
                    // Dates are shown in Persian form, while the raw DateTime is kept in Birthday
                    // and MariageDate for saving.
                    entBirthday.Text = customer.Customer_BirthDay == null ? "" : GlobalFunctions.PersianDate(customer.Customer_BirthDay.Value);
                    this.Birthday = customer.Customer_BirthDay;
                    entMarDate.Text = customer.Customer_MarriageDate == null ? "" : GlobalFunctions.PersianDate(customer.Customer_MarriageDate.Value);
                    this.MariageDate = customer.Customer_MarriageDate;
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

                    // Values with no input on the page are stored in the hidden properties so
                    // btnSave_clicked can send them back.
                    Customer_AccountNo = customer.Customer_AccountNo;
                    Customer_Active = customer.Customer_Active;
                    Customer_Bank = customer.Customer_Bank;
                    Customer_Barcode = customer.Customer_Barcode;
                    Customer_CardNo = customer.Customer_CardNo;
                    Customer_CompanyType = customer.Customer_CompanyType;
                    Customer_IsTeacher = customer.Customer_IsTeacher;
                    Customer_IsCompany = customer.Customer_IsCompany;
                    Customer_UserID = customer.Customer_UserID;
                    Customer_Picture = customer.Customer_Picture;
                    Customer_Sheba = customer.Customer_Sheba;

                    Customer_WebSiteDesc = customer.Customer_WebSiteDesc;
                    Customer_WebSiteLDesc = customer.Customer_WebSiteLDesc;
                    Customer_WebSitePic = customer.Customer_WebSitePic;

                    // City choices depend on the province, so cities are fetched for the saved
                    // province, and the city is searched only when that province was found. For
                    // example, a province ref of 8 found at index 3 selects provinceList[3] and
                    // loads the cities of province 8.
                    if (customer.Customer_Province_Ref.HasValue)
                    {
                        index = provinceList.FindIndex(x => x.Province_ID == customer.Customer_Province_Ref);
                        if (index > -1)
                        {
                            ProvincePicker.SelectedItem = provinceList[index];
                            var cityList = await _apiBase.SelectAllCityAsync(provinceList[index].Province_ID.ToString());
                            CityPicker.ItemsSource = cityList;
                            if (customer.Customer_City_Ref.HasValue)
                            {
                                index = cityList.FindIndex(x => x.City_ID == customer.Customer_City_Ref);
                                if (index > -1)
                                {
                                    CityPicker.SelectedItem = cityList[index];
                                }
                            }
                        }
                    }
                    // Country, religion, diploma, education and job are matched by their id fields
                    // against the lists loaded above.
                    index = countriesList.FindIndex(x => x.Country_ID == customer.Customer_Country_Ref);
                    if (index > -1)
                    {
                        CountryPicker.SelectedItem = countriesList[index];
                    }
                    index = MarriageTypeList.FindIndex(x => x.ID == customer.Customer_MarriageType);
                    if (index > -1)
                    {
                        MarriageTypePicker.SelectedItem = MarriageTypeList[index];
                    }
                    // The static pickers match by ID, so a Customer_Sex of 2 gives FindIndex 2 and
                    // selects the third entry of SexList.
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
                    // The phone, attachment and history lists are fetched here only when the
                    // customer record was found.
                    var customerPhoneList = await _apiCustomer.SelectAllCustomerPhoneAsync(Settings.Customer_ID, Settings.AccessToken);
                    PhonesListView.ItemsSource = customerPhoneList;
                    attachList = await _apiCustomer.SelectAllCustomerAttachmentAsync(Settings.Customer_ID, Settings.AccessToken);
                    AttachmentListView.ItemsSource = attachList;
                    var customerHistoryList = await _apiCustomer.SelectAllEducationHistoryAsync(Settings.Customer_ID, Settings.AccessToken);
                    HistoryListView.ItemsSource = customerHistoryList;
                }
                DependencyService.Get<ILodingPageService>().HideLoadingPage();

            }
            catch (Exception x)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                if (x.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                {
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + x.Message);
                }
            }
        }
        /// <summary>
        /// Each list holds IDs 0 to 2 in order, so an ID equals its position; the names are the
        /// labels the picker shows.
        /// </summary>
        void InitStaticPickers()
        {
            MarriageTypeList = new List<StaticPickerModel>();
            MarriageTypeList.Add(new StaticPickerModel() { ID = 0, Name = "نامشخص" });
            MarriageTypeList.Add(new StaticPickerModel() { ID = 1, Name = "متاهل" });
            MarriageTypeList.Add(new StaticPickerModel() { ID = 2, Name = "مجرد" });
            MarriageTypePicker.ItemsSource = MarriageTypeList;

            SexList = new List<StaticPickerModel>();
            SexList.Add(new StaticPickerModel() { ID = 0, Name = "نامشخص" });
            SexList.Add(new StaticPickerModel() { ID = 1, Name = "مرد" });
            SexList.Add(new StaticPickerModel() { ID = 2, Name = "زن" });
            SexPicker.ItemsSource = SexList;

            EducationStatusList = new List<StaticPickerModel>();
            EducationStatusList.Add(new StaticPickerModel() { ID = 0, Name = "نامشخص" });
            EducationStatusList.Add(new StaticPickerModel() { ID = 1, Name = "در حال تحصیل" });
            EducationStatusList.Add(new StaticPickerModel() { ID = 2, Name = "فارغ التحصیل" });
            EducationStatusPicker.ItemsSource = EducationStatusList;
        }

        private async void btnAllPhone_Clicked(object sender, EventArgs e)
        {
            // Id 0 opens ManagePhones for a new number; the phone list is reloaded only when Show
            // returns true, otherwise it is left as is.
            var page = new Views.ManagePhones(0);
            if (await page.Show())
            {
                await GetPhones();
            }
        }
        private async void btnEditPhone_Clicked(object sender, EventArgs e)
        {
            // The button's CommandParameter carries the phone id, converted through its string
            // form to a long.
            var page = new Views.ManagePhones(Convert.ToInt64(((sender as Button).CommandParameter).ToString()));
            if (await page.Show())
            {
                await GetPhones();
            }
        }
        private async void btnDeletePhone_Clicked(object sender, EventArgs e)
        {
            // Nothing is deleted unless the user answers Yes.
            var result = await DisplayAlert("اخطار", "آیا این شماره حذف شود؟", "بله", "خیر");
            if (result == false)
                return;

            try
            {
                var _apiCustomer = new ApiCustomer();
                var customerPhoneId = Convert.ToInt64(((sender as Button).CommandParameter).ToString());
                // The delete endpoint answers with a string: "1" means success and reloads the
                // list, and any other reply is shown to the user as the message. No loading
                // overlay is used here.
                var deleteResult = await _apiCustomer.DeleteCustomerPhoneAsync(customerPhoneId.ToString(), Settings.AccessToken);
                if (deleteResult == "1")
                {
                    await GetPhones();
                }
                else
                {
                    await DisplayAlert("پیام", deleteResult, "تایید");
                }
            }
            catch (Exception x)
            {
                if (x.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                {
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + x.Message);
                }
            }
        }

        private async void TapDatePicker_Tapped(object sender, EventArgs e)
        {
            // The tapped stack decides which entry and which date field are updated; any other
            // sender returns without opening a picker.
            Entry entryDate = null;

            if (sender == stackBDate)
                entryDate = entBirthday;

            if (sender == stackMarDate)
                entryDate = entMarDate;

            if (entryDate == null)
                return;

            // An existing date is parsed back from its Persian text to seed the picker; an empty
            // or null entry opens the picker with no initial date.
            if (entryDate.Text != "" && entryDate.Text != null)
            {
                var page = new Views.MyDatePicker(GlobalFunctions.ConvertPersianDate(entryDate.Text));
                var result = await page.Show();
                // The picker's result goes into the matching date field, and the entry shows it
                // again in Persian form.
                if (sender == stackBDate)
                    Birthday = result;

                if (sender == stackMarDate)
                    MariageDate = result;

                entryDate.Text = GlobalFunctions.PersianDate(result);
            }
            else
            {
                var page = new Views.MyDatePicker(null);
                var result = await page.Show();
                if (sender == stackBDate)
                    Birthday = result;

                if (sender == stackMarDate)
                    MariageDate = result;

                entryDate.Text = GlobalFunctions.PersianDate(result);
            }
        }

        private void btnClearBirthday_Clicked(object sender, EventArgs e)
        {
            // Clearing both the field and the text makes the next save send no birthday.
            Birthday = null;
            entBirthday.Text = "";
        }

        /// <summary>
        /// Clears the marriage date in the same way, so the next save sends none.
        /// </summary>
        private void Handle_Clicked(object sender, EventArgs e)
        {
            MariageDate = null;
            entMarDate.Text = "";
        }

        private async void ProvincePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This also fires when GetProfileInfo sets the saved province, not only when the user
            // picks one.
            if (ProvincePicker.SelectedItem != null)
            {
                try
                {
                    // Unlike the other loaders, this shows the overlay without calling
                    // InitLoadingPage first.
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                    var _apiBase = new ApiBase();
                    var provinceId = (ProvincePicker.SelectedItem as Pub_Province).Province_ID.ToString();
                    var cityList = await _apiBase.SelectAllCityAsync(provinceId);
                    CityPicker.ItemsSource = cityList;
                    // The first city of the new province is preselected; an empty list leaves
                    // CityPicker without a selection.
                    if (cityList.Count > 0)
                    {
                        CityPicker.SelectedIndex = 0;
                    }
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                }
                catch (Exception x)
                {
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    if (x.Message.Contains("401"))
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
        private async void btnSave_clicked(object sender, EventArgs e)
        {
            // Password rules apply only when a new password is typed: it needs at least 6
            // characters, so "abc12" with length 5 is rejected, and it must equal the confirmation
            // entry.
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

            // The save goes ahead only after the user confirms.
            var result = await DisplayAlert("اخطار", "آیا اطلاعات ذخیره شود؟", "بله", "خیر");
            if (result == false)
                return;
            DependencyService.Get<ILodingPageService>().ShowLoadingPage();
            // A new Pub_Customer is filled from scratch, so any picker left unselected leaves its
            // field at the Pub_Customer default.
            var customer = new Pub_Customer();
            if (!string.IsNullOrEmpty(entPassword.Text))
            {
                customer.Customer_Password = entPassword.Text;
            }
            else
            {
                customer.Customer_Password = Customer_Password;
            }
            // The customer and company ids come from Settings and are parsed as long.
            customer.Customer_ID = long.Parse(Settings.Customer_ID);
            customer.Customer_Company_Ref = long.Parse(Settings.Company_ID);
            // The hidden properties copied in GetProfileInfo are written back so the update
            // carries the values this page cannot edit.
            customer.Customer_AccountNo = Customer_AccountNo;
            customer.Customer_Active = Customer_Active;
            customer.Customer_Bank = Customer_Bank;
            customer.Customer_Barcode = Customer_Barcode;
            customer.Customer_CardNo = Customer_CardNo;
            customer.Customer_CompanyType = Customer_CompanyType;
            customer.Customer_IsTeacher = Customer_IsTeacher;
            customer.Customer_IsCompany = Customer_IsCompany;
            customer.Customer_UserID = Customer_UserID;
            customer.Customer_Picture = Customer_Picture;
            customer.Customer_Sheba = Customer_Sheba;

            customer.Customer_FName = entFName.Text;
            customer.Customer_LName = entLName.Text;
            customer.Customer_NCode = entNCode.Text;
            customer.Customer_Shsh = entShsh.Text;
            customer.Customer_SerialSh = entSerial.Text;
            customer.Customer_Father = entFatherName.Text;
            customer.Customer_BirthLocation = entBLocation.Text;
            customer.Customer_ExportFrom = entExportFrom.Text;
            customer.Customer_LFName = entLFName.Text;
            customer.Customer_LLName = entLLName.Text;
            customer.Customer_Address = entAddress.Text;
            customer.Customer_Email = entEmail.Text;
            customer.Customer_Description = entDescription.Text;
            customer.Customer_PostalCode = entPostalCode.Text;
            // Dates come from the fields set by the date picker or the clear buttons, not from the
            // entry text.
            customer.Customer_BirthDay = Birthday;
            customer.Customer_MarriageDate = MariageDate;
            customer.Customer_University = entUniversity.Text;
            customer.Customer_DiplomaYear = entDiplomaYear.Text;
            customer.Customer_Average = entAverage.Text;
            customer.Customer_JobPlaceName = entJobPlaceName.Text;
            customer.Customer_JobPlaceType = entJobPlaceType.Text;
            customer.Customer_JobUnit = entJobUnit.Text;
            customer.Customer_JobDeanery = entJobDeanery.Text;
            customer.Customer_JobHistory = entJobHistory.Text;
            customer.Customer_JobEmail = entJobEmail.Text;
            customer.Customer_JobPhone = entJobPhone.Text;
            customer.Customer_JobAddress = entJobAddress.Text;

            customer.Customer_WebSiteDesc = Customer_WebSiteDesc;
            customer.Customer_WebSiteLDesc = Customer_WebSiteLDesc;
            customer.Customer_WebSitePic = Customer_WebSitePic;
            // Each selected item is cast to its lookup type to read its id.
            if (CountryPicker.SelectedItem != null)
                customer.Customer_Country_Ref = (CountryPicker.SelectedItem as Pub_Country).Country_ID;

            if (ReligionPicker.SelectedItem != null)
                customer.Customer_Religion_Ref = (ReligionPicker.SelectedItem as Pub_Religion).Religion_ID;

            if (ProvincePicker.SelectedItem != null)
                customer.Customer_Province_Ref = (ProvincePicker.SelectedItem as Pub_Province).Province_ID;

            if (CityPicker.SelectedItem != null)
                customer.Customer_City_Ref = (CityPicker.SelectedItem as Pub_City).City_ID;

            if (MarriageTypePicker.SelectedItem != null)
                customer.Customer_MarriageType = (MarriageTypePicker.SelectedItem as StaticPickerModel).ID;

            if (SexPicker.SelectedItem != null)
                customer.Customer_Sex = (SexPicker.SelectedItem as StaticPickerModel).ID;

            if (EducationStatusPicker.SelectedItem != null)
                customer.Customer_Education_Status = (EducationStatusPicker.SelectedItem as StaticPickerModel).ID;

            if (DiplomaPicker.SelectedItem != null)
                customer.Customer_Diploma_Ref = (DiplomaPicker.SelectedItem as Pub_Diploma).Diploma_ID;

            if (EducationPicker.SelectedItem != null)
                customer.Customer_Education_Ref = (EducationPicker.SelectedItem as Pub_Education).Education_ID;

            if (JobPicker.SelectedItem != null)
                customer.Customer_Job_Ref = (JobPicker.SelectedItem as Pub_Job).Job_ID;


            try
            {
                var _apiCustomer = new ApiCustomer();
                // The update is sent with the customer and branch ids, and the server's reply
                // string is shown as-is in the alert.
                var updateResult = await _apiCustomer.UpdateCustomerAsync(Settings.Customer_ID, Settings.Branch_ID, customer, Settings.AccessToken);
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                await DisplayAlert("پیام", updateResult, "تایید");
            }
            catch (Exception x)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                if (x.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                {
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + x.Message);
                }
            }
        }

        private async void btnAddHistory_Clicked(object sender, EventArgs e)
        {
            // Id 0 opens ManageEduHistory for a new record; the history list is reloaded only when
            // Show returns true.
            var page = new Views.ManageEduHistory(0);
            if (await page.Show())
            {
                await GetHistory();
            }
        }
        private async void btnEditHistory_Clicked(object sender, EventArgs e)
        {
            // The button's CommandParameter carries the history record id, and the list is
            // reloaded when the edit page's Show returns true.
            var page = new Views.ManageEduHistory(Convert.ToInt64(((sender as Button).CommandParameter).ToString()));
            if (await page.Show())
            {
                await GetHistory();
            }
        }
        private async void btnDeleteHistory_Clicked(object sender, EventArgs e)
        {
            var result = await DisplayAlert("اخطار", "آیا این سابقه حذف شود؟", "بله", "خیر");
            if (result == false)
                return;

            try
            {
                var _apiCustomer = new ApiCustomer();
                var customerHistoryId = Convert.ToInt64(((sender as Button).CommandParameter).ToString());
                // As with phones, a reply of "1" means the record was deleted and the list is
                // reloaded; any other reply is shown as the message.
                var deleteResult = await _apiCustomer.DeleteEducationHistoryAsync(customerHistoryId.ToString(), Settings.AccessToken);
                if (deleteResult == "1")
                {
                    await GetHistory();
                }
                else
                {
                    await DisplayAlert("پیام", deleteResult, "تایید");
                }
            }
            catch (Exception x)
            {
                if (x.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                {
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + x.Message);
                }
            }
        }

        private void BtnDownload_clicked(object sender, EventArgs e)
        {
            // Without internet a short toast is shown and no download starts.
            if (Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet)
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                return;
            }
            try
            {
                // CommandParameter holds the file's relative name, which is appended to
                // Settings.Web_URL and "/Files/"; an empty name does nothing.
                var url = ((sender as Button).CommandParameter).ToString();
                // The progress label is found by name in the same StackLayout as the button, so
                // each attachment row shows its own progress.
                var lblPercent = (Label)((sender as Button).Parent as StackLayout).FindByName("lblPercent");
                if (url != "")
                {
                    var downloadFile = new Downloader(Settings.Web_URL + "/Files/" + url);
                    // Progress is driven by property changes on the download file, and every UI
                    // change is queued to the main thread.
                    downloadFile.File.PropertyChanged += (sender1, e1) =>
                    {
                        if (e1.PropertyName == "Status")
                        {
                            var status = (sender1 as IDownloadFile).Status;
                            switch (status)
                            {
                                // Any status that means the download is still alive shows the
                                // label; finishing, failing or cancelling hides it.
                                case DownloadFileStatus.INITIALIZED:
                                case DownloadFileStatus.PENDING:
                                case DownloadFileStatus.PAUSED:
                                case DownloadFileStatus.RUNNING:
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        lblPercent.IsVisible = true;
                                    });
                                    break;
                                case DownloadFileStatus.COMPLETED:
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        lblPercent.IsVisible = false;
                                    });
                                    // Completion also sends DownloadFinished, which the
                                    // subscription made in the constructor turns into an alert.
                                    MessagingCenter.Send<EditProfile>(this, "DownloadFinished");
                                    break;
                                case DownloadFileStatus.FAILED:
                                case DownloadFileStatus.CANCELED:
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        lblPercent.IsVisible = false;
                                    });
                                    break;
                                default:
                                    break;
                            }
                        }
                        // Either byte counter changing recomputes the percentage shown in the row.
                        if (e1.PropertyName == "TotalBytesWritten" || e1.PropertyName == "TotalBytesExpected")
                        {
                            var total = (sender1 as IDownloadFile).TotalBytesExpected;
                            var downloaded = (sender1 as IDownloadFile).TotalBytesWritten;
                            // The percentage is computed only when the expected size is positive,
                            // so there is no division by zero while the size is still unknown.
                            if (total > 0)
                            {
                                var percentage = Math.Round((downloaded / total * 100));
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    lblPercent.Text = "(" + percentage + "%)";
                                });
                            }
                        }
                    };
                    downloadFile.StartDownloading(true);
                }
            }
            catch (Exception x)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + x.Message);
            }
        }

        private async void btnAddAttachment_Clicked(object sender, EventArgs e)
        {
            // The uploader receives the current attachments and the "student" scope, the same
            // scope used to load attachment types in GetProfileInfo.
            var page = new Views.PhotoUploader()
            {
                AttachmentList = attachList,
                For = "student"
            };
            // The attachment list is reloaded only when Show returns true, and attachList is
            // replaced by the new list.
            if (await page.Show())
            {
                await GetAttachments();
            }
        }
    }
}
