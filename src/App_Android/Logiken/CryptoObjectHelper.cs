/*
 * Builds an AES/CBC/PKCS7 cipher for a fingerprint scan on a key kept in the Android KeyStore. On
 * first use GetKey creates the key for encryption and decryption with user authentication
 * required, so the cipher works only after an authentication succeeds. Each BuildCryptoObject call
 * makes a new cipher in encrypt mode.
 */
using Android.Security.Keystore;
using Android.Support.V4.Hardware.Fingerprint;
using Java.Security;
using Javax.Crypto;

namespace App_Android.Logiken
{
    /// <summary>
    /// Builds the CryptoObject for a fingerprint scan: an AES cipher on a key that the Android
    /// KeyStore generates once and keeps under KEY_NAME.
    /// </summary>
    class CryptoObjectHelper
    {
        const string KEY_NAME = "App_Android.FingerprintKey";
        const string KEYSTORE_NAME = "AndroidKeyStore";
        static readonly string TRANSFORMATION = KeyProperties.KeyAlgorithmAes + "/" + KeyProperties.BlockModeCbc + "/" + KeyProperties.EncryptionPaddingPkcs7;

        readonly KeyStore _keystore;

        public CryptoObjectHelper()
        {
            _keystore = KeyStore.GetInstance(KEYSTORE_NAME);
            // The Android KeyStore is loaded without a parameter.
            _keystore.Load(null);
        }

        public FingerprintManagerCompat.CryptoObject BuildCryptoObject()
        {
            Cipher cipher = Cipher.GetInstance(TRANSFORMATION);
            // No IV is given, so in encrypt mode the provider chooses one.
            cipher.Init(CipherMode.EncryptMode, GetKey());
            return new FingerprintManagerCompat.CryptoObject(cipher);
        }

        IKey GetKey()
        {
            if (!_keystore.IsKeyEntry(KEY_NAME))
                CreateKey();

            return _keystore.GetKey(KEY_NAME, null);
        }

        void CreateKey()
        {
            KeyGenerator keyGenerator = KeyGenerator.GetInstance(KeyProperties.KeyAlgorithmAes, KEYSTORE_NAME);
            // Block mode and padding must match TRANSFORMATION, or initialising the cipher with
            // this key fails.
            KeyGenParameterSpec keyGenSpec = new KeyGenParameterSpec.Builder(KEY_NAME, KeyStorePurpose.Encrypt | KeyStorePurpose.Decrypt)
                .SetBlockModes(KeyProperties.BlockModeCbc)
                .SetEncryptionPaddings(KeyProperties.EncryptionPaddingPkcs7)
                .SetUserAuthenticationRequired(true)
                .Build();
            keyGenerator.Init(keyGenSpec);
            keyGenerator.GenerateKey();
        }
    }
}
