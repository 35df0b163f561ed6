// Stand-in of the Android API for this app: Android.App. Activities live on the device's back stack
// (StandIn.Geraet) with Android's lifecycle; dialogs belong to their activity and are answered by the
// person on the device.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using StandIn;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1,
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public bool MainLauncher { get; set; }

        public string Theme { get; set; }

        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }

        public SoftInput WindowSoftInputMode { get; set; }
    }

    /// <summary>The app's context outside its activities.</summary>
    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public class Activity : Context
    {
        enum Zustaende { Erzeugt, Laeuft, Pausiert, Gestoppt, Zerstoert }

        Zustaende _zustand;
        string _titel;
        bool _beendet;
        internal Activity Aufrufer;
        internal int AnfrageCode = -1;
        internal Result ErgebnisCode = Result.Canceled;
        internal Intent ErgebnisDaten;
        internal readonly List<Tuple<int, Result, Intent>> AusstehendeErgebnisse = new List<Tuple<int, Result, Intent>>();
        internal readonly List<Dialog> Dialoge = new List<Dialog>();
        internal Menue Menue;
        internal View Inhalt;
        internal View Fokus;

        public Intent Intent { get; set; }

        /// <summary>The label of the activity's [Activity] attribute, else the app's.</summary>
        public string Title
        {
            get => _titel ?? Geraet.Aktuell.App.Aufloesen(GetType().GetCustomAttribute<ActivityAttribute>()?.Label) ?? Geraet.Aktuell.App.Label;
            set => _titel = value;
        }

        public Window Window { get; } = new Window();

        public FragmentManager FragmentManager => new FragmentManager(this);

        public MenuInflater MenuInflater => new MenuInflater(this);

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        protected virtual void OnStart() { }

        protected virtual void OnRestart() { }

        protected virtual void OnResume() { }

        protected virtual void OnPause() { }

        protected virtual void OnStop() { }

        protected virtual void OnDestroy() { }

        protected virtual void OnNewIntent(Intent intent) { }

        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }

        public virtual void OnBackPressed() => Finish();

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public void SetContentView(int layoutResID)
        {
            Inhalt = Aufblaeher.Aufblasen(this, Geraet.Aktuell.App.Datei("Layout", "layout", layoutResID));
        }

        public View FindViewById(int id) => Inhalt?.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => View.Als<T>(FindViewById(id));

        /// <summary>As on Android, the new activity comes up after the current message.</summary>
        public override void StartActivity(Intent intent) => StartActivityForResult(intent, -1);

        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public void StartActivityForResult(Intent intent, int requestCode)
        {
            Geraet.Aktuell.Post(() => Geraet.Aktuell.Starten(this, intent, requestCode));
        }

        public void SetResult(Result resultCode, Intent data)
        {
            ErgebnisCode = resultCode;
            ErgebnisDaten = data;
        }

        public void Finish()
        {
            if (_beendet) return;
            _beendet = true;
            Geraet.Aktuell.Post(() => Geraet.Aktuell.Entfernen(this));
        }

        /// <summary>Runs at once on the UI thread; from a task the app started, after the current message.</summary>
        public void RunOnUiThread(Action action)
        {
            var geraet = Geraet.Aktuell;
            if (geraet.AufUiThread && !geraet.ImHintergrund) action();
            else geraet.Post(action);
        }

        internal void NeuesIntent(Intent intent) => OnNewIntent(intent);

        internal void Erzeugen()
        {
            OnCreate(null);
            OnStart();
            OnResume();
            _zustand = Zustaende.Laeuft;
            ErzeugeMenue();
        }

        void ErzeugeMenue()
        {
            var menue = new Menue();
            if (OnCreateOptionsMenu(menue)) Menue = menue;
        }

        internal void Pausieren()
        {
            if (_zustand != Zustaende.Laeuft) return;
            OnPause();
            _zustand = Zustaende.Pausiert;
        }

        internal void Stoppen()
        {
            Pausieren();
            if (_zustand != Zustaende.Pausiert) return;
            OnStop();
            _zustand = Zustaende.Gestoppt;
        }

        /// <summary>Back on top: results of what it started arrive before OnResume.</summary>
        internal void Fortsetzen()
        {
            if (_zustand == Zustaende.Gestoppt)
            {
                OnRestart();
                OnStart();
            }
            var ergebnisse = AusstehendeErgebnisse.ToList();
            AusstehendeErgebnisse.Clear();
            foreach (var ergebnis in ergebnisse)
                OnActivityResult(ergebnis.Item1, ergebnis.Item2, ergebnis.Item3);
            OnResume();
            _zustand = Zustaende.Laeuft;
        }

        internal void Zerstoeren()
        {
            Stoppen();
            OnDestroy();
            _zustand = Zustaende.Zerstoert;
            Dialoge.Clear();
        }
    }

    public class Dialog : Java.Lang.Object
    {
        internal readonly Activity Besitzer;
        internal string Titel;
        internal bool Abbrechbar = true;

        public Dialog(Context context)
        {
            // A context that is not an activity puts the dialog on the top activity in this stub;
            // on Android, showing a dialog built on a non-activity context throws a
            // WindowManager.BadTokenException.
            Besitzer = context as Activity ?? Geraet.Aktuell.Oben;
        }

        public void Show()
        {
            if (!Besitzer.Dialoge.Contains(this)) Besitzer.Dialoge.Add(this);
        }

        public void Dismiss() => Besitzer.Dialoge.Remove(this);

        public void Cancel() => Dismiss();

        public void SetTitle(string title) => Titel = title;

        public void SetCancelable(bool flag) => Abbrechbar = flag;

        internal virtual string Beschreibung() => GetType().Name + (Titel != null ? " title=" + Geraet.Zitat(Titel) : string.Empty);
    }

    public class AlertDialog : Dialog
    {
        internal string Nachricht;
        internal View Inhalt;
        internal string JaText, NeinText;
        internal EventHandler<DialogClickEventArgs> Ja, Nein;

        protected AlertDialog(Context context) : base(context) { }

        public void SetMessage(string message) => Nachricht = message;

        /// <summary>The person presses the positive (yes) or negative (no) button: its handler runs, then the dialog closes.</summary>
        internal void Druecke(bool ja)
        {
            if ((ja ? JaText : NeinText) == null) throw new Abgelehnt("the dialog has no " + (ja ? "yes" : "no") + " button");
            (ja ? Ja : Nein)?.Invoke(this, new DialogClickEventArgs(ja ? -1 : -2));
            Dismiss();
        }

        internal override string Beschreibung()
        {
            return base.Beschreibung()
                + (Nachricht != null ? " " + Geraet.Zitat(Nachricht) : string.Empty)
                + (Inhalt != null ? Inhalt.Zustand() : string.Empty)
                + (JaText != null ? " yes=" + Geraet.Zitat(JaText) : string.Empty)
                + (NeinText != null ? " no=" + Geraet.Zitat(NeinText) : string.Empty);
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog _dialog;

            public Builder(Context context) { _dialog = new AlertDialog(context); }

            public Builder SetTitle(string title) { _dialog.SetTitle(title); return this; }

            public Builder SetMessage(string message) { _dialog.Nachricht = message; return this; }

            public Builder SetView(View view) { _dialog.Inhalt = view; return this; }

            public Builder SetCancelable(bool cancelable) { _dialog.Abbrechbar = cancelable; return this; }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog.JaText = text;
                _dialog.Ja = handler;
                return this;
            }

            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(_dialog.Besitzer.GetString(textId), handler);

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog.NeinText = text;
                _dialog.Nein = handler;
                return this;
            }

            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton(_dialog.Besitzer.GetString(textId), handler);

            public AlertDialog Show()
            {
                _dialog.Show();
                return _dialog;
            }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }

        /// <summary>As Android's show(context, title, message, indeterminate): not cancelable.</summary>
        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate)
        {
            var dialog = new ProgressDialog(context);
            dialog.SetTitle(title);
            dialog.SetMessage(message);
            dialog.SetCancelable(false);
            dialog.Show();
            return dialog;
        }
    }

    /// <summary>The system's date picker dialog; the person answers it with "date YYYY-MM-DD" (or yes, no).</summary>
    public class DatePickerDialog : AlertDialog
    {
        readonly DatePicker _picker;

        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int month, int dayOfMonth) : base(context)
        {
            _picker = new DatePicker(context);
            _picker.UpdateDate(year, month, dayOfMonth);
            Inhalt = _picker;
            // The button texts are fixed here, while Android takes them from the device's
            // language.
            JaText = "OK";
            NeinText = "Abbrechen";
            Ja = (s, e) => listener?.OnDateSet(_picker, _picker.Year, _picker.Month, _picker.DayOfMonth);
        }

        internal void Waehle(DateTime datum)
        {
            _picker.UpdateDate(datum.Year, datum.Month - 1, datum.Day);
            Druecke(true);
        }

        public interface IOnDateSetListener
        {
            void OnDateSet(DatePicker view, int year, int month, int dayOfMonth);
        }
    }

    /// <summary>The system's time picker dialog; the person answers it with "time HH:MM" (or yes, no).</summary>
    public class TimePickerDialog : AlertDialog
    {
        readonly TimePicker _picker;

        /// <summary>
        /// is24HourView is ignored in this stub, while Android uses it to choose a 12- or 24-hour
        /// clock; the button texts are fixed as in the date picker.
        /// </summary>
        public TimePickerDialog(Context context, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            _picker = new TimePicker(context) { Hour = hourOfDay, Minute = minute };
            Inhalt = _picker;
            JaText = "OK";
            NeinText = "Abbrechen";
            Ja = (s, e) => listener?.OnTimeSet(_picker, _picker.Hour, _picker.Minute);
        }

        internal void Waehle(TimeSpan zeit)
        {
            _picker.Hour = zeit.Hours;
            _picker.Minute = zeit.Minutes;
            Druecke(true);
        }

        public interface IOnTimeSetListener
        {
            void OnTimeSet(TimePicker view, int hourOfDay, int minute);
        }
    }

    public class Fragment : Java.Lang.Object
    {
        public Activity Activity { get; internal set; }
    }

    public class DialogFragment : Fragment
    {
        Dialog _dialog;

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

        /// <summary>As a fragment transaction, the dialog comes up after the current message.</summary>
        public void Show(FragmentManager manager, string tag)
        {
            // The tag is ignored and no fragment is added to the manager here, while Android
            // records the fragment under the tag so that FindFragmentByTag returns it.
            Geraet.Aktuell.Post(() =>
            {
                Activity = manager.Activity;
                _dialog = OnCreateDialog(null);
                _dialog.Show();
            });
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal readonly Activity Activity;

        internal FragmentManager(Activity activity) { Activity = activity; }
    }

    /// <summary>The device has a secured lock screen (and an enrolled finger).</summary>
    public class KeyguardManager : Java.Lang.Object
    {
        /// <summary>
        /// Fixed to true in this stub, while Android reports whether a PIN, pattern or password
        /// locks the screen.
        /// </summary>
        public bool IsKeyguardSecure => true;
    }
}
