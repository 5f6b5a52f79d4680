/*
 * Builds the fixed four-item menu of the master side and binds it to MenuItemsListView. The list
 * is also exposed through the public ListView field, so code outside the page can handle
 * selections.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex
{
    public partial class MainPageMaster : ContentPage
    {
        public ListView ListView;
        public ObservableCollection<MainPageMenuItem> MenuItems { get; set; }
        public MainPageMaster()
        {
            InitializeComponent();
            ListView = MenuItemsListView;
            createMenu();
        }
        private void createMenu()
        {
            // Ids run from 0 to 3 in display order. The help and logout items keep the default
            // MainPageDetail target, so only CommandName tells them apart, and the login item has
            // no CommandName.
            MenuItems = new ObservableCollection<MainPageMenuItem>(new[]
            {
                new MainPageMenuItem {Id = 0, Title = "پیشخوان", TargetType = typeof(MainPageDetail), CommandName = "dashboard" },
                new MainPageMenuItem {Id = 1, Title = "ورود", TargetType = typeof(Login) },
                new MainPageMenuItem {Id = 2, Title = "راهنما", CommandName = "help" },
                new MainPageMenuItem {Id = 3, Title = "خروج", CommandName = "logout" }
            });
            MenuItemsListView.ItemsSource = MenuItems;
        }
    }
    public class MainPageMenuItem
    {
        /// <summary>
        /// Defaults TargetType so that an item created without one still names a page type.
        /// </summary>
        public MainPageMenuItem()
        {
            TargetType = typeof(MainPageDetail);
        }
        public int Id { get; set; }
        public string Title { get; set; }
        public string Icon { get; set; }
        public Type TargetType { get; set; }
        public string CommandName { get; set; }
    }
}
