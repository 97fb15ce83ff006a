/*
 * How a purchase is paid: 0 for the in-app store, 1 for PayPal.
 */
namespace TwitterFollowers.DTO.Enums
{
	public enum PaymentMethod
	{
		InApp,
		PayPal
	}
}
