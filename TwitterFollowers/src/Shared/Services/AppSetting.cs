/*
 * Keys for app settings: device id, rating state and purchases.
 */
namespace TwitterFollowers.Shared.Services
{
    public enum AppSetting
	{
		DeviceId,
		RememberedUsername,
		NextRateDate,
		HasRated,
		LocalPurchases
	}
}
