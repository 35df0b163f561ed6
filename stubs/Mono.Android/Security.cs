// Stand-in of the Android API for this app: Java.Security's KeyStore, Javax.Crypto's Cipher and
// KeyGenerator, and Android.Security.Keystore, over System.Security.Cryptography. A file key store
// is sealed with its password (PBKDF2 and AES-GCM); the AndroidKeyStore keeps the device's keys,
// whose material never leaves it, and a key that needs the user's authentication works in a cipher
// only after the fingerprint sensor has passed that cipher.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using StandIn;

namespace Java.Security
{
    public interface IKey
    {
        string Algorithm { get; }

        string Format { get; }

        byte[] GetEncoded();
    }

    public class GeneralSecurityException : Java.Lang.Exception
    {
        public GeneralSecurityException(string message, System.Exception cause = null) : base(message, cause) { }
    }

    public class KeyStoreException : GeneralSecurityException
    {
        public KeyStoreException(string message) : base(message) { }
    }

    public class KeyStore : Java.Lang.Object
    {
        const string AndroidKeyStoreTyp = "AndroidKeyStore";

        readonly string _typ;
        Dictionary<string, IEntry> _eintraege;

        KeyStore(string typ) { _typ = typ; }

        public static string DefaultType => "BKS";

        public static KeyStore GetInstance(string type)
        {
            if (type != DefaultType && type != AndroidKeyStoreTyp) throw new KeyStoreException(type + " not found");
            return new KeyStore(type);
        }

        public void Load(ILoadStoreParameter param)
        {
            if (_typ == AndroidKeyStoreTyp) _eintraege = Geraet.Aktuell.AndroidKeyStore;
            else Load(null, null);
        }

        /// <summary>A null stream makes an empty store; a wrong password fails as on Android.</summary>
        public void Load(Stream stream, char[] password)
        {
            _eintraege = new Dictionary<string, IEntry>();
            if (stream == null) return;
            var daten = new MemoryStream();
            stream.CopyTo(daten);
            var bytes = daten.ToArray();
            byte[] klar;
            try
            {
                // The bytes are read in this stub's own layout, written by Store: salt (16), nonce
                // (12), GCM tag (16), then the sealed entries. This is not the BKS format, so a
                // key store file from a device cannot be loaded here.
                klar = new byte[bytes.Length - 44];
                using (var aes = new AesGcm(Schluessel(password, bytes.AsSpan(0, 16).ToArray()), 16))
                    aes.Decrypt(bytes.AsSpan(16, 12), bytes.AsSpan(44), bytes.AsSpan(28, 16), klar);
            }
            catch (System.Exception e) when (e is CryptographicException || e is OverflowException || e is ArgumentException)
            {
                throw new Java.IO.IOException("KeyStore integrity check failed.", e);
            }
            using (var leser = new BinaryReader(new MemoryStream(klar)))
            {
                int anzahl = leser.ReadInt32();
                for (int i = 0; i < anzahl; i++)
                {
                    var alias = leser.ReadString();
                    var algorithmus = leser.ReadString();
                    var inhalt = leser.ReadBytes(leser.ReadInt32());
                    _eintraege[alias] = new SecretKeyEntry(new Javax.Crypto.Schluessel(algorithmus, inhalt));
                }
            }
        }

        public void Store(Stream stream, char[] password)
        {
            var daten = new MemoryStream();
            using (var schreiber = new BinaryWriter(daten, Encoding.UTF8, true))
            {
                schreiber.Write(Eintraege.Count);
                foreach (var eintrag in Eintraege)
                {
                    // Only secret key entries can be stored here and any other entry fails this
                    // cast, unlike BKS, which also holds private keys and certificates.
                    var schluessel = ((SecretKeyEntry)eintrag.Value).SecretKey;
                    var inhalt = schluessel.GetEncoded();
                    schreiber.Write(eintrag.Key);
                    schreiber.Write(schluessel.Algorithm);
                    schreiber.Write(inhalt.Length);
                    schreiber.Write(inhalt);
                }
            }
            var klar = daten.ToArray();
            var salz = RandomNumberGenerator.GetBytes(16);
            var nonce = RandomNumberGenerator.GetBytes(12);
            var marke = new byte[16];
            var geheim = new byte[klar.Length];
            using (var aes = new AesGcm(Schluessel(password, salz), 16))
                aes.Encrypt(nonce, klar, geheim, marke);
            foreach (var teil in new[] { salz, nonce, marke, geheim })
                stream.Write(teil, 0, teil.Length);
        }

        static byte[] Schluessel(char[] password, byte[] salz)
        {
            return Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password ?? new char[0]), salz, 10000, HashAlgorithmName.SHA256, 32);
        }

        Dictionary<string, IEntry> Eintraege => _eintraege ?? throw new KeyStoreException("Uninitialized keystore");

        public IEntry GetEntry(string alias, IProtectionParameter protParam) => Eintraege.TryGetValue(alias, out var eintrag) ? eintrag : null;

        public void SetEntry(string alias, IEntry entry, IProtectionParameter protParam) => Eintraege[alias] = entry;

        public void DeleteEntry(string alias) => Eintraege.Remove(alias);

        public bool IsKeyEntry(string alias) => Eintraege.ContainsKey(alias);

        /// <summary>
        /// The password is ignored here, while a Java key store checks it and throws
        /// UnrecoverableKeyException for a wrong one.
        /// </summary>
        public IKey GetKey(string alias, char[] password) => (GetEntry(alias, null) as SecretKeyEntry)?.SecretKey;

        public interface IEntry
        {
        }

        public interface IProtectionParameter
        {
        }

        public interface ILoadStoreParameter
        {
        }

        /// <summary>The entries are sealed with the store's password when it is stored.</summary>
        public class PasswordProtection : Java.Lang.Object, IProtectionParameter
        {
            public PasswordProtection(char[] password) { }
        }

        public sealed class SecretKeyEntry : Java.Lang.Object, IEntry
        {
            public SecretKeyEntry(Javax.Crypto.ISecretKey secretKey) { SecretKey = secretKey; }

            public Javax.Crypto.ISecretKey SecretKey { get; }
        }
    }
}

namespace Java.Security.Spec
{
    public interface IAlgorithmParameterSpec
    {
    }
}

namespace Javax.Crypto
{
    using Java.Security;

    public interface ISecretKey : IKey
    {
    }

    public enum CipherMode
    {
        EncryptMode = 1,
        DecryptMode = 2,
    }

    public class BadPaddingException : GeneralSecurityException
    {
        public BadPaddingException(string message, System.Exception cause = null) : base(message, cause) { }
    }

    public class IllegalBlockSizeException : GeneralSecurityException
    {
        public IllegalBlockSizeException(string message, System.Exception cause = null) : base(message, cause) { }
    }

    /// <summary>A secret key as raw bytes (a key store entry read back from its file).</summary>
    internal sealed class Schluessel : Java.Lang.Object, ISecretKey
    {
        readonly byte[] _inhalt;

        public Schluessel(string algorithmus, byte[] inhalt)
        {
            Algorithm = algorithmus;
            _inhalt = inhalt;
        }

        public string Algorithm { get; }

        public string Format => "RAW";

        public byte[] GetEncoded() => _inhalt;
    }

    /// <summary>A key of the AndroidKeyStore: its material stays in the device (GetEncoded gives null).</summary>
    internal sealed class GeraeteSchluessel : Java.Lang.Object, ISecretKey
    {
        internal byte[] Material;
        internal bool AuthentifizierungNoetig;

        public string Algorithm => "AES";

        public string Format => null;

        public byte[] GetEncoded() => null;
    }

    /// <summary>AES/CBC/PKCS7Padding (the transformation the app asks for).</summary>
    public class Cipher : Java.Lang.Object
    {
        IKey _schluessel;
        CipherMode _modus;
        byte[] _iv;
        bool _freigegeben;

        Cipher() { }

        public static Cipher GetInstance(string transformation)
        {
            if (!string.Equals(transformation, "AES/CBC/PKCS7Padding", StringComparison.OrdinalIgnoreCase))
                throw new GeneralSecurityException("NoSuchAlgorithmException: " + transformation);
            return new Cipher();
        }

        public void Init(CipherMode opmode, IKey key)
        {
            _schluessel = key;
            _modus = opmode;
            // Each Init draws a new random IV in both modes, and no IV can be passed in or read
            // back. Android's CBC cipher takes the decryption IV from an IvParameterSpec and
            // refuses a decrypt Init without one.
            _iv = RandomNumberGenerator.GetBytes(16);
            _freigegeben = false;
        }

        /// <summary>The fingerprint sensor passed this cipher for one operation.</summary>
        internal void Freigeben() => _freigegeben = true;

        public byte[] DoFinal(byte[] input)
        {
            if (_schluessel == null) throw new Java.Lang.IllegalStateException("Cipher not initialized");
            var geraet = _schluessel as GeraeteSchluessel;
            if (geraet != null && geraet.AuthentifizierungNoetig && !_freigegeben)
                throw new IllegalBlockSizeException("android.security.KeyStoreException: Key user not authenticated");
            _freigegeben = false;
            using (var aes = Aes.Create())
            {
                aes.Key = geraet != null ? geraet.Material : _schluessel.GetEncoded();
                try
                {
                    return _modus == CipherMode.EncryptMode ? aes.EncryptCbc(input, _iv, PaddingMode.PKCS7) : aes.DecryptCbc(input, _iv, PaddingMode.PKCS7);
                }
                catch (CryptographicException e)
                {
                    throw new BadPaddingException(e.Message, e);
                }
            }
        }
    }

    public class KeyGenerator : Java.Lang.Object
    {
        Android.Security.Keystore.KeyGenParameterSpec _spec;

        KeyGenerator() { }

        public static KeyGenerator GetInstance(string algorithm, string provider)
        {
            if (algorithm != "AES" || provider != "AndroidKeyStore") throw new GeneralSecurityException("NoSuchAlgorithmException: " + algorithm + " " + provider);
            return new KeyGenerator();
        }

        public void Init(Java.Security.Spec.IAlgorithmParameterSpec @params) => _spec = (Android.Security.Keystore.KeyGenParameterSpec)@params;

        /// <summary>A new AES key, kept in the device's AndroidKeyStore under the spec's alias.</summary>
        public ISecretKey GenerateKey()
        {
            // The key is always 256 bits because the spec here has no key size, while Android's
            // default for AES is 128 bits.
            var schluessel = new GeraeteSchluessel { Material = RandomNumberGenerator.GetBytes(32), AuthentifizierungNoetig = _spec.UserAuthenticationRequired };
            Geraet.Aktuell.AndroidKeyStore[_spec.KeystoreAlias] = new KeyStore.SecretKeyEntry(schluessel);
            return schluessel;
        }
    }
}

namespace Android.Security.Keystore
{
    public static class KeyProperties
    {
        public const string KeyAlgorithmAes = "AES";
        public const string BlockModeCbc = "CBC";
        public const string EncryptionPaddingPkcs7 = "PKCS7Padding";
    }

    [Flags]
    public enum KeyStorePurpose
    {
        Encrypt = 1,
        Decrypt = 2,
    }

    public sealed class KeyGenParameterSpec : Java.Lang.Object, Java.Security.Spec.IAlgorithmParameterSpec
    {
        public string KeystoreAlias { get; private set; }

        public bool UserAuthenticationRequired { get; private set; }

        public sealed class Builder : Java.Lang.Object
        {
            readonly KeyGenParameterSpec _spec = new KeyGenParameterSpec();

            /// <summary>
            /// The purposes are ignored, so the key serves both encryption and decryption, while
            /// Android refuses an operation outside the key's purposes.
            /// </summary>
            public Builder(string keystoreAlias, KeyStorePurpose purposes) { _spec.KeystoreAlias = keystoreAlias; }

            /// <summary>The device's keys are AES/CBC/PKCS7Padding, the modes the app asks for.</summary>
            public Builder SetBlockModes(params string[] blockModes) => this;

            public Builder SetEncryptionPaddings(params string[] paddings) => this;

            public Builder SetUserAuthenticationRequired(bool required)
            {
                _spec.UserAuthenticationRequired = required;
                return this;
            }

            /// <summary>
            /// Every Build returns the same spec object, so later builder calls change specs
            /// already built, unlike Android, which builds a new immutable spec.
            /// </summary>
            public KeyGenParameterSpec Build() => _spec;
        }
    }
}
