/*
 * Service contract that checks, opens with a user name and password, and closes a sign-in.
 */
namespace Shared_Logik.Interfaces
{
    public interface ISignInService : IServiceBase
    {
        void CheckSignInState();

        bool SignIn(string username, string password);

        void SignOut();
    }
}
