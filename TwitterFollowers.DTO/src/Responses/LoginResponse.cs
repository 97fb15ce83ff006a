/*
 * Profile summary returned after sign-in; Followers, Following and Tweets arrive as strings, not
 * numbers.
 */
namespace TwitterFollowers.DTO.Responses
{
	public class LoginResponse
	{
		public string Followers { get; set; }
		public string Following { get; set; }
		public string Fullname { get; set; }
		public string ProfilePicUrl { get; set; }
		public bool ServiceActive { get; set; }
		public string Tweets { get; set; }
		public string Username { get; set; }
	}
}
