/*
 * The Forms application. It starts on HelloPage, which fills the statics below from the backend's
 * hello reply; the navigation page that follows is made when first read, with LoginPage at its
 * root when the app is ready and NotSoonPage otherwise.
 */
using System.Collections.Generic;
using TwitterFollowers.DTO.Requests;
using TwitterFollowers.DTO.Responses;
using TwitterFollowers.Pages;
using TwitterFollowers.Shared.Services;
using Xamarin.Forms;

namespace TwitterFollowers
{
    public class App : Application
    {
        public static string Name => "TwitterFollowers";
        public static WebClient WebClient { get; private set; }
        public static InfoResponse CurrentUser { get; set; }
        public static string GPK { get; set; }
        public static List<AlertResponse> Alerts { get; set; }
        public static string SupportEmail { get; set; }
        public static string NotReadyMessage { get; set; }
        public static bool TestMode { get; set; }
        public static bool AppReady { get; set; }

        public App()
        {
            WebClient = new WebClient();
            MainPage = new HelloPage();
        }

        NavigationPage _navigationPage;
        public NavigationPage NavigationPage
        {
            get { return _navigationPage ?? (_navigationPage = new NavigationPage(AppReady ? (Page)new LoginPage() : new NotSoonPage())); }
        }

        /// <summary>
        /// Store purchases still owned were paid but never validated (validation failed, so they
        /// were not consumed): each is sent again as restored, then consumed. One that fails stays
        /// owned for the next start.
        /// </summary>
        public static async void CheckOrders()
        {
            var iapService = DependencyService.Get<IIAPService>();
            foreach (var purchase in await iapService.GetPurchases())
            {
                try
                {
                    await WebClient.ValidatePurchase(new PurchaseRequest
                    {
                        ProductSKU = purchase.PurchaseRequest.ProductSKU,
                        Receipt = purchase.Receipt,
                        PaymentId = purchase.PaymentId,
                        PaymentMethod = purchase.PurchaseRequest.PaymentMethod,
                        UsernameOrId = purchase.PurchaseRequest.UsernameOrId,
                        Provider = purchase.PurchaseRequest.Provider,
                        Restored = true
                    });
                    await iapService.ConsumePurchase(purchase.PurchaseRequest.ProductSKU, purchase.Receipt);
                }
                catch (System.Exception)
                {
                }
            }
        }
    }
}
