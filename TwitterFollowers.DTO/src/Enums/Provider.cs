/*
 * Service packages a product targets, numbered 0 to 5 in declaration order.
 */
namespace TwitterFollowers.DTO.Enums
{
	public enum Provider
	{
		TwitterFollowers,
		YoutubeViews,
		FacebookPageLikes,
		InstagramFollowers,
		WebTraffic,
		InstagramLikes
	}
}
