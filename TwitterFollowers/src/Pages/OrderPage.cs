/*
 * Lists purchasable packages from the view model's Products, using IAPViewCell rows. The page's
 * busy indicator follows the view model's IsBusy. Each time the page appears, it asks an
 * OrderViewModel binding context to load its products, so the caller must set that context (as
 * ConfirmViewModel does) or nothing loads.
 */
using Xamarin.Forms;
using TwitterFollowers.ViewModels;
using TwitterFollowers.Shared.Views;

namespace TwitterFollowers.Pages
{
    public class OrderPage : BasePage
    {
        public OrderPage()
        {
            this.SetBinding(Page.IsBusyProperty, "IsBusy");

            var productsListView = new ListView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            productsListView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "Products");
            // TwoWay, so a tap on a row writes the chosen product back to SelectedProduct.
            productsListView.SetBinding(ListView.SelectedItemProperty, "SelectedProduct", BindingMode.TwoWay);

            productsListView.ItemTemplate = new DataTemplate(typeof(IAPViewCell));

            // iOS gets fixed 55-unit rows, while other platforms size each row from its cell's
            // content.
            if (Device.OS == TargetPlatform.iOS)
            {
                productsListView.RowHeight = 55;
            }
            else
            {
                productsListView.HasUnevenRows = true;
            }
            
            // Windows Phone shows the list directly, and every other platform wraps it in a
            // ScrollView.
            if (Device.OS == TargetPlatform.WinPhone)
            {
                Content = productsListView;
            }
            else
            {
                Content = new ScrollView
                {
                    Content = productsListView,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
            }

            Title = "Select desired package...";            
        }
        
        /// <summary>
        /// Runs on every appearance, including a return from a pushed page, so products reload each
        /// time; being async void, exceptions from LoadProducts are not caught here.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Any other binding context gives null here, and loading is skipped.
            var viewModel = BindingContext as OrderViewModel;
            if (viewModel != null)
            {
                await viewModel.LoadProducts();
            }
        }
    }
}
