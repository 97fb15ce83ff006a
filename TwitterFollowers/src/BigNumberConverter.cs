/*
 * Shortens a count for display: 1500 becomes "1.5K" and 2300000 "2.3M", cut (not rounded) to one
 * decimal. Numbers below 1000 and text that is no number pass through unchanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TwitterFollowers
{
    public class BigNumberConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double number;
            if (value == null || !double.TryParse(value.ToString(), NumberStyles.Number, CultureInfo.InvariantCulture, out number))
                return value;

            if (number >= 1000000)
                return (Math.Floor(number / 100000) / 10).ToString(CultureInfo.InvariantCulture) + "M";
            if (number >= 1000)
                return (Math.Floor(number / 100) / 10).ToString(CultureInfo.InvariantCulture) + "K";
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
