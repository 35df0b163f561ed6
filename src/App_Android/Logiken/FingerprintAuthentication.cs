/*
 * Runs a fingerprint check through the support library and reports the outcome through two
 * caller-set delegates. InitFingerabdruckAuthentifizierung checks the permission, the hardware, a
 * secure lock screen and enrolled fingerprints. It then starts authentication with this object as
 * the callback, and the outcome arrives later in the overridden callback methods. On success, the
 * cipher in the returned crypto object is run once before Login is called.
 */
using Android.App;
using Android.Content;
using System;
using System.Text;
using Android.Support.V4.Hardware.Fingerprint;
using static Android.Support.V4.Hardware.Fingerprint.FingerprintManagerCompat;
using Android.Util;
using Android.Support.V4.OS;
using Javax.Crypto;

namespace App_Android.Logiken
{
    class FingerprintAuthentication : AuthenticationCallback
    {
        static readonly byte[] SECRET_BYTES = Encoding.UTF8.GetBytes("SECRET_BYTES_PLACEHOLDER");
        static readonly string TAG = "X:" + typeof(FingerprintAuthentication).Name;
        /// <summary>
        /// Replaced by each started authentication and cancelled after a successful check.
        /// </summary>
        CancellationSignal _cancellationSignal = null;

        /// <summary>
        /// Login and ShowError are called without null checks, so both must be set before
        /// authentication starts.
        /// </summary>
        public Action Login { get; set; }

        public Action<string> ShowError { get; set; }

        public FingerprintAuthentication()
        {
        }

        public bool InitFingerabdruckAuthentifizierung(Context context)
        {
            // When any precondition fails, this returns false without starting anything, and no
            // callback follows.
            if (context.CheckSelfPermission(Android.Manifest.Permission.UseFingerprint) != Android.Content.PM.Permission.Granted)
                return false;

            var fingerprintManager = FingerprintManagerCompat.From(context);
            var keyguardManager = (KeyguardManager)context.GetSystemService(Context.KeyguardService);

            if (!fingerprintManager.IsHardwareDetected
                || !keyguardManager.IsKeyguardSecure
                || !fingerprintManager.HasEnrolledFingerprints)
                return false;

            var cryptoObjectHelper = new CryptoObjectHelper();

            _cancellationSignal = new CancellationSignal();
            // Uses flags 0 and a null handler; the crypto object comes from CryptoObjectHelper.
            fingerprintManager.Authenticate(cryptoObjectHelper.BuildCryptoObject(), 0, _cancellationSignal, this, null);
            return true;
        }

        public override void OnAuthenticationSucceeded(AuthenticationResult result)
        {
            // A DoFinal that throws neither exception leads to Login. A padding or block-size
            // failure is logged and shown through ShowError instead.
            if (result.CryptoObject.Cipher != null)
            {
                try
                {
                    // Cipher worked so calculate the result that we expect
                    result.CryptoObject.Cipher.DoFinal(SECRET_BYTES);
                    _cancellationSignal.Cancel();
                    Login();
                }
                catch (BadPaddingException e)
                {
                    Log.Error(TAG, "Failed to encrypt the data with the generated key." + e);
                    ShowError("Failed to encrypt the data with the generated key.\n" + e.Message);
                }
                catch (IllegalBlockSizeException e)
                {
                    Log.Error(TAG, "Failed to encrypt the data with the generated key." + e);
                    ShowError("Failed to encrypt the data with the generated key.\n" + e.Message);
                }
            }
            else
            {
                // Without a cipher, Login is not called; only this message reaches ShowError.
                ShowError("No cipher used, assume that everything went well and trust the results.");
            }
        }

        public override void OnAuthenticationError(int errMsgId, Java.Lang.ICharSequence errString)
        {
            // The system's error and help ids and texts are not passed on; ShowError receives only
            // a fixed label.
            ShowError("OnAuthenticationError");
        }

        public override void OnAuthenticationFailed()
        {
            ShowError("OnAuthenticationFailed");
        }

        public override void OnAuthenticationHelp(int helpMsgId, Java.Lang.ICharSequence helpString)
        {
            ShowError("OnAuthenticationHelp");
        }
    }
}
