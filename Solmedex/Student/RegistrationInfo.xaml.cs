/*
 * Hosts one registration's pages as tabs: info, class times, payments, scores and attendance, each
 * given the same registration ID. On Android the tabs are placed at the bottom of the screen, and
 * the page title follows the selected tab.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Student
{
    public partial class RegistrationInfo : TabbedPage
    {
        private string RegID = "0";

        public RegistrationInfo()
        {
            InitializeComponent();
        }

        public RegistrationInfo(string regID, string clsId) : this()
        {
            RegID = regID;

            // The tabs are added in this order, so RegInfo is the tab that is open first.
            this.Children.Add(new RegInfo(regID));
            this.Children.Add(new ClassTimePage(regID, 0));
            this.Children.Add(new RegPayments(regID));
            this.Children.Add(new RegScores(regID));
            this.Children.Add(new RegAttend(regID));

            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.TabbedPage.SetToolbarPlacement(
                this.On<Xamarin.Forms.PlatformConfiguration.Android>(),
                Xamarin.Forms.PlatformConfiguration.AndroidSpecific.ToolbarPlacement.Bottom);
        }

        private void TabbedPage_CurrentPageChanged(object sender, EventArgs e)
        {
            if (this.CurrentPage != null)
            {
                // Copies the selected tab's title, so the navigation bar names the open tab.
                this.Title = this.CurrentPage.Title;
            }
        }
    }
}
