/*
 * Maps an order status to the background colour of its badge in order rows: completed is green,
 * failed is red, pending is gray and any other status is blue.
 */
using System;
using System.Globalization;
using TwitterFollowers.DTO.Enums;
using Xamarin.Forms;

namespace TwitterFollowers
{
	public class StatusColorConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				// Null or a value that is not an OrderStatus, such as a plain string, gives gray.
				if (value == null || !(value is OrderStatus))
					return Color.Gray;

				var status = (OrderStatus)value;

				switch (status)
				{
				case OrderStatus.Completed:
						return Color.Green;
				case OrderStatus.Failed:
						return Color.Red;
				case OrderStatus.Pending:
						return Color.Gray;
				}
			}
			catch
			{
				return Color.Gray;
			}

			// Reached by statuses that the switch does not list.
			return Color.Blue;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
