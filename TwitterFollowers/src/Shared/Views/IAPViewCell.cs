/*
 * Builds a product row for a list whose items are ProductResponse objects. A two-column Grid puts
 * the product name on the left and the formatted price on the right. The price sits inside a
 * padded ContentView whose background colour is derived from the same FormattedPrice value.
 * Everything is bound in the constructor, so each cell only needs its BindingContext set.
 */
using TwitterFollowers.DTO.Responses;
using Xamarin.Forms;

namespace TwitterFollowers.Shared.Views
{
	public class IAPViewCell : ViewCell
	{
        public IAPViewCell()
        {
	        var mainGrid = new Grid
	        {
	            VerticalOptions = LayoutOptions.CenterAndExpand,
	            HorizontalOptions = LayoutOptions.Fill
	        };
	        // The star column takes whatever width the price column leaves, and the auto column
	        // sizes itself to fit the price box.
	        mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
	        mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
	        var productNameLabel = new Label
	        {
	            Font = Font.SystemFontOfSize(NamedSize.Large),
	            HorizontalOptions = LayoutOptions.Fill,
	            TextColor = Color.Black,
	            VerticalOptions = LayoutOptions.Center,
	        };
	        // These typed bindings assume the BindingContext is a ProductResponse; the label stays
	        // in column 0 because no column is set on it.
	        productNameLabel.SetBinding<ProductResponse>(Label.TextProperty, x => x.Name);
	        var productPriceLabel = new Label
	        {
	            TextColor = Color.White,
	            YAlign = TextAlignment.Center,
	            HorizontalOptions = LayoutOptions.End,
	            VerticalOptions = LayoutOptions.Center
	        };
	        productPriceLabel.SetBinding<ProductResponse>(Label.TextProperty, x => x.FormattedPrice);
	        var priceContentLayout = new ContentView
	        {
	            Padding = new Thickness(10, 5),
	            Content = productPriceLabel,
	            HorizontalOptions = LayoutOptions.End,
	            VerticalOptions = LayoutOptions.Center,
	        };
	        // PriceBackgroundConverter turns the price string into the colour behind the white
	        // price text.
	        priceContentLayout.SetBinding<ProductResponse>(VisualElement.BackgroundColorProperty, x => x.FormattedPrice, converter: new PriceBackgroundConverter());
	        priceContentLayout.SetValue(Grid.ColumnProperty, 1);
	        mainGrid.Children.Add(productNameLabel);
	        mainGrid.Children.Add(priceContentLayout);
	        View = new ContentView
	        {
	            Content = mainGrid,
	            Padding = 10
	        };
        }
	}
}
