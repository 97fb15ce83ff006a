/*
 * Drives the order screen for one provider. It loads products from the server, matches them
 * through the in-app billing service, and places an order when a product is selected. A paid order
 * runs a store purchase. In test mode, or for a free product, the order makes a FREE_ receipt
 * instead. The result goes to the server for validation, then the purchase is consumed and a
 * thank-you or the server's message is shown. IsBusy is shared by loading and ordering, so an
 * order tapped while either is running is ignored.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TwitterFollowers.DTO.Enums;
using TwitterFollowers.DTO.Requests;
using TwitterFollowers.DTO.Responses;
using TwitterFollowers.Shared.Models;
using TwitterFollowers.Shared.Services;
using Xamarin.Forms;

namespace TwitterFollowers.ViewModels
{
    public class OrderViewModel : BaseViewModel
    {
        private IIAPService iapService;
        private ISettingsService settingsService;
        private IDeviceInfoService infoService;

        private string _username;

        /// <summary>
        /// Services are resolved once and kept for the view model's life. PaymentMethod starts as
        /// IAP, and Products starts as an empty collection, so the emptiness check in LoadProducts
        /// lets the first load through.
        /// </summary>
        public OrderViewModel(Provider provider)
        {
            iapService = DependencyService.Get<IIAPService>();
            settingsService = DependencyService.Get<ISettingsService>();
            infoService = DependencyService.Get<IDeviceInfoService>();
            client = App.WebClient;
            this.Products = new ObservableCollection<ProductResponse>();
            this.PaymentMethod = PaymentMethod.InApp;
            this.Provider = provider;
        }

        private Provider _provider;
        public Provider Provider
        {
            get { return _provider; }
            // The setter is private, so the provider is fixed by the constructor and is sent with
            // every product fetch, purchase and validation request.
            private set
            {
                if (_provider != value)
                {
                    _provider = value;
                    OnPropertyChanged(nameof(Provider));
                }
            }
        }

        public string Username
        {
            get { return _username; }
            set
            {
                if (_username != value)
                {
                    this._username = value;
                    OnPropertyChanged(nameof(this.Username));
                    // Both change notifications are raised only on a real change, so assigning the
                    // same text raises nothing.
                    PropertyHasChanged(nameof(Username));
                }
            }
        }

        private WebClient client;

        private ObservableCollection<ProductResponse> _products;
        public ObservableCollection<ProductResponse> Products
        {
            get { return _products; }
            set
            {
                if( _products != value )
                {
                    _products = value;
                    OnPropertyChanged(nameof(Products));
                }
            }
        }

        private PaymentMethod _paymentMethod;
        public PaymentMethod PaymentMethod
        {
            get { return _paymentMethod; }
            set
            {
                if (_paymentMethod != value)
                {
                    _paymentMethod = value;
                    OnPropertyChanged(nameof(PaymentMethod));
                }
            }
        }

        /// <summary>
        /// Selection works as a trigger. The getter always returns null, so any non-null value
        /// counts as a change and starts an order with that product, while the bound selection
        /// reads back as null and the same item can be picked again. Setting null compares equal
        /// and does nothing.
        /// </summary>
        public ProductResponse SelectedProduct
        {
            get { return null; }
            set
            {
                if (SelectedProduct != value)
                {
                    if( value != null )
                    {
                        this.Order.Execute(value);
                    }

                    PropertyHasChanged(nameof(SelectedProduct));
                    OnPropertyChanged(nameof(SelectedProduct));
                }
            }
        }

        public ICommand Order
        {
            get
            {
                return new Command(async (args) =>
                {
                    var product = args as ProductResponse;

                    // Ignores taps while a load or another order is running, and any argument that
                    // is not a ProductResponse.
                    if (this.IsBusy || product == null)
                        return;

                    this.IsBusy = true;

                    try
                    {
                        NativePurchaseResult nativePayment = null;

                        // Only a product that is not free and has a price above zero, outside test
                        // mode, goes through the store; every other case takes the free branch.
                        if (!App.TestMode && !product.IsFree && product.Price > 0)
                        {
                            // The paid request always states IAP as its payment method, whatever
                            // the PaymentMethod property holds.
                            nativePayment = await iapService.Purchase(new NativePurchaseRequest()
                            {
                                DeviceId = infoService.DeviceId,
                                PaymentMethod = PaymentMethod.InApp,
                                ProductSKU = product.SKU,
                                UsernameOrId = Username,
                                Provider = this.Provider
                            });
                        }
                        else
                        {
                            // Format "N" gives 32 hex digits without hyphens, so PaymentId and
                            // Receipt are both FREE_ followed by those same digits. This request
                            // uses the current PaymentMethod property.
                            var guid = Guid.NewGuid().ToString("N");
                            nativePayment = new NativePurchaseResult()
                            {
                                PaymentId = $"FREE_{guid}",
                                Receipt = $"FREE_{guid}",
                                PurchaseRequest = new NativePurchaseRequest()
                                {
                                    DeviceId = infoService.DeviceId,
                                    PaymentMethod = this.PaymentMethod,
                                    ProductSKU = product.SKU,
                                    UsernameOrId = this.Username,
                                    Provider = this.Provider
                                }
                            };
                        }

                        // A non-empty server reply replaces the default thank-you text.
                        // Surrounding double-quote characters are trimmed, so a reply of "Done"
                        // with quotes is shown as Done.
                        string message = await this.ValidatePurchase(nativePayment);
                        if (!string.IsNullOrEmpty(message))
                        {
                            message = message.Trim('"');
                        }

                        // Consumption happens only after validation has returned. Its failures are
                        // ignored so the user still sees the confirmation, and if validation
                        // throws, the purchase is not consumed.
                        try
                        {
                            // Consume the purchase
                            await iapService.ConsumePurchase(product.SKU, nativePayment.Receipt);
                        }
                        catch (Exception)
                        {
                            //swallow
                        }

                        await Application.Current.MainPage.DisplayAlert("Thanks!",
                            !string.IsNullOrEmpty(message) ? message : "Order Placed. Due to heavy load the order will take 12-24 hours to complete, please keep your account public until then. Thank you.",
                            "OK");

                    }
                    catch (TaskCanceledException)
                    {

                    }
                    catch (Exception)
                    {
                        this.IsBusy = false;
                        // A cancelled task is caught above with no message. Any other failure,
                        // including a failed validation or purchase, ends here with an alert that
                        // is not awaited.
                        Application.Current.MainPage.DisplayAlert("Error", "An error occured during the purchase. If you have been charged and you don't see your order in 'My Orders' page, please contact us.", "OK");
                    }
                    // Reached after success, a cancellation or a handled failure, and releases the
                    // busy flag.
                    this.IsBusy = false;
                });
            }
        }

        private async Task<string> ValidatePurchase(NativePurchaseResult nativePayment)
        {
            if (nativePayment == null)
                throw new ArgumentNullException(nameof(nativePayment));

            // Fields come from the request stored in the purchase result, so PurchaseRequest must
            // be set; the free branch of Order always fills it.
            var serverProduct = new PurchaseRequest()
            {
                ProductSKU = nativePayment.PurchaseRequest.ProductSKU,
                Receipt = nativePayment.Receipt,
                PaymentId = nativePayment.PaymentId,
                PaymentMethod = (PaymentMethod?)nativePayment.PurchaseRequest.PaymentMethod,
                UsernameOrId = nativePayment.PurchaseRequest.UsernameOrId,
                Provider = this.Provider
            };

            // Returns the server's raw text reply, which Order shows to the user when it is not
            // empty.
            string response = await client.ValidatePurchase(serverProduct);
            return response;
        }

        public async Task LoadProducts()
        {
            // Products load once per view model: once the list has items, later calls return at
            // once without refetching.
            if (this.Products != null && this.Products.Any())
                return;

            this.IsBusy = true;

            try
            {
                var apiProducts = await client.GetProducts(Provider);
                // The server's product list is handed to the billing service, and the
                // ProductResponse items it returns are what the screen shows.
                var iapProducts = await iapService.GetProducts(apiProducts.Products);


                if (this.Products == null)
                    this.Products = new ObservableCollection<ProductResponse>();

                // The list is cleared only after both fetches succeed, so a failed fetch leaves
                // the previous contents in place.
                this.Products.Clear();

                foreach (var product in iapProducts)
                {
                    this.Products.Add(product);
                }

            }
            catch (Exception)
            {
                // On failure the alert is shown without being awaited, and loading can be tried
                // again because the list is still empty.
                this.IsBusy = false;
                Application.Current.MainPage.DisplayAlert("Error", "Cannot retrieve Products. Please try again later...", "OK");
            }



            this.IsBusy = false;
        }
    }
}
