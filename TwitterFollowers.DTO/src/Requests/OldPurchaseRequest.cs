/*
 * Purchase submission body with the same fields as PurchaseRequest, except that the buyer is named
 * by Username instead of UsernameOrId.
 */
using TwitterFollowers.DTO.Enums;

namespace TwitterFollowers.DTO.Requests
{
	public class OldPurchaseRequest
	{
		public string DeviceId { get; set; }
		public string Username { get; set; }
		public string ProductSKU { get; set; }
		public string Receipt { get; set; }
		public string PaymentId { get; set; }
		public OS OS { get; set; }
		public Provider Provider { get; set; }
		/// <summary>
		/// A null PaymentMethod is left out of the JSON instead of being written as null.
		/// </summary>
		[Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public PaymentMethod? PaymentMethod { get; set; }
		public string PackageName { get; set; }
		/// <summary>
		/// A null OldPurchaseId is likewise dropped from the JSON output.
		/// </summary>
		[Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public int? OldPurchaseId { get; set; }
		public bool Restored { get; set; }
	}
}
