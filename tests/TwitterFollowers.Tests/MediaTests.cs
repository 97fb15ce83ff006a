/*
 * Checks that the media gallery is read from the grid's native item views with their pictures,
 * that picking a media and then a package places an order for that media, and that an account
 * without medias shows no items.
 */
using TwitterFollowers.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace TwitterFollowers.Tests
{
    public class MediaTests
    {
        [Fact]
        public void PickingAMediaOrdersLikesForIt()
        {
            using (var run = new AppRun())
            {
                run.Start();
                run.Do("type alice", "tap Verify Account", "tap YES");
                var gallery = run.Do("Likes");
                Assert.Contains("1. 12 likes, picture shown", gallery);
                Assert.Contains("4. 78 likes, picture shown", gallery);
                // A tap event without an item is expected to leave the gallery page where it is.
                new SelectMediaViewModel().MediaSelected.Execute(new ItemTappedEventArgs(null, null));
                Assert.Contains("== Select Media ==", run.Settle());

                var page = run.Do("pick 2");
                Assert.Contains("250 Likes", page);
                Assert.Contains("for BxA2", run.Do("pick 1"));

                run.Do("OK", "back");
                run.Do("pick 4");
                Assert.Contains("for BxA4", run.Do("pick 1"));

                run.Do("OK", "back", "back", "tap NO", "type bob", "tap Verify Account", "tap YES");
                Assert.Contains("(no items)", run.Do("Likes"));
            }
        }
    }
}
