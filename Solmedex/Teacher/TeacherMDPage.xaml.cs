/*
 * Master-detail shell for the teacher area. The menu either logs out, rebuilds the dashboard
 * detail, or pushes a page made from the item's TargetType onto the detail stack. The avatar tap
 * and the edit button run only when Settings.CanEditProfile is "1". The detail page gets a
 * callback that opens and closes the drawer. The back button asks before closing the app when
 * nothing is left to pop and the drawer is closed.
 */
using Solmedex.Views;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Teacher
{
    public partial class TeacherMDPage : MasterDetailPage
    {
        public TeacherMDPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            // The master page exposes its ListView, avatar image and edit button, and this page
            // attaches handlers to each.
            MasterPage.ListView.ItemSelected += ListView_ItemSelected;

            var tapGestureForImageAvatar = new TapGestureRecognizer();
            tapGestureForImageAvatar.Tapped += (s, e) => {
                // handle the tap
                EditAvatar();
            };
            MasterPage.ImgAvatar.GestureRecognizers.Add(tapGestureForImageAvatar);

            MasterPage.BtnEdit.Clicked += (object sender, EventArgs e) =>
            {
                EditProfileClick();
            };

            // OnToggleRequest is passed in so the detail page can open or close the drawer without
            // holding a reference to this page.
            Detail = new NavigationPage(new TeacherMDPageDetail(new System.Action(OnToggleRequest)));
        }

        void OnToggleRequest()
        {
            IsPresented = !IsPresented;
        }

        async void EditAvatar()
        {
            // Any value other than "1" turns off both avatar upload and profile editing.
            if (Helpers.Settings.CanEditProfile != "1")
            {
                return;
            }
            AvatarUploader avatarUploader = new AvatarUploader();
            await avatarUploader.Show();
        }

        async void EditProfileClick()
        {
            if (Helpers.Settings.CanEditProfile != "1")
            {
                return;
            }
            // The drawer is closed before the push, so the edit page shows in the detail pane.
            IsPresented = false;
            await Detail.Navigation.PushAsync(new EditProfile());
        }

        async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as TeacherMDPageMenuItem;
            // Any selection event with no menu item returns early.
            if (item == null)
            {
                return;
            }


            if (item.CommadName == "logout")
            {

                // Declining the prompt falls through to clear the menu selection.
                if (await DisplayAlert("اخطار", "آیا می خواهید از ناحیه کاربری خارج شوید؟", "بله", "خیر"))
                {
                    // Clears the stored credentials and IDs, putting back the "0" defaults that
                    // other pages read from Settings.
                    Helpers.Settings.User_ID = "";
                    Helpers.Settings.AccessToken = "";
                    Helpers.Settings.Customer_ID = "0";
                    Helpers.Settings.Password = "";
                    Helpers.Settings.Branch_ID = "0";
                    Helpers.Settings.Company_ID = "0";

                    // Replacing MainPage drops this whole shell, so returning right after skips
                    // the selection reset.
                    Application.Current.MainPage = new MainPage();
                    return;
                }
                

            }
            else if (item.CommadName == "dashboard")
            {
                // A new NavigationPage is built each time, so any pages pushed onto the old detail
                // stack are dropped.
                Detail = new NavigationPage(new Teacher.TeacherMDPageDetail(new System.Action(OnToggleRequest)));
                IsPresented = false;
                Detail.Title = item.Title;
            }
            else
            {
                // TargetType needs a public parameterless constructor, because
                // Activator.CreateInstance is given no arguments.
                var page = (Page)Activator.CreateInstance(item.TargetType);
                page.Title = item.Title;
                await Detail.Navigation.PushAsync(page);
                IsPresented = false;
            }
            // Clearing the selection lets the same menu item be chosen again later.
            MasterPage.ListView.SelectedItem = null;



        }

        protected override bool OnBackButtonPressed()
        {

            // Checks the application's MainPage rather than this instance.
            var master = Application.Current.MainPage as MasterDetailPage;
            if (master != null)
            {
                // Example: with only the root page on the detail stack and the drawer closed, the
                // exit prompt is shown; with two pages stacked, the default back navigation pops
                // one.
                if (!(master.Detail.Navigation.NavigationStack.Count() > 1 || master.IsPresented))
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        var exit = await DisplayAlert("اخطار!", "آیا مایل به خروج از برنامه هستید؟", "بله", "خیر");
                        if (exit)
                        {
                            System.Diagnostics.Process.GetCurrentProcess().CloseMainWindow();
                            System.Diagnostics.Process.GetCurrentProcess().Kill();
                        }
                    });

                    // Returning true consumes the press while the prompt stays open.
                    return true;
                }
                else
                {
                    return base.OnBackButtonPressed();
                }
            }
            // When MainPage is not a MasterDetailPage, the press is consumed and nothing else
            // happens.
            return true;
        }

    }
}
