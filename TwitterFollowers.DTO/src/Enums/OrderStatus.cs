/*
 * Order states: Pending through Processing are 0 to 4, and Failed is fixed at 8.
 */
namespace TwitterFollowers.DTO.Enums
{
	public enum OrderStatus
	{
		Pending,
		InProgress,
		Completed,
		PartiallyCompleted,
		Processing,
		Failed = 8
	}
}
