/*
 * Shows a titled HTML string in a WebView, with a button that goes back to the previous page.
 */
using Solmedex.Helpers;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace Solmedex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewHtmlData : ContentPage
    {
        string htmlContent;
        public bool IsWorking { get; set; } = false;
        /// <summary>
        /// This constructor gives the WebView no source and leaves the title label unset.
        /// </summary>
        public ViewHtmlData()
        {
            InitializeComponent();
        }
        public ViewHtmlData(string title, string html)
        {
            InitializeComponent();

            lblTitle.Text = title;
            htmlContent = html;
            #region #Android WebView Zoom
            // Both zoom settings apply only on Android. They enable zooming and show the zoom
            // buttons.
            webview.On<Xamarin.Forms.PlatformConfiguration.Android>().EnableZoomControls(true);
            webview.On<Xamarin.Forms.PlatformConfiguration.Android>().DisplayZoomControls(true);
            #endregion
            webview.Source = new HtmlWebViewSource { Html = htmlContent };
        }
        async void Handle_Clicked(object sender, System.EventArgs e)
        {
            // Nothing runs after the pop, so ConfigureAwait(false) has no effect on any code in
            // this handler.
            await Navigation.PopAsync().ConfigureAwait(false);
        }
    }
}
