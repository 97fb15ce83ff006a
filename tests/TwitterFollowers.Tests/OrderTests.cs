/*
 * Drives the ordering flow end to end through AppRun, a scripted session whose Start and Do steps
 * return the text of the page or dialog now shown, and checks that text with xUnit. Tests reach
 * the product list through OnOrderPage and force failures by stopping and restarting the backend.
 * They steer the billing stub through the static members of InAppBillingServiceConnection. Two
 * tests instead call services directly: the IIAPService from DependencyService for price merging,
 * and App.WebClient for HTTP error mapping.
 */
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using TwitterFollowers.DTO.Enums;
using TwitterFollowers.DTO.Responses;
using TwitterFollowers.Shared.Services;
using Xamarin.Forms;
using Xamarin.InAppBilling;
using Xunit;

namespace TwitterFollowers.Tests
{
    public class OrderTests
    {
        /// <summary>
        /// Starts the app, logs in as alice, confirms and opens Followers, so the test begins on
        /// the product list; it returns the same run so the call can sit inside a using.
        /// </summary>
        static AppRun OnOrderPage(AppRun run)
        {
            run.Start();
            run.Do("type alice", "tap Verify Account", "tap YES", "Followers");
            return run;
        }

        [Fact]
        public void ProductsLoadOnEveryAppearingUntilTheyCome()
        {
            using (var run = new AppRun())
            {
                run.Start();
                run.Do("type alice", "tap Verify Account", "tap YES");
                // The backend goes down after login but before Followers opens, so only the
                // product load fails.
                run.StopBackend();
                Assert.Contains("Cannot retrieve Products", run.Do("Followers"));

                // Leaving for Settings and coming back raises another appearing on the product
                // page, which must retry the load now that the backend answers.
                run.StartBackend();
                run.Do("OK", "tap Settings");
                var page = run.Do("back");
                // Each row reads index, quantity, FREE or the price, then a colour hex.
                Assert.Contains("1. 10 Followers | FREE (#FF009587)", page);
                Assert.Contains("2. 500 Followers | $4.99 (#FF2DAAE2)", page);
                Assert.Contains("3. 2000 Followers | $14.99", page);
            }
        }

        [Fact]
        public void FreeOrderIsPlacedAndThanked()
        {
            using (var run = OnOrderPage(new AppRun()))
            {
                var dialog = run.Do("pick 1");
                Assert.Contains("-- Thanks! --", dialog);
                // Carriage returns are stripped so the leading newline matches on any line-ending
                // style.
                Assert.Contains("\nOrder #1 placed: 10 Followers for alice.", dialog.Replace("\r", ""));
            }
            // With TestMode set in the Hello data, the priced 2000 item is placed without
            // LetNextPurchaseThrough, so billing is bypassed.
            using (var run = OnOrderPage(new AppRun(data => data["Hello"]["TestMode"] = true)))
                Assert.Contains("Order #1 placed: 2000 Followers for alice.", run.Do("pick 3"));
        }

        [Fact]
        public void PaidOrderGoesThroughBillingAndIsConsumed()
        {
            using (var run = OnOrderPage(new AppRun()))
            {
                // By default the billing stub refuses, so the first paid pick ends in the error
                // dialog.
                Assert.Contains("An error occured during the purchase", run.Do("pick 2"));

                run.Do("OK");
                // With one purchase allowed, the order is placed and the purchase consumed, which
                // leaves Owned empty.
                InAppBillingServiceConnection.LetNextPurchaseThrough();
                Assert.Contains("Order #1 placed: 500 Followers for alice.", run.Do("pick 2"));
                Assert.Empty(InAppBillingServiceConnection.Owned);
            }
        }

        [Fact]
        public void UnvalidatedPurchaseIsRestoredOnTheNextStart()
        {
            using (var run = OnOrderPage(new AppRun()))
            {
                // Billing succeeds while the backend is down, so the order can't be validated and
                // the purchase stays owned as exactly one entry.
                run.StopBackend();
                InAppBillingServiceConnection.LetNextPurchaseThrough();
                Assert.Contains("An error occured during the purchase", run.Do("pick 3"));
                Assert.Single(InAppBillingServiceConnection.Owned);

                run.StartBackend();
                // A fresh Start with the backend up restores the pending purchase: Owned empties
                // and the order shows under My Orders.
                run.Start();
                Assert.Empty(InAppBillingServiceConnection.Owned);
                run.Do("tap Settings");
                Assert.Contains("2000 Followers (alice)", run.Do("tap Show my Orders"));
            }
        }

        [Fact]
        public void GetProductsMergesStorePricesAndFillsTheRest()
        {
            using (var run = new AppRun())
            {
                run.Start();
                // Only merge_b is known to the store, with its own title and a localized price
                // string.
                InAppBillingServiceConnection.AddStoreProduct(new Product { ProductId = "merge_b", Title = "Store B", Price = "€3,00" });
                var server = new[]
                {
                    new ProductResponse { SKU = "merge_b", Price = 3, Quantity = 1000 },
                    new ProductResponse { SKU = "merge_c", Name = "C", Price = 9.5m, Quantity = 10, Description = "Ten" },
                    new ProductResponse { SKU = "merge_a", Name = "A", Price = 0, Quantity = 5 },
                };
                var iapService = DependencyService.Get<IIAPService>();
                // Task.Run plus Result runs the async call synchronously here.
                var products = Task.Run(() => iapService.GetProducts(server)).Result.ToList();

                Assert.Equal(new[] { "merge_a", "merge_b", "merge_c" }, products.Select(p => p.SKU));
                // A store price string wins for a known SKU; otherwise the server price is
                // formatted in dollars, and 0 becomes FREE.
                Assert.Equal(new[] { "FREE", "€3,00", "$9.50" }, products.Select(p => p.FormattedPrice));
                Assert.Equal(new[] { "A", "Store B", "C" }, products.Select(p => p.Name));
                // With no server description, it is derived from price per unit: 3 / 1000 = 0.003,
                // shown to four decimals.
                Assert.Equal("$0.0030 per unit", products[1].Description);
                Assert.Equal("Ten", products[2].Description);
                Assert.True(products[0].IsFree);
            }
        }

        [Fact]
        public void WebClientTurnsAFailedAnswerIntoHttpRequestException()
        {
            using (var run = new AppRun())
            {
                run.Start();
                // Wait wraps the failure in AggregateException; the unknown user yields a NotFound
                // status, whose name ends up in the message.
                var failure = Assert.Throws<System.AggregateException>(() => Task.Run(() => App.WebClient.GetInfo(Provider.InstagramFollowers, "nobody")).Wait());
                var exception = Assert.IsType<HttpRequestException>(failure.InnerException);
                Assert.Contains("NotFound", exception.Message);
            }
        }
    }
}
