/*
 * Service contract that refreshes and returns named integer settings, on top of IServiceBase.
 */
using System.Collections.Generic;

namespace Shared_Logik.Interfaces
{
    public interface IFotoService : IServiceBase
    {
        void RefreshEinstellungen();

        Dictionary<string, int> GetEinstellungenFoto();
    }
}
