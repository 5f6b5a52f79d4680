/*
 * Builds the side menu of the student master-detail shell and its profile header. The constructor
 * exposes the named list, avatar image and edit button through public fields, and shows the edit
 * button only when CanEditProfile is "1". It then builds the menu and starts a profile load
 * without awaiting it, so the header fills in after construction. The same load runs again each
 * time an AvatarUploader sends RefreshAvatar. Unlike the dashboard page, this load shows no
 * overlay and treats a 401 like any other error.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Student
{
    public partial class StudentMDPageMaster : ContentPage
    {
        public ListView ListView;
        public Image ImgAvatar;
        public Button BtnEdit;
        /// <summary>
        /// Avatar and CustomerName raise no change notice, so GetProfileInfo also sets the matching
        /// controls directly.
        /// </summary>
        public string Avatar { get; set; }
        public string CustomerName { get; set; }
        /// <summary>
        /// Holds the menu entries; createMenu replaces the whole collection and then gives it to
        /// the list as its items source.
        /// </summary>
        public ObservableCollection<StudentMDPageMenuItem> MenuItems { get; set; }
        public StudentMDPageMaster()
        {
            InitializeComponent();
            ListView = MenuItemsListView;
            ImgAvatar = imgAvatar;
            BtnEdit = btnEditProfile;

            BtnEdit.IsVisible = Solmedex.Helpers.Settings.CanEditProfile == "1";

            createMenu();
            // The task is not awaited, since ConfigureAwait only returns an awaitable. The
            // constructor goes on at once, and errors are handled by GetProfileInfo's own catch.
            GetProfileInfo().ConfigureAwait(true);
            Xamarin.Forms.MessagingCenter.Subscribe<Views.AvatarUploader>(this, "RefreshAvatar", (sender) => { GetProfileInfo().ConfigureAwait(true); });
        }
        private void createMenu()
        {
            MenuItems = new ObservableCollection<StudentMDPageMenuItem>(new[]
            {
                new StudentMDPageMenuItem {Id = 0, Title = "پیشخوان", TargetType= typeof(StudentMDPageDetail), Icon="ic_menu_dashboard.png",CommadName="dashboard" },
                new StudentMDPageMenuItem {Id = 1, Title = "کلاس های من", TargetType=typeof(StudentClasses) },
                new StudentMDPageMenuItem {Id = 2, Title = "حضور و غیاب", TargetType=typeof(StudentClassesAttend) },
                new StudentMDPageMenuItem {Id = 3, Title = "شهریه", TargetType=typeof(StudentClassesSalary) },
                new StudentMDPageMenuItem {Id = 4, Title = "نمرات", TargetType=typeof(StudentClassesScore) },
                new StudentMDPageMenuItem {Id = 5, Title = "کلاس های آنلاین", TargetType=typeof(OnlineClassesPage) },
                new StudentMDPageMenuItem {Id = 6, Title = "تکالیف", TargetType=typeof(Homeworks) },
                new StudentMDPageMenuItem {Id = 7, Title = "ثبت نام", TargetType=typeof(NewRegistrationPage) },
                new StudentMDPageMenuItem {Id = 8, Title = "پیش ثبت نام", TargetType=typeof(NewWaitingPage) },
                new StudentMDPageMenuItem {Id = 9, Title = "ثبت نام آزمون", TargetType=typeof(NewFreeExam) },
                new StudentMDPageMenuItem {Id = 10, Title = "آزمون های من", TargetType=typeof(FreeExamsPage) },
                new StudentMDPageMenuItem {Id = 11, Title = "گواهینامه ها", TargetType=typeof(CertificatesPage) },
                new StudentMDPageMenuItem {Id = 12, Title = "کیف پول", TargetType=typeof(CreditPaymentsTab) },
                new StudentMDPageMenuItem {Id = 13, Title = "پیام ها", TargetType=typeof(Messaging.MessaginPageTab), Icon="ic_inbox.png"},
                new StudentMDPageMenuItem {Id = 14, Title = "درخواست ها", TargetType=typeof(Requests.RequestListPage), Icon="application.png"},
                new StudentMDPageMenuItem {Id = 15, Title = "انتقادات و پیشنهادات", TargetType=typeof(Requests.NewIdeaPage), Icon="application.png"},
                new StudentMDPageMenuItem {Id = 16, Title = "خروج",CommadName="logout", Icon="ic_menu_logout.png"}
            });

            // The extra entry goes in at index 16, where logout sits, which pushes logout to index
            // 17 so it stays last. The new entry then has Id 17 at position 16 and logout has Id
            // 16 at position 17, so Id and position differ for both.
            if (Helpers.Settings.CanSwitch == "1")
            {
                MenuItems.Insert(16, new StudentMDPageMenuItem { Id = 17, Title = "تغییر نحوه ورود و شعبه", TargetType = typeof(SelectBranch), Icon = "ic_menu_change.png" });
            }
            MenuItemsListView.ItemsSource = MenuItems;
        }

        private async Task GetProfileInfo()
        {
            // Default avatar, kept when the customer has no picture. A picture name such as p1.jpg
            // instead gives Web_URL followed by /Files/p1.jpg.
            string PicPath = "Avatar.png";
            try
            {
                Services.ApiCustomer _api = new Services.ApiCustomer();
                var customer = await _api.SelectCustomerAsync(Int64.Parse(Helpers.Settings.Customer_ID), Helpers.Settings.AccessToken);
                // A null customer leaves the name and avatar as they were.
                if (customer != null)
                {
                    CustomerName = customer.Customer_FName + " " + (String.IsNullOrEmpty(customer.Customer_LName) ? "" : customer.Customer_LName);
                    lblCustomerName.Text = CustomerName;
                    if (!String.IsNullOrEmpty(customer.Customer_Picture))
                    {
                        PicPath = Helpers.Settings.Web_URL + "/Files/" + customer.Customer_Picture;
                    }
                    Avatar = PicPath;
                    imgAvatar.Source = Avatar;
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
            }
        }
    }
    public class StudentMDPageMenuItem
    {
        /// <summary>
        /// Items that set no TargetType, such as the logout entry, still carry the dashboard page
        /// type.
        /// </summary>
        public StudentMDPageMenuItem()
        {
            TargetType = typeof(StudentMDPageDetail);
        }
        public int Id { get; set; }
        public string Title { get; set; }
        public string Icon { get; set; }
        public Type TargetType { get; set; }
        public string CommadName { get; set; }
    }
}
