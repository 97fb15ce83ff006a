/*
 * Lays out one order row. The order number, local date and product name are stacked on the left. A
 * status badge on the right spans all three rows, and StatusColorConverter picks its colour from
 * the status. Font sizes and padding vary by platform.
 */
using TwitterFollowers.DTO.Responses;
using Xamarin.Forms;

namespace TwitterFollowers.Shared.Views
{
	public class OrderViewCell : ViewCell
	{

		public OrderViewCell()
		{
		    // Font scale for iOS, Android and Windows Phone, in that order; for example, 12 * 1.4
		    // gives 16.8 on Windows Phone.
		    var factor = Device.OnPlatform<double>(1.1, 1, 1.4);

			var viewGrid = new Grid
			{
			    VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.Fill,
				RowSpacing = 0
            };
			// The star column takes the remaining width for the text, and the auto column sizes to
			// fit the badge.
			viewGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			viewGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
			viewGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
			viewGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
			viewGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

			var orderLabel = new Label {
				FontSize = 12 * factor,
                TextColor = Color.FromHex("#6B6B6B"),
                VerticalOptions = LayoutOptions.Center
			};
			// The format string turns OrderId 42 into "Order #42". The label sets no row or
			// column, so it sits at row 0, column 0.
			orderLabel.SetBinding<OrderStatusResponse> (Label.TextProperty, s => s.OrderId, BindingMode.Default, null, "Order #{0}");

			var dateLabel = new Label { 
				FontSize = 12 * factor,
                TextColor = Color.FromHex("#6B6B6B"),
                VerticalOptions = LayoutOptions.Center
			};
			// Shows the order date converted to the device's local time.
			dateLabel.SetBinding<OrderStatusResponse> (Label.TextProperty, s => s.OrderDate.LocalDateTime);
			dateLabel.SetValue(Grid.RowProperty, 1);

            var productNameLabel = new Label {
				FontSize = 14 * factor,
				HorizontalOptions = LayoutOptions.Fill,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.Center
			};
			productNameLabel.SetBinding<OrderStatusResponse> (Label.TextProperty, s => s.FullProductName);
			productNameLabel.SetValue(Grid.RowProperty, 2);


			var statusLbl = new Label {
				TextColor = Color.White,
                YAlign = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
			};
			statusLbl.SetBinding<OrderStatusResponse>(Label.TextProperty, s => s.StatusName);

			var statusBg = new ContentView {
				Padding = new Thickness(10,5),
				Content = statusLbl,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
			};
			// Binds the background of the padded wrapper rather than the label, so the colour
			// fills a box around the text.
			statusBg.SetBinding<OrderStatusResponse>(VisualElement.BackgroundColorProperty, s => s.Status, BindingMode.Default, new StatusColorConverter());
			statusBg.SetValue(Grid.ColumnProperty, 1);
			// Spanning the three rows centres the badge vertically beside the whole block of text.
			statusBg.SetValue(Grid.RowSpanProperty, 3);


			viewGrid.Children.Add(orderLabel);
			viewGrid.Children.Add(dateLabel);
			viewGrid.Children.Add(productNameLabel);
			viewGrid.Children.Add(statusBg);

            // Outer padding is 5 on iOS and Android and 10 on Windows Phone.
            View = new ContentView {
                Content = viewGrid,
                Padding = Device.OnPlatform<int>(5, 5, 10)
            };
		}

	}
}
