/*
 * Service contract with one call that saves a BD_Reklamation and returns a bool, on top of
 * IServiceBase.
 */
using Shared_Logik.Models;

namespace Shared_Logik.Interfaces
{
    public interface IReklamationService : IServiceBase
    {
        bool SpeichereReklamation(BD_Reklamation reklamation);
    }
}
