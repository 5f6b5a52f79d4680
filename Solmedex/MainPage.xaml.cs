/*
 * Root master-detail page: selections in the master menu drive the detail area, which is a
 * NavigationPage whose first page is MainPageDetail. MainPageDetail receives OnToggleRequest so
 * that it can open and close the menu.
 */
using Solmedex.Helpers;
using System;
using System.Diagnostics;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex
{
    public partial class MainPage : MasterDetailPage
    {
        public MainPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            MasterPage.ListView.ItemSelected += ListView_ItemSelected;
            
            this.Detail = new NavigationPage(new MainPageDetail(OnToggleRequest));
        }
        private void OnToggleRequest()
        {
            this.IsPresented = !this.IsPresented;
        }
        /// <summary>
        /// Wraps the given page as the detail under a new MainPageMaster. This constructor neither
        /// runs InitializeComponent nor subscribes to menu selection.
        /// </summary>
        public MainPage(Page detailpage)
        {
            Master = new MainPageMaster();
            Detail = new NavigationPage(detailpage);
        }
       
        /// <summary>
        /// Dispatches on CommandName. Logout asks for confirmation and then ends the process,
        /// dashboard rebuilds the detail, and help opens the web help. Any other item creates its
        /// TargetType, which needs a public parameterless constructor, and pushes it onto the
        /// detail's navigation stack.
        /// </summary>
        async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as MainPageMenuItem;
            if (item == null)
                return;
            if (item.CommandName == "logout")
            {

                if (await DisplayAlert("اخطار", "آیا می خواهید از برنامه خارج شوید؟", "بله", "خیر"))
                {
                    Process.GetCurrentProcess().CloseMainWindow();
                    Process.GetCurrentProcess().Kill();
                }
            }
            else if (item.CommandName == "dashboard")
            {
                this.Detail = new NavigationPage(new MainPageDetail(OnToggleRequest));
                IsPresented = false;
                Detail.Title = item.Title;
            }
            else if (item.CommandName == "help")
            {
                await Launcher.OpenAsync(new Uri(Settings.Web_URL + "/Help/App/index.html"));
                IsPresented = false;
            }
            else
            {
                var page = (Xamarin.Forms.Page)Activator.CreateInstance(item.TargetType);
                page.Title = item.Title;

                await Detail.Navigation.PushAsync(page);
                IsPresented = false;
            }
            // Clearing the selection lets the same item be chosen again; the null event this
            // raises returns at the null check above.
            MasterPage.ListView.SelectedItem = null;
        }
    }
}
