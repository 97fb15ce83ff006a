/*
 * Carries the one field the app sends to the service to sign in.
 */
namespace TwitterFollowers.DTO.Requests
{
	public class LoginRequest
	{
		public string Username { get; set; }
	}
}
