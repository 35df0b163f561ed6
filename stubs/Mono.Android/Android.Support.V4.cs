// Stand-in of the Android support library (Android.Support.V4) for this app: FingerprintManagerCompat
// is the device's fingerprint sensor (the person's "finger ok|fail" raises the callback) and
// CancellationSignal stops its listening.
using Android.Content;
using StandIn;

namespace Android.Support.V4.OS
{
    public class CancellationSignal : Java.Lang.Object
    {
        public bool IsCanceled { get; private set; }

        public void Cancel()
        {
            IsCanceled = true;
            var geraet = Geraet.Aktuell;
            if (geraet.Sensor?.Abbruch == this) geraet.Sensor = null;
        }
    }
}

namespace Android.Support.V4.Hardware.Fingerprint
{
    public class FingerprintManagerCompat : Java.Lang.Object
    {
        public static FingerprintManagerCompat From(Context context) => new FingerprintManagerCompat();

        /// <summary>The device has a sensor and one enrolled finger.</summary>
        public bool IsHardwareDetected => true;

        public bool HasEnrolledFingerprints => true;

        /// <summary>The sensor listens until a finger passes or the signal cancels (the app's own screens do not stop it).</summary>
        public void Authenticate(CryptoObject crypto, int flags, Android.Support.V4.OS.CancellationSignal cancel, AuthenticationCallback callback, Android.OS.Handler handler)
        {
            if (cancel != null && cancel.IsCanceled) return;
            Geraet.Aktuell.Sensor = new FingerabdruckSitzung
            {
                Krypto = crypto,
                Abbruch = cancel,
                Rueckruf = callback,
            };
        }

        public abstract class AuthenticationCallback : Java.Lang.Object
        {
            public virtual void OnAuthenticationSucceeded(AuthenticationResult result) { }

            public virtual void OnAuthenticationFailed() { }

            public virtual void OnAuthenticationError(int errMsgId, Java.Lang.ICharSequence errString) { }

            public virtual void OnAuthenticationHelp(int helpMsgId, Java.Lang.ICharSequence helpString) { }
        }

        public sealed class AuthenticationResult : Java.Lang.Object
        {
            internal AuthenticationResult(CryptoObject crypto) { CryptoObject = crypto; }

            public CryptoObject CryptoObject { get; }
        }

        public class CryptoObject : Java.Lang.Object
        {
            public CryptoObject(Javax.Crypto.Cipher cipher) { Cipher = cipher; }

            public Javax.Crypto.Cipher Cipher { get; }
        }
    }
}
