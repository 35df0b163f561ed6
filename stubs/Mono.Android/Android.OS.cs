// Stand-in of the Android API for this app: Android.OS, Android.Net.Uri, Android.Provider.MediaStore,
// Android.Database's cursor, Android.Manifest and Android's own R (Android.Resource). Storage lies in the device's data folder: sdcard/ for the shared folders.
using System;
using System.IO;
using StandIn;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }

    public class Handler : Java.Lang.Object
    {
    }

    public interface IParcelable
    {
    }

    public static class Environment
    {
        public static string DirectoryPictures => "Pictures";

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            return new Java.IO.File(Path.Combine(Geraet.Aktuell.Datenordner, "sdcard", type));
        }
    }

    /// <summary>The app lifts the VM policy so that file Uris may leave it (for the camera); the device checks none.</summary>
    public sealed class StrictMode
    {
        public static void SetVmPolicy(VmPolicy policy) { }

        public sealed class VmPolicy : Java.Lang.Object
        {
            public sealed class Builder : Java.Lang.Object
            {
                public VmPolicy Build() => new VmPolicy();
            }
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        readonly string _text;

        Uri(string text) { _text = text; }

        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);

        public static Uri Parse(string uriString) => new Uri(uriString);

        public string Scheme => _text.Contains(":") ? _text.Substring(0, _text.IndexOf(':')) : null;

        /// <summary>
        /// A text that is neither a file Uri nor an absolute URI throws UriFormatException here,
        /// and System.Uri keeps the percent escapes in the path; Android's getPath decodes them and
        /// does not throw.
        /// </summary>
        public string Path => Scheme == "file" ? _text.Substring(7) : new System.Uri(_text).AbsolutePath;

        public override string ToString() => _text;
    }
}

namespace Android.Provider
{
    public sealed class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";

        public sealed class Images
        {
            public sealed class Media
            {
                public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/images/media");

                public static class InterfaceConsts
                {
                    public const string Data = "_data";
                    public const string Id = "_id";
                }
            }
        }
    }
}

namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        int GetColumnIndex(string columnName);

        int GetColumnIndexOrThrow(string columnName);

        bool MoveToFirst();

        string GetString(int columnIndex);

        void Close();
    }

    /// <summary>A cursor over one row of values.</summary>
    internal sealed class MatrixCursor : Java.Lang.Object, ICursor
    {
        readonly string[] _spalten;
        readonly string[] _zeile;
        bool _aufZeile;

        public MatrixCursor(string[] columnNames, string[] row)
        {
            _spalten = columnNames;
            _zeile = row;
        }

        public int GetColumnIndex(string columnName) => Array.IndexOf(_spalten, columnName);

        public int GetColumnIndexOrThrow(string columnName)
        {
            int index = GetColumnIndex(columnName);
            return index >= 0 ? index : throw new Java.Lang.IllegalArgumentException("column '" + columnName + "' does not exist");
        }

        public bool MoveToFirst() => _aufZeile = true;

        public string GetString(int columnIndex)
        {
            // Android throws a CursorIndexOutOfBoundsException for a read before the first row,
            // not an IllegalStateException.
            if (!_aufZeile) throw new Java.Lang.IllegalStateException("cursor is before the first row");
            return _zeile[columnIndex];
        }

        public void Close() { }
    }
}

namespace Android
{
    public sealed class Manifest
    {
        public sealed class Permission
        {
            public const string UseFingerprint = "android.permission.USE_FINGERPRINT";
        }
    }

    /// <summary>Android's own resources (android.R) that the app names.</summary>
    public sealed class Resource
    {
        public sealed class Layout
        {
            public const int SimpleSpinnerDropDownItem = 17367049;
            public const int SimpleDropDownItem1Line = 17367050;
        }
    }
}
