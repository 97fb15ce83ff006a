/*
 * Turns a bound boolean into its opposite, so a control can be enabled while a flag is false.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TwitterFollowers
{
    public class InverseBooleanConverter  : IValueConverter
    {
        public object Convert(object value, Type targetType,
         object parameter, CultureInfo culture)
        {
            // Null or non-boolean values count as false and yield true.
            return !((value as bool?) ?? false);
        }

        public object ConvertBack(object value, Type targetType,
         object parameter, CultureInfo culture)
        {
            // Back conversion throws, so this converter works only in one-way bindings.
            throw new NotImplementedException();
        }
    }
}
