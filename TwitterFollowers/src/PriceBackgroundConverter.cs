/*
 * Picks the colour of a product's price badge from its price text: "FREE" is the app's teal,
 * any other price its blue.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TwitterFollowers
{
    public class PriceBackgroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value as string == "FREE" ? Color.FromHex("#009587") : Color.FromHex("#2daae2");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
