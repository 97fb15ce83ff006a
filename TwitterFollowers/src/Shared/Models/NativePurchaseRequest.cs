/*
 * Carries what a native purchase needs: the target account, product SKU, device id, payment method
 * and provider.
 */
using TwitterFollowers.DTO.Enums;

namespace TwitterFollowers.Shared.Models
{
    public class NativePurchaseRequest
    {
        public string UsernameOrId { get; set; }
        public string ProductSKU { get; set; }
        public string DeviceId { get; set; }
        public PaymentMethod PaymentMethod { get; set; }
        public Provider Provider { get; set; }
    }
}
