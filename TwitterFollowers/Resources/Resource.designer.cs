#pragma warning disable 1591
// Resource ids of Resources/, as aapt numbered them from that folder and Properties/AndroidManifest.xml.

namespace TwitterFollowers.Android
{
	public partial class Resource
	{
		public partial class Drawable
		{
			public const int circletwitter = 0x7f020000;
			public const int icon_ib = 0x7f020001;
			public const int topimage = 0x7f020002;
		}

		public partial class Id
		{
			public const int image_gallery_item_image = 0x7f040000;
			public const int image_gallery_item_likes = 0x7f040001;
		}

		public partial class Layout
		{
			public const int image_gallery_item = 0x7f030000;
		}
	}
}
#pragma warning restore 1591
