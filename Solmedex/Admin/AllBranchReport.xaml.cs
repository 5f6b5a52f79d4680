/*
 * Shows a company-wide summary for a chosen day and a column chart of registrations over the last
 * seven days. The summary and the chart load once, on the first appearance, through
 * GetAllBranchStat with regDate. After that, the date picker handler reloads only the summary
 * labels for the picked day. Both load paths hide the loading page on success and on failure. On
 * failure they send the user to Login when the error message contains "401", and otherwise show a
 * short message.
 */
using Microcharts;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using Rg.Plugins.Popup.Services;
using Solmedex.Helpers;
using Solmedex.Model;
using Solmedex.Model.Views;
using Solmedex.Services;
using Solmedex.Views;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Admin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AllBranchReport : ContentPage
    {
        /// <summary>
        /// Reference time for the summary query. It starts as the current moment, and the date
        /// picker later sets it to the picked day with the current clock time.
        /// </summary>
        private DateTime regDate = DateTime.Now;
        public Chart chart { get; private set; }
        /// <summary>
        /// OnAppearing runs again whenever the page becomes visible, so this flag limits the
        /// automatic load to the first appearance.
        /// </summary>
        private bool _firstAppearance = true;
        public PlotModel ModelChart { get; private set; }
        public AllBranchReport()
        {
            InitializeComponent();
            entDate.Text = GlobalFunctions.PersianDate(DateTime.Now.Date);
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (_firstAppearance)
            {
                _firstAppearance = false;
                if (Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet)
                {
                    await GetAllBranchStat(regDate);
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }

        /// <summary>
        /// Fills the summary labels and rebuilds the chart model. The chart always covers the seven
        /// days ending today, whatever date is passed.
        /// </summary>
        async Task GetAllBranchStat(DateTime date)
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                ApiAdmin _apiAdmin = new ApiAdmin();
                // The window runs from one day before date up to date, to the second. For a date
                // at 14:30:00, it spans 14:30:00 the previous day to 14:30:00 on that day.
                var result = await _apiAdmin.GetAllBranchStatAsync(Settings.Company_ID, Settings.Username, date.AddDays(-1).ToString("yyyyMMddHHmmss"),date.ToString("yyyyMMddHHmmss"), Settings.AccessToken);

                if (result != null)
                {
                    lblBranchCount.Text = result.BranchCount.ToString();
                    lblTeacherCount.Text = result.TeacherCount.ToString();
                    lblStudentCount.Text = result.StudentCount.ToString();
                    lblContactCount.Text = result.ContactCount.ToString();
                    lblAdviceCount.Text = result.AdviceCount.ToString();
                    // The total registrations label combines new and extended registrations, so 3
                    // new and 2 extended shows 5.
                    lblRegCount.Text = (result.NewRegCount + result.ExtendRegCount).ToString();
                    // N0 groups thousands by the current culture and drops decimals, so 1234567.8
                    // becomes 1,234,568 before the money unit is appended.
                    lblIncome.Text = result.Income.ToString("N0") + " " + Settings.MoneyUnitText;
                    lblNewRegCount.Text = result.NewRegCount.ToString();
                    lblNewRegIncome.Text = result.NewRegIncome.ToString("N0") + " " + Settings.MoneyUnitText;
                    lblWaitingCount.Text = result.WaitingCount.ToString();
                }

                // Today minus six days through today, formatted as day-only dates, gives seven
                // days inclusive.
                var registerStatics = await _apiAdmin.GetRegisterStatisticsReportAsync(Settings.Company_ID, Settings.Username, DateTime.Now.AddDays(-6).ToString("yyyyMMdd"), DateTime.Now.ToString("yyyyMMdd"), "0", Settings.AccessToken);

                PlotModel model = new PlotModel { Title = "نمودار ثبت نام ۷ روز اخیر" };
                model.TitleFontSize = 12;
                model.SubtitleFontWeight = 1;
                CategoryAxis xAxisStrategy = new CategoryAxis();
                xAxisStrategy.Position = AxisPosition.Bottom;
                xAxisStrategy.MajorGridlineStyle = LineStyle.Solid;
                xAxisStrategy.MinorGridlineStyle = LineStyle.Dot;
                xAxisStrategy.FontSize = 9;


                var ColumnSeriesData = new ColumnSeries();
                ColumnSeriesData.IsStacked = false;

                // Each day adds one axis label and one column at the same index, so label i names
                // column i.
                for (int i = 0; i < registerStatics.Count; i++)
                {
                    xAxisStrategy.Labels.Add(registerStatics[i].PersianMonthDay);
                    // The category index of -1 makes OxyPlot place the item by its position in
                    // Items, which keeps it aligned with the label just added.
                    ColumnSeriesData.Items.Add(new OxyPlot.Series.ColumnItem(registerStatics[i].RegCount, -1));
                }
                model.Series.Add(ColumnSeriesData);
                model.Axes.Add(xAxisStrategy);

                ModelChart = model;
                // ModelChart raises no change notification, so clearing and resetting the binding
                // context forces the bindings to read the new model.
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
                    DependencyService.Get<IMessage>().ShortTime("متاسفانه خطایی رخ داده است" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Opens the picker only when the entry already holds a date, which the constructor
        /// guarantees. Unlike the first load, it refreshes the summary labels but not the chart.
        /// </summary>
        private async void TapDatePicker_Tapped(object sender, EventArgs e)
        {
            var entryDate = entDate;
            if (entryDate.Text != "" && entryDate.Text != null)
            {
                var myPicker = new MyDatePicker(GlobalFunctions.ConvertPersianDate(entryDate.Text));
                var selectedDate = await myPicker.Show();
                var time = DateTime.Now;
                // The picked day is combined with the current time of day, so the one-day window
                // ends at the present clock time on that day.
                regDate = new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day,time.Hour,time.Minute,time.Second);
                entryDate.Text = GlobalFunctions.PersianDate(selectedDate);
                try
                {
                    DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                    ApiAdmin _apiAdmin = new ApiAdmin();
                    var result = await _apiAdmin.GetAllBranchStatAsync(Settings.Company_ID, Settings.Username, regDate.AddDays(-1).ToString("yyyyMMddHHmmss"), regDate.ToString("yyyyMMddHHmmss"), Settings.AccessToken);

                    if (result != null)
                    {
                        lblBranchCount.Text = result.BranchCount.ToString();
                        lblTeacherCount.Text = result.TeacherCount.ToString();
                        lblStudentCount.Text = result.StudentCount.ToString();
                        lblContactCount.Text = result.ContactCount.ToString();
                        lblAdviceCount.Text = result.AdviceCount.ToString();
                        lblRegCount.Text = (result.NewRegCount + result.ExtendRegCount).ToString();
                        lblIncome.Text = result.Income.ToString("N0") + " " + Settings.MoneyUnitText;
                        lblNewRegCount.Text = result.NewRegCount.ToString();
                        lblNewRegIncome.Text = result.NewRegIncome.ToString("N0") + " " + Settings.MoneyUnitText;
                        lblWaitingCount.Text = result.WaitingCount.ToString();
                    }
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
                        DependencyService.Get<IMessage>().ShortTime("متاسفانه خطایی رخ داده است" + ex.Message);
                    }
                }
            }

        }

    }
}
