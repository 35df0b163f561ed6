using System;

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

        bool IsSignIn { get; }

        int AppVersionCode { get; }

        void ProcessError(Exception exception, string praefix = null);
    }
}
