/*
 * Renders the ImageGallery view as a native three-column GridView filled from the current user's
 * media. Tapping a cell pulses it and then passes the tapped media item to the view's tap command.
 * Scrolling until the last item is visible runs the view's load-more command. The native grid, its
 * adapter and both event handlers are set up once, when the renderer is first attached to an
 * element.
 */
using System;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using TwitterFollowers.Shared.Views;
using Android.Widget;
using TwitterFollowers.Android.Services;
using System.Linq;
using TwitterFollowers.DTO.Responses;
using System.Collections.ObjectModel;
using TwitterFollowers.Android.ListAdapters;

[assembly: ExportRenderer(typeof(ImageGallery), typeof(TwitterFollowers.Android.Renderers.ImageGalleryRenderer))]
namespace TwitterFollowers.Android.Renderers
{
    public class ImageGalleryRenderer : ViewRenderer<ImageGallery, GridView>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<ImageGallery> e)
        {
            base.OnElementChanged(e);

            // A null old element means a first attachment, so the grid is built only then and not
            // on later element swaps.
            if (e.OldElement == null)
            {
                SetControl();
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == ImageGallery.ItemsSourceProperty.PropertyName)
            {
                RefreshData();
            }
        }

        void RefreshData()
        {
        }

        private void SetControl()
        {
            var gallery = new GridView(Context);
            gallery.NumColumns = 3;
            gallery.StretchMode = StretchMode.ColumnWidth;

            // The adapter gets a new collection holding the user's media as they are at creation
            // time.
            gallery.Adapter = new ImageGalleryListAdapter(Context as global::Android.App.Activity, Resource.Layout.image_gallery_item, new ObservableCollection<MediaResponse>(App.CurrentUser.Medias),Element);
            // 10 dp converted to pixels, e.g. 30 px at a display density of 3.0, used for both
            // spacing and padding.
            int defaultSpacing = (int)global::Android.Util.TypedValue.ApplyDimension(global::Android.Util.ComplexUnitType.Dip, 10.0f, Context.Resources.DisplayMetrics);
            gallery.SetHorizontalSpacing(defaultSpacing);
            gallery.SetVerticalSpacing(defaultSpacing);
            // A transparent selector removes the default highlight drawn behind a pressed cell.
            gallery.SetSelector(global::Android.Resource.Color.Transparent);
            gallery.SetPadding(defaultSpacing, defaultSpacing, defaultSpacing, defaultSpacing);
            this.SetNativeControl(gallery);

            gallery.ItemClick += async (s, e) =>
            {
                try
                {
                    // Grows the cell to 120% around its centre; with one reversed repeat it
                    // returns to normal size.
                    var scaleAnimate = new global::Android.Views.Animations.ScaleAnimation(1f, 1.2f, 1f, 1.2f, global::Android.Views.Animations.Dimension.RelativeToSelf, 0.5f, global::Android.Views.Animations.Dimension.RelativeToSelf, 0.5f);
                    scaleAnimate.Duration = 40;
                    scaleAnimate.RepeatMode = global::Android.Views.Animations.RepeatMode.Reverse;
                    scaleAnimate.RepeatCount = 1;
                    e.View.StartAnimation(scaleAnimate);
                    // 40 ms out plus 40 ms back is 80 ms, so the command runs only after the pulse
                    // ends.
                    await System.Threading.Tasks.Task.Delay(80);
                    //end of animation;

                    if(this.Element.ItemTappedCommand != null)
                    {
                        // The tapped item is looked up by position in App.CurrentUser.Medias; any
                        // exception from the animation or the command is caught and ignored.
                        this.Element.ItemTappedCommand.Execute(App.CurrentUser.Medias.ElementAt(e.Position));
                    }

                }catch(Exception)
                {
                    //do nothing;
                }
            };

            gallery.Scroll += (s, e) =>
            {
                // Fires when the visible range reaches the end, e.g. first 9 plus 12 visible is at
                // least 21 total, and can fire on every scroll callback while that holds.
                if (e.FirstVisibleItem + e.VisibleItemCount >= e.TotalItemCount)
                {
                    if (this.Element.LoadMoreCommand != null)
                    {
                        this.Element.LoadMoreCommand.Execute(null);
                    }
                }
            };
        }
    }
}
