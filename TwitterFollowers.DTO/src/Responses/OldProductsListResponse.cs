/*
 * Wraps the sequence of catalogue entries in the OldProductResponse shape.
 */
using System.Collections.Generic;

namespace TwitterFollowers.DTO.Responses
{
	public class OldProductsListResponse
	{
		public IEnumerable<OldProductResponse> Products { get; set; }
	}
}
