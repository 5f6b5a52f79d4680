/*
 * A detail page shown without a navigation bar. Tapping btnMenu runs the toggle callback the
 * constructor receives, and the login handler pushes a Login page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex
{
    public partial class MainPageDetail : ContentPage
    {
        public MainPageDetail(Action onToggleRequest)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            TapGestureRecognizer menuTab = new TapGestureRecognizer();
            menuTab.Tapped += (s, e) =>
            {
                onToggleRequest();
            };
            btnMenu.GestureRecognizers.Add(menuTab);
        }

        private async void btnLogin_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Login());
        }
    }
}
