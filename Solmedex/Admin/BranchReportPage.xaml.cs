/*
 * Shows statistics for one branch: student, teacher and course counts for a 24-hour window, and a
 * column chart of registrations over the last seven days. The caller must set Branch before the
 * page appears, because the first OnAppearing reads Branch.Branch_ID to start GetBranchReport.
 * GetBranchReport and the date-picker tap follow the same steps. Each fetches counts through
 * ApiAdmin, copies them into the page's properties, builds a new OxyPlot model into ModelChart and
 * resets BindingContext so bindings see the new values. The date-picker path moves the counts
 * window so it ends on the chosen day.
 */
using Solmedex.Helpers;
using Solmedex.Model;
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
    public partial class BranchReportPage : ContentPage
    {
        #region Properties

        public Microcharts.Chart chart { get; private set; }
        /// <summary>
        /// Replaced with a new PlotModel on each load rather than updated in place.
        /// </summary>
        public OxyPlot.PlotModel ModelChart { get; private set; }
        public Pub_Branch Branch { get; set; }
        public string Branch_Name { get; set; }
        /// <summary>
        /// StudentCount, TeacherCount and CourseCount are copies of the fetched CounterModel, so
        /// page-level bindings can show them.
        /// </summary>
        public long StudentCount { get; set; }
        public long TeacherCount { get; set; }
        public long CourseCount { get; set; }
        /// <summary>
        /// Date text from GlobalFunctions.PersianDate: today's date on load, or the picked date
        /// after TapDatePicker_Tapped.
        /// </summary>
        public string CurrentDate { get; set; }

        #endregion Properties

        #region Constructors

        public BranchReportPage()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Behaviours

        private bool _firstAppearance = true;

        /// <summary>
        /// End of the counts window chosen through the date picker. It starts as the page's
        /// construction time and is read only by TapDatePicker_Tapped.
        /// </summary>
        private DateTime regDate = DateTime.Now;

        protected override async void OnAppearing()
        {
            // Here base.OnAppearing runs before the first-load fetch, whereas BranchListPage calls
            // it after its fetch.
            base.OnAppearing();
            if (_firstAppearance)
            {
                _firstAppearance = false;

                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // Precondition: the creator sets Branch, as BranchListPage does. A null Branch
                    // throws on this line, outside GetBranchReport's try block.
                    await GetBranchReport(Branch.Branch_ID.ToString());
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }

        #endregion Behaviours

        #region Methods

        /// <summary>
        /// دریافت آمار شعبه
        /// </summary>
        private async Task GetBranchReport(string Branch_Id)
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();


                CurrentDate = Helpers.GlobalFunctions.PersianDate(DateTime.Now.Date);

                ApiAdmin apiClient = new ApiAdmin();

                // The counts window is the 24 hours ending now. Both ends are 14-digit
                // yyyyMMddHHmmss strings: year, month, day, hour, minute and second run together.
                CounterModel cmodel = await apiClient.GetBranchStatAsync(Branch.Branch_ID,
                                                                         Settings.Username,
                                                                         DateTime.Now.AddDays(-1).ToString("yyyyMMddHHmmss"),
                                                                         DateTime.Now.ToString("yyyyMMddHHmmss"),
                                                                         Settings.AccessToken);

                Branch_Name = Branch.Branch_Name;
                StudentCount = cmodel.StudentCount;
                TeacherCount = cmodel.TeacherCount;
                CourseCount = cmodel.CourseCount;

                // The single CounterModel is wrapped in a one-item list so it can serve as
                // ReportListView's ItemsSource.
                List<CounterModel> CounterList = new List<CounterModel>();
                CounterList.Add(cmodel);


                // Registrations are counted in whole days, from six days ago to today in yyyyMMdd,
                // so today is the seventh day. For example, on day 10 of a month the range runs
                // from day 4 to day 10.
                List<RegisterDateCount> countList = await apiClient.GetRegisterStatisticsReportAsync(Settings.Company_ID,
                                                                                                     Settings.Username,
                                                                                                     DateTime.Now.AddDays(-6).ToString("yyyyMMdd"),
                                                                                                     DateTime.Now.ToString("yyyyMMdd"),
                                                                                                     Branch.Branch_ID.ToString(),
                                                                                                     Settings.AccessToken);

                var testModel = new OxyPlot.PlotModel { Title = "نمودار ثبت نام ۷ روز اخیر" };
                testModel.TitleFontSize = 12;
                testModel.SubtitleFontWeight = 1;
                var categoryAxis = new OxyPlot.Axes.CategoryAxis() { Position = OxyPlot.Axes.AxisPosition.Bottom };
                categoryAxis.MajorGridlineStyle = OxyPlot.LineStyle.Solid;
                categoryAxis.MinorGridlineStyle = OxyPlot.LineStyle.Dot;
                categoryAxis.FontSize = 9;
                // One plain column per returned day; the columns are not stacked.
                var maxSeries = new OxyPlot.Series.ColumnSeries() { IsStacked = false };
                // A label and a column are added at the same index, so each column sits over its
                // day label. An empty countList gives an empty chart.
                for (int i = 0; i < countList.Count; i++)
                {
                    categoryAxis.Labels.Add(countList[i].PersianMonthDay);
                    maxSeries.Items.Add(new OxyPlot.Series.ColumnItem(countList[i].RegCount));
                }

                testModel.Series.Add(maxSeries);
                testModel.Axes.Add(categoryAxis);
                ModelChart = testModel;
                // Setting null and then this forces bindings to re-read the auto-properties set
                // above, which raise no change notification.
                BindingContext = null;
                BindingContext = this;

                ReportListView.ItemsSource = CounterList;

                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception ex)
            {
                // Hides the loading page. A message containing 401 pushes Login; any other error
                // shows the exception message in a short toast.
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                if (ex.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                    DependencyService.Get<IMessage>().ShortTime("متاسفانه خطایی رخ داده است" + ex.Message);
            }
        }

        /// <summary>
        /// Handles a tap on the date row. It opens MyDatePicker at the date shown in entDate, then
        /// reloads the counts and the chart for the picked day.
        /// </summary>
        private async void TapDatePicker_Tapped(object sender, EventArgs e)
        {
            var stackLayout = sender as StackLayout;

            // entDate is looked up by name from the tapped StackLayout. If it is not found or its
            // text is empty, the tap does nothing.
            var entDate = (Entry)stackLayout.FindByName("entDate");

            if (entDate != null && entDate.Text != "")
            {
                // The entry text is turned back into a DateTime by
                // GlobalFunctions.ConvertPersianDate, so the picker opens at the date shown.
                Views.MyDatePicker myDatePicker = new Views.MyDatePicker(Helpers.GlobalFunctions.ConvertPersianDate(entDate.Text));

                DateTime date = await myDatePicker.Show();

                // Keeps the picked calendar day but takes the current time of day. The window
                // below is therefore the 24 hours ending at this clock time on the picked day.
                regDate = new DateTime(date.Year, date.Month, date.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);

                // Assigned before the try, so it holds the picked date even if the fetch below
                // fails.
                CurrentDate = Helpers.GlobalFunctions.PersianDate(date);

                try
                {
                    DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();


                    ApiAdmin apiClient = new ApiAdmin();

                    // The same counts call as in GetBranchReport, except that the window ends at
                    // regDate instead of now.
                    CounterModel cmodel = await apiClient.GetBranchStatAsync(Branch.Branch_ID,
                                                                             Settings.Username,
                                                                             regDate.AddDays(-1).ToString("yyyyMMddHHmmss"),
                                                                             regDate.ToString("yyyyMMddHHmmss"),
                                                                             Settings.AccessToken);

                    Branch_Name = Branch.Branch_Name;
                    StudentCount = cmodel.StudentCount;
                    TeacherCount = cmodel.TeacherCount;
                    CourseCount = cmodel.CourseCount;

                    List<CounterModel> CounterList = new List<CounterModel>();
                    CounterList.Add(cmodel);

                    List<RegisterDateCount> countList = await apiClient.GetRegisterStatisticsReportAsync(Settings.Company_ID,
                                                                                                         Settings.Username,
                                                                                                         DateTime.Now.AddDays(-6).ToString("yyyyMMdd"),
                                                                                                         DateTime.Now.ToString("yyyyMMdd"),
                                                                                                         Branch.Branch_ID.ToString(),
                                                                                                         Settings.AccessToken);

                    // The chart is rebuilt and rebound in the same way as in GetBranchReport.
                    var testModel = new OxyPlot.PlotModel { Title = "نمودار ثبت نام ۷ روز اخیر" };
                    testModel.TitleFontSize = 12;
                    testModel.SubtitleFontWeight = 1;
                    var categoryAxis = new OxyPlot.Axes.CategoryAxis() { Position = OxyPlot.Axes.AxisPosition.Bottom };
                    categoryAxis.MajorGridlineStyle = OxyPlot.LineStyle.Solid;
                    categoryAxis.MinorGridlineStyle = OxyPlot.LineStyle.Dot;
                    categoryAxis.FontSize = 9;
                    var maxSeries = new OxyPlot.Series.ColumnSeries() { IsStacked = false };
                    for (int i = 0; i < countList.Count; i++)
                    {
                        categoryAxis.Labels.Add(countList[i].PersianMonthDay);
                        maxSeries.Items.Add(new OxyPlot.Series.ColumnItem(countList[i].RegCount));
                    }

                    testModel.Series.Add(maxSeries);
                    testModel.Axes.Add(categoryAxis);
                    ModelChart = testModel;
                    BindingContext = null;
                    BindingContext = this;

                    ReportListView.ItemsSource = CounterList;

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
                        DependencyService.Get<IMessage>().ShortTime("متاسفانه خطایی رخ داده است" + ex.Message);
                }
            }
        }

        #endregion Methods
    }
}
