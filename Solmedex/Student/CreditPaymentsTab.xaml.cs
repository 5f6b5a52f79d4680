/*
 * Tabbed container that holds IncCreditPage first and CreditPaymentsPage second, with the tabs
 * placed at the bottom on Android.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Student
{
    public partial class CreditPaymentsTab : TabbedPage
    {
        public CreditPaymentsTab()
        {
            InitializeComponent();
            Children.Add(new IncCreditPage());
            Children.Add(new CreditPaymentsPage());
            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.TabbedPage.SetToolbarPlacement(On<Xamarin.Forms.PlatformConfiguration.Android>(), Xamarin.Forms.PlatformConfiguration.AndroidSpecific.ToolbarPlacement.Bottom);
        }

        /// <summary>
        /// Copies the selected tab's title to the container, so the header names the visible tab.
        /// </summary>
        private void Handle_CurrentPageChanged(object sender, EventArgs e)
        {
            if (CurrentPage != null)
            {
                Title = CurrentPage.Title;
            }
        }
    }
}
