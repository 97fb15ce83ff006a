/*
 * Kinds of alert link, numbered 0 to 2 in declaration order.
 */
namespace TwitterFollowers.DTO.Enums
{
	public enum LinkType
	{
		Message,
		AppDownload,
		RateUs
	}
}
