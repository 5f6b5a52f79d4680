/*
 * Shows the scores and pass status of one exam registration. The first OnAppearing, if online,
 * runs GetScores. It fetches the registration details from the id, uses them to fetch the scores,
 * then fetches the pass condition. Three GlobalFunctions helpers turn that condition into the
 * icon, color and text shown. All results reach the view by resetting the binding context once at
 * the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Solmedex.Services;
using Solmedex.Model.Tables;
using Solmedex.Model.Views;
using Solmedex.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace Solmedex.Student
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FreeExamScoresPage : ContentPage
    {
        /// <summary>
        /// True when at least one score came back. ListIsEmpty is set to its opposite, so exactly
        /// one of the chart and the empty notice is shown.
        /// </summary>
        public bool ChartIsVisible { get; private set; }
        public bool ListIsEmpty { get; private set; }
        public string StatusIcon { get; private set; }
        public string StatusText { get; private set; }
        public string StatusColor { get; private set; }
        public string FID { get; set; }
        /// <summary>
        /// Limits the automatic load to the first appearance of this instance, so switching tabs
        /// back does not refetch.
        /// </summary>
        bool _firstAppearance = true;
        public FreeExamScoresPage(string feID)
        {
            InitializeComponent();
            FID = feID;
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (_firstAppearance)
            {
                _firstAppearance = false;
                if(Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    await GetScores();
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }
        async Task GetScores()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                ApiStudent api = new ApiStudent();
                FreeExamDetails details = await api.SelectFreeExamDetailsAsync(FID, Helpers.Settings.AccessToken);
                // The score query needs the exam reference and the detail id from the fetched
                // details, neither of which is the page's own id, so the details call must come
                // first.
                List<Edu_FreeExamScore> list = await api.SelectFreeExamScoresAsync(details.FreeExamDtl_FreeExam_Ref.ToString(), details.FreeExamDtl_ID.ToString(), Helpers.Settings.AccessToken);
                ScoresListView.ItemsSource = list;
                ChartIsVisible = list.Count != 0;
                ListIsEmpty = !ChartIsVisible;
                // The condition is queried with the page's own id, not with the detail id used for
                // the scores.
                var status = await api.SelectFreeExamConditionAsync(FID, Helpers.Settings.AccessToken);
                StatusIcon = GlobalFunctions.GetPassStatusFaIcon(status);
                StatusColor = GlobalFunctions.GetPassStatusColor(status);
                StatusText = GlobalFunctions.GetPassStatusText(status);
                // Resetting the context is what publishes the chart flags and status values,
                // because none of their setters notify.
                BindingContext = null;
                BindingContext = this;
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // Only a "401" in the exception message leads to sign-in; other errors show a
                // generic message without details.
                if (ex.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                {
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است");
                }
            }
        }
    }
}
