/*
 * Tabbed page with the attendance check-in page as the first tab and the attendance records page
 * as the second, with tabs drawn at the bottom on Android.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GPSAttendTabPage : TabbedPage
	{
        public GPSAttendTabPage ()
		{
			InitializeComponent ();
            Children.Add(new GPSAttendPage());
            Children.Add(new GPSAttendRecsPage());

            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.TabbedPage.SetToolbarPlacement(On<Xamarin.Forms.PlatformConfiguration.Android>(), Xamarin.Forms.PlatformConfiguration.AndroidSpecific.ToolbarPlacement.Bottom);

        }
        /// <summary>
        /// Copies the selected tab's title onto the tabbed page, so the bar names the current tab;
        /// it is skipped while no tab is selected.
        /// </summary>
        private void Handle_CurrentPageChanged(object sender, EventArgs e)
        {
            if (CurrentPage != null)
                Title = CurrentPage.Title;
        }
    }
}
