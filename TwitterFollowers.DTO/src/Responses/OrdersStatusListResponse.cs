/*
 * Wraps the sequence of order status entries returned for a status query.
 */
using System.Collections.Generic;

namespace TwitterFollowers.DTO.Responses
{
	public class OrdersStatusListResponse
	{
		public IEnumerable<OrderStatusResponse> Orders { get; set; }
	}
}
