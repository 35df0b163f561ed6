// Stand-in of the Android API for this app: Java.Lang and Java.IO as Xamarin.Android binds them.
// Java objects are plain .NET objects; a handle names one in the stand-in's own table (JNIEnv).
using System.Collections.Generic;

namespace Java.Lang
{
    public class Object : System.IDisposable
    {
        System.IntPtr _handle;

        /// <summary>The object's entry in JNIEnv's table, made on first use.</summary>
        public System.IntPtr Handle
        {
            get
            {
                if (_handle == System.IntPtr.Zero)
                    _handle = Android.Runtime.JNIEnv.Registriere(this);
                return _handle;
            }
        }

        public Class Class => Class.Von(GetType());

        public void Dispose()
        {
            Android.Runtime.JNIEnv.DeleteLocalRef(_handle);
            _handle = System.IntPtr.Zero;
        }
    }

    public sealed class Class : Object
    {
        static readonly Dictionary<System.Type, Class> _klassen = new Dictionary<System.Type, Class>();

        internal System.Type Typ { get; private set; }

        internal static Class Von(System.Type typ)
        {
            lock (_klassen)
            {
                if (!_klassen.TryGetValue(typ, out var klasse))
                    _klassen[typ] = klasse = new Class { Typ = typ };
                return klasse;
            }
        }
    }

    /// <summary>
    /// Empty here, while Android's ICharSequence has members such as Length and CharAt.
    /// </summary>
    public interface ICharSequence
    {
    }

    public class Throwable : System.Exception
    {
        public Throwable(string message = null, System.Exception cause = null) : base(message, cause) { }
    }

    public class Exception : Throwable
    {
        public Exception(string message = null, System.Exception cause = null) : base(message, cause) { }
    }

    public class IllegalArgumentException : Exception
    {
        public IllegalArgumentException(string message) : base(message) { }
    }

    public class IllegalStateException : Exception
    {
        public IllegalStateException(string message) : base(message) { }
    }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException(string message, System.Exception cause = null) : base(message, cause) { }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message) { }
    }

    /// <summary>A path, as java.io.File: over System.IO.</summary>
    public class File : Java.Lang.Object
    {
        public File(string path) { Path = path; }

        /// <summary>
        /// A null parent throws here, while java.io.File treats the child as a path on its own.
        /// </summary>
        public File(File parent, string child) : this(System.IO.Path.Combine(parent.Path, child)) { }

        public string Path { get; }

        /// <summary>
        /// GetFullPath also resolves . and .. parts, which java.io.File's getAbsolutePath leaves in
        /// place.
        /// </summary>
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);

        public string Name => System.IO.Path.GetFileName(Path);

        public bool Exists() => System.IO.File.Exists(Path) || System.IO.Directory.Exists(Path);

        public bool Mkdirs()
        {
            if (Exists()) return false;
            System.IO.Directory.CreateDirectory(Path);
            return true;
        }

        public bool Delete()
        {
            if (System.IO.File.Exists(Path)) { System.IO.File.Delete(Path); return true; }
            if (System.IO.Directory.Exists(Path) && System.IO.Directory.GetFileSystemEntries(Path).Length == 0) { System.IO.Directory.Delete(Path); return true; }
            return false;
        }
    }
}
