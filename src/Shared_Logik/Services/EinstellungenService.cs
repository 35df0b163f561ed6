/*
 * Reads and writes app-wide settings in the local SQLite store: the API base URL, the last
 * signed-in user name and two HTTP timeout values. Every public method looks its row up by key
 * through GetEinstellung and writes through SpeichereEinstellung. The write call gets the row it
 * found, which may be null, together with the key and either an int or a string value. Reads fall
 * back to defaults when a row is absent.
 */
using Shared_Logik.Data;
using Shared_Logik.Interfaces;
using Shared_Logik.Models;
using System;
using SQLite;

namespace Shared_Logik.Services
{
    class EinstellungenService : ServiceBase, IEinstellungenService
    {
        private const string EINSTELLUNGEN_URL_KEY = "apiUrl";

        private const string EINSTELLUNGEN_HTTP_TIMEOUT = "timeout";

        private const string EINSTELLUNGEN_HTTP_READWRITETIMEOUT = "readWriteTimeout";

        private const string SERVICE_URL = @"http://transport-api.example/";

        /// <summary>
        /// None of these methods sends a REST request, so the base gets an empty URL and zero
        /// timeouts, and the connection only feeds InitRepositories.
        /// </summary>
        public EinstellungenService(SQLiteConnection connection) : base(string.Empty, 0, 0)
        {
            InitRepositories(connection);
        }

        public string GetApiUrl()
        {
            var einstellung = GetEinstellung(EINSTELLUNGEN_URL_KEY);
            // A missing row, a null value or an empty string all yield the built-in SERVICE_URL.
            return (string.IsNullOrEmpty(einstellung?.WertString)) ? SERVICE_URL : einstellung.WertString;
        }

        public string GetLetztenBenutzer()
        {
            var einstellung = GetEinstellung("letzterBenutzer");
            return einstellung?.WertString;
        }

        public bool SpeichereAktuellenBenutzer(string benutzername)
        {
            var einstellung = GetEinstellung("letzterBenutzer");
            SpeichereEinstellung(einstellung, "letzterBenutzer", null, benutzername);
            return true;
        }

        public bool SpeichereApiUrl(string apiUrl)
        {
            var einstellung = GetEinstellung(EINSTELLUNGEN_URL_KEY);
            SpeichereEinstellung(einstellung, EINSTELLUNGEN_URL_KEY, null, apiUrl);
            return true;
        }

        public Tuple<int, int> GetHttpTimeouts()
        {
            var einstellungTimeout = GetEinstellung(EINSTELLUNGEN_HTTP_TIMEOUT);
            var einstellungReadWriteTimeout = GetEinstellung(EINSTELLUNGEN_HTTP_READWRITETIMEOUT);
            // A missing row or a negative stored value reads as 0, so a stored -5 comes back as 0.
            // SpeichereHttpTimeouts does not clamp values when saving them.
            var timeoutWert = (einstellungTimeout == null || einstellungTimeout.Wert < 0) ? 0 : einstellungTimeout.Wert;
            var readWriteTimeoutWert = (einstellungReadWriteTimeout == null || einstellungReadWriteTimeout.Wert < 0) ? 0 : einstellungReadWriteTimeout.Wert;

            return new Tuple<int, int>(timeoutWert, readWriteTimeoutWert);
        }

        public bool SpeichereHttpTimeouts(Tuple<int, int> timeouts)
        {
            var einstellungTimeout = GetEinstellung(EINSTELLUNGEN_HTTP_TIMEOUT);
            var einstellungReadWriteTimeout = GetEinstellung(EINSTELLUNGEN_HTTP_READWRITETIMEOUT);
            SpeichereEinstellung(einstellungTimeout, EINSTELLUNGEN_HTTP_TIMEOUT, timeouts.Item1, null);
            SpeichereEinstellung(einstellungReadWriteTimeout, EINSTELLUNGEN_HTTP_READWRITETIMEOUT, timeouts.Item2, null);
            return true;
        }
    }
}
