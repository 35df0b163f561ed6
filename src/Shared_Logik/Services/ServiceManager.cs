/*
 * Factory that builds each service on the given SQLite connection. It reads the API URL and HTTP
 * timeouts from the locally stored settings at call time, so a changed setting takes effect for
 * services created afterwards. Every call returns a new instance.
 */
using Shared_Logik.Interfaces;
using SQLite;

namespace Shared_Logik.Services
{
    public static class ServiceManager
    {
        public static ISignInService GetSignInService(SQLiteConnection connection)
        {
            // Item1 is passed as the request timeout and Item2 as the read/write timeout; each
            // GetEinstellungenService call creates a separate settings service on the same
            // connection.
            var timeouts = GetEinstellungenService(connection).GetHttpTimeouts();
            return new SignInService(connection, GetEinstellungenService(connection).GetApiUrl(), timeouts.Item1, timeouts.Item2);
        }
        public static IFahrzeugeService GetFahrzeugeService(SQLiteConnection connection)
        {
            var timeouts = GetEinstellungenService(connection).GetHttpTimeouts();
            return new FahrzeugeService(connection, GetEinstellungenService(connection).GetApiUrl(), timeouts.Item1, timeouts.Item2);
        }

        public static IZeiterfassungService GetZeiterfassungService(SQLiteConnection connection)
        {
            var timeouts = GetEinstellungenService(connection).GetHttpTimeouts();
            return new ZeiterfassungService(connection, GetEinstellungenService(connection).GetApiUrl(), timeouts.Item1, timeouts.Item2);
        }

        public static IReklamationService GetReklamationService(SQLiteConnection connection)
        {
            var timeouts = GetEinstellungenService(connection).GetHttpTimeouts();
            return new ReklamationService(connection, GetEinstellungenService(connection).GetApiUrl(), timeouts.Item1, timeouts.Item2);
        }
        public static IFotoService GetFotoService(SQLiteConnection connection)
        {
            var timeouts = GetEinstellungenService(connection).GetHttpTimeouts();
            return new FotoService(connection, GetEinstellungenService(connection).GetApiUrl(), timeouts.Item1, timeouts.Item2);
        }

        /// <summary>
        /// Built from the connection alone; the other factories use it to read the URL and
        /// timeouts.
        /// </summary>
        public static IEinstellungenService GetEinstellungenService(SQLiteConnection connection)
        {
            return new EinstellungenService(connection);
        }
    }
}
