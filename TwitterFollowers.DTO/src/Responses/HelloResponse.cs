/*
 * Start-up payload that combines alerts with app-wide settings such as the PayPal switch, the
 * in-app price cap and readiness.
 */
using System.Collections.Generic;

namespace TwitterFollowers.DTO.Responses
{
	public class HelloResponse
	{
		public IEnumerable<AlertResponse> Alerts { get; set; }
		public decimal MaxInAppPurchasePrice { get; set; }
		public bool PayPalActive { get; set; }
		/// <summary>
		/// In JSON this value travels under the name "SessionId", not PayPalClientId.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("SessionId")]
		public string PayPalClientId { get; set; }
		public bool AppReady { get; set; }
		public string SupportEmail { get; set; }
		public string GPK { get; set; }
		public string NotReadyMessage { get; set; }
		public bool TestMode { get; set; }
	}
}
