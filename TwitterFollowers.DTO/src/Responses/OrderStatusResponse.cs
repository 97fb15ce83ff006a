/*
 * One order's tracking record, pairing enum codes with ready-made display names for status and
 * provider.
 */
using System;
using TwitterFollowers.DTO.Enums;

namespace TwitterFollowers.DTO.Responses
{
	public class OrderStatusResponse
	{
		public int OrderId { get; set; }
		public string UsernameOrId { get; set; }
		public DateTimeOffset OrderDate { get; set; }
		public string ProductSKU { get; set; }
		public string ProductName { get; set; }
		/// <summary>
		/// Status is written and read as its member name, such as "Failed", not as the number 8;
		/// Provider has no converter and travels as a number.
		/// </summary>
		[Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public OrderStatus Status { get; set; }
		public string StatusName { get; set; }
		public int FollowersCount { get; set; }
		public Provider Provider { get; set; }
		public string ProviderName { get; set; }

		/// <summary>
		/// Display-only text kept out of JSON: ProductName "X" with UsernameOrId "y" gives "X (y)".
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public string FullProductName { get { return string.Format("{0} ({1})", ProductName, UsernameOrId); } }
	}
}
