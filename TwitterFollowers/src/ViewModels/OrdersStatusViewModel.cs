/*
 * Backs the orders list. Refresh fetches order statuses through the shared web client, refills
 * Orders in place and sets NoOrders. IsRefreshing and IsBusy are set around the call so a bound
 * list shows its spinner. Assigning SelectedOrder builds a support e-mail for that order from
 * device details and opens it as a mailto link.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using TwitterFollowers.DTO.Enums;
using TwitterFollowers.DTO.Responses;
using Xamarin.Forms;
using TwitterFollowers.Shared.Services;

namespace TwitterFollowers.ViewModels
{
    public class OrdersStatusViewModel : BaseViewModel
    {
	    IDeviceInfoService deviceInfo;
		WebClient client;
		IIAPService iapService;

        public OrdersStatusViewModel()
        {
			client = App.WebClient;
	        deviceInfo = DependencyService.Get<IDeviceInfoService>();
			iapService = DependencyService.Get<IIAPService>();
			Orders = new ObservableCollection<OrderStatusResponse>();
	        // Starts true so a list bound two-way shows its spinner before the first fetch
	        // finishes.
	        IsRefreshing = true;
        }

	    bool _isRefreshing;
	    public bool IsRefreshing
	    {
		    get
		    {
			    return _isRefreshing;
		    }
		    set
		    {
			    // The equality check stops notifications, and any two-way binding, from firing
			    // again for an unchanged value.
			    if (_isRefreshing != value)
			    {
				    _isRefreshing = value;

				    OnPropertyChanged("IsRefreshing");
				    PropertyHasChanged("IsRefreshing");
			    }
		    }
	    }

	    bool _noOrders;
	    public bool NoOrders
	    {
		    get
		    {
			    return _noOrders;
		    }
		    set
		    {
			    if (_noOrders != value)
			    {
				    _noOrders = value;

				    OnPropertyChanged("NoOrders");
				    PropertyHasChanged("NoOrders");
			    }
		    }
	    }

	    ObservableCollection<OrderStatusResponse> _orders;
		public ObservableCollection<OrderStatusResponse> Orders
	    {
		    get
		    {
				return _orders;
			}
			set
			{
				if (_orders != value)
				{
					_orders = value;

					OnPropertyChanged("Orders");
					PropertyHasChanged("Orders");
				}
			}
	    }

		/// <summary>
		/// Each read builds a new Command. The lambda is async, so Execute returns before the fetch
		/// ends.
		/// </summary>
		public Command Refresh
		{
			get
			{
				return new Command(async () =>
				{
					IsRefreshing = true;
					this.IsBusy = true;
					try
					{
						var result = await client.GetOrdersStatus();
					    // Clearing and refilling the existing collection keeps the ListView's
					    // ItemsSource bound to the same instance. A null Orders list in the
					    // response leaves it empty.
					    Orders.Clear();
						if(result.Orders != null)
							foreach(var item in result.Orders)
								Orders.Add(item);

					    // For example, a response with zero orders sets NoOrders true.
					    NoOrders = !(Orders.Any());
					}
					catch (Exception)
					{
					    this.IsBusy = false;
					    IsRefreshing = false;

						Application.Current.MainPage.DisplayAlert ("Oops!", "Cannot retrieve your Orders. Check your connectivity or retry later.", "OK");
					}

					// Runs after both success and the catch path, so the spinner and busy flag end
					// up cleared either way.
					this.IsBusy = false;
					IsRefreshing = false;
				});
			}
		}

		public OrderStatusResponse SelectedOrder { 
			get
			{
				// Always null, so the guard below only skips null assignments, and every selected
				// order opens the e-mail again, even the same order twice.
				return null;

			}
			set
			{
				if (this.SelectedOrder == value) return;

			    PropertyHasChanged("SelectedOrder");
                if(value != null)
				{
				    var emailText = new StringBuilder();
				    emailText.AppendLine("-----------------------------------------");
				    emailText.AppendLine("* Do not remove this data *");
				    emailText.AppendLine("UID: " + deviceInfo.DeviceId);
				    emailText.AppendLine("Order ID: " + value.OrderId);
				    emailText.AppendLine("Order Status: " + value.Status);
				    emailText.AppendLine("OS: " + Device.OnPlatform(OS.iOS, OS.Android, OS.WP));
				    emailText.AppendLine("App: " + deviceInfo.PackageName + " (" + deviceInfo.AppVersion + ")");
				    emailText.AppendLine("-----------------------------------------");
                    emailText.AppendLine();
                    emailText.Append("Your message here...");

			        string text = emailText.ToString();
			        var subject = value.StatusName + " Order";

			        // Subject and body are escaped into the mailto query; for example, a
			        // StatusName of X gives the subject "X Order".
			        Device.OpenUri(new Uri(string.Format("mailto:{0}?subject={1}&body={2}", App.SupportEmail, Uri.EscapeDataString(subject), Uri.EscapeDataString(text))));
				}

				// Notifies after the e-mail is launched, while the getter still reports null.
				OnPropertyChanged("SelectedOrder");
			}
		}
    }
}
