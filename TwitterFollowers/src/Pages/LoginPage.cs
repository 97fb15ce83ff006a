/*
 * Builds a sign-in screen in code. A header image sits in a three-row grid behind a stack holding
 * a logo, a prompt label, a username entry, a verify button and, except on Windows Phone, a
 * spinner. All inputs bind to a LoginViewModel set as the binding context. Its IsBusy flag
 * disables the entry and button through InverseBooleanConverter and shows the spinner. Focusing
 * the entry slides the whole grid upward, unfocusing slides it back, and pressing return runs the
 * same Login command as the button. Each time the page appears after the app is ready, queued
 * alerts are shown one at a time and then cleared.
 */
using System;
using System.Collections.Generic;
using TwitterFollowers.DTO.Responses;
using TwitterFollowers.Shared.Services;
using TwitterFollowers.ViewModels;
using Xamarin.Forms;

namespace TwitterFollowers.Pages
{
    public class LoginPage : BasePage
    {
        Grid mainGrid;
        StackLayout mainStack;

        public override bool ShowToolbar => true;

        public LoginPage()
        {
            // Scale factor for the sizes below, chosen per platform in iOS, Android, Windows Phone
            // order; e.g. the logo is 180 × 0.75 = 135 units wide on Android and 180 on Windows
            // Phone.
            var scale = Device.OnPlatform(0.7, 0.75, 1.0);
            // The view model must be set before the bindings below, which all resolve against it
            // by property name.
            BindingContext = new LoginViewModel();
            // Mirrors the view model's IsBusy onto the page's own busy state, in addition to the
            // controls bound further down.
            SetBinding(Page.IsBusyProperty, new Binding("IsBusy"));

            var topImage = new Image
            {
                Source = ImageSource.FromFile(Device.OnPlatform("TopImage.jpg", "TopImage", "Assets/TopImage.jpg")),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Aspect = Aspect.AspectFill
            };
            // Rows and spans are set again before the grid is built, so this value does not last.
            topImage.SetValue(Grid.RowSpanProperty, 4);
            mainStack = new StackLayout
            {
                Padding = new Thickness(30 * scale, 0)
            };
            mainStack.SetValue(Grid.RowProperty, 1);

            var igLogo = new Image
            {
                Source = ImageSource.FromFile(Device.OnPlatform("CircleTwitter.png", "CircleTwitter", "Assets/CircleTwitter.png")),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 180 * scale,
                HeightRequest = 180 * scale
            };
            mainStack.Children.Add(igLogo);


            var enterAccount = new FormattedString();

            enterAccount.Spans.Add(new Span
            {
                Text = "Enter your "
            });
            enterAccount.Spans.Add(new Span
            {
                Text = "Instagram",
                FontAttributes = FontAttributes.Bold,
                FontSize = 26 * scale,
            });

            enterAccount.Spans.Add(new Span
            {
                Text = " username"
            });
            var accountLabel = new Label()
            {
                FormattedText = enterAccount,
                TextColor = Color.Black,
                FontSize = 26 * scale,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            accountLabel.SetValue(Grid.RowProperty, 2);
            var accountEntry = new Entry();
            accountEntry.SetBinding(Entry.TextProperty, new Binding(nameof(LoginViewModel.Username)));
            // The converter flips IsBusy, so typing is blocked while a verification runs.
            accountEntry.SetBinding(VisualElement.IsEnabledProperty, new Binding(nameof(LoginViewModel.IsBusy), converter: new InverseBooleanConverter()));

            var loginButton = new Button
            {
                Text = "Verify Account",
                BackgroundColor = Color.FromHex("#009587"),
                BorderColor = Color.FromHex("#009587"),
                BorderRadius = 10,
                FontSize = 26 * scale,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
            };
            // Binds the button to the view model's Login command; the Completed handler below runs
            // the same command from the keyboard.
            loginButton.SetBinding(Button.CommandProperty, new Binding(nameof(LoginViewModel.Login)));
            loginButton.SetBinding(VisualElement.IsEnabledProperty, new Binding(nameof(LoginViewModel.IsBusy), converter: new InverseBooleanConverter()));

            mainStack.Children.Add(new ContentView
            {
                Padding = new Thickness(10 * scale, 15 * scale, 10 * scale, 5 * scale),
                Content = accountLabel
            });
            mainStack.Children.Add(accountEntry);
            mainStack.Children.Add(loginButton);
            // On Windows Phone no spinner is added, so busy state shows only through the page's
            // IsBusy and the disabled controls.
            if (Device.OS != TargetPlatform.WinPhone)
            {

                var busy = new ActivityIndicator()
                {
                    IsEnabled = true,
                    IsRunning = true
                };

                busy.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(LoginViewModel.IsBusy)));

                mainStack.Children.Add(busy);
            }
            // Three equal star rows, so each takes a third of the page height.
            mainGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,

                RowDefinitions = {
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Star)},
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Star)},
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Star)}
                }
            };
            // These values replace the row 1 and span 4 set earlier. The image fills rows 0–1 and
            // the stack rows 1–2, so they overlap on the middle row, and the stack, added second,
            // draws over the image.
            topImage.SetValue(Grid.RowProperty, 0);
            topImage.SetValue(Grid.RowSpanProperty, 2);
            mainStack.SetValue(Grid.RowProperty, 1);
            mainStack.SetValue(Grid.RowSpanProperty, 2);
            mainGrid.Children.Add(topImage);
            mainGrid.Children.Add(mainStack);
            Content = mainGrid;
            topImage.SizeChanged += (s, e) => { };

            accountEntry.Focused += async(s, e) =>
            {
                // Shifts the grid up by a per-platform share of the image height over 150 ms; e.g.
                // a 400-unit image moves the grid up 400 on iOS, 300 on Android and 60 on Windows
                // Phone.
                await mainGrid.TranslateTo(0, topImage.Height * Device.OnPlatform(-1.0, -0.75, -0.15), 150, Easing.CubicInOut);
            };
            accountEntry.Unfocused += async(s, e) =>
            {
                // Returns the grid to its resting position over the same 150 ms.
                await mainGrid.TranslateTo(0, 0, 150, Easing.CubicInOut);
            };

            accountEntry.Completed += (s, e) =>
            {
                var vm = BindingContext as LoginViewModel;
                // Reads the binding context at event time; if it is not a LoginViewModel, the
                // null-conditional call does nothing.
                vm?.Login.Execute(null);
            };
            Title = App.Name;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
        }

        /// <summary>
        /// Async void because it overrides a void method. Each alert is awaited in turn, so only
        /// one dialog is open at a time, and base.OnAppearing runs only after all are dismissed.
        /// </summary>
        protected async override void OnAppearing()
        {

            // Until the app reports ready, alerts stay queued for a later appearance.
            if (App.AppReady)
            {
                var device = DependencyService.Get<IDeviceInfoService>();
                if (App.Alerts != null)
                {
                    foreach (var alert in App.Alerts)
                    {

                        // Alerts without a message are skipped but still removed by the Clear
                        // below.
                        if (!string.IsNullOrEmpty(alert.Message))
                        {
                            var title = App.Name;
                            // Falls back to the app name when the alert has no title.
                            if (!string.IsNullOrEmpty(alert.Title))
                            {
                                title = alert.Title;
                            }
                            var message = alert.Message;
                            var actionText = "OK";
                            var cancel = "Later";
                            var analytics = new Dictionary<string, string> {
                                { "LinkType", alert.LinkType.ToString() },
                                {"Message", alert.Message },
                                {"Link", alert.Link }

                            };
                            if (alert.LinkType == DTO.Enums.LinkType.AppDownload)
                            {
                                actionText = "Download Now!";
                                // DisplayAlert returns true only for the accept button, so the
                                // link opens on "Download Now!" and not on "Later".
                                if (await DisplayAlert(title, message, actionText, cancel))
                                {
                                    device.GotoApp(alert.Link);
                                }
                            }
                            else if (alert.LinkType == DTO.Enums.LinkType.RateUs)
                            {
                                actionText = "Rate Us!";
                                if (await DisplayAlert(title, message, actionText, cancel))
                                {
                                    // Passes null instead of the alert's link.
                                    device.GotoApp(null);
                                }
                            }
                            else
                            {
                                // Any other link type gets a single OK button and no follow-up
                                // action.
                                await DisplayAlert(title, message, actionText);
                            }
                        }
                    }
                    // Emptying the shared list after the loop keeps the same alerts from showing
                    // again the next time the page appears.
                    App.Alerts.Clear();
                }

            }
            base.OnAppearing();
        }
        static void Form_SizeChanged(object sender, EventArgs e)
        {
        }

    }
}
