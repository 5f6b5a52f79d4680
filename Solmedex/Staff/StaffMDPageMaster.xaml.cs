/*
 * Builds the drawer side of the staff page: the menu list, the avatar image and the edit-profile
 * button. These are exposed as public fields so the host page can attach handlers to them. The
 * constructor fills those fields from the XAML-named controls, sets the edit button's visibility
 * from CanEditProfile, builds the menu, and starts a profile load without awaiting it. The same
 * load runs again whenever an AvatarUploader sends "RefreshAvatar". StaffMDPageMenuItem carries
 * each entry's title, icon, target page type and the optional command name that the host's
 * selection handler switches on.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Staff
{
    public partial class StaffMDPageMaster : ContentPage
    {
        public ListView ListView;
        public Image ImgAvatar;
        public Button BtnEdit;
        public string Avatar { get; set; }
        public string CustomerName { get; set; }
        public ObservableCollection<StaffMDPageMenuItem> MenuItems { get; set; }
        public StaffMDPageMaster()
        {
            InitializeComponent();
            // The named controls exist only after InitializeComponent, so these assignments must
            // follow it.
            ListView = MenuItemsListView;
            ImgAvatar = imgAvatar;
            BtnEdit = btnEditProfile;

            // BtnEdit refers to the same control as btnEditProfile, so both lines set one
            // visibility.
            btnEditProfile.IsVisible = Solmedex.Helpers.Settings.CanEditProfile == "1";
            BtnEdit.IsVisible = Solmedex.Helpers.Settings.CanEditProfile == "1";

            createMenu();
            // The constructor returns before the profile arrives, and the labels fill in later.
            // Errors are reported inside GetProfileInfo.
            GetProfileInfo().ConfigureAwait(true);
            Xamarin.Forms.MessagingCenter.Subscribe<Views.AvatarUploader>(this, "RefreshAvatar", (sender) => { GetProfileInfo().ConfigureAwait(true); });
        }
        private void createMenu()
        {
            // Ids are not sequential. The dashboard and logout entries are handled by their
            // CommadName; the others are opened from their TargetType.
            MenuItems = new ObservableCollection<StaffMDPageMenuItem>(new[]
            {
                new StaffMDPageMenuItem {Id = 0, Title = "پیشخوان", TargetType= typeof(StaffMDPageDetail), Icon="ic_menu_dashboard.png",CommadName="dashboard" },
                new StaffMDPageMenuItem {Id = 1, Title = "حقوق و دستمزد"  , TargetType=typeof(Teacher.PaymentsPage), Icon ="ic_menu_reserve.png"  },
                new StaffMDPageMenuItem {Id = 4, Title = "ثبت ورود و خروج"  , TargetType=typeof(Views.GPSAttendTabPage), Icon="ic_menu_checkin.png"  },
                new StaffMDPageMenuItem {Id = 5, Title = "پیام ها", TargetType=typeof(Messaging.MessaginPageTab), Icon="ic_inbox.png"},
                new StaffMDPageMenuItem {Id = 15, Title = "درخواست ها", TargetType=typeof(Requests.RequestListPage), Icon="application.png"},
                new StaffMDPageMenuItem {Id = 16, Title = "انتقادات و پیشنهادات", TargetType=typeof(Requests.NewIdeaPage), Icon="application.png"},
                new StaffMDPageMenuItem {Id = 6, Title = "خروج",CommadName="logout", Icon="ic_menu_logout.png"}
            });

            if (Helpers.Settings.CanSwitch == "1")
            {
                // Inserting at index 6 places the entry just before logout, which is the seventh
                // of the seven base items, so logout stays last.
                MenuItems.Insert(6, new StaffMDPageMenuItem { Id = 7, Title = "تغییر نحوه ورود و شعبه", TargetType = typeof(SelectBranch), Icon = "ic_menu_change.png" });
            }
            MenuItemsListView.ItemsSource = MenuItems;
        }

        private async Task GetProfileInfo()
        {
            string PicPath = "Avatar.png";
            try
            {
                Services.ApiCustomer _api = new Services.ApiCustomer();
                var customer = await _api.SelectCustomerAsync(Int64.Parse(Helpers.Settings.Customer_ID), Helpers.Settings.AccessToken);
                if (customer != null)
                {
                    CustomerName = customer.Customer_FName + " " + (String.IsNullOrEmpty(customer.Customer_LName) ? "" : customer.Customer_LName);
                    lblCustomerName.Text = CustomerName;
                    if (!String.IsNullOrEmpty(customer.Customer_Picture))
                    {
                        PicPath = Helpers.Settings.Web_URL + "/Files/" + customer.Customer_Picture;
                    }
                    // Avatar and the image change only when a customer is returned; otherwise they
                    // keep their earlier values.
                    Avatar = PicPath;
                    imgAvatar.Source = Avatar;
                }
            }
            catch (Exception ex)
            {
                // Failures show a long toast with the exception message appended, and the menu
                // keeps whatever it showed before.
                DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
            }
        }
    }
    /// <summary>
    /// Menu entry read by the host page's selection handler. The constructor defaults TargetType to
    /// StaffMDPageDetail, so an entry that sets no type, such as logout, still carries one. Entries
    /// with a CommadName are handled by that name before TargetType is used.
    /// </summary>
    public class StaffMDPageMenuItem
    {
        public StaffMDPageMenuItem()
        {
            TargetType = typeof(StaffMDPageDetail);
        }
        public int Id { get; set; }
        public string Title { get; set; }
        public string Icon { get; set; }
        public Type TargetType { get; set; }
        public string CommadName { get; set; }
    }
}
