// Stand-in for Microsoft.Azure.Mobile.Client's MobileServiceUser, which no registry here serves:
// only the constructor and the members that AppServiceUser and the ValidateToken body use.
namespace Microsoft.WindowsAzure.MobileServices
{
    public class MobileServiceUser
    {
        public MobileServiceUser(string userId)
        {
            UserId = userId;
        }

        public string UserId { get; set; }

        public string MobileServiceAuthenticationToken { get; set; }
    }
}
