/*
 * Exercises the settings page: the order and captions of its cells, and what each cell does. It
 * also checks that My Orders keeps the device's orders across starts, that picking an order mails
 * support about it, and how StatusColorConverter colours statuses. Device actions show up as
 * "[device]" lines in the returned text, with mail bodies percent-encoded.
 */
using System.Globalization;
using TotalFollowers.App.Droid.Services;
using TwitterFollowers.DTO.Enums;
using TwitterFollowers.Views;
using Xamarin.Forms;
using Xunit;

namespace TwitterFollowers.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SettingsCellsMailRateLogoutAndShowOrders()
        {
            using (var run = new AppRun())
            {
                run.Start();
                var page = run.Do("tap Settings");
                // This pins the exact section order and captions.
                Assert.Contains("== Settings ==\n-- My Orders --\n[Show my Orders]\n-- Rate Us --\n[Rate TwitterFollowers]\n-- Support and Suggestions --\n[Contact Us]\n[Logout]", page.Replace("\r", ""));

                var mail = run.Do("tap Contact Us");
                Assert.Contains("[device] open mailto:support@twitterfollowers.example?subject=Support&body=", mail);
                // In the body %3A is a colon, %0A a newline and %28/%29 parentheses; the UID must
                // be 32 lowercase hex characters.
                Assert.Matches("UID%3A [0-9a-f]{32}%0AOS%3A Android%0AApp%3A com.twitterfollowers.app %281.0%29", mail);

                Assert.Contains("[device] start android.intent.action.VIEW market://details?id=com.twitterfollowers.app", run.Do("tap Rate TwitterFollowers"));
                Assert.Contains("== My Orders ==", run.Do("tap Show my Orders"));
                run.Do("back");
                Assert.Contains("Enter your Instagram username", run.Do("tap Logout"));

                // A binding on the cell's Text must reach the Button inside the cell's View.
                var boundCell = new ButtonCell { BindingContext = new { Caption = "Buy more" } };
                boundCell.SetBinding(ButtonCell.TextProperty, "Caption");
                Assert.Equal("Buy more", ((Button)boundCell.View).Text);
            }
        }

        [Fact]
        public void MyOrdersListsTheDevicesOrdersAcrossStarts()
        {
            using (var run = new AppRun())
            {
                run.Start();
                run.Do("tap Settings");
                // A fresh device has no orders, so no numbered entry appears.
                Assert.DoesNotContain("1. ", run.Do("tap Show my Orders"));

                // Goes back, logs out, logs in as alice, places the free order and dismisses the
                // thanks dialog.
                run.Do("back", "tap Logout", "type alice", "tap Verify Account", "tap YES", "Followers", "pick 1", "OK");
                run.Start();
                // DeviceId is the same across instances, which is what ties orders to the device
                // across starts.
                Assert.Equal(new DeviceInfoService().DeviceId, new DeviceInfoService().DeviceId);
                run.Do("tap Settings");
                var page = run.Do("tap Show my Orders");
                Assert.Contains("1. Order #1 | ", page);
                Assert.Contains("10 Followers (alice) | Pending (#FF808080)", page);

                run.StopBackend();
                // Refresh fetches again, so the stopped backend surfaces as the error.
                Assert.Contains("Cannot retrieve your Orders", run.Do("refresh"));
            }
        }

        [Fact]
        public void PickingAnOrderMailsSupportAboutIt()
        {
            using (var run = new AppRun())
            {
                run.Start();
                run.Do("type alice", "tap Verify Account", "tap YES", "Followers", "pick 1", "OK", "tap Settings", "tap Show my Orders");
                var mail = run.Do("pick 1");
                Assert.Contains("[device] open mailto:support@twitterfollowers.example?subject=Pending Order&body=", mail);
                // The order's id and status are encoded into the mail body.
                Assert.Contains("Order ID%3A 1%0AOrder Status%3A Pending%0AOS%3A Android", mail);
            }
        }

        [Theory]
        [InlineData(OrderStatus.Completed, "#FF008000")]
        [InlineData(OrderStatus.Failed, "#FFFF0000")]
        [InlineData(OrderStatus.Pending, "#FF808080")]
        [InlineData(OrderStatus.InProgress, "#FF0000FF")]
        [InlineData("Completed", "#FF808080")]
        public void StatusColorConverterColoursEachStatus(object status, string colour)
        {
            Assert.Equal(colour, ((Color)new StatusColorConverter().Convert(status, typeof(Color), null, CultureInfo.InvariantCulture)).ToHex());
        }
    }
}
