/*
 * Stand-in for the in-app billing service (the Xamarin.InAppBilling component and the store behind
 * it), which can't be had here. Its store sells nothing: a purchase answers unpaid through
 * OnProductPurchasedError, and the inventory is empty. Only a test's own call, to
 * LetNextPurchaseThrough or AddStoreProduct, changes that: then the next purchase raises
 * OnProductPurchased with a token, an order id and the developer payload, and stays owned until
 * ConsumePurchase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;

namespace Xamarin.InAppBilling
{
    public class Product
    {
        public string ProductId { get; set; }
        public string Title { get; set; }
        public string Price { get; set; }
    }

    public class Purchase
    {
        public string ProductId { get; set; }
        public string OrderId { get; set; }
        public string PurchaseToken { get; set; }
        public string DeveloperPayload { get; set; }
    }

    public class InAppBillingServiceConnection
    {
        static readonly List<Product> storeProducts = new List<Product>();
        static readonly List<Purchase> owned = new List<Purchase>();
        static bool nextPurchaseGoesThrough;

        public InAppBillingServiceConnection(Activity activity, string publicKey)
        {
        }

        public event Action OnConnected;
        public event Action<int, string> OnInAppBillingError;

        public InAppBillingHandler BillingHandler { get; private set; }

        public void Connect()
        {
            BillingHandler = new InAppBillingHandler();
            OnConnected?.Invoke();
        }

        /// <summary>For a test's own call only: the next purchase is paid.</summary>
        public static void LetNextPurchaseThrough() => nextPurchaseGoesThrough = true;

        /// <summary>For a test's own call only: the store lists this product.</summary>
        public static void AddStoreProduct(Product product) => storeProducts.Add(product);

        /// <summary>The purchases the store account owns and has not consumed.</summary>
        public static IReadOnlyList<Purchase> Owned => owned.ToList();

        public class InAppBillingHandler
        {
            public event Action<int, Purchase, string, string> OnProductPurchased;
            public event Action<string> InAppBillingProcesingError;
            public event Action<int, string> OnProductPurchasedError;
            public event Action OnUserCanceled;

            public void BuyProduct(string sku, string itemType, string payload)
            {
                if (!nextPurchaseGoesThrough)
                {
                    // BILLING_RESPONSE_RESULT_ERROR: nothing was paid.
                    OnProductPurchasedError?.Invoke(6, sku);
                    return;
                }
                nextPurchaseGoesThrough = false;
                var purchase = new Purchase { ProductId = sku, OrderId = "GPA." + Guid.NewGuid().ToString("N").Substring(0, 16), PurchaseToken = Guid.NewGuid().ToString("N"), DeveloperPayload = payload };
                owned.Add(purchase);
                OnProductPurchased?.Invoke(0, purchase, payload, string.Empty);
            }

            public Task<IList<Product>> QueryInventoryAsync(IList<string> skuList, string itemType)
            {
                return Task.FromResult<IList<Product>>(storeProducts.Where(p => skuList.Contains(p.ProductId)).ToList());
            }

            public IList<Purchase> GetPurchases(string itemType) => owned.ToList();

            public bool ConsumePurchase(string token) => owned.RemoveAll(p => p.PurchaseToken == token) > 0;
        }
    }
}
