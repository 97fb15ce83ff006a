/*
 * Checks start-up. The initialization error with Try again stays until the backend answers ready.
 * The start-up alerts from the Hello data each show once, one after another, before the login
 * page.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace TwitterFollowers.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartUpShowsTheErrorUntilTheBackendAnswersReady()
        {
            // The backend is down from the start, so the first Start fails.
            using (var run = new AppRun(backendUp: false))
            {
                var page = run.Start();
                Assert.Contains("An error occured during initialization", page);
                Assert.Contains("[Try again]", page);

                run.StartBackend();
                page = run.Do("tap Try again");
                Assert.Contains("Enter your Instagram username", page);
                Assert.Contains("toolbar: [Settings]", page);
            }
            // Even with the backend up, AppReady set to false still leaves the error page.
            using (var run = new AppRun(data => data["Hello"]["AppReady"] = false))
                Assert.Contains("[Try again]", run.Start());
        }

        [Fact]
        public void StartUpAlertsShowOnceOnTheLoginPage()
        {
            // By what follows: LinkType 1 offers Download Now! for Link, 2 offers Rate Us! for
            // this app, and 0 shows plain OK. The entry with a null Message never appears.
            using (var run = new AppRun(data => data["Hello"]["Alerts"] = JArray.Parse(@"[
                { 'Title': 'New app', 'Message': 'Try our other app', 'Link': 'com.other.app', 'LinkType': 1 },
                { 'Message': 'Do you like us?', 'LinkType': 2 },
                { 'Message': null, 'LinkType': 0 },
                { 'Message': 'Hello there', 'LinkType': 0 } ]")))
            {
                var dialog = run.Start();
                Assert.Contains("-- New app --", dialog);
                Assert.Contains("[Download Now!] [Later]", dialog);

                // Answering one alert opens the store link and shows the next alert in the same
                // returned text.
                dialog = run.Do("Download Now!");
                Assert.Contains("[device] start android.intent.action.VIEW market://details?id=com.other.app", dialog);
                Assert.Contains("-- TwitterFollowers --", dialog);
                Assert.Contains("[Rate Us!] [Later]", dialog);

                dialog = run.Do("Rate Us!");
                Assert.Contains("market://details?id=com.twitterfollowers.app", dialog);
                Assert.Contains("Hello there", dialog);
                Assert.Contains("[OK]", dialog);

                Assert.Contains("Enter your Instagram username", run.Do("OK"));
                Assert.Contains("== Settings ==", run.Do("tap Settings"));
                // Coming back from Settings shows the login page without repeating any alert.
                var page = run.Do("back");
                Assert.Contains("Enter your Instagram username", page);
                Assert.DoesNotContain("Hello there", page);
            }
        }
    }
}
