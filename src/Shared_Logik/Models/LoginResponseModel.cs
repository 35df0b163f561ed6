/*
 * Holds the access_token and userName of a login response.
 */
namespace Shared_Logik.Models
{
    public class LoginResponseModel
    {
        public string access_token { get; set; }

        public string userName { get; set; }
    }
}
