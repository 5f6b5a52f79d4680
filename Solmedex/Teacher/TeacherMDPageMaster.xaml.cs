/*
 * Side menu of the teacher's master-detail shell. The constructor exposes the list, avatar image
 * and edit button through public fields and shows the edit button only when the CanEditProfile
 * setting is "1". It then builds the menu and starts loading the profile name and picture without
 * awaiting it. It also subscribes to the "RefreshAvatar" message from AvatarUploader, so a newly
 * saved avatar reloads here. Each menu entry carries a target page type, a command name, or both,
 * for the page that handles list selection.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Teacher
{
    public partial class TeacherMDPageMaster : ContentPage
    {
        /// <summary>
        /// Alias of the XAML-named MenuItemsListView, assigned in the constructor; it is null
        /// before InitializeComponent has run.
        /// </summary>
        public ListView ListView;
        public Image ImgAvatar;
        public Button BtnEdit;
        public ObservableCollection<TeacherMDPageMenuItem> MenuItems { get; set; }
        public TeacherMDPageMaster()
        {
            InitializeComponent();
            ListView = MenuItemsListView;
            ImgAvatar = imgAvatar;
            BtnEdit = btnEditProfile;

            // Any value other than exactly "1", null included, hides the button.
            BtnEdit.IsVisible = Solmedex.Helpers.Settings.CanEditProfile == "1";

            createMenu();
            // Not awaited: the constructor returns before the profile call finishes. Failures are
            // caught inside GetProfileInfo and shown as a toast.
            GetProfileInfo().ConfigureAwait(true);
            // This page instance is the subscriber; every "RefreshAvatar" sent by an
            // AvatarUploader reruns the profile load.
            Xamarin.Forms.MessagingCenter.Subscribe<Views.AvatarUploader>(this, "RefreshAvatar", (sender) => { GetProfileInfo().ConfigureAwait(true); });
        }
        private void createMenu()
        {
            // Ids are not in display order and skip values; the order on screen comes from the
            // position in this array. The logout entry sets no TargetType, so it keeps the
            // constructor default (the dashboard type) and is told apart only by CommadName
            // "logout".
            MenuItems = new ObservableCollection<TeacherMDPageMenuItem>(new[]
            {
                new TeacherMDPageMenuItem {Id = 0, Title = "پیشخوان", TargetType= typeof(TeacherMDPageDetail), Icon="ic_menu_dashboard.png",CommadName="dashboard" },
                new TeacherMDPageMenuItem {Id = 8, Title = "کلاس های من", TargetType=typeof(TeacherClassesPage), Icon="application.png"},
                new TeacherMDPageMenuItem {Id = 9, Title = "جلسات امروز", TargetType=typeof(TodaySessionsPage), Icon="application.png"},
                new TeacherMDPageMenuItem {Id = 10, Title = "کلاس های آنلاین", TargetType=typeof(OnlineClassesPage), Icon="application.png"},
                new TeacherMDPageMenuItem {Id = 11, Title = "زمان های حضور", TargetType=typeof(TeacherTimePage), Icon="application.png"},
                new TeacherMDPageMenuItem {Id = 1, Title = "حقوق و دستمزد", TargetType=typeof(PaymentsPage), Icon ="ic_menu_reserve.png"},
                new TeacherMDPageMenuItem {Id = 4, Title = "ثبت ورود و خروج", TargetType=typeof(Views.GPSAttendTabPage), Icon="ic_menu_checkin.png"},
                new TeacherMDPageMenuItem {Id = 5, Title = "پیام ها", TargetType=typeof(Messaging.MessaginPageTab), Icon="ic_inbox.png"},
                new TeacherMDPageMenuItem {Id = 15, Title = "درخواست ها", TargetType=typeof(Requests.RequestListPage), Icon="application.png"},
                new TeacherMDPageMenuItem {Id = 16, Title = "انتقادات و پیشنهادات", TargetType=typeof(Requests.NewIdeaPage), Icon="application.png"},
                new TeacherMDPageMenuItem {Id = 6, Title = "خروج",CommadName="logout", Icon="ic_menu_logout.png"}
            });

            if (Helpers.Settings.CanSwitch == "1")
            {
                // Inserting at Count - 1 places the switch entry just before logout, which stays
                // last. With the 11 entries above, it goes to index 10.
                MenuItems.Insert(MenuItems.Count - 1, new TeacherMDPageMenuItem { Id = 7, Title = "تغییر نحوه ورود و شعبه", TargetType = typeof(SelectBranch), Icon = "ic_menu_change.png" });
            }
            MenuItemsListView.ItemsSource = MenuItems;
        }

        private async Task GetProfileInfo()
        {
            try
            {
                Services.ApiCustomer _api = new Services.ApiCustomer();
                var c = await _api.SelectCustomerAsync(Int64.Parse(Helpers.Settings.Customer_ID), Helpers.Settings.AccessToken);
                if (c != null)
                {
                    lblCustomerName.Text = c.Customer_FName + " " + (String.IsNullOrEmpty(c.Customer_LName) ? "" : c.Customer_LName);
                    // Local default image, used when the customer has no stored picture.
                    string PicPath = "Avatar.png";
                    if (!String.IsNullOrEmpty(c.Customer_Picture))
                    {
                        // Customer_Picture is treated as a name under the site's Files folder,
                        // e.g. Web_URL + "/Files/" + "a.jpg".
                        PicPath = Helpers.Settings.Web_URL + "/Files/" + c.Customer_Picture;
                    }
                    imgAvatar.Source = PicPath;
                }
            }
            catch (Exception ex)
            {
                // Every failure, a 401 included, only shows a long toast here; this menu never
                // redirects to the login page.
                DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
            }
        }
    }
}
