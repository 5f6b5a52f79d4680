/*
 * Three XAML value converters that turn a bound value into display data: a background colour from
 * a bool, a bool from whether a value reads as "0", and an icon glyph string from a bool. Each one
 * returns a fixed default for null. The two bool converters cast the value directly, so a value
 * that is neither null nor a bool throws InvalidCastException.
 */
using Solmedex.Helpers;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Solmedex.Helpers
{
    public class NOKColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return "#FFFFFF";

            bool isOk = (bool)value;

            if (isOk == false)
                return "#ffe0b2";
            else

                return "#FFFFFF";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return "#FFFFFF";
        }
    }

    public class ScoreTypeConverter : IValueConverter
    {
        public object Convert(object value,Type targetType,object parameter,CultureInfo culture)
        {
            if (value == null)
                return true;

            // The value is compared as text. For example, an int 0 and a string "0" both give
            // true, while 5 or "00" give false.
            return value.ToString() == "0";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class ShowOKIcon : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return string.Empty;

            bool isOk = (bool)value;

            if (isOk == false)
                return "\uf251";
            else
                return "\uf00c";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return "\uf00c";
        }
    }

    // A date as the app shows it: the Persian date, and with a parameter (such as "HH:mm") its time too.
    public class PersianDateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTime date))
                return string.Empty;

            return date.PersianDate() + (parameter == null ? "" : " " + date.ToString((string)parameter));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
