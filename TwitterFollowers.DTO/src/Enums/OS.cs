/*
 * Client platforms, numbered 0 to 3 in declaration order.
 */
namespace TwitterFollowers.DTO.Enums
{
	public enum OS
	{
		iOS,
		Android,
		WP,
		Windows
	}
}
