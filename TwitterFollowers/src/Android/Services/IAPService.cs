/*
 * Wraps the device's in-app billing connection so that shared code can list store products, buy
 * one, read owned purchases and consume them. One connection is kept in a static field and built
 * by the first instance. That instance subscribes to its events once the connection reports ready,
 * so the events set that instance's isConnected flag and complete its PurchaseTask. Each public
 * method first calls Connect when not yet connected and polls every 250 ms until the flag turns
 * true. Purchase then hands control to the billing events through a TaskCompletionSource, while
 * GetProducts merges store prices and titles into the server's product list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Newtonsoft.Json;
using TwitterFollowers.DTO.Responses;
using TwitterFollowers.Shared.Models;
using Xamarin.Forms;
using Xamarin.InAppBilling;
using TwitterFollowers.Shared.Services;

[assembly: Dependency(typeof(TwitterFollowers.Android.Services.IAPService))]
namespace TwitterFollowers.Android.Services
{
    public class IAPService : IIAPService
    {
        /// <summary>
        /// Shared by all instances and created only when still null, so the event wiring below runs
        /// once per process.
        /// </summary>
        internal static InAppBillingServiceConnection _serviceConnection;
        /// <summary>
        /// Set only by the OnConnected handler; every public method polls it before using
        /// BillingHandler.
        /// </summary>
        private bool isConnected;

        public IAPService()
        {
            deviceInfo = DependencyService.Get<IDeviceInfoService>();
            if(_serviceConnection == null)
            {                              
                // The current Forms context is cast to the app's main activity, and the literal
                // key is used only when App.GPK is null.
                _serviceConnection = new InAppBillingServiceConnection((Activity)Forms.Context as Droid.MainActivity, App.GPK ?? "YOUR_GOOGLE_PLAY_LICENSE_KEY");

                // BillingHandler events are subscribed here, after the connection reports ready,
                // rather than in the constructor body.
                _serviceConnection.OnConnected += () =>
                {
                    isConnected = true;
                    _serviceConnection.BillingHandler.OnProductPurchased += BillingHandler_OnProductPurchased;
                    // Billing failures fail the pending purchase; the null check skips them when
                    // no Purchase call has started yet.
                    _serviceConnection.BillingHandler.InAppBillingProcesingError += (message) =>
                    {
                        if (PurchaseTask != null)
                            PurchaseTask.SetException(new Exception(message));
                    };

                    _serviceConnection.BillingHandler.OnProductPurchasedError += (responseCode, sku) =>
                    {
                        if (PurchaseTask != null)
                            PurchaseTask.SetException(new Exception($"OnProductPurchasedError for {sku} - responseCode {responseCode}"));
                    };
                    // Cancelling the store dialog cancels the awaited task, so the caller of
                    // Purchase sees a TaskCanceledException.
                    _serviceConnection.BillingHandler.OnUserCanceled += () =>
                    {
                        if (PurchaseTask != null)
                            PurchaseTask.SetCanceled();
                    };
                };

                //Handle OnInAppBillingError
                _serviceConnection.OnInAppBillingError += (error, message) =>
                {
                    if (PurchaseTask != null)
                        PurchaseTask.SetException(new Exception(message));
                };
            }
        }
        
        /// <summary>
        /// Only starts connecting; readiness arrives later through OnConnected, which is why
        /// callers poll isConnected.
        /// </summary>
        private void Connect()
        {
            _serviceConnection.Connect();
        }

        /// <summary>
        /// Runs on the thread pool and waits for the connection with no time limit. Each call
        /// replaces PurchaseTask with a fresh source, then awaits it until OnProductPurchased, an
        /// error event or a cancel completes it.
        /// </summary>
        public async Task<NativePurchaseResult> Purchase(NativePurchaseRequest purchaseRequest)
        {
            NativePurchaseResult nativePurchase = null;
            await Task.Run(async () =>
            {
                if (!isConnected)
                {
                    Connect();

                    while (!isConnected)
                    {
                        await Task.Delay(250);
                    }
                }

                PurchaseTask = new TaskCompletionSource<NativePurchaseResult>();

                // The whole request is serialized as the developer payload, so OnProductPurchased
                // and GetPurchases can rebuild it from the purchase.
                _serviceConnection.BillingHandler.BuyProduct(purchaseRequest.ProductSKU, "inapp", JsonConvert.SerializeObject(purchaseRequest));
                nativePurchase = await PurchaseTask.Task;
            });
            return nativePurchase;
        }
        

        TaskCompletionSource<NativePurchaseResult> PurchaseTask;
        /// <summary>
        /// Completes the pending purchase: the purchase token becomes Receipt, OrderId becomes
        /// PaymentId and the payload is turned back into the original request.
        /// </summary>
        private void BillingHandler_OnProductPurchased(int response, Purchase purchase, string purchaseData, string purchaseSignature)
        {
            PurchaseTask.SetResult(new NativePurchaseResult()
            {
                Receipt = purchase.PurchaseToken,
                PaymentId = purchase.OrderId,
                PurchaseRequest = JsonConvert.DeserializeObject<NativePurchaseRequest>(purchase.DeveloperPayload)
            });
        }

        /// <summary>
        /// Unlike the other methods, this one gives up on connecting: after 120 polls of 250 ms,
        /// about 30 seconds, it throws.
        /// </summary>
        public async Task<IEnumerable<ProductResponse>> GetProducts(IEnumerable<ProductResponse> serverProducts)
        {
            if (!isConnected)
            {
                await Task.Run(async () =>
                {
                    Connect();

                    var counter = 0;
                    do
                    {
                        await Task.Delay(250);
                        counter++;
                        if (counter == 120)
                            throw new Exception();
                    }
                    while (!isConnected);
                });
            }

            // Only active in-app SKUs are sent to the store; with none, no query runs and prices
            // ends up as an empty list.
            var skus = serverProducts.Where(x => x.InAppActive).Select(x => x.SKU).ToList();
            IList<Product> prices = null;
            if (skus.Any())
            {
                prices = await _serviceConnection.BillingHandler.QueryInventoryAsync(skus, "inapp");
            }

            if (prices == null)
                prices = new List<Product>();

            var productList = new List<ProductResponse>();
            foreach (var serverProd in serverProducts)
            {
                var product = new ProductResponse()
                {
                    Description = serverProd.Description,
                    FormattedPrice = serverProd.FormattedPrice,
                    Name = serverProd.Name,
                    PayPalDiscountInPercent = serverProd.PayPalDiscountInPercent,
                    Price = serverProd.Price,
                    Quantity = serverProd.Quantity,
                    SKU = serverProd.SKU,
                    InAppActive = serverProd.InAppActive,
                    PayPalActive = serverProd.PayPalActive,
                    IsFree = serverProd.IsFree || serverProd.Price == 0
                };

                // A store match replaces the server's formatted price, but its title fills the
                // name only when the server left it empty.
                var priceFromStore = prices.FirstOrDefault(x => x.ProductId == serverProd.SKU);
                if (priceFromStore != null)
                {
                    product.FormattedPrice = priceFromStore.Price;
                    if (string.IsNullOrEmpty(product.Name))
                        product.Name = priceFromStore.Title;
                }

                // Per-unit text is built from the server price, for example Price 10 and Quantity
                // 2000 give "$0.0050 per unit".
                if (string.IsNullOrEmpty(product.Description))
                    product.Description = $"${product.Price / product.Quantity:0.0000} per unit";

                // Reached only when neither server nor store gave a price: zero or free items show
                // "FREE", otherwise for example 4.5 gives "$4.50".
                if (string.IsNullOrEmpty(product.FormattedPrice))
                {
                    if (product.Price == 0 || product.IsFree)
                        product.FormattedPrice = "FREE";
                    else
                        product.FormattedPrice = $"${serverProd.Price:N2}";
                }

                productList.Add(product);
            }

            // Sorted by the server price, not by the store's formatted price.
            return productList.OrderBy(x => x.Price);
        }

        /// <summary>
        /// Lists owned in-app purchases after connecting; a null list from the handler yields an
        /// empty result.
        /// </summary>
        public async Task<IEnumerable<NativePurchaseResult>> GetPurchases()
        {
            var purchasesResults = new List<NativePurchaseResult>();
            await Task.Run(async () =>
            {
                if (!isConnected)
                {
                    Connect();

                    while (!isConnected)
                    {
                        await Task.Delay(250);
                    }
                }

                var purchases = _serviceConnection.BillingHandler.GetPurchases("inapp");
                if (purchases != null)
                    foreach (var purchase in purchases)
                    {
                        purchasesResults.Add(new NativePurchaseResult()
                        {
                            PaymentId = purchase.OrderId,
                            Receipt = purchase.PurchaseToken,
                            PurchaseRequest = JsonConvert.DeserializeObject<NativePurchaseRequest>(purchase.DeveloperPayload)
                        });
                    }
            });

            return purchasesResults;
        }

        /// <summary>
        /// Waits for the connection, then consumes by purchase token, which callers pass as the
        /// Receipt from Purchase or GetPurchases.
        /// </summary>
        public Task ConsumePurchase(string productSKU, string receipt)
        {
            return Task.Run(async () =>
            {
                if (!isConnected)
                {
                    Connect();

                    while (!isConnected)
                    {
                        await Task.Delay(250);
                    }
                }

                _serviceConnection.BillingHandler.ConsumePurchase(receipt);
            });
        }

        IDeviceInfoService deviceInfo;

    }
}
