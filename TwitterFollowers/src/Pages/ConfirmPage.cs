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
		private Grid mainGrid;
		public ConfirmPage()
		{
			// OnPlatform takes the iOS, Android and Windows Phone values in that order, so this is
			// 0.7, 0.75 or 1. On Android the round picture becomes 180 × 0.75 = 135 units wide,
			// and the question font 34 × 0.75 = 25.5.
			double scale = Device.OnPlatform<double>(0.7, 0.75, 1);
			// Binds the page's own IsBusy to the view model's IsBusy, so the platform busy
			// indicator follows the same flag that disables both buttons below.
			this.SetBinding(Page.IsBusyProperty, new Binding("IsBusy"));
			// AspectFill fills the image's whole area and crops whatever does not fit the aspect
			// ratio.
			Image topImage = new Image
			{
				Source = ImageSource.FromFile(Device.OnPlatform<string>("TopImage.jpg", "TopImage", "Assets/TopImage.jpg")),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.StartAndExpand,
				Aspect = Aspect.AspectFill
			};
			topImage.SetValue(Grid.RowSpanProperty, 2);
			StackLayout detailsStack = new StackLayout
			{
				Padding = new Thickness(30.0 * scale, 0.0)
			};
			detailsStack.SetValue(Grid.RowProperty, 1);
			CircleImage circleImage = new CircleImage
			{
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = 180.0 * scale,
				HeightRequest = 180.0 * scale
			};
			// The picture source follows ProfilePicUrl on the binding context and updates when
			// that property changes.
			circleImage.SetBinding(CircleImage.SourceProperty, new Binding("ProfilePicUrl"));
			Label questionLabel = new Label
			{
				Text = "Is this you?",
				TextColor = Color.Black,
				FontSize = 34.0 * scale,
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			questionLabel.SetValue(Grid.RowProperty, 2);
			Label usernameLabel = new Label
			{
				TextColor = Color.FromHex("#2daae2"),
				FontSize = 28.0 * scale,
				FontAttributes = FontAttributes.Bold,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			// The last argument is a string format, so a Username of "jack" is shown as "@jack".
			usernameLabel.SetBinding(Label.TextProperty, "Username", BindingMode.Default, null, "@{0}");
			StackLayout countsRow = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Spacing = 20.0 * scale,
				Padding = new Thickness(5.0 * scale, 7.0 * scale)
			};
			Label postsLabel = new Label
			{
				TextColor = Color.White,
				FontSize = 20.0 * scale,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			// The value passes through BigNumberConverter before display. The three count boxes
			// differ only in caption and bound property: Posts, Followers, Following.
			postsLabel.SetBinding(Label.TextProperty, "Posts", BindingMode.Default, new BigNumberConverter());
			// A fixed bold caption sits above the bound value inside a teal box, with padding
			// scaled like everything else.
			StackLayout postsBox = new StackLayout
			{
				BackgroundColor = Color.FromHex("#00877A"),
				Padding = 10.0 * scale,
				Children = 
				{
				new Label
				{
					TextColor = Color.White,
					Text = "POSTS",
					FontSize = Device.OnPlatform<int>(16, 18, 18) * scale,
					FontAttributes = FontAttributes.Bold,
					HorizontalOptions = LayoutOptions.CenterAndExpand
				},
				postsLabel
				}
			};
			Label followersLabel = new Label
			{
				TextColor = Color.White,
				FontSize = 20.0 * scale,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			followersLabel.SetBinding(Label.TextProperty, "Followers", BindingMode.Default, new BigNumberConverter());
			StackLayout followersBox = new StackLayout
			{
				BackgroundColor = Color.FromHex("#00877A"),
				Padding = 10.0 * scale,
				Children = 
				{
				new Label
				{
					TextColor = Color.White,
					Text = "FOLLOWERS",
					FontSize = Device.OnPlatform<int>(16, 18, 18) * scale,
					FontAttributes = FontAttributes.Bold,
					HorizontalOptions = LayoutOptions.CenterAndExpand
				},
				followersLabel
				}
			};
			Label followingLabel = new Label
			{
				TextColor = Color.White,
				FontSize = 20.0 * scale,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			followingLabel.SetBinding(Label.TextProperty, "Following", BindingMode.Default, new BigNumberConverter());
			StackLayout followingBox = new StackLayout
			{
				BackgroundColor = Color.FromHex("#00877A"),
				Padding = 10.0 * scale,
				Children = 
				{
				new Label
				{
					TextColor = Color.White,
					Text = "FOLLOWING",
					FontSize = Device.OnPlatform<int>(16, 18, 18) * scale,
					FontAttributes = FontAttributes.Bold,
					HorizontalOptions = LayoutOptions.CenterAndExpand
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
				FontSize = Device.OnPlatform<int>(32, 36, 36) * scale,
				FontAttributes = FontAttributes.Bold,
				TextColor = Color.White,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			// The command is resolved by name on the binding context: Confirm here, Logout on the
			// NO button.
			yesButton.SetBinding(Button.CommandProperty, "Confirm");
			// InverseBooleanConverter flips IsBusy, so the button is enabled only while IsBusy is
			// false. The NO button gets the same binding.
			yesButton.SetBinding(IsEnabledProperty, "IsBusy", BindingMode.Default, new InverseBooleanConverter());
			Button noButton = new Button
			{
				Text = "NO",
				BackgroundColor = Color.FromHex("#e22d7e"),
				BorderColor = Color.FromHex("#e22d7e"),
				BorderRadius = 10,
				FontSize = Device.OnPlatform<int>(32, 36, 36) * scale,
				FontAttributes = FontAttributes.Bold,
				TextColor = Color.White,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			noButton.SetBinding(Button.CommandProperty, "Logout");
			noButton.SetBinding(IsEnabledProperty, "IsBusy", BindingMode.Default, new InverseBooleanConverter());
			// noButton is added first, so in this horizontal row NO sits on the left and YES on
			// the right. Both fill and expand, so they share the width.
			StackLayout buttonsRow = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Spacing = 50.0 * scale,
				Padding = new Thickness(15.0 * scale, 5.0 * scale),
				Children = 
				{
				noButton,
				yesButton
				}
			};
			// Details column order from top to bottom: picture, padded question, handle, counts
			// row, buttons.
			detailsStack.Children.Add(circleImage);
			// The ContentView wraps the question label to give it scaled padding on three sides
			// and none at the bottom.
			detailsStack.Children.Add(new ContentView
			{
				Padding = new Thickness(10.0 * scale, 10.0 * scale, 10.0 * scale, 0.0),
				Content = questionLabel
			});
			detailsStack.Children.Add(usernameLabel);
			countsRow.Children.Add(postsBox);
			countsRow.Children.Add(followersBox);
			countsRow.Children.Add(followingBox);
			detailsStack.Children.Add(countsRow);
			detailsStack.Children.Add(buttonsRow);
			this.mainGrid = new Grid
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill
			};
			// Star heights of 1, 1 and 2 split the grid's height into a quarter, a quarter and a
			// half.
			this.mainGrid.RowDefinitions.Add(new RowDefinition
			{
				Height = new GridLength(1.0, GridUnitType.Star)
			});
			this.mainGrid.RowDefinitions.Add(new RowDefinition
			{
				Height = new GridLength(1.0, GridUnitType.Star)
			});
			this.mainGrid.RowDefinitions.Add(new RowDefinition
			{
				Height = new GridLength(2.0, GridUnitType.Star)
			});
			// Row and span are attached properties that the grid reads when the child is added.
			// The image starts at row 0 and spans two rows, so it covers the top half.
			topImage.SetValue(Grid.RowProperty, 0);
			topImage.SetValue(Grid.RowSpanProperty, 2);
			// The details column starts in the second row, so its upper part overlaps the lower
			// half of the header image. It is added after the image, so it is drawn on top of it.
			detailsStack.SetValue(Grid.RowProperty, 1);
			detailsStack.SetValue(Grid.RowSpanProperty, 3);
			this.mainGrid.Children.Add(topImage);
			this.mainGrid.Children.Add(detailsStack);
			Content = this.mainGrid;
			topImage.SizeChanged += (s, e) => { };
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
				await (Application.Current as App).NavigationPage.PushAsync(new LoginPage());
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
