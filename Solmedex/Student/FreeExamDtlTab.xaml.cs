/*
 * Tab host for one exam registration. It builds the payments tab and the scores tab from the same
 * id and puts the tab bar at the bottom on Android. It also copies the selected tab's title into
 * its own title.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace Solmedex.Student
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FreeExamDtlTab : Xamarin.Forms.TabbedPage
	{
        public string FID { get; set; }
        public FreeExamDtlTab (string feId)
		{
			InitializeComponent ();
            Children.Add(new FreeExamDtlPage(feId));
            Children.Add(new FreeExamScoresPage(feId));
            On<Xamarin.Forms.PlatformConfiguration.Android>().SetToolbarPlacement(ToolbarPlacement.Bottom);

		}
        private void Handle_CurrentPageChanged(object sender, EventArgs e)
        {
            // Guards against the event firing while no child is current.
            if (this.CurrentPage != null)
                Title = this.CurrentPage.Title;
        }
    }
}
