/*
 * Feeds the gallery's GridView: each cell is inflated from the item layout and shows the media's
 * picture, downloaded from its URL, and, when the gallery displays likes, its like count.
 */
using System.Collections.ObjectModel;
using Android.App;
using Android.Views;
using Android.Widget;
using TwitterFollowers.DTO.Responses;
using TwitterFollowers.Shared.Views;
using UrlImageViewHelper;

namespace TwitterFollowers.Android.ListAdapters
{
    /// <summary>
    /// The grid asks this adapter for Count and for each cell's view. Both read the shared
    /// collection at the time of the call, so the cells reflect what the collection holds when the
    /// grid next queries it.
    /// </summary>
    public class ImageGalleryListAdapter : BaseAdapter<MediaResponse>
    {
        readonly Activity context;
        readonly int layoutId;
        readonly ObservableCollection<MediaResponse> medias;
        readonly ImageGallery gallery;

        public ImageGalleryListAdapter(Activity context, int layoutId, ObservableCollection<MediaResponse> medias, ImageGallery gallery)
        {
            this.context = context;
            this.layoutId = layoutId;
            this.medias = medias;
            this.gallery = gallery;
        }

        public override MediaResponse this[int position] => medias[position];

        public override int Count => medias.Count;

        /// <summary>
        /// The id is the position itself. It names a slot in the grid, not a particular media item,
        /// so it changes when items are inserted or removed before it.
        /// </summary>
        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A recycled cell is reused as it is. Otherwise the layout is inflated against the
            // parent without attaching it, because the grid adds the returned view itself.
            var view = convertView ?? context.LayoutInflater.Inflate(layoutId, parent, false);
            var media = medias[position];
            view.FindViewById<ImageView>(Resource.Id.image_gallery_item_image).SetUrlDrawable(media.PictureUrl);
            // The likes text is set on every call, and emptied when likes are not shown, so a
            // recycled cell never keeps the count of the media it showed before.
            view.FindViewById<TextView>(Resource.Id.image_gallery_item_likes).Text =
                gallery.DisplayType == ImageGallery.DisplayTypes.Likes ? media.Likes.ToString() : string.Empty;
            return view;
        }
    }
}
