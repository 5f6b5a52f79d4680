/*
 * Root master-detail page of the admin area. The master holds the side menu, and the detail holds
 * a navigation stack that starts at the dashboard. Each menu selection is routed by command name
 * to logout, a dashboard reset, or pushing a page built from the item's type.
 */
using Solmedex.Messaging;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Admin
{
    public partial class AdminMDPage : MasterDetailPage
    {
        public AdminMDPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            MasterPage.ListView.ItemSelected += ListView_ItemSelected;

            // The callback lets the dashboard's menu button open and close the side menu.
            Detail = new NavigationPage(new AdminMDPageDetail(() => OnToggleRequest()));
        }

        private void OnToggleRequest()
        {
            IsPresented = !IsPresented;
        }

        private async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            AdminMDPageMenuItem item = e.SelectedItem as AdminMDPageMenuItem;
            if (item == null)
                return;

            // After confirmation, only the id, token and password keys are reset before the root
            // page is replaced. Declining falls through to clearing the selection.
            if (item.CommadName == "logout")
            {
                bool result = await DisplayAlert("اخطار", "آیا می خواهید از ناحیه کاربری خارج شوید؟", "بله", "خیر");
                if (result == true)
                {
                    Solmedex.Helpers.Settings.User_ID = string.Empty;
                    Solmedex.Helpers.Settings.AccessToken = string.Empty;
                    Solmedex.Helpers.Settings.Customer_ID = "0";
                    Solmedex.Helpers.Settings.Password = string.Empty;

                    Solmedex.Helpers.Settings.Branch_ID = "0";
                    Solmedex.Helpers.Settings.Company_ID = "0";

                    Application.Current.MainPage = new MainPage();
                    return;
                }
            }
            else if (item.CommadName == "dashboard")
            {
                // Dashboard needs its own branch because AdminMDPageDetail's only constructor
                // takes an Action, which Activator.CreateInstance cannot supply. The new
                // NavigationPage also drops any pages already pushed.
                Detail = new NavigationPage(new AdminMDPageDetail(() => OnToggleRequest()));
                IsPresented = false;
                Detail.Title = item.Title;
            }
            else
            {
                // This requires a public parameterless constructor on TargetType; otherwise it
                // throws.
                var page = (Page)Activator.CreateInstance(item.TargetType);
                page.Title = item.Title;

                await Detail.Navigation.PushAsync(page);
                IsPresented = false;
            }
            // Clearing the selection lets the same item raise ItemSelected again.
            MasterPage.ListView.SelectedItem = null;
        }
    }
}
