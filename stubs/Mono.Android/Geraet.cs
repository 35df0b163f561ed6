// Stand-in of the Android device for this app: the one UI thread (a queue that runs every posted
// item and every task the app starts, in order), the activities' back stack, the camera, gallery and
// fingerprint sensor, and a person's actions, one a line, each followed by the screen once the app is
// idle. The console program stubs/Device and the tests drive it through Starte, Aktion and Bildschirm.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Support.V4.Hardware.Fingerprint;
using Android.Views;
using Android.Widget;

namespace StandIn
{
    public sealed class Geraet
    {
        /// <summary>The device the app runs on; one at a time in a process.</summary>
        public static Geraet Aktuell { get; private set; }

        public string Datenordner { get; }

        internal AppRessourcen App { get; private set; }

        internal readonly List<Activity> Stapel = new List<Activity>();

        /// <summary>Secret keys that the app keeps in the AndroidKeyStore of this device.</summary>
        internal readonly Dictionary<string, Java.Security.KeyStore.IEntry> AndroidKeyStore = new Dictionary<string, Java.Security.KeyStore.IEntry>();

        internal FingerabdruckSitzung Sensor;

        readonly List<string> _meldungen = new List<string>();
        readonly Queue<Task> _warteschlange = new Queue<Task>();
        readonly UiScheduler _scheduler;
        readonly UiKontext _kontext;
        Thread _uiThread;
        string _kameraBild, _galerieBild;
        FremdeApp _fremdeApp;

        public Geraet(string datenordner)
        {
            Datenordner = Path.GetFullPath(datenordner);
            Directory.CreateDirectory(Datenordner);
            _scheduler = new UiScheduler(this);
            _kontext = new UiKontext(this);
        }

        /// <summary>The activity on top of the back stack, or null once the app has ended.</summary>
        public Activity Oben => Stapel.Count == 0 ? null : Stapel[Stapel.Count - 1];

        /// <summary>
        /// Starts the app: the class marked [Activity(MainLauncher = true)] in the app's assembly; the
        /// app's home folder ($HOME, where it keeps its SQLite file) is the data folder. Gives the
        /// screen once the app is idle.
        /// </summary>
        public string Starte(Assembly app)
        {
            Aktuell = this;
            App = new AppRessourcen(app);
            Android.Runtime.ResourceIdManager.UpdateIdValues();
            System.Environment.SetEnvironmentVariable("HOME", Datenordner);
            var launcher = app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new InvalidOperationException("no [Activity(MainLauncher = true)] in " + app.GetName().Name);
            Post(() => Starten(null, new Intent(Application.Context, launcher), -1));
            Pumpe();
            return Bildschirm();
        }

        /// <summary>Runs one action line of the person, then gives the screen once the app is idle.</summary>
        public string Aktion(string zeile)
        {
            var teile = (zeile ?? string.Empty).Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (teile.Length > 0)
            {
                Post(() =>
                {
                    try
                    {
                        Ausfuehren(teile[0], teile.Length > 1 ? teile[1] : null, teile.Length > 2 ? teile[2] : null);
                    }
                    catch (Abgelehnt e)
                    {
                        _meldungen.Add("! " + e.Message);
                    }
                });
                Pumpe();
            }
            return Bildschirm();
        }

        void Ausfuehren(string aktion, string a1, string a2)
        {
            if (aktion == "screen") return;
            if (aktion == "camera" || aktion == "gallery") { Bild(aktion, string.Join(" ", new[] { a1, a2 }.Where(s => s != null))); return; }
            if (aktion == "finger") { Finger(a1); return; }
            if (_fremdeApp != null)
            {
                if (aktion != "back") throw new Abgelehnt("the " + _fremdeApp.Art + " is open: " + aktion + " does not reach the app");
                Liefere(null);
                return;
            }
            var oben = Oben ?? throw new Abgelehnt("the app has ended");
            var dialog = oben.Dialoge.LastOrDefault();
            switch (aktion)
            {
                case "back":
                    if (dialog != null) { if (dialog.Abbrechbar) dialog.Cancel(); }
                    else if (oben.Inhalt?.FindeAlle().OfType<AutoCompleteTextView>().FirstOrDefault(a => a.IsPopupShowing) is AutoCompleteTextView liste) liste.DismissDropDown();
                    else oben.OnBackPressed();
                    return;
                case "yes":
                case "no":
                    (dialog as AlertDialog ?? throw new Abgelehnt("no dialog with buttons is open")).Druecke(aktion == "yes");
                    return;
                case "date":
                    if (!DateTime.TryParseExact(a1, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var datum)) throw new Abgelehnt("date YYYY-MM-DD");
                    (dialog as DatePickerDialog ?? throw new Abgelehnt("no date picker is open")).Waehle(datum);
                    return;
                case "time":
                    if (!TimeSpan.TryParseExact(a1, "h\\:mm", CultureInfo.InvariantCulture, out var zeit) || zeit.Days > 0) throw new Abgelehnt("time HH:MM");
                    (dialog as TimePickerDialog ?? throw new Abgelehnt("no time picker is open")).Waehle(zeit);
                    return;
                case "number":
                    var zahl = (dialog as AlertDialog)?.Inhalt as NumberPicker ?? throw new Abgelehnt("no number picker is open");
                    zahl.Waehle(a1);
                    ((AlertDialog)dialog).Druecke(true);
                    return;
            }
            if (dialog != null) throw new Abgelehnt("a dialog is open: answer it first (yes, no, back)");
            switch (aktion)
            {
                case "menu":
                    var eintrag = oben.Menue?.Eintraege.FirstOrDefault(m => m.ItemId == Wert(a1) && m.IsVisible)
                        ?? throw new Abgelehnt("no menu item " + a1);
                    if (eintrag.IsEnabled) oben.OnOptionsItemSelected(eintrag);
                    return;
                case "tap":
                    Bedienbar(a1).PerformClick();
                    return;
                case "longtap":
                    var lang = Bedienbar(a1);
                    if (a2 == null) lang.PerformLongClick();
                    else (lang as ListView ?? throw new Abgelehnt(a1 + " is no list")).PerformItemLongClick(Position(a2));
                    return;
                case "type":
                    var feld = Bedienbar(a1) as EditText ?? throw new Abgelehnt(a1 + " is no text field");
                    feld.RequestFocus();
                    feld.Text = a2 ?? string.Empty;
                    return;
                case "select":
                    var wahl = Bedienbar(a1);
                    if (wahl is Spinner spinner) spinner.Waehle(Position(a2));
                    else if (wahl is AutoCompleteTextView auto) auto.Waehle(Position(a2));
                    else throw new Abgelehnt(a1 + " has no items to select");
                    return;
            }
            throw new Abgelehnt("unknown action " + aktion + " (tap, longtap, type, select, yes, no, date, time, number, camera, gallery, finger, menu, back, screen)");
        }

        int Wert(string idName)
        {
            return App.Wert("Id", idName ?? "") ?? throw new Abgelehnt("no id " + idName + " in Resource.Id");
        }

        static int Position(string text)
        {
            return int.TryParse(text, out var position) ? position : throw new Abgelehnt("not a position: " + text);
        }

        View Bedienbar(string idName)
        {
            var view = Oben.FindViewById(Wert(idName)) ?? throw new Abgelehnt("no view " + idName + " on this screen");
            if (!view.IstSichtbar) throw new Abgelehnt(idName + " is not visible");
            if (!view.Enabled) throw new Abgelehnt(idName + " is disabled");
            return view;
        }

        // ---- the UI thread ----

        internal bool AufUiThread => Thread.CurrentThread == _uiThread;

        /// <summary>True while a task that the app started runs (on Android it would not be the UI thread).</summary>
        internal bool ImHintergrund { get; private set; }

        internal void Post(Action aktion)
        {
            new Task(Nachricht.Lauf, new Nachricht(aktion)).Start(_scheduler);
        }

        internal void Einreihen(Task task)
        {
            lock (_warteschlange) _warteschlange.Enqueue(task);
        }

        internal IEnumerable<Task> Eingereiht()
        {
            lock (_warteschlange) return _warteschlange.ToArray();
        }

        /// <summary>Runs the queue until it is empty: then the app is idle.</summary>
        void Pumpe()
        {
            var alterKontext = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(_kontext);
            _uiThread = Thread.CurrentThread;
            try
            {
                while (true)
                {
                    Task task;
                    lock (_warteschlange)
                    {
                        if (_warteschlange.Count == 0) break;
                        task = _warteschlange.Dequeue();
                    }
                    Ausfuehren(task);
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(alterKontext);
            }
        }

        internal bool Ausfuehren(Task task)
        {
            bool vorher = ImHintergrund;
            ImHintergrund = !(task.AsyncState is Nachricht);
            bool gelaufen;
            try
            {
                gelaufen = _scheduler.Fuehre(task);
            }
            finally
            {
                ImHintergrund = vorher;
            }
            if (gelaufen && task.IsFaulted)
            {
                var fehler = task.Exception.InnerException;
                Android.Util.Log.Error(task.AsyncState is Nachricht ? "AndroidRuntime" : "Task", fehler.ToString());
                // An exception on the UI thread stops an Android app; the device reports it and goes on.
                if (task.AsyncState is Nachricht)
                    _meldungen.Add("crash: " + fehler.GetType().FullName + ": " + fehler.Message);
            }
            return gelaufen;
        }

        // ---- activities ----

        internal void Starten(Activity von, Intent intent, int anfrageCode)
        {
            if (intent.Action == Intent.ActionChooser)
                intent = (Intent)intent.Zusaetze[Intent.ExtraIntent];
            if (intent.Action == Android.Provider.MediaStore.ActionImageCapture)
            {
                var ausgabe = (Android.Net.Uri)intent.Zusaetze[Android.Provider.MediaStore.ExtraOutput];
                OeffneFremdeApp("camera", "photo", von, pfad =>
                {
                    if (pfad != null) Android.Graphics.Bitmap.SpeichereAlsJpeg(pfad, ausgabe.Path);
                    von.AusstehendeErgebnisse.Add(Tuple.Create(anfrageCode, pfad == null ? Result.Canceled : Result.Ok, (Intent)null));
                });
                return;
            }
            if (intent.Action == Intent.ActionGetContent)
            {
                OeffneFremdeApp("gallery", "picture", von, pfad =>
                    von.AusstehendeErgebnisse.Add(Tuple.Create(anfrageCode, pfad == null ? Result.Canceled : Result.Ok,
                        pfad == null ? null : new Intent().SetData(Android.Net.Uri.FromFile(new Java.IO.File(pfad))))));
                return;
            }
            // Besides chooser, camera and gallery, an intent that names no activity class throws
            // here. No other apps exist on this device to handle it, whereas Android would look
            // for any installed app whose filter matches the action.
            var typ = intent.Komponente ?? throw new ActivityNotFoundException("No Activity found to handle " + intent.Action);
            var oben = Oben;
            // ReorderToFront is the only ActivityFlags value honoured. Flags such as ClearTop,
            // SingleTop or NewTask have no effect here, unlike on Android, where they change the
            // back stack or reuse the top activity.
            var vorhanden = (intent.Flags & ActivityFlags.ReorderToFront) != 0 ? Stapel.LastOrDefault(a => a.GetType() == typ) : null;
            if (vorhanden != null && vorhanden == oben)
            {
                vorhanden.NeuesIntent(intent);
                return;
            }
            oben?.Pausieren();
            if (vorhanden != null)
            {
                Stapel.Remove(vorhanden);
                Stapel.Add(vorhanden);
                vorhanden.NeuesIntent(intent);
                vorhanden.Fortsetzen();
            }
            else
            {
                var neu = (Activity)Activator.CreateInstance(typ);
                neu.Intent = intent;
                if (anfrageCode >= 0) { neu.Aufrufer = von; neu.AnfrageCode = anfrageCode; }
                Stapel.Add(neu);
                neu.Erzeugen();
            }
            oben?.Stoppen();
        }

        internal void Entfernen(Activity activity)
        {
            if (!Stapel.Contains(activity)) return;
            bool warOben = activity == Oben;
            activity.Pausieren();
            Stapel.Remove(activity);
            if (activity.Aufrufer != null)
                activity.Aufrufer.AusstehendeErgebnisse.Add(Tuple.Create(activity.AnfrageCode, activity.ErgebnisCode, activity.ErgebnisDaten));
            if (warOben) Oben?.Fortsetzen();
            activity.Zerstoeren();
        }

        // ---- camera, gallery, fingerprint ----

        /// <summary>
        /// The camera (for a photo or the scanner) or the gallery opens over the activity and takes
        /// the picture the person hands it: one given before (camera FILE, gallery FILE), or the next.
        /// fertig gets the picture's path, or null when the person goes back.
        /// </summary>
        public void OeffneFremdeApp(string art, string zweck, Activity aufrufer, Action<string> fertig)
        {
            aufrufer.Stoppen();
            _fremdeApp = new FremdeApp { Art = art, Zweck = zweck, Aufrufer = aufrufer, Fertig = fertig };
            var bild = art == "gallery" ? _galerieBild : _kameraBild;
            if (bild != null) Liefere(bild);
        }

        void Bild(string art, string datei)
        {
            var groesse = new Android.Graphics.BitmapFactory.Options { InJustDecodeBounds = true };
            Android.Graphics.BitmapFactory.DecodeFile(datei, groesse);
            if (groesse.OutWidth <= 0) throw new Abgelehnt("no picture in " + datei);
            var pfad = Path.GetFullPath(datei);
            if (_fremdeApp != null && _fremdeApp.Art == art) { Liefere(pfad); return; }
            if (art == "camera") _kameraBild = pfad; else _galerieBild = pfad;
        }

        void Liefere(string pfad)
        {
            var app = _fremdeApp;
            _fremdeApp = null;
            if (app.Art == "camera") _kameraBild = null; else _galerieBild = null;
            app.Fertig(pfad);
            app.Aufrufer.Fortsetzen();
        }

        void Finger(string wie)
        {
            var sitzung = Sensor ?? throw new Abgelehnt("the fingerprint sensor is not listening");
            if (wie == "ok")
            {
                Sensor = null;
                sitzung.Krypto?.Cipher?.Freigeben();
                sitzung.Rueckruf.OnAuthenticationSucceeded(new FingerprintManagerCompat.AuthenticationResult(sitzung.Krypto));
            }
            else if (wie == "fail")
                sitzung.Rueckruf.OnAuthenticationFailed();
            else
                throw new Abgelehnt("finger ok or finger fail");
        }

        // ---- the screen ----

        /// <summary>
        /// The screen: messages since the last screen, then "== Activity "title"", each view that has
        /// an id (id: Kind "text" state), the options menu, the open dialogs.
        /// </summary>
        public string Bildschirm()
        {
            var sb = new StringBuilder();
            foreach (var meldung in _meldungen) sb.AppendLine(meldung);
            _meldungen.Clear();
            var oben = Oben;
            if (_fremdeApp != null)
                sb.AppendLine("== " + _fremdeApp.Art + " (" + _fremdeApp.Zweck + "): waiting for `" + _fremdeApp.Art + " FILE`, or back");
            else if (oben == null)
                sb.AppendLine("== (no activity: the app has ended)");
            else
            {
                sb.AppendLine("== " + oben.GetType().Name + " " + Zitat(oben.Title));
                foreach (var view in oben.Inhalt?.FindeAlle() ?? Enumerable.Empty<View>())
                {
                    var name = view.Id == View.NoId ? null : App.Name("Id", view.Id);
                    if (name != null) sb.AppendLine(name + ": " + view.Beschreibung());
                }
                var eintraege = oben.Menue?.Eintraege.Where(m => m.IsVisible).ToList();
                if (eintraege != null && eintraege.Count > 0)
                    sb.AppendLine("menu: " + string.Join(", ", eintraege.Select(m => (App.Name("Id", m.ItemId) ?? m.ItemId.ToString()) + " " + Zitat(m.Titel) + (m.IsEnabled ? "" : " disabled"))));
                foreach (var dialog in oben.Dialoge)
                    sb.AppendLine("dialog: " + dialog.Beschreibung());
            }
            if (Sensor != null) sb.AppendLine("fingerprint: listening");
            if (_kameraBild != null) sb.AppendLine("camera: sees " + _kameraBild);
            if (_galerieBild != null) sb.AppendLine("gallery: holds " + _galerieBild);
            return sb.ToString();
        }

        internal static string Zitat(string text)
        {
            return "\"" + (text ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n") + "\"";
        }

        sealed class Nachricht
        {
            readonly Action _aktion;

            public Nachricht(Action aktion) { _aktion = aktion; }

            public static void Lauf(object nachricht) => ((Nachricht)nachricht)._aktion();
        }

        sealed class FremdeApp
        {
            public string Art, Zweck;
            public Activity Aufrufer;
            public Action<string> Fertig;
        }

        sealed class UiScheduler : TaskScheduler
        {
            readonly Geraet _geraet;

            public UiScheduler(Geraet geraet) { _geraet = geraet; }

            protected override void QueueTask(Task task) => _geraet.Einreihen(task);

            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => _geraet.AufUiThread && _geraet.Ausfuehren(task);

            protected override IEnumerable<Task> GetScheduledTasks() => _geraet.Eingereiht();

            public bool Fuehre(Task task) => TryExecuteTask(task);
        }

        sealed class UiKontext : SynchronizationContext
        {
            readonly Geraet _geraet;

            public UiKontext(Geraet geraet) { _geraet = geraet; }

            public override void Post(SendOrPostCallback d, object state) => _geraet.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => d(state);

            public override SynchronizationContext CreateCopy() => this;
        }
    }

    /// <summary>The device refuses a person's action that the screen does not allow.</summary>
    internal sealed class Abgelehnt : Exception
    {
        public Abgelehnt(string message) : base(message) { }
    }

    /// <summary>One fingerprint authentication the app started: the sensor listens until a touch or a cancel.</summary>
    internal sealed class FingerabdruckSitzung
    {
        public FingerprintManagerCompat.CryptoObject Krypto;
        public Android.Support.V4.OS.CancellationSignal Abbruch;
        public FingerprintManagerCompat.AuthenticationCallback Rueckruf;
    }
}
