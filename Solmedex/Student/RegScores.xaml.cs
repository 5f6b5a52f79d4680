/*
 * Shows a registration's exam scores for one exam session at a time, as a list and as an OxyPlot
 * column chart comparing each score with the highest score in the class. The first OnAppearing
 * runs GetOtherExams, which fills the exam-session picker and selects its first entry. That
 * selection raises PickerExams_SelectedIndexChanged, which loads the registration and the scores
 * of the chosen session. It then sets the pass-status fields, builds the chart and rebinds the
 * page to itself. Each later change in the picker reloads the same way.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Solmedex.Services;
using Solmedex.Helpers;
using Solmedex.Model.Tables;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot;
using Solmedex.Model.Views;
namespace Solmedex.Student
{
    public partial class RegScores : ContentPage
    {
        /// <summary>
        /// Lets OnAppearing load the sessions only once for each page instance.
        /// </summary>
        bool _firstAppearance = true;
        /// <summary>
        /// Stays "0" when the parameterless constructor is used; the regID constructor chains to it
        /// and then sets this.
        /// </summary>
        string RegID = "0";
        public bool ChartIsVisible { get; private set; }
        /// <summary>
        /// Set as the negation of ChartIsVisible after each load, so it is true when the score list
        /// is empty.
        /// </summary>
        public bool ListIsEmpty { get; private set; }
        public int TypeSelectedIndex { get; private set; }
        public Microcharts.Chart chart { get; private set; }
        /// <summary>
        /// Built anew on each load and exposed for binding; the new chart shows only after
        /// BindingContext is reset.
        /// </summary>
        public PlotModel ModelChart { get; private set; }

        /// <summary>
        /// The registration's pass status, turned into an icon, a color and a text by
        /// GlobalFunctions from Registration_Condition.
        /// </summary>
        public string StatusIcon { get; private set; }
        public string StatusText { get; private set; }
        public string StatusColor { get; private set; }
        /// <summary>
        /// True only when the selected exam session is final; it is reset to false at the start of
        /// each picker change.
        /// </summary>
        public bool StatusVisible { get; private set; }

        public RegScores()
        {
            InitializeComponent();
            // Tapping a score row clears the selection at once, so the row does not stay
            // highlighted.
            ScoresListView.ItemTapped += (sender, e) =>
            {
                if (e.Item == null)
                    return;

                var listView = sender as ListView;
                if (listView != null)
                    listView.SelectedItem = null; //de-select the row
            };
        }
        /// <summary>
        /// Chains to the parameterless constructor, so InitializeComponent and the tap handler are
        /// set up before the ID is stored.
        /// </summary>
        public RegScores(string regID) : this()
        {
            RegID = regID;
        }
        /// <summary>
        /// No connectivity check is made here; the check happens for each selection in
        /// PickerExams_SelectedIndexChanged.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (_firstAppearance == true)
            {
                _firstAppearance = false;
                await GetOtherExams();
            }
        }
        private async Task GetFinalScores()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                ApiStudent apiRegistration = new ApiStudent();
                var regModel = await apiRegistration.GetRegistrationAsync(
                    RegID, Settings.AccessToken);

                var myModel = await apiRegistration.SelectRegFinalScoresAsync(
                    RegID, Settings.AccessToken);
                ScoresListView.ItemsSource = myModel;
                var condition = regModel.Registration_Condition;
                StatusIcon = GlobalFunctions.GetPassStatusFaIcon(condition);
                StatusColor = GlobalFunctions.GetPassStatusColor(condition);
                StatusText = GlobalFunctions.GetPassStatusText(condition);

                ChartIsVisible = myModel.Count == 0 ? false : true;
                ListIsEmpty = ChartIsVisible == false ? true : false;

                // OxyPlot chart
                PlotModel pm = new PlotModel { Title = "مقایسه نمرات با بالاترین نمره کلاس" };
                pm.TitleFontSize = 15;

                var examAxis = new CategoryAxis();
                examAxis.Position = AxisPosition.Bottom;
                examAxis.MajorGridlineStyle = LineStyle.None;
                examAxis.MinorGridlineStyle = LineStyle.Dot;
                examAxis.FontSize = 9;

                var scoreSeries = new ColumnSeries();
                scoreSeries.IsStacked = false;
                var maxScoreSeries = new ColumnSeries();
                maxScoreSeries.IsStacked = false;
                for (int j = 0; j < myModel.Count; j++)
                {
                    examAxis.Labels.Add(myModel[j].ExamScore_LName == ""
                        ? myModel[j].ExamScore_Name : myModel[j].ExamScore_LName);
                    scoreSeries.Items.Add(new ColumnItem(myModel[j].Score_Score, -1));
                    maxScoreSeries.Items.Add(new ColumnItem(myModel[j].MaxScore, -1));
                }

                pm.Series.Add(scoreSeries);
                pm.Series.Add(maxScoreSeries);
                pm.Axes.Add(examAxis);

                ModelChart = pm;

                BindingContext = null;
                BindingContext = this;
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                if (ex.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                {
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است");
                }
                return;
            }
        }
        /// <summary>
        /// Fills the picker with the registration's exam sessions. With no sessions nothing is
        /// selected, so no scores are fetched and the list stays empty.
        /// </summary>
        private async Task GetOtherExams()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                ApiStudent apiRegistration = new ApiStudent();

                var models = await apiRegistration.SelectRegOtherExamAsync(
                    RegID, Settings.AccessToken);

                pickerExams.ItemsSource = models;

                // Hiding before selecting index 0 matters: the selection raises
                // SelectedIndexChanged, whose handler shows its own loading page, and a later hide
                // here would close that page.
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                if (models.Count > 0)
                {
                    pickerExams.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                if (ex.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                {
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است");
                }
                return;
            }
        }
        /// <summary>
        /// Runs on each change of the picker, including the first selection made by GetOtherExams.
        /// Without internet it only shows a message and keeps the previous list and chart.
        /// </summary>
        private async void PickerExams_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                return;
            }

            try
            {
                // Hidden until this session is known to be final, so a non-final session never
                // shows the status left over from the previous one.
                StatusVisible = false;
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                ApiStudent apiRegistration = new ApiStudent();
                var regModel = await apiRegistration.GetRegistrationAsync(
                    RegID, Settings.AccessToken);

                // The selected item is an Edu_ExamSession from the picker's source; its numeric ID
                // is sent to the API as a string.
                long examsessionid = (pickerExams.SelectedItem as Edu_ExamSession).ExamSession_ID;
                string exam_id = examsessionid.ToString();

                var myModel = await apiRegistration.SelectRegScoresAsync(
                        RegID, exam_id, Settings.AccessToken);
                ScoresListView.ItemsSource = myModel;

                var condition = regModel.Registration_Condition;
                StatusIcon = GlobalFunctions.GetPassStatusFaIcon(condition);
                StatusColor = GlobalFunctions.GetPassStatusColor(condition);
                StatusText = GlobalFunctions.GetPassStatusText(condition);

                // The two flags are each other's negation: 0 score rows gives ChartIsVisible false
                // and ListIsEmpty true.
                ChartIsVisible = myModel.Count == 0 ? false : true;
                ListIsEmpty = ChartIsVisible == false ? true : false;
                if ((pickerExams.SelectedItem as Edu_ExamSession).ExamSession_Final == true)
                {
                    StatusVisible = true;
                }

                // OxyPlot chart
                PlotModel pm = new PlotModel { Title = "مقایسه نمرات با بالاترین نمره کلاس" };
                pm.TitleFontSize = 15;

                // The bottom category axis gets one label per score row, ExamScore_LName unless
                // that is the empty string, in which case ExamScore_Name is used.
                var examAxis = new CategoryAxis();
                examAxis.Position = AxisPosition.Bottom;
                examAxis.MajorGridlineStyle = LineStyle.None;
                examAxis.MinorGridlineStyle = LineStyle.Dot;
                examAxis.FontSize = 9;

                // Two unstacked column series sit side by side in each category: first the
                // student's score, then the class's highest score.
                var scoreSeries = new ColumnSeries();
                scoreSeries.IsStacked = false;
                var maxScoreSeries = new ColumnSeries();
                maxScoreSeries.IsStacked = false;

                for (int j = 0; j < myModel.Count; j++)
                {
                    examAxis.Labels.Add(myModel[j].ExamScore_LName == ""
                        ? myModel[j].ExamScore_Name : myModel[j].ExamScore_LName);
                    // Category index -1 makes OxyPlot place each item by its position in Items, so
                    // column j lines up with label j.
                    scoreSeries.Items.Add(new ColumnItem(myModel[j].Score_Score, -1));
                    maxScoreSeries.Items.Add(new ColumnItem(myModel[j].MaxScore, -1));
                }

                pm.Series.Add(scoreSeries);
                pm.Series.Add(maxScoreSeries);
                pm.Axes.Add(examAxis);

                ModelChart = pm;

                // Clearing and then restoring BindingContext makes the list visibility, status and
                // chart bindings read the new values.
                BindingContext = null;
                BindingContext = this;
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // A message containing 401 is treated as an expired session and sends the user to
                // Login; any other error shows a generic message.
                if (ex.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                {
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است");
                }
                return;
            }
        }
    }
}
