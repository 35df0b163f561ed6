using Shared_Logik.Models;
using System;
using System.Collections.Generic;

namespace Shared_Logik.Interfaces
{
    /// <summary>
    /// What the screens call on any service; implemented by ServiceBase.
    /// </summary>
    public interface IServiceBase
    {
        DateTime DateTimeNow { get; }

        Action<string> ShowError { get; set; }

        int MitarbeiterId { get; }

        string Mitarbeiter { get; }

        bool IsSignIn { get; }

        string LastError { get; }

        int AppVersionCode { get; }

        Dictionary<string, Tuple<bool, DateTime?>> IsAktualisierungErforderlich();

        Tuple<bool, DateTime?> IsAktualisierungErforderlich(string datakey);

        void ResetAktualisierungszeitpunkt(string datakey = null);

        void SetAktualisierungszeitpunkt(string datakey, DateTime letzteAktualisierung);

        void ProcessError(Exception exception, string praefix = null);

        void ProcessError(ErrorModel model);
    }
}
