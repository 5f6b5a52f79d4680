/*
 * Page built from its XAML and passed to ILodingPageService.InitLoadingPage as the loading
 * overlay.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex
{
    public partial class LoadingIndicatorPage1 : ContentPage
    {
        public LoadingIndicatorPage1()
        {
            InitializeComponent();
        }

    }
}
