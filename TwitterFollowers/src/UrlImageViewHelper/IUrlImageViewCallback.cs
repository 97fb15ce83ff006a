using Android.Graphics.Drawables;
using Android.Widget;

namespace UrlImageViewHelper
{
	/**
	 * Callback for being informed when an UrlImageView has finished downloading and
	 * has been set.
	 */
	public interface IUrlImageViewCallback
	{
		/**
		 * Called when the download was successful.
		 * 
		 * @param imageView The imageView of the UrlImageView. 
		 * @param loadedDrawable The downloaded drawable. 
		 * @param url The url from where the drawable was downloaded.
		 * @param loadedFromCache TRUE if cache was used. 
		 */
		void OnLoaded(ImageView imageView, Drawable loadedDrawable, string url, bool loadedFromCache);
	}
}
