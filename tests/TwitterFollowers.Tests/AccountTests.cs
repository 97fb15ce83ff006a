/*
 * Drives the app end to end through AppRun, whose commands return what the phone printed, checking
 * the username entry and its alerts, the confirmation page, the way on to packages or media, and
 * how BigNumberConverter shortens counts.
 */
using System.Globalization;
using Xamarin.Forms;
using TwitterFollowers.Pages;
using Xunit;

namespace TwitterFollowers.Tests
{
    public class AccountTests
    {
        [Fact]
        public void VerifyAccountShowsItOnTheConfirmPage()
        {
            using (var run = new AppRun())
            {
                run.Start();
                // An empty entry raises an alert; answering OK closes it, and the returned text is
                // the page again.
                var dialog = run.Do("tap Verify Account");
                Assert.Contains("You have to enter your Instagram username", dialog);
                Assert.Contains("[Verify Account]", run.Do("OK"));

                run.Do("type nobody");
                Assert.Contains("Cannot verify your username", run.Do("tap Verify Account"));
                Assert.Contains("[Verify Account]", run.Do("OK"));

                run.Do("type alice");
                var page = run.Do("enter");
                Assert.Contains("== Confirmation ==", page);
                Assert.Contains("@alice", page);
                // The page shows counts through BigNumberConverter, so the asserted text uses the
                // shortened forms the theory below checks.
                Assert.Contains("230", page);
                Assert.Contains("1.5K", page);
                Assert.Contains("2.3M", page);
            }
        }

        [Fact]
        public void ConfirmedNameIsRememberedOnTheNextStart()
        {
            using (var run = new AppRun())
            {
                Assert.Contains("[entry: ]", run.Start());
                // Followers answers the action sheet that YES opens; Start then makes a new phone
                // on the same device data folder, so the entry comes back filled.
                run.Do("type alice", "tap Verify Account", "tap YES", "Followers");
                Assert.Contains("[entry: alice]", run.Start());
            }
        }

        [Fact]
        public void ConfirmLeadsToFollowersOrLikesAndNoGoesBack()
        {
            using (var run = new AppRun())
            {
                run.Start();
                run.Do("type alice", "tap Verify Account");
                Assert.Contains("[Followers] [Likes]", run.Do("tap YES"));
                var page = run.Do("Followers");
                Assert.Contains("== Select desired package... ==", page);
                Assert.Contains("500 Followers", page);

                run.Do("back", "tap YES");
                Assert.Contains("== Select Media ==", run.Do("Likes"));

                run.Do("back");
                Assert.Contains("Enter your Instagram username", run.Do("tap NO"));

                ((App)Application.Current).NavigationPage.PushAsync(new ConfirmPage());
                // The pushed page gets Appearing only when Settle finds it visible, and the test
                // expects it to send the user back to the username entry.
                Assert.Contains("Enter your Instagram username", run.Settle());
                Assert.Equal(3, ((App)Application.Current).NavigationPage.Navigation.NavigationStack.Count);
            }
        }

        [Theory]
        [InlineData("999", "999")]
        [InlineData("1000", "1K")]
        [InlineData("1550", "1.5K")]
        [InlineData("999999", "999.9K")]
        [InlineData("2300000", "2.3M")]
        [InlineData("many", "many")]
        public void BigNumberConverterShortensCounts(string count, string shown)
        {
            // 999999 gives 999.9K, cut rather than rounded up to 1M, and text that is not a number
            // comes back unchanged.
            Assert.Equal(shown, new BigNumberConverter().Convert(count, typeof(string), null, CultureInfo.InvariantCulture));
        }
    }
}
