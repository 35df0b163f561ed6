/*
 * Extends the mobile-services user with an integer MitarbeiterId; the user id passes straight to
 * the base constructor.
 */
using Microsoft.WindowsAzure.MobileServices;

namespace Shared_Logik.Models
{
    class AppServiceUser : MobileServiceUser
    {
        public AppServiceUser(string userId)
            : base(userId)
        {
        }

        public int MitarbeiterId { get; set; }
    }
}
