/*
 * Side menu page of the admin area. It builds a fixed list of menu items and exposes its list view
 * so AdminMDPage can handle selections.
 */
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Admin
{
    public partial class AdminMDPageMaster : ContentPage
    {
        public ObservableCollection<AdminMDPageMenuItem> MenuItems { get; set; }

        /// <summary>
        /// Assigned in the constructor right after InitializeComponent, before AdminMDPage reads it
        /// to subscribe to ItemSelected.
        /// </summary>
        public ListView ListView;

        public AdminMDPageMaster()
        {
            InitializeComponent();
            ListView = MenuItemsListView;
            createMenu();
        }

        void createMenu()
        {
            // Only dashboard and logout carry a CommadName. The other items have null there and
            // are opened by AdminMDPage through their TargetType. Logout sets no TargetType and
            // keeps the item constructor's default, which AdminMDPage's logout branch does not
            // read.
            MenuItems = new ObservableCollection<AdminMDPageMenuItem>(new[]
            {
                new AdminMDPageMenuItem
                {
                    Id = 0,
                    Title = "پیشخوان",
                    TargetType = typeof(AdminMDPageDetail),
                    Icon = "ic_menu_dashboard.png",
                    CommadName = "dashboard"
                },
                new AdminMDPageMenuItem
                {
                    Id = 1,
                    Title = "گزارش همه شعب",
                    TargetType = typeof(AllBranchReport),
                    Icon = "all_report64.png",

               },
                 new AdminMDPageMenuItem
                {
                    Id = 2,
                    Title = "گزارش هر شعبه",
                    TargetType = typeof(BranchListPage),
                    Icon = "bank64.png",
                },
                 new AdminMDPageMenuItem
                {
                    Id = 4,
                    Title = "گزارش ورود و خروج",
                    TargetType = typeof(AttendReportPage),
                    Icon = "ic_checkin_list.png"
                },
                 new AdminMDPageMenuItem
                {
                    Id = 5,
                    Title = "پیام ها",
                    TargetType = typeof(Solmedex.Messaging.MessaginPageTab),
                    Icon = "ic_inbox.png"
                },
                 new AdminMDPageMenuItem
                {
                    Id = 11,
                    Title = "خروج",
                    CommadName="logout",
                    Icon = "ic_menu_logout.png"
                 }
            });

            // MenuItems raises no change notification, so the list is shown by assigning
            // ItemsSource directly.
            MenuItemsListView.ItemsSource = MenuItems;
        }
    }
}
