/*
 * Pairs a purchase's receipt and payment id with the request that produced it.
 */
namespace TwitterFollowers.Shared.Models
{
    public class NativePurchaseResult
    {
        public string Receipt { get; set; }
        public string PaymentId { get; set; }
        public NativePurchaseRequest PurchaseRequest { get; set; }
    }
}
