/*
 * Builds the orders screen, a pull-to-refresh ListView whose items, refresh command and spinner
 * bind to an OrdersStatusViewModel. The page refetches every time it appears.
 */
using TwitterFollowers.Shared.Views;
using TwitterFollowers.ViewModels;
using Xamarin.Forms;

namespace TwitterFollowers.Pages
{
	public class OrdersStatusPage : BasePage
	{
		public OrdersStatusPage()
		{
		    var listView = new ListView {IsPullToRefreshEnabled = true, IsRefreshing = true};
		    if (Device.OS == TargetPlatform.Android)
		    {
		        listView.RowHeight = 70;
		    }

		    listView.ItemTemplate = new DataTemplate(typeof(OrderViewCell));
		    listView.SetBinding(ListView.ItemsSourceProperty, new Binding(nameof(OrdersStatusViewModel.Orders)));
		    listView.SetBinding(ListView.RefreshCommandProperty, new Binding(nameof(OrdersStatusViewModel.Refresh)));
		    // TwoWay, so a tap on a row writes the chosen order back to SelectedOrder, as OrderPage does.
		    listView.SetBinding(ListView.SelectedItemProperty, nameof(OrdersStatusViewModel.SelectedOrder), BindingMode.TwoWay);
		    // Two-way, so a pull gesture sets the view model's flag, and the view model setting it
		    // back to false hides the spinner.
		    listView.SetBinding(ListView.IsRefreshingProperty, new Binding(nameof(OrdersStatusViewModel.IsRefreshing), BindingMode.TwoWay));

		    Content = listView;
			Title = "My Orders";
			SetBinding (IsBusyProperty, new Binding("IsBusy"));
			// Set after the bindings, which resolve against this context once it is assigned.
			BindingContext = new OrdersStatusViewModel ();

			if(Device.OS == TargetPlatform.WinPhone)
			{
				// Windows Phone has no pull gesture here, so it gets a toolbar button that runs
				// the same Refresh command.
				ToolbarItems.Add (new ToolbarItem("Refresh", 
												  "Refresh.png", 
												  () => 
												  { 
												  	var vm = BindingContext as OrdersStatusViewModel;
													if (vm != null)
														vm.Refresh.Execute(null);
													})
				);
			}
		}

		/// <summary>
		/// Refreshing on every appearance means returning from another page always reloads the
		/// statuses.
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing ();
			var vm = BindingContext as OrdersStatusViewModel;
			if (vm != null)
				vm.Refresh.Execute(null);
		}
	}
}
