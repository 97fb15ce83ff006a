/*
 * Purchase submission body: device, target account, product SKU, store receipt or payment id,
 * platform, provider and package name, plus a restore flag.
 */
using TwitterFollowers.DTO.Enums;

namespace TwitterFollowers.DTO.Requests
{
	public class PurchaseRequest
	{
		public string DeviceId { get; set; }
		public string UsernameOrId { get; set; }
		public string ProductSKU { get; set; }
		public string Receipt { get; set; }
		public string PaymentId { get; set; }
		public OS OS { get; set; }
		public Provider Provider { get; set; }
		/// <summary>
		/// When PaymentMethod is null the property is omitted from the JSON, so the receiver sees
		/// it as absent.
		/// </summary>
		[Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public PaymentMethod? PaymentMethod { get; set; }
		public string PackageName { get; set; }
		/// <summary>
		/// A null OldPurchaseId is omitted from the JSON in the same way.
		/// </summary>
		[Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public int? OldPurchaseId { get; set; }
		public bool Restored { get; set; }
	}
}
