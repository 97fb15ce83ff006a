/*
 * Builds the media picker page, a full-screen gallery whose item taps run MediaSelected from a
 * SelectMediaViewModel binding context.
 */
using TwitterFollowers.Shared.Views;
using TwitterFollowers.ViewModels;
using Xamarin.Forms;

namespace TwitterFollowers
{
	public class SelectMediaPage : ContentPage
	{
		public SelectMediaPage()
		{
			Title = "Select Media";

			var imageGallery = new ImageGallery
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill
			};
			// The typed binding expression supplies the property name to bind.
			imageGallery.SetBinding<SelectMediaViewModel>(ImageGallery.ItemTappedCommandProperty, vm => vm.MediaSelected);

			Content = imageGallery;

		}

	}
}
