/*
 * Helpers for Persian-calendar dates, digit conversion and pass-status display values, written as
 * static and extension methods. Dates are formatted as year/month/day in the Persian calendar.
 * They are parsed back by first turning Persian or Arabic-Indic digits into ASCII, then splitting
 * on '/' and passing the three parts to the shared PersianCalendar. The three pass-status methods
 * share one mapping from a condition code to an index into parallel three-element arrays, so text,
 * color and icon agree for the same code.
 */
using System;
using System.Globalization;
using System.Text;

namespace Solmedex.Helpers
{
    public static class GlobalFunctions
    {
        private static readonly PersianCalendar persianCalendar = new PersianCalendar();

        /// <summary>
        /// Index 0 holds the first month, which is why PersianMonth subtracts one from its 1-based
        /// argument.
        /// </summary>
        private static readonly string[] monthNames =
        {
            "فروردین", "اردیبهشت", "خرداد", "تیر", "مرداد", "شهریور",
            "مهر", "آبان", "آذر", "دی", "بهمن", "اسفند"
        };

        public static readonly string[] AllowedMessageFileExtension =
        {
            ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".pdf", ".txt", ".doc", ".docx",
            ".xls", ".xlsx", ".ppt", ".pptx", ".zip", ".rar", ".mp3", ".mp4"
        };

        public static string PersianArabicNumberToEnglish(this string input)
        {
            // Null input yields an empty string instead of an exception.
            if (input == null)
                return "";
            var result = new StringBuilder(input.Length);
            foreach (char c in input)
            {
                // Each digit set is a contiguous range, so subtracting that range's zero gives the
                // digit value; for example '۴' minus '۰' is 4 and is appended as '4'. Other
                // characters pass through unchanged.
                if (c >= '۰' && c <= '۹')
                    result.Append((char)('0' + (c - '۰')));
                else if (c >= '٠' && c <= '٩')
                    result.Append((char)('0' + (c - '٠')));
                else
                    result.Append(c);
            }
            return result.ToString();
        }

        public static string PersianDate(this DateTime date)
        {
            // The year is padded to four digits and the month and day to two, so year 1402, month
            // 7, day 3 becomes "1402/07/03".
            return persianCalendar.GetYear(date).ToString("0000") + "/" +
                   persianCalendar.GetMonth(date).ToString("00") + "/" +
                   persianCalendar.GetDayOfMonth(date).ToString("00");
        }

        public static DateTime ConvertPersianDate(string persianDate)
        {
            // Returns midnight of the given Persian date.
            return ConvertPersianDateTime(persianDate, 0, 0, 0, 0);
        }

        public static DateTime ConvertPersianDateTime(string persianDate, int hour, int minute, int second, int millisecond)
        {
            // Parts must come in year/month/day order; fewer than three parts throw
            // IndexOutOfRangeException, and null input becomes "" and throws FormatException from
            // int.Parse. Parts after the third are ignored.
            var parts = PersianArabicNumberToEnglish(persianDate).Split('/');
            return persianCalendar.ToDateTime(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]), hour, minute, second, millisecond);
        }

        public static string PersianDayOfWeek(DateTime date)
        {
            switch (date.DayOfWeek)
            {
                case DayOfWeek.Saturday: return "شنبه";
                case DayOfWeek.Sunday: return "یکشنبه";
                case DayOfWeek.Monday: return "دوشنبه";
                case DayOfWeek.Tuesday: return "سه شنبه";
                case DayOfWeek.Wednesday: return "چهارشنبه";
                case DayOfWeek.Thursday: return "پنجشنبه";
                // Friday falls to the default, as does any enum value not matched above.
                default: return "جمعه";
            }
        }

        public static string PersianMonth(int monthNumber)
        {
            // monthNumber is 1-based, and values outside 1 to 12 throw IndexOutOfRangeException.
            return monthNames[monthNumber - 1];
        }

        // A registration's or an exam's condition: "P" passed, "F" failed, anything else not decided yet.
        private static int PassState(string condition)
        {
            // The match is case-sensitive, so "p" and null both map to index 2.
            return condition == "P" ? 0 : condition == "F" ? 1 : 2;
        }

        public static string GetPassStatusText(string condition)
        {
            // All three arrays are indexed by PassState, so their entries must stay in passed,
            // failed, undecided order.
            return new[] { "قبول", "مردود", "نامشخص" }[PassState(condition)];
        }

        public static string GetPassStatusColor(string condition)
        {
            return new[] { "#4CAF50", "#F44336", "#FF9800" }[PassState(condition)];
        }

        public static string GetPassStatusFaIcon(string condition)
        {
            return new[] { "\uf00c", "\uf00d", "\uf251" }[PassState(condition)];
        }
    }
}
