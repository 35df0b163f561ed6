/*
 * Keeps one login record in a password-protected Java KeyStore stored in the app's private files.
 * The constructor loads that file, or creates an empty store when the file does not exist. Save
 * and Delete change the single entry under AUTH_KEY and then rewrite the whole file. SecretAccount
 * carries the record as the UTF-8 JSON bytes of a RAW secret key, and GetAccount parses those
 * bytes back into a LoginRequestModel.
 */
using Android.Content;
using Java.Security;
using Javax.Crypto;
using Newtonsoft.Json;
using Shared_Logik.Models;
using System;
using System.Text;

namespace App_Android.Logiken
{
    class AndroidAccountStore
    {
        const string FILENAME = "Xamarin.Social.Accounts";
        /// <summary>
        /// Static, so all instances take turns reading and writing the one file; the in-memory
        /// KeyStore itself is not locked.
        /// </summary>
        static readonly object _fileLock = new object();
        static readonly char[] _password = "KEYSTORE_PASSWORD_PLACEHOLDER".ToCharArray();
        const string AUTH_KEY = "TorraRix.AuthenticationKey";

        /// <summary>
        /// Holds the JNI method id of KeyStore.load(InputStream, char[]), looked up once and shared
        /// by all instances.
        /// </summary>
        static IntPtr id_load_Ljava_io_InputStream_arrayC;

        Context _context;
        KeyStore _keystore;
        KeyStore.PasswordProtection _protection;

        public AndroidAccountStore(Context context)
        {
            _context = context;
            _keystore = KeyStore.GetInstance(KeyStore.DefaultType);
            _protection = new KeyStore.PasswordProtection(_password);
            try
            {
                lock (_fileLock)
                {
                    using (var stream = context.OpenFileInput(FILENAME))
                    { _keystore.Load(stream, _password); }
                }
            }
            catch (Java.IO.FileNotFoundException)
            {
                // Only a missing file leads to an empty store; any other load error leaves the
                // constructor with an exception.
                LoadEmptyKeyStore(_password);
            }
        }

        public LoginRequestModel GetAccount()
        {
            // A missing entry, or one that is not a secret-key entry, gives null.
            var entry = _keystore.GetEntry(AUTH_KEY, _protection) as KeyStore.SecretKeyEntry;

            if (entry == null)
                return null;

            var bytes = entry.SecretKey.GetEncoded();
            return SecretAccount.Deserialize(bytes);
        }

        public void Save(LoginRequestModel account)
        {
            var secretStore = new SecretAccount(account);
            var keyentry = new KeyStore.SecretKeyEntry(secretStore);
            _keystore.SetEntry(AUTH_KEY, keyentry, _protection);
            Save();
        }

        public void Delete()
        {
            _keystore.DeleteEntry(AUTH_KEY);
            Save();
        }

        void Save()
        {
            lock (_fileLock)
            {
                // Private mode replaces the file's contents, so each save writes the complete
                // current store.
                using (var stream = _context.OpenFileOutput(FILENAME, Android.Content.FileCreationMode.Private))
                { _keystore.Store(stream, _password); }
            }
        }

        void LoadEmptyKeyStore(char[] password)
        {
            if (id_load_Ljava_io_InputStream_arrayC == IntPtr.Zero)
                id_load_Ljava_io_InputStream_arrayC = Android.Runtime.JNIEnv.GetMethodID(_keystore.Class.Handle, "load", "(Ljava/io/InputStream;[C)V");

            IntPtr native_load_0 = IntPtr.Zero;
            IntPtr native_load_1 = Android.Runtime.JNIEnv.NewArray(password);

            // A zero handle is passed as the stream, which makes KeyStore.load set up an empty
            // store protected by the given password.
            Android.Runtime.JNIEnv.CallVoidMethod(_keystore.Handle, id_load_Ljava_io_InputStream_arrayC, new Android.Runtime.JValue(native_load_0), new Android.Runtime.JValue(native_load_1));
            Android.Runtime.JNIEnv.DeleteLocalRef(native_load_0);

            if (password != null)
            {
                // Copies the Java char array back into the managed password before releasing the
                // local reference.
                Android.Runtime.JNIEnv.CopyArray(native_load_1, password);
                Android.Runtime.JNIEnv.DeleteLocalRef(native_load_1);
            }
        }
    }

    class SecretAccount : Java.Lang.Object, ISecretKey
    {
        readonly byte[] _bytes;

        public static LoginRequestModel Deserialize(byte[] bytes)
        {
            return JsonConvert.DeserializeObject<LoginRequestModel>(Encoding.UTF8.GetString(bytes));
        }

        /// <summary>
        /// RAW declares that GetEncoded returns the bytes as they are, with no key encoding
        /// applied.
        /// </summary>
        public string Algorithm { get { return "RAW"; } }

        public string Format { get { return "RAW"; } }

        public byte[] GetEncoded()
        {
            return _bytes;
        }

        public SecretAccount(LoginRequestModel account)
        {
            _bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(account));
        }
    }
}
