/*
 * A popup page for adding or editing one of the customer's phone numbers. A zero id means a new
 * phone; a non-zero one loads the phone when the page appears, and saving sends the loaded record
 * back with the new type and number, so its other fields are kept. Show completes with true after a
 * successful save and with false on cancel.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Solmedex.Helpers;
using Solmedex.Model.Tables;
using Solmedex.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;

namespace Solmedex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManagePhones : PopupPage
    {
        /// <summary>
        /// 0 for a new phone; otherwise the id of the phone to load and update. The private setter
        /// means it is fixed at construction.
        /// </summary>
        public long CustomerPhone_ID { get; private set; }

        /// <summary>
        /// Starts as an empty record, so a new phone saves without a load; when editing, it is
        /// replaced by the server's copy.
        /// </summary>
        private Pub_CustomerPhoneRel phone = new Pub_CustomerPhoneRel();

        public ManagePhones(long customerPhoneId)
        {
            InitializeComponent();

            CustomerPhone_ID = customerPhoneId;
        }

        /// <summary>
        /// Runs on every appearance, so the phone types, and the phone itself when editing, are
        /// fetched each time the popup shows.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                await getPhone();
            }
            else
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
            }
        }

        private async Task getPhone()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                // Called with the company id only; the list fills the picker before any phone is
                // loaded, so the phone's type can be matched against it.
                var phoneTypeList = await new ApiBase().SelectAllPhoneTypeAsync(Settings.Company_ID);
                pickerPhoneType.ItemsSource = phoneTypeList;
                // For a new phone the method stops here, leaving the number empty and no type
                // selected.
                if (CustomerPhone_ID != 0)
                {
                    ApiCustomer api = new ApiCustomer();
                    var customerPhone = await api.SelectCustomerPhoneAsync(CustomerPhone_ID.ToString(), Settings.AccessToken);
                    // A null reply leaves the fields empty and the default record in place, while
                    // CustomerPhone_ID still holds the requested id, which saving sends.
                    if (customerPhone != null)
                    {
                        phone = customerPhone;
                        entPhone.Text = phone.CustomerPhoneRel_Phone;
                        // FindIndex returns -1 when the stored type is not in the list; the picker
                        // then shows no selection, and the save check rejects it until a type is
                        // picked.
                        pickerPhoneType.SelectedIndex = phoneTypeList.FindIndex(x => x.PhoneType_ID == phone.CustomerPhoneRel_PhoneType_Ref);
                    }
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

        private async void Button_Clicked(object sender, EventArgs e)
        {
            // Both checks run before the loading page, so the early returns have nothing to hide.
            if (pickerPhoneType.SelectedIndex < 0)
            {
                await DisplayAlert("خطا", "نوع تلفن را انتخاب نمایید", "تایید");
                return;
            }
            // Only null or empty text is rejected; whitespace or any other format passes to the
            // server.
            if (string.IsNullOrEmpty(entPhone.Text))
            {
                await DisplayAlert("خطا", "شماره تلفن را وارد نمایید", "تایید");
                return;
            }

            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                ApiCustomer api = new ApiCustomer();
                // Set from the constructor value on every save: 0 for a new phone, the edited id
                // otherwise.
                phone.CustomerPhoneRel_ID = CustomerPhone_ID;
                phone.CustomerPhoneRel_Customer_Ref = long.Parse(Settings.Customer_ID);
                // SelectedIndex was checked above, so an item is selected; the cast expects the
                // Pub_PhoneType objects loaded in getPhone.
                phone.CustomerPhoneRel_PhoneType_Ref = (pickerPhoneType.SelectedItem as Pub_PhoneType).PhoneType_ID;
                phone.CustomerPhoneRel_Phone = entPhone.Text;

                var result = await api.SaveCustomerPhoneAsync(phone, Settings.AccessToken);

                DependencyService.Get<ILodingPageService>().HideLoadingPage();

                // Both "1" and "2" count as success. Any other reply is shown as the server's
                // message, and the popup stays open for a retry.
                if (result == "1" || result == "2")
                {
                    await DisplayAlert("پیام", "شماره با موفقیت ذخیره شد", "تایید");
                    // Show's task completes with true before the popup is removed.
                    _tcs?.SetResult(true);
                    await PopupNavigation.Instance.PopAsync();
                }
                else
                {
                    await DisplayAlert("پیام", result, "تایید");
                }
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

        private async void Button_Clicked_1(object sender, EventArgs e)
        {
            // Cancel completes with false; TrySetResult does nothing if the task has already
            // finished.
            _tcs?.TrySetResult(false);
            await PopupNavigation.Instance.PopAsync();
        }

        /// <summary>
        /// A fresh source is made on each Show call; it stays null if the popup is pushed directly,
        /// hence the ?. calls.
        /// </summary>
        private TaskCompletionSource<bool> _tcs;
        public async Task<bool> Show()
        {
            _tcs = new TaskCompletionSource<bool>();
            await PopupNavigation.Instance.PushAsync(this);
            return await _tcs.Task;
        }
    }
}
