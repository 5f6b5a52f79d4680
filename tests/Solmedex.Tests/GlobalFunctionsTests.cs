/*
 * Unit checks of the GlobalFunctions helpers for Persian calendar dates, day and month names,
 * digit conversion, pass-status display and allowed attachment extensions, called directly with no
 * server or phone. The assembly attribute below turns off xUnit's parallel running for every test
 * class in this assembly.
 */
using System;
using Solmedex.Helpers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Solmedex.Tests
{
    public class GlobalFunctionsTests
    {
        [Fact]
        public void PersianDatesGoBothWays()
        {
            // 1403/01/01 and 1402/12/29 fall on consecutive days, so the year boundary is checked
            // in both directions; Persian digits parse the same as ASCII ones.
            Assert.Equal("1403/01/01", new DateTime(2024, 3, 20).PersianDate());
            Assert.Equal("1402/12/29", GlobalFunctions.PersianDate(new DateTime(2024, 3, 19)));
            Assert.Equal(new DateTime(2024, 3, 20), GlobalFunctions.ConvertPersianDate("1403/01/01"));
            Assert.Equal(new DateTime(2023, 9, 23), GlobalFunctions.ConvertPersianDate("۱۴۰۲/۰۷/۰۱"));
            // The date string supplies the day, and the numeric arguments supply the 09:30 time.
            Assert.Equal(new DateTime(2024, 3, 20, 9, 30, 0), GlobalFunctions.ConvertPersianDateTime("1403/01/01", 9, 30, 0, 0));
        }

        [Fact]
        public void PersianDayAndMonthNames()
        {
            Assert.Equal("چهارشنبه", GlobalFunctions.PersianDayOfWeek(new DateTime(2024, 3, 20)));
            Assert.Equal("جمعه", GlobalFunctions.PersianDayOfWeek(new DateTime(2024, 3, 22)));
            Assert.Equal("فروردین", GlobalFunctions.PersianMonth(1));
            Assert.Equal("اسفند", GlobalFunctions.PersianMonth(12));
        }

        [Fact]
        public void PersianAndArabicDigitsBecomeEnglish()
        {
            Assert.Equal("0123456789", "۰۱۲۳۴۵۶۷۸۹".PersianArabicNumberToEnglish());
            Assert.Equal("0123456789", GlobalFunctions.PersianArabicNumberToEnglish("٠١٢٣٤٥٦٧٨٩"));
            // Characters other than digits pass through unchanged, and Persian and Arabic-Indic
            // digits can be mixed in one string; null gives an empty string instead of throwing.
            Assert.Equal("ab 12-x", "ab ۱٢-x".PersianArabicNumberToEnglish());
            Assert.Equal("", GlobalFunctions.PersianArabicNumberToEnglish(null));
        }

        [Fact]
        public void PassStatusFollowsTheCondition()
        {
            Assert.Equal("قبول", GlobalFunctions.GetPassStatusText("P"));
            Assert.Equal("مردود", GlobalFunctions.GetPassStatusText("F"));
            Assert.Equal("نامشخص", GlobalFunctions.GetPassStatusText(null));
            // Only differences between statuses are checked here, not the actual colour or icon
            // values.
            Assert.NotEqual(GlobalFunctions.GetPassStatusColor("P"), GlobalFunctions.GetPassStatusColor("F"));
            Assert.NotEqual(GlobalFunctions.GetPassStatusFaIcon("P"), GlobalFunctions.GetPassStatusFaIcon("N"));
        }

        [Fact]
        public void OnlyKnownFileExtensionsAreAllowed()
        {
            Assert.Contains(".pdf", GlobalFunctions.AllowedMessageFileExtension);
            Assert.Contains(".jpg", GlobalFunctions.AllowedMessageFileExtension);
            Assert.DoesNotContain(".exe", GlobalFunctions.AllowedMessageFileExtension);
        }
    }
}
