/*
 * Catalogue entry offered for purchase, carrying price, quantity, provider and which payment
 * routes apply.
 */
using TwitterFollowers.DTO.Enums;

namespace TwitterFollowers.DTO.Responses
{
	public class ProductResponse
	{
		/// <summary>
		/// These defaults remain whenever incoming JSON lacks the field: a 10 percent PayPal
		/// discount, with both payment routes enabled.
		/// </summary>
		public ProductResponse()
		{
			PayPalDiscountInPercent = 10.0M;
			PayPalActive = true;
			InAppActive = true;
		}

		public string SKU { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public string FormattedPrice { get; set; }
		public int Quantity { get; set; }
		public decimal Price { get; set; }
		public Provider Provider { get; set; }
		public decimal PayPalDiscountInPercent { get; set; }
		public bool PayPalActive { get; set; }
		public bool InAppActive { get; set; }
		/// <summary>
		/// Deprecated is never serialized, so on a deserialized object it stays false.
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public bool Deprecated { get; set; }
		public bool IsFree { get; set; }
		public bool WantMore { get; set; }
	}
}
