/*
 * Reads and saves the API URL and a pair of HTTP timeouts, and returns the last user; each save
 * method reports success as a bool.
 */
using System;

namespace Shared_Logik.Interfaces
{
    public interface IEinstellungenService : IServiceBase
    {
        string GetApiUrl();

        string GetLetztenBenutzer();

        bool SpeichereApiUrl(string apiUrl);

        Tuple<int, int> GetHttpTimeouts();

        bool SpeichereHttpTimeouts(Tuple<int, int> timeouts);
    }
}
