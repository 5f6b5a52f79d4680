/*
 * Builds a tabbed page for one class from three child pages that all get the same class ID, puts
 * the tab bar at the bottom on Android, and copies the selected tab's title onto itself.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace Solmedex.Student
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClassInfoTab : Xamarin.Forms.TabbedPage
    {
        string ClassID = "0";
        public ClassInfoTab(string clsID)
        {
            InitializeComponent();
            ClassID = clsID;

            // Tabs appear in the order they are added, so the detail page opens first.
            Children.Add(new ClassDetailPage(clsID));
            Children.Add(new ClassTimePage(clsID, 1));

            Children.Add(new ClassSessionForNewReg(clsID));

            On<Android>().SetToolbarPlacement(ToolbarPlacement.Bottom);
        }
        private void TabbedPage_CurrentPageChanged(object sender, EventArgs e)
        {
            // The title changes whenever the user switches tabs.
            Title = CurrentPage.Title;
        }
    }
}
