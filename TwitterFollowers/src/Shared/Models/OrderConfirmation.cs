/*
 * Groups the chosen product, target account and payment method for confirming an order.
 */
using TwitterFollowers.DTO.Enums;
using TwitterFollowers.DTO.Responses;

namespace TwitterFollowers.Shared.Models
{
    public class OrderConfirmation
    {
        public ProductResponse Product { get; set; }
        public string UsernameOrId { get; set; }
        public PaymentMethod PaymentMethod { get; set; }
    }
}
