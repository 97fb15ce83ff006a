/*
 * Stand-in for the rest of the UrlImageViewHelper image library (only its callback interface is in
 * the project): sets an ImageView's picture from a URL, downloading it, and tells the callback
 * when one is given. It is compiled into the app beside that interface.
 */
using System;
using System.Net.Http;
using Android.Graphics.Drawables;
using Android.Widget;

namespace UrlImageViewHelper
{
	public static class UrlImageViewExtensions
	{
		static readonly HttpClient http = new HttpClient();

		public static async void SetUrlDrawable(this ImageView imageView, string url, IUrlImageViewCallback callback = null)
		{
			try
			{
				var drawable = Drawable.CreateFromStream(await http.GetStreamAsync(url), url);
				imageView.SetImageDrawable(drawable);
				callback?.OnLoaded(imageView, drawable, url, false);
			}
			catch (Exception)
			{
				// A picture that can't be downloaded leaves the view empty.
			}
		}
	}
}
