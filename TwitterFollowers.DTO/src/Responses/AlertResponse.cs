/*
 * Alert shown at start-up, with an optional link and image; LinkType is serialized as a number.
 */
using TwitterFollowers.DTO.Enums;

namespace TwitterFollowers.DTO.Responses
{
	public class AlertResponse
	{
		public string Message { get; set; }
		public string Title { get; set; }
		public string Link { get; set; }
		public LinkType LinkType { get; set; }
		public string ImageUrl { get; set; }
	}
}
