/*
 * Catalogue entry in which Price is a string and the amount is FollowersCount; the empty
 * constructor sets nothing.
 */
namespace TwitterFollowers.DTO.Responses
{
	public class OldProductResponse
	{
		public OldProductResponse()
		{
		}

		public string SKU { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public string FormattedPrice { get; set; }
		public int FollowersCount { get; set; }
		public string Price { get; set; }
	}
}
