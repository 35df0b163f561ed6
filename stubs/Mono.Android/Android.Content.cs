// Stand-in of the Android API for this app: Android.Content (Context, Intent, ContentResolver), its
// PM and Res parts, and Android.Util. A context's private files, the package manager's apps and the
// permissions are those of the device and the app's manifest.
using System;
using System.Collections.Generic;
using System.IO;
using StandIn;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string KeyguardService = "keyguard";

        public Res.Resources Resources { get; } = new Res.Resources();

        public PM.PackageManager PackageManager { get; } = new PM.PackageManager();

        public string PackageName => Geraet.Aktuell.App.PaketName;

        public ContentResolver ContentResolver { get; } = new ContentResolver();

        public string GetString(int resId) => Resources.GetString(resId);

        public Java.Lang.Object GetSystemService(string name)
        {
            // Only the keyguard name gives a service here, and any other name gives null, while
            // Android returns the matching system service.
            switch (name)
            {
                case KeyguardService: return new Android.App.KeyguardManager();
                default: return null;
            }
        }

        /// <summary>The app's private files: files/ in the device's data folder.</summary>
        public Stream OpenFileInput(string name)
        {
            var pfad = Path.Combine(Geraet.Aktuell.Datenordner, "files", name);
            if (!File.Exists(pfad)) throw new Java.IO.FileNotFoundException(pfad + ": open failed: ENOENT (No such file or directory)");
            return File.OpenRead(pfad);
        }

        public Stream OpenFileOutput(string name, FileCreationMode mode)
        {
            var ordner = Directory.CreateDirectory(Path.Combine(Geraet.Aktuell.Datenordner, "files")).FullName;
            return new FileStream(Path.Combine(ordner, name), mode == FileCreationMode.Append ? FileMode.Append : FileMode.Create);
        }

        /// <summary>Granted where the app's manifest asks for the permission.</summary>
        public PM.Permission CheckSelfPermission(string permission)
        {
            // A permission listed in the manifest counts as granted here, even where Android would
            // also need the person's consent at run time.
            return Geraet.Aktuell.App.HatBerechtigung(permission) ? PM.Permission.Granted : PM.Permission.Denied;
        }

        public virtual void StartActivity(Intent intent)
        {
            Geraet.Aktuell.Post(() => Geraet.Aktuell.Starten(Geraet.Aktuell.Oben, intent, -1));
        }

        /// <summary>No receiver on the device listens for the app's broadcasts (the media scanner's gallery is the person's files).</summary>
        public void SendBroadcast(Intent intent) { }
    }

    public enum FileCreationMode
    {
        Private = 0,
        Append = 0x8000,
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000,
        ClearTop = 0x4000000,
        ReorderToFront = 0x20000,
    }

    public class Intent : Java.Lang.Object, Android.OS.IParcelable
    {
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE";
        public const string ExtraIntent = "android.intent.extra.INTENT";

        internal readonly Dictionary<string, object> Zusaetze = new Dictionary<string, object>();
        internal System.Type Komponente;
        internal string Typ;

        public Intent() { }

        public Intent(string action) { Action = action; }

        public Intent(Context packageContext, System.Type type) { Komponente = type; }

        public string Action { get; private set; }

        public ActivityFlags Flags { get; private set; }

        public Android.Net.Uri Data { get; private set; }

        public Intent SetAction(string action) { Action = action; return this; }

        public Intent SetType(string type) { Typ = type; return this; }

        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }

        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }

        public Intent PutExtra(string name, string value) { Zusaetze[name] = value; return this; }

        public Intent PutExtra(string name, Android.OS.IParcelable value) { Zusaetze[name] = value; return this; }

        public string GetStringExtra(string name) => Zusaetze.TryGetValue(name, out var wert) ? wert as string : null;

        public static Intent CreateChooser(Intent target, string title)
        {
            // The title is dropped here, while Android stores it in the chooser intent as its
            // EXTRA_TITLE extra.
            return new Intent(ActionChooser).PutExtra(ExtraIntent, target);
        }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }

        public int Which { get; }
    }

    public class ActivityNotFoundException : Java.Lang.Exception
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    /// <summary>Answers the _data column (the path) for a file Uri.</summary>
    public class ContentResolver : Java.Lang.Object
    {
        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            // Here a file Uri gets a one-row cursor holding its path, and any other scheme gets
            // null, while Android's resolver gives null for file Uris and asks the content
            // provider for content Uris; selection, its arguments and the sort order are ignored.
            if (uri.Scheme != "file") return null;
            var spalten = projection ?? new[] { Android.Provider.MediaStore.Images.Media.InterfaceConsts.Data };
            var zeile = Array.ConvertAll(spalten, s => s == Android.Provider.MediaStore.Images.Media.InterfaceConsts.Data ? uri.Path : null);
            return new Android.Database.MatrixCursor(spalten, zeile);
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400,
    }

    [Flags]
    public enum PackageInfoFlags
    {
        MatchDefaultOnly = 0x10000,
    }

    public enum Permission
    {
        Granted = 0,
        Denied = -1,
    }

    public class ResolveInfo : Java.Lang.Object
    {
        internal string App;
    }

    public class PackageInfo : Java.Lang.Object
    {
        public int VersionCode { get; internal set; }
    }

    /// <summary>The device's apps: this app, a camera and a gallery.</summary>
    public class PackageManager : Java.Lang.Object
    {
        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
        {
            var apps = new List<ResolveInfo>();
            if (intent.Action == Android.Provider.MediaStore.ActionImageCapture) apps.Add(new ResolveInfo { App = "camera" });
            else if (intent.Action == Intent.ActionGetContent) apps.Add(new ResolveInfo { App = "gallery" });
            return apps;
        }

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var app = Geraet.Aktuell.App;
            if (packageName != app.PaketName) throw new NameNotFoundException(packageName);
            return new PackageInfo { VersionCode = app.VersionCode };
        }

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }
    }
}

namespace Android.Content.Res
{
    /// <summary>The app's resources: strings from Resources/values by the constant's name in Resource.String.</summary>
    public class Resources : Java.Lang.Object
    {
        public string GetString(int id) => Geraet.Aktuell.App.Text(id);

        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

        public class NotFoundException : Java.Lang.Exception
        {
            public NotFoundException(string message) : base(message) { }
        }
    }
}

namespace Android.Util
{
    /// <summary>The device's screen: 720 x 1280 pixels.</summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        public int HeightPixels => 1280;
    }

    /// <summary>The device's log: logcat.txt in its data folder.</summary>
    public static class Log
    {
        public static int Error(string tag, string msg)
        {
            var zeile = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " E/" + tag + ": " + msg + System.Environment.NewLine;
            var geraet = Geraet.Aktuell;
            if (geraet == null) Console.Error.Write(zeile);
            else lock (geraet) File.AppendAllText(Path.Combine(geraet.Datenordner, "logcat.txt"), zeile);
            return zeile.Length;
        }
    }
}
