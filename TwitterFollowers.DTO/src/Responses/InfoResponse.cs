/*
 * Profile lookup result: identity, three string info fields with integer counterparts, media
 * items, service state and an error message.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TwitterFollowers.DTO.Responses
{
	public class InfoResponse
	{
		public string UsernameOrId { get; set; }
		public string DisplayName { get; set; }
		public string Info1 { get; set; }
		public string Info2 { get; set; }
		public string Info3 { get; set; }
		public IEnumerable<MediaResponse> Medias { get; set; }
		public int Info1Int { get; set; }
		public int Info2Int { get; set; }
		public int Info3Int { get; set; }
		public string PictureUrl { get; set; }
		public bool ServiceActive { get; set; }
		public string ErrorMessage { get; set; }
	}

	/// <summary>
	/// One entry of InfoResponse.Medias, holding its id, picture, like count and code.
	/// </summary>
	public class MediaResponse
	{
		public string Id { get; set; }
		public string PictureUrl { get; set; }
		public int Likes { get; set; }
		public string Code { get; set; }
	}
}
