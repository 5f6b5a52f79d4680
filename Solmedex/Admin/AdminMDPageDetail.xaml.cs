/*
 * Dashboard page of the admin area. On first appearance it loads the default company and the
 * user's message count and shows both. Its tiles and header buttons push report, request,
 * suggestion and message pages onto the master-detail navigation stack. Navigation always goes
 * through Application.Current.MainPage, so it works only while that root is a MasterDetailPage;
 * otherwise taps do nothing.
 */
using Solmedex.Helpers;
using Solmedex.Messaging;
using Solmedex.Model.Tables;
using Solmedex.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Admin
{
    public partial class AdminMDPageDetail : ContentPage
    {
        /// <summary>
        /// Limits loading to the first OnAppearing. Returning from a pushed page raises OnAppearing
        /// again but does not reload.
        /// </summary>
        bool _firstAppearance = true;

        public AdminMDPageDetail(Action onToggleRequest)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            var menuClicked = new TapGestureRecognizer();
            menuClicked.Tapped += (s, e) => onToggleRequest(); ;
            btnMenu.GestureRecognizers.Add(menuClicked);

            var messageClicked = new TapGestureRecognizer();
            messageClicked.Tapped += async (s, e) =>
            {
                // The tap is ignored unless the app root is a MasterDetailPage, such as
                // AdminMDPage.
                MasterDetailPage masterDetail = Application.Current.MainPage as MasterDetailPage;

                if (masterDetail == null)
                    return;

                await masterDetail.Detail.Navigation.PushAsync(new MessaginPageTab());
            };
            btnMessage.GestureRecognizers.Add(messageClicked);

        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // The flag is cleared before the network check, so an offline first visit shows the
            // toast once and never retries on later appearances.
            if (_firstAppearance)
            {
                _firstAppearance = false;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    await GetCompanyInfo();
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }

            }
        }

        /// <summary>
        /// Shows a loading page, fetches the default company, then asks for the message count for
        /// that company's id and fills the badge and the company label. Any exception, including a
        /// null company, hides the loader and shows an error toast instead.
        /// </summary>
        async Task GetCompanyInfo()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                ApiBase apiBase = new ApiBase();

                Pub_Company company = await apiBase.SelectDefaultCompanyAsync();

                ApiUsers apiUsers = new ApiUsers();
                // User_ID and AccessToken come from stored settings; after logout both are empty
                // strings.
                int count = await apiUsers.SelectUserMessagesCountAsync(Solmedex.Helpers.Settings.User_ID,
                                                                                       "1",
                                                                                       company.Company_ID.ToString(),
                                                                                       "0", "0", Solmedex.Helpers.Settings.AccessToken);
                msgBadge.BadgeText = count.ToString();
                lblCompanyName.Text = company.Company_Name;
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است");
            }
        }

        /// <summary>
        /// Each check is a separate if on the tapped frame, so a sender that matches none of them
        /// pushes nothing.
        /// </summary>
        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            MasterDetailPage masterDetail = Application.Current.MainPage as MasterDetailPage;

            if (masterDetail == null)
                return;

            if (sender as Frame == btnAllBranch)
            {
                await masterDetail.Detail.Navigation.PushAsync(new AllBranchReport());
            }
            if (sender as Frame == btnOneBranch)
            {
                await masterDetail.Detail.Navigation.PushAsync(new BranchListPage());
            }
            if (sender as Frame == btnRequest)
            {
                await masterDetail.Detail.Navigation.PushAsync(new Requests.RequestListPage());
            }
            if (sender as Frame == btnSuggestion)
            {
                await masterDetail.Detail.Navigation.PushAsync(new Requests.NewIdeaPage());
            }
            if (sender as Frame == btnEnExReport)
            {
                await masterDetail.Detail.Navigation.PushAsync(new AttendReportPage());

            }


        }


    }
}
