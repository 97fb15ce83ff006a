/*
 * Wraps the sequence of ProductResponse catalogue entries sent to the app.
 */
using System.Collections.Generic;

namespace TwitterFollowers.DTO.Responses
{
	public class ProductsListResponse
	{
		public IEnumerable<ProductResponse> Products { get; set; }
	}
}
