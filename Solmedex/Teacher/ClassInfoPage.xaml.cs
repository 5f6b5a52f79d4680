/*
 * Hosts one class's detail, schedule, sessions and students pages as tabs, building each of them
 * from the same class ID. Only the sessions page also receives isOpen.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace Solmedex.Teacher
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClassInfoPage : Xamarin.Forms.TabbedPage
    {
        string ClassID = "0";

        public ClassInfoPage(string clsID, bool isOpen)
        {
            InitializeComponent();

            ClassID = clsID;

            var infoPage = new ClassDetailPage(clsID);
            var timePage = new ClassTimePage(clsID);
            var att = new ClassSessionPage(clsID, isOpen);
            var stdPage = new ClassStudentsPage(clsID);

            Children.Add(infoPage);
            Children.Add(timePage);
            Children.Add(att);
            Children.Add(stdPage);

            // Puts the tab bar at the bottom of the screen on Android.
            this.On<Xamarin.Forms.PlatformConfiguration.Android>().SetToolbarPlacement(ToolbarPlacement.Bottom);
        }
        /// <summary>
        /// Keeps the page title in step with the selected tab by copying that child page's Title.
        /// </summary>
        void TabbedPage_CurrentPageChanged(object sender, EventArgs e)
        {
            this.Title = CurrentPage.Title;
        }
    }

}
