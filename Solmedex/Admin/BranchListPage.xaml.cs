/*
 * Loads the signed-in user's branches the first time the page appears, and opens a report page for
 * a tapped branch. GetAllBranch shows the loading page and fetches the branches with the stored
 * username and access token. It then binds them to BranchListView and rebinds the page so
 * FooterIsVisible is re-read. A tap on a branch frame takes the Pub_Branch from the frame's
 * binding context and pushes a BranchReportPage with it.
 */
using Solmedex.Helpers;
using Solmedex.Model.Tables;
using Solmedex.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Admin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BranchListPage : ContentPage
    {
        #region Properties

        /// <summary>
        /// Set true only when the fetched branch list is empty. It raises no change notification,
        /// so GetAllBranch resets BindingContext after setting it.
        /// </summary>
        public bool FooterIsVisible { get; private set; }

        #endregion Properties

        #region Constructors

        public BranchListPage()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Behaviours

        /// <summary>
        /// Limits the fetch to the first appearance, so returning from a pushed report page does
        /// not fetch the list again.
        /// </summary>
        private bool _firstAppearance = true;

        protected override async void OnAppearing()
        {
            if (_firstAppearance)
            {
                _firstAppearance = false;

                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    await GetAllBranch();
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }

            base.OnAppearing();
        }

        #endregion Behaviours

        #region Methods

        /// <summary>
        /// دریافت لیست همه شعبه ها
        /// </summary>
        private async Task GetAllBranch()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();



                ApiUsers Client = new ApiUsers();

                List<Pub_Branch> pubBranch = await Client.SelectUserBranchListAsync(Settings.Username, Settings.AccessToken);

                BranchListView.ItemsSource = pubBranch;
                FooterIsVisible = pubBranch.Count == 0;
                // Setting the context to null and then back to this makes bindings re-read
                // FooterIsVisible. Assigning the same object again on its own would not refresh
                // them.
                BindingContext = null;
                BindingContext = this;

                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception ex)
            {
                // The loading page is hidden on both paths. A message containing 401 (HTTP
                // Unauthorized) pushes the Login page, and any other error shows the exception
                // message appended to a short toast.
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                if (ex.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                    DependencyService.Get<IMessage>().ShortTime("متاسفانه خطایی رخ داده است" + ex.Message);
            }
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var frame = sender as Frame;

            // The frame's BindingContext is the list item it was built for, so this is the branch
            // that was tapped.
            var branch = frame.BindingContext as Pub_Branch;            

            branch.StudentCount = 10;

            var reportPage = new BranchReportPage()
            {
                Branch = branch
            };

            await Navigation.PushAsync(reportPage);
        }

        #endregion Methods
    }
}
