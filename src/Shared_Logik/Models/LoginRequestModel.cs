/*
 * Holds the fields of a password-grant login request, named in lowercase to match the field names
 * used on the wire.
 */
using Newtonsoft.Json;

namespace Shared_Logik.Models
{
    public class LoginRequestModel
    {
        /// <summary>
        /// Read-only, so every instance reports "password" and callers cannot set it.
        /// </summary>
        public string grant_type
        {
            get
            {
                return "password";
            }
        }

        public string username { get; set; }

        public string password { get; set; }
    }
}
