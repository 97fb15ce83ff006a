/*
 * Builds a splash screen that, when it appears, calls the backend once and copies the reply into
 * static App properties. If the reply says the app is ready, the window's main page is replaced by
 * the app's navigation page. If the call fails or the app is not ready, the page hides the spinner
 * and shows an error label and a retry button, which runs the same load again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TwitterFollowers.DTO.Responses;
using Xamarin.Forms;

namespace TwitterFollowers.Pages
{
    public class HelloPage : ContentPage
    {
        private Label errorLabel;
        private ActivityIndicator loading;
        private Button tryAgain;
        bool _forceLoading;

        public HelloPage()
        {
            StackLayout layout = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 20
            };

            errorLabel = new Label { Text = "An error occured during initialization. Check your connectivity and/or try later.", HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, IsVisible = false, XAlign = TextAlignment.Center, YAlign = TextAlignment.Center };
            loading = new ActivityIndicator { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Center, IsRunning = true };
            // The retry command reruns LoadApp, which hides this button and the error label again
            // before calling the backend.
            tryAgain = new Button { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Center, Text = "Try again", Command = new Command(async () => await LoadApp()), IsVisible=false };

            layout.Children.Add(new Image() { Source = "Icon_ib.png", HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center });
            layout.Children.Add(loading);
            layout.Children.Add(errorLabel);
            layout.Children.Add(tryAgain);

            Content = layout;
        }

        /// <summary>
        /// App.CheckOrders runs only after LoadApp has finished, whether or not the load succeeded,
        /// and again each time the page appears.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();

            await LoadApp();

            App.CheckOrders();
        }

        async Task LoadApp()
        {
            try
            {

                // Resets the page to its loading state so a retry looks the same as the first
                // attempt.
                errorLabel.IsVisible = false;
                tryAgain.IsVisible = false;
                loading.IsVisible = true;

                var resp = await App.WebClient.Hello();

                App.GPK = resp.GPK;
                // App.Alerts is always set to a list, possibly empty, even when the reply carries
                // no alerts.
                App.Alerts = new List<AlertResponse>();
                if (resp.Alerts != null)
                {
                    App.Alerts = resp.Alerts.ToList();
                }
                App.SupportEmail = resp.SupportEmail;
                App.NotReadyMessage = resp.NotReadyMessage;
                App.TestMode = resp.TestMode;
                App.AppReady = resp != null && resp.AppReady;

                if (App.AppReady || _forceLoading)
                {
                    Application.Current.MainPage = (Application.Current as App).NavigationPage;
                    return;
                }
            }
            catch
            {
                // When _forceLoading is true, an exception still leads to the navigation page
                // instead of the error view.
                if (_forceLoading)
                {
                    Application.Current.MainPage = (Application.Current as App).NavigationPage;
                    return;
                }
            }

            // Reached only when the app is not ready or the call threw without _forceLoading.
            errorLabel.IsVisible = true;
            tryAgain.IsVisible = true;
            loading.IsVisible = false;
        }


    }
}
