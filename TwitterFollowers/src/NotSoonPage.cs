/*
 * Placeholder page that shows the app's not-ready message in the centre, or a connectivity hint
 * when that message is null.
 */
using Xamarin.Forms;

namespace TwitterFollowers
{
	public class NotSoonPage : ContentPage
	{
		public NotSoonPage()
		{
			Title = "Coming Soon";
			// Keeps long messages off the screen edges.
			Padding = 10;
			Content = new Label {
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				Text = App.NotReadyMessage ?? "An error occured during loading. Check your connectivity and try again",
                XAlign = TextAlignment.Center,
                YAlign = TextAlignment.Center,
                FontSize = 16
			};
		}
	}
}
