/*
 * Hosts the student's side menu and the detail area beside it. The constructor wires up menu
 * selection, the avatar tap and the edit button. It starts Detail as a NavigationPage over the
 * dashboard, which receives OnToggleRequest so it can open or close the menu. A menu item either
 * logs out, rebuilds the dashboard, or pushes a page built from its TargetType onto the detail
 * stack. A back press on the root detail page asks for confirmation before ending the process.
 */
using System;
using System.Diagnostics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Student
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StudentMDPage : MasterDetailPage
    {
        public StudentMDPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            MasterPage.ListView.ItemSelected += ListView_ItemSelected;

            TapGestureRecognizer profileTapGestureRecognizer = new TapGestureRecognizer();
            profileTapGestureRecognizer.Tapped += (s, e) =>
            {
                EditAvatar();
            };
            MasterPage.ImgAvatar.GestureRecognizers.Add(profileTapGestureRecognizer);


            MasterPage.BtnEdit.Clicked += (sender, e) =>
            {
                EditProfileClick();
            };

            Detail = new NavigationPage(new StudentMDPageDetail(OnToggleRequest));
        }

        /// <summary>
        /// Passed to the dashboard as a callback, so the detail page can flip the menu without
        /// holding a reference to this page.
        /// </summary>
        private void OnToggleRequest()
        {
            IsPresented = !IsPresented;
        }

        private async void EditAvatar()
        {
            // Avatar editing and profile editing both run only when the stored CanEditProfile
            // setting is exactly "1"; any other value ignores the tap silently.
            if (Helpers.Settings.CanEditProfile != "1")
                return;
            var avatarUploader = new Views.AvatarUploader();
            await avatarUploader.Show();
        }

        private async void EditProfileClick()
        {
            if (Helpers.Settings.CanEditProfile != "1")
                return;
            // The menu is closed first so the pushed edit page is visible in the detail area.
            this.IsPresented = false;
            await this.Detail.Navigation.PushAsync(new EditProfile());
        }

        private async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as StudentMDPageMenuItem;
            if (item == null)
                return;

            // Logout clears the stored credentials, resets the ids to "0" and replaces MainPage;
            // answering no falls through to the selection reset below.
            if (item.CommadName == "logout")
            {
                if (await DisplayAlert("اخطار", "آیا می خواهید از ناحیه کاربری خارج شوید؟", "بله", "خیر"))
                {
                    Helpers.Settings.User_ID = "";
                    Helpers.Settings.AccessToken = "";
                    Helpers.Settings.Customer_ID = "0";
                    Helpers.Settings.Password = "";
                    Helpers.Settings.Branch_ID = "0";
                    Helpers.Settings.Company_ID = "0";
                    Application.Current.MainPage = new MainPage();
                    return;
                }
            }
            else
            if (item.CommadName == "dashboard")
            {
                // Replacing Detail throws away the whole detail navigation stack and starts again
                // from a fresh dashboard.
                Detail = new NavigationPage(new StudentMDPageDetail(OnToggleRequest));
                IsPresented = false;
                Detail.Title = item.Title;

            }
            else
            {
                // TargetType must be a Page type with a public parameterless constructor,
                // otherwise CreateInstance or the cast throws.
                Page page = (Page)Activator.CreateInstance(item.TargetType);
                page.Title = item.Title;
                await Detail.Navigation.PushAsync(page);
                IsPresented = false;
            }
            // Clearing the selection lets the same item fire again later; the null selection this
            // raises is ignored by the early return above.
            MasterPage.ListView.SelectedItem = null;
        }

        protected override bool OnBackButtonPressed()
        {
            // Checks the application's MainPage rather than this instance; when it is not a
            // MasterDetailPage, the press is consumed and nothing happens.
            var mainPage = Application.Current.MainPage as MasterDetailPage;

            if (mainPage != null)
            {
                // With pages pushed on the detail stack, or with the menu open, the press goes to
                // the base handling.
                if (mainPage.Detail.Navigation.NavigationStack.Count > 1 || mainPage.IsPresented == true)
                {
                    return base.OnBackButtonPressed();
                }
                else
                {
                    // The dialog runs asynchronously, so this method returns true at once and the
                    // process ends only if the user confirms.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        var answer = await DisplayAlert("اخطار!", "آیا مایل به خروج از برنامه هستید؟", "بله", "خیر");
                        if (answer) /* User clicked 'OK' */
                        {
                            Process.GetCurrentProcess().CloseMainWindow();
                            Process.GetCurrentProcess().Kill();
                        }
                    });

                    return true; /* Returning true here means we handled the even and the app won't close, until we allow it */

                }
            }
            else
                return true;
        }

    }

}
