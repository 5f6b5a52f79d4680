/*
 * Popup that lets the user choose a date in the Persian calendar from three pickers (year, month,
 * day). It opens on the given date, or today when none is given. Confirming converts the chosen
 * Persian date back to a DateTime and completes Show's task with it; cancelling only closes the
 * popup, so the caller's field keeps its old value.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Solmedex.Helpers;
using Solmedex.Model.MyDate;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyDatePicker : PopupPage
    {
        TaskCompletionSource<DateTime> _tcs;
        readonly PersianCalendar persianCalendar = new PersianCalendar();

        public MyDatePicker(DateTime? initialDate)
        {
            InitializeComponent();

            var date = initialDate ?? DateTime.Now;
            int year = persianCalendar.GetYear(date);
            pickerYear.ItemsSource = Enumerable.Range(year - 100, 121).Select(x => new YearModel { YearNumber = x }).ToList();
            pickerMonth.ItemsSource = Enumerable.Range(1, 12).Select(x => new MonthModel { MonthNumber = x }).ToList();
            pickerYear.SelectedIndex = 100;
            pickerMonth.SelectedIndex = persianCalendar.GetMonth(date) - 1;
            pickerDay.SelectedIndex = persianCalendar.GetDayOfMonth(date) - 1;
        }

        /// <summary>
        /// Refills the days for the chosen year and month (31, 30, or 29/30 in a leap year's last
        /// month), keeping the chosen day where the month still has it.
        /// </summary>
        private void Date_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (pickerYear.SelectedItem == null || pickerMonth.SelectedItem == null)
                return;

            int dayIndex = pickerDay.SelectedIndex;
            int days = persianCalendar.GetDaysInMonth((pickerYear.SelectedItem as YearModel).YearNumber, (pickerMonth.SelectedItem as MonthModel).MonthNumber);
            pickerDay.ItemsSource = Enumerable.Range(1, days).Select(x => new DayModel { DayNumber = x }).ToList();
            pickerDay.SelectedIndex = Math.Min(Math.Max(dayIndex, 0), days - 1);
        }

        private async void btnOk_Clicked(object sender, EventArgs e)
        {
            var persianDate = (pickerYear.SelectedItem as YearModel).YearNumber.ToString("0000") + "/" +
                              (pickerMonth.SelectedItem as MonthModel).MonthNumber.ToString("00") + "/" +
                              (pickerDay.SelectedItem as DayModel).DayNumber.ToString("00");
            _tcs?.TrySetResult(GlobalFunctions.ConvertPersianDate(persianDate));
            await PopupNavigation.Instance.PopAsync();
        }

        private async void btnCancel_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }

        public async Task<DateTime> Show()
        {
            _tcs = new TaskCompletionSource<DateTime>();
            await PopupNavigation.Instance.PushAsync(this);
            return await _tcs.Task;
        }
    }
}
