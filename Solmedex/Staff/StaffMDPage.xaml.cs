/*
 * Hosts the staff area as a master-detail page. The master's menu decides what is shown in the
 * detail navigation stack, and its avatar and edit button open profile editing only when the
 * CanEditProfile setting is "1". The detail page gets OnToggleRequest as a callback, so its own
 * menu button can open and close the drawer. A menu selection does one of three things: it logs
 * out by clearing the stored session settings, it rebuilds the dashboard, or it pushes a page
 * created from the item's TargetType.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Staff
{
    public partial class StaffMDPage : MasterDetailPage
    {
        public StaffMDPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            // MasterPage and the ListView, ImgAvatar and BtnEdit fields it exposes are only
            // available after InitializeComponent, so all handler wiring comes after it.
            MasterPage.ListView.ItemSelected += ListView_ItemSelected;
            TapGestureRecognizer avatarTap = new TapGestureRecognizer();
            avatarTap.Tapped += (s, e) =>
            {
                EditAvatar();
            };
            MasterPage.ImgAvatar.GestureRecognizers.Add(avatarTap);
            MasterPage.BtnEdit.Clicked += (object sender, EventArgs e) => { EditProfileClick(); };
            // Passing a lambda lets the detail page toggle the drawer without holding a reference
            // to this page.
            Detail = new NavigationPage(new StaffMDPageDetail(() => OnToggleRequest()));
        }
        private void OnToggleRequest()
        {
            IsPresented = !IsPresented;
        }

        private async void EditAvatar()
        {
            // Any value other than exactly "1", including null or empty, makes the tap do nothing.
            if (Solmedex.Helpers.Settings.CanEditProfile != "1")
            {
                return;
            }

            var uploder = new Views.AvatarUploader();
            await uploder.Show();
        }

        private async void EditProfileClick()
        {
            if (Solmedex.Helpers.Settings.CanEditProfile != "1")
            {
                return;
            }

            // The drawer is closed before the push so the new page is not hidden behind the menu.
            IsPresented = false;
            await Detail.Navigation.PushAsync(new Teacher.EditProfile());
        }
        private async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as StaffMDPageMenuItem;
            if (item == null)
                return;

            // Items are routed first by CommadName; only items with neither "logout" nor
            // "dashboard" are built from TargetType, which must be a Page with a public
            // parameterless constructor for Activator.CreateInstance.
            if (item.CommadName == "logout")
            {
                var result = await DisplayAlert("اخطار", "آیا می خواهید از ناحیه کاربری خارج شوید؟", "بله", "خیر");
                if (result)
                {
                    Solmedex.Helpers.Settings.User_ID = "";
                    Solmedex.Helpers.Settings.AccessToken = "";
                    // The numeric IDs are reset to "0" rather than emptied, because the profile
                    // loaders pass Customer_ID to Int64.Parse, which rejects an empty string.
                    Solmedex.Helpers.Settings.Customer_ID = "0";
                    Solmedex.Helpers.Settings.Password = "";
                    Solmedex.Helpers.Settings.Branch_ID = "0";
                    Solmedex.Helpers.Settings.Company_ID = "0";
                    // Replacing MainPage discards this whole page, so the early return skips
                    // clearing the selection. If the user declines, control falls through and the
                    // selection is cleared.
                    Application.Current.MainPage = new MainPage();
                    return;
                }
            }
            else if (item.CommadName == "dashboard")
            {
                // A fresh NavigationPage replaces the detail, so any pages pushed earlier are
                // dropped.
                Detail = new NavigationPage(new StaffMDPageDetail(() => OnToggleRequest()));
                IsPresented = false;
                Detail.Title = item.Title;
            }
            else
            {
                var page = (Page)Activator.CreateInstance(item.TargetType);
                page.Title = item.Title;
                await Detail.Navigation.PushAsync(page);
                IsPresented = false;
            }

            // ItemSelected fires only when the selection changes, so clearing it lets the same
            // item be chosen again.
            MasterPage.ListView.SelectedItem = null;
        }
        protected override bool OnBackButtonPressed()
        {
            if (Xamarin.Forms.Application.Current.MainPage is MasterDetailPage masterDetailPage)
            {
                // Back asks to quit only at the root of the detail stack with the drawer closed.
                // Returning true consumes the press while the alert is pending; in any other case
                // the base handler pops a page.
                if (masterDetailPage.Detail.Navigation.NavigationStack.Count <= 1 && !masterDetailPage.IsPresented)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        var result = await DisplayAlert("اخطار!", "آیا مایل به خروج از برنامه هستید؟", "بله", "خیر");
                        if (result)
                        {
                            // On confirmation the process closes its main window and is then
                            // killed.
                            System.Diagnostics.Process.GetCurrentProcess().CloseMainWindow();
                            System.Diagnostics.Process.GetCurrentProcess().Kill();
                        }
                    });
                    return true;
                }
                else
                    return base.OnBackButtonPressed();
            }
            // If MainPage is not a MasterDetailPage, the back press is consumed and nothing
            // happens.
            return true;
        }
    }
}
