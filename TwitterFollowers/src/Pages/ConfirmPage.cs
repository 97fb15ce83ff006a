/*
 * Builds a confirmation screen entirely in code: a header image fills the top half of a three-row
 * grid, and a details column is laid over it. The column holds a round profile picture, a
 * question, the handle, three count boxes and NO/YES buttons. Every changing value comes from
 * bindings, by property name, on the page's BindingContext, which OnAppearing expects to be a
 * ConfirmViewModel. Sizes and fonts are all multiplied by one per-platform scale factor worked out
 * first. When the page appears with no view model or an empty Username, it pushes the login page
 * instead of running the normal appearing logic, and in both cases it then forces the grid to lay
 * out again.
 */
using System;
using TwitterFollowers.ViewModels;
using TwitterFollowers.Views;
using Xamarin.Forms;

namespace TwitterFollowers.Pages
{
	public class ConfirmPage : BasePage
	{
		/// <summary>
		/// Kept as a field so OnAppearing can call ForceLayout on the root grid after its
		/// navigation check.
		/// </summary>
		private Xamarin.Forms.Grid mainGrid;
		public ConfirmPage()
		{
			// OnPlatform takes the iOS, Android and Windows Phone values in that order, so this is
			// 0.7, 0.75 or 1. On Android the round picture becomes 180 × 0.75 = 135 units wide,
			// and the question font 34 × 0.75 = 25.5.
			double detailsSize = Xamarin.Forms.Device.OnPlatform<double>(0.7, 0.75, 1);
			// Binds the page's own IsBusy to the view model's IsBusy, so the platform busy
			// indicator follows the same flag that disables both buttons below.
			this.SetBinding(Xamarin.Forms.Page.IsBusyProperty, new Xamarin.Forms.Binding("IsBusy", Xamarin.Forms.BindingMode.Default, null, null, null, null));
			// AspectFill fills the image's whole area and crops whatever does not fit the aspect
			// ratio.
			Xamarin.Forms.Image image = new Xamarin.Forms.Image
			{
				Source = Xamarin.Forms.ImageSource.FromFile(Xamarin.Forms.Device.OnPlatform<string>("TopImage.jpg", "TopImage", "Assets/TopImage.jpg")),
				HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
				VerticalOptions = Xamarin.Forms.LayoutOptions.StartAndExpand,
				Aspect = Xamarin.Forms.Aspect.AspectFill
			};
			Xamarin.Forms.BindableObject imageElement = image;
			imageElement.SetValue(Xamarin.Forms.Grid.RowSpanProperty, 2);
			Xamarin.Forms.StackLayout stackLayout = new Xamarin.Forms.StackLayout
			{
				Padding = new Xamarin.Forms.Thickness(30.0 * detailsSize, 0.0)
			};
			Xamarin.Forms.BindableObject detailsElement = stackLayout;
			detailsElement.SetValue(Xamarin.Forms.Grid.RowProperty, 1);
			TwitterFollowers.Views.CircleImage circleImage = new TwitterFollowers.Views.CircleImage
			{
				HorizontalOptions = Xamarin.Forms.LayoutOptions.Center,
				VerticalOptions = Xamarin.Forms.LayoutOptions.Center,
				WidthRequest = 180.0 * detailsSize,
				HeightRequest = 180.0 * detailsSize
			};
			// The picture source follows ProfilePicUrl on the binding context and updates when
			// that property changes.
			Xamarin.Forms.BindingBase profilePicBinding = new Xamarin.Forms.Binding("ProfilePicUrl", Xamarin.Forms.BindingMode.Default, null, null, null, null);
			circleImage.SetBinding(TwitterFollowers.Views.CircleImage.SourceProperty, profilePicBinding);
			Xamarin.Forms.Label label = new Xamarin.Forms.Label
			{
				Text = "Is this you?",
				TextColor = Xamarin.Forms.Color.Black,
				FontSize = 34.0 * detailsSize,
				VerticalOptions = Xamarin.Forms.LayoutOptions.Start,
				HorizontalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand
			};
			Xamarin.Forms.BindableObject questionElement = label;
			questionElement.SetValue(Xamarin.Forms.Grid.RowProperty, 2);
			Xamarin.Forms.Label label2 = new Xamarin.Forms.Label
			{
				TextColor = Xamarin.Forms.Color.FromHex("#2daae2"),
				FontSize = 28.0 * detailsSize,
				FontAttributes = Xamarin.Forms.FontAttributes.Bold,
				HorizontalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand
			};
			// The last argument is a string format, so a Username of "jack" is shown as "@jack".
			label2.SetBinding(Xamarin.Forms.Label.TextProperty, "Username", Xamarin.Forms.BindingMode.Default, null, "@{0}");
			Xamarin.Forms.StackLayout stackLayout2 = new Xamarin.Forms.StackLayout
			{
				Orientation = Xamarin.Forms.StackOrientation.Horizontal,
				HorizontalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand,
				Spacing = 20.0 * detailsSize,
				Padding = new Xamarin.Forms.Thickness(5.0 * detailsSize, 7.0 * detailsSize)
			};
			Xamarin.Forms.Label postsLabel = new Xamarin.Forms.Label
			{
				TextColor = Xamarin.Forms.Color.White,
				FontSize = 20.0 * detailsSize,
				HorizontalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand
			};
			// The value passes through BigNumberConverter before display. The three count boxes
			// differ only in caption and bound property: Posts, Followers, Following.
			postsLabel.SetBinding(Xamarin.Forms.Label.TextProperty, "Posts", Xamarin.Forms.BindingMode.Default, new BigNumberConverter(), null);
			// A fixed bold caption sits above the bound value inside a teal box, with padding
			// scaled like everything else.
			Xamarin.Forms.StackLayout stackLayout3 = new Xamarin.Forms.StackLayout
			{
				BackgroundColor = Xamarin.Forms.Color.FromHex("#00877A"),
				Padding = 10.0 * detailsSize,
				Children = 
				{
				new Xamarin.Forms.Label
				{
					TextColor = Xamarin.Forms.Color.White,
					Text = "POSTS",
					FontSize = (double)Xamarin.Forms.Device.OnPlatform<int>(16, 18, 18) * detailsSize,
					FontAttributes = Xamarin.Forms.FontAttributes.Bold,
					HorizontalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand
				},
				postsLabel
				}
			};
			Xamarin.Forms.Label followersLabel = new Xamarin.Forms.Label
			{
				TextColor = Xamarin.Forms.Color.White,
				FontSize = 20.0 * detailsSize,
				HorizontalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand
			};
			followersLabel.SetBinding(Xamarin.Forms.Label.TextProperty, "Followers", Xamarin.Forms.BindingMode.Default, new BigNumberConverter(), null);
			Xamarin.Forms.StackLayout stackLayout4 = new Xamarin.Forms.StackLayout
			{
				BackgroundColor = Xamarin.Forms.Color.FromHex("#00877A"),
				Padding = 10.0 * detailsSize,
				Children = 
				{
				new Xamarin.Forms.Label
				{
					TextColor = Xamarin.Forms.Color.White,
					Text = "FOLLOWERS",
					FontSize = (double)Xamarin.Forms.Device.OnPlatform<int>(16, 18, 18) * detailsSize,
					FontAttributes = Xamarin.Forms.FontAttributes.Bold,
					HorizontalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand
				},
				followersLabel
				}
			};
			Xamarin.Forms.Label followingLabel = new Xamarin.Forms.Label
			{
				TextColor = Xamarin.Forms.Color.White,
				FontSize = 20.0 * detailsSize,
				HorizontalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand
			};
			followingLabel.SetBinding(Xamarin.Forms.Label.TextProperty, "Following", Xamarin.Forms.BindingMode.Default, new BigNumberConverter(), null);
			Xamarin.Forms.StackLayout stackLayout5 = new Xamarin.Forms.StackLayout
			{
				BackgroundColor = Xamarin.Forms.Color.FromHex("#00877A"),
				Padding = 10.0 * detailsSize,
				Children = 
				{
				new Xamarin.Forms.Label
				{
					TextColor = Xamarin.Forms.Color.White,
					Text = "FOLLOWING",
					FontSize = (double)Xamarin.Forms.Device.OnPlatform<int>(16, 18, 18) * detailsSize,
					FontAttributes = Xamarin.Forms.FontAttributes.Bold,
					HorizontalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand
				},
				followingLabel
				}
			};
			Button yesButton = new Button
			{
				Text = "YES",
				BackgroundColor = Color.FromHex("#009587"),
				BorderColor = Color.FromHex("#009587"),
				BorderRadius = 10,
				FontSize = (double)Device.OnPlatform<int>(32, 36, 36) * detailsSize,
				FontAttributes = FontAttributes.Bold,
				TextColor = Color.White,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			// The command is resolved by name on the binding context: Confirm here, Logout on the
			// NO button.
			yesButton.SetBinding(Button.CommandProperty, "Confirm");
			// InverseBooleanConverter flips IsBusy, so the button is enabled only while IsBusy is
			// false. The NO button gets the same binding.
			yesButton.SetBinding(IsEnabledProperty, "IsBusy", BindingMode.Default, new InverseBooleanConverter(), null);
			Button noButton = new Button
			{
				Text = "NO",
				BackgroundColor = Color.FromHex("#e22d7e"),
				BorderColor = Color.FromHex("#e22d7e"),
				BorderRadius = 10,
				FontSize = (double)Device.OnPlatform<int>(32, 36, 36) * detailsSize,
				FontAttributes = FontAttributes.Bold,
				TextColor = Color.White,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			noButton.SetBinding(Button.CommandProperty, "Logout");
			noButton.SetBinding(IsEnabledProperty, "IsBusy", BindingMode.Default, new InverseBooleanConverter(), null);
			// noButton is added first, so in this horizontal row NO sits on the left and YES on
			// the right. Both fill and expand, so they share the width.
			Xamarin.Forms.StackLayout stackLayout6 = new Xamarin.Forms.StackLayout
			{
				Orientation = Xamarin.Forms.StackOrientation.Horizontal,
				HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
				Spacing = 50.0 * detailsSize,
				Padding = new Xamarin.Forms.Thickness(15.0 * detailsSize, 5.0 * detailsSize),
				Children = 
				{
				noButton,
				yesButton
				}
			};
			// Details column order from top to bottom: picture, padded question, handle, counts
			// row, buttons.
			stackLayout.Children.Add(circleImage);
			// The ContentView wraps the question label to give it scaled padding on three sides
			// and none at the bottom.
			stackLayout.Children.Add(new ContentView
			{
				Padding = new Thickness(10.0 * detailsSize, 10.0 * detailsSize, 10.0 * detailsSize, 0.0),
				Content = label
			});
			stackLayout.Children.Add(label2);
			stackLayout2.Children.Add(stackLayout3);
			stackLayout2.Children.Add(stackLayout4);
			stackLayout2.Children.Add(stackLayout5);
			stackLayout.Children.Add(stackLayout2);
			stackLayout.Children.Add(stackLayout6);
			this.mainGrid = new Xamarin.Forms.Grid
			{
				HorizontalOptions = Xamarin.Forms.LayoutOptions.Fill,
				VerticalOptions = Xamarin.Forms.LayoutOptions.Fill
			};
			// Star heights of 1, 1 and 2 split the grid's height into a quarter, a quarter and a
			// half.
			this.mainGrid.RowDefinitions.Add(new Xamarin.Forms.RowDefinition
			{
				Height = new Xamarin.Forms.GridLength(1.0, Xamarin.Forms.GridUnitType.Star)
			});
			this.mainGrid.RowDefinitions.Add(new Xamarin.Forms.RowDefinition
			{
				Height = new Xamarin.Forms.GridLength(1.0, Xamarin.Forms.GridUnitType.Star)
			});
			this.mainGrid.RowDefinitions.Add(new Xamarin.Forms.RowDefinition
			{
				Height = new Xamarin.Forms.GridLength(2.0, Xamarin.Forms.GridUnitType.Star)
			});
			// Row and span are attached properties that the grid reads when the child is added.
			// The image starts at row 0 and spans two rows, so it covers the top half.
			Xamarin.Forms.BindableObject gridImage = image;
			gridImage.SetValue(Xamarin.Forms.Grid.RowProperty, 0);
			gridImage.SetValue(Xamarin.Forms.Grid.RowSpanProperty, 2);
			// The details column starts in the second row, so its upper part overlaps the lower
			// half of the header image. It is added after the image, so it is drawn on top of it.
			Xamarin.Forms.BindableObject gridDetails = stackLayout;
			gridDetails.SetValue(Xamarin.Forms.Grid.RowProperty, 1);
			gridDetails.SetValue(Xamarin.Forms.Grid.RowSpanProperty, 3);
			this.mainGrid.Children.Add(image);
			this.mainGrid.Children.Add(stackLayout);
			base.Content = this.mainGrid;
			image.SizeChanged += delegate(object s, EventArgs e)
			{
			};
			this.Title = "Confirmation";
		}
		/// <summary>
		/// Runs each time the page appears. It is async void, so whatever raises the event does not
		/// wait for the push to finish.
		/// </summary>
		protected override async void OnAppearing()
		{
			ConfirmViewModel confirmViewModel = this.BindingContext as ConfirmViewModel;
			// A missing or differently typed view model, and a null or empty Username, all count
			// as no account loaded.
			if (confirmViewModel == null || string.IsNullOrEmpty(confirmViewModel.Username))
			{
				// Pushes a new LoginPage onto the app's NavigationPage. base.OnAppearing is never
				// called on this path.
				await (Xamarin.Forms.Application.Current as App).NavigationPage.PushAsync(new LoginPage());
			}
			else
			{
				base.OnAppearing();
			}
			// Runs on both paths. When redirecting, it runs only after the push has completed.
			this.mainGrid.ForceLayout();
		}
	}
}
