// Stand-in of the Android API for this app: Android.Widget. Widgets keep their state and raise their
// C# events as Android does: a Spinner reports ItemSelected after its selection changes and once after
// its adapter is set (posted, as a layout pass would); an AutoCompleteTextView filters its adapter by
// the typed text and, on a pick, sets the text first and then raises ItemClick with the position in the
// filtered list; a ListView hands ItemLongClick the adapter's GetItemId.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Text;
using Android.Views;
using StandIn;

namespace Android.Widget
{
    /// <summary>
    /// Widget state lives in plain fields. Waehle and PerformItemLongClick act for the person and
    /// throw Abgelehnt where the widget could not take that action. Each widget's Zustand adds its
    /// own state to the screen line that View builds.
    /// </summary>
    public class TextView : View
    {
        string _text = string.Empty;

        public TextView(Context context) : base(context) { }

        /// <summary>Setting it raises BeforeTextChanged, TextChanged and AfterTextChanged, as Android's TextWatcher.</summary>
        public string Text
        {
            get => _text;
            set
            {
                var alt = _text;
                var neu = value ?? string.Empty;
                BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(alt, 0, alt.Length, neu.Length));
                _text = neu;
                TextChanged?.Invoke(this, new TextChangedEventArgs(neu, 0, alt.Length, neu.Length));
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs());
                NachTextaenderung();
            }
        }

        public string Hint { get; set; }

        public InputTypes InputType { get; set; }

        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

        internal virtual void NachTextaenderung() { }

        /// <summary>
        /// Height is 48 per line, counted by newlines, with no wrapping by width or font. For
        /// example, "a\nb" measures 96, while Android measures the laid-out text.
        /// </summary>
        internal override int Messe() => LayoutParameters.Height > 0 ? LayoutParameters.Height : 24 * Aufblaeher.Dichte * Math.Max(1, _text.Split('\n').Length);

        bool IstPasswort
        {
            get
            {
                var klasse = InputType & InputTypes.MaskClass;
                var variante = InputType & InputTypes.MaskVariation;
                return (klasse == InputTypes.ClassText && variante == InputTypes.TextVariationPassword)
                    || (klasse == InputTypes.ClassNumber && variante == InputTypes.NumberVariationPassword);
            }
        }

        internal override string Zustand()
        {
            var text = IstPasswort ? new string('•', _text.Length) : _text;
            return " " + Geraet.Zitat(text) + (text.Length == 0 && Hint != null ? " hint=" + Geraet.Zitat(Hint) : "");
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class CompoundButton : Button
    {
        bool _checked;

        public CompoundButton(Context context) : base(context) { }

        public bool Checked
        {
            get => _checked;
            set
            {
                if (_checked == value) return;
                _checked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        /// <summary>A tap toggles the box, then raises Click.</summary>
        public override bool PerformClick()
        {
            // This returns true even with no Click handler, whereas Android's CompoundButton
            // returns what the base click returns, which is false without a listener.
            Checked = !Checked;
            base.PerformClick();
            return true;
        }

        internal override string Zustand() => base.Zustand() + (Checked ? " checked" : " unchecked");

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }

            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        /// <summary>What the view shows: a drawable's name or a bitmap's size.</summary>
        internal string Bildname;

        public ImageView(Context context) : base(context) { }

        public void SetImageBitmap(Android.Graphics.Bitmap bm) => Bildname = bm == null ? null : bm.Width + "x" + bm.Height;

        public void SetImageResource(int resId) => Bildname = Geraet.Aktuell.App.Name("Drawable", resId) ?? resId.ToString();

        internal override string Zustand() => Bildname == null ? string.Empty : " image=" + Bildname;
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
    }

    public class AutoCompleteTextView : EditText
    {
        bool _vervollstaendigt;

        public AutoCompleteTextView(Context context) : base(context) { }

        public IListAdapter Adapter { get; set; }

        internal int Threshold = 2;

        internal bool IsPopupShowing { get; private set; }

        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;

        internal void DismissDropDown() => IsPopupShowing = false;

        /// <summary>Typing filters the adapter; the list drops down while the field has the focus.</summary>
        internal override void NachTextaenderung()
        {
            if (_vervollstaendigt || !(Adapter is IFilterbar filter)) return;
            if (Text.Length >= Threshold)
                IsPopupShowing = filter.Filtere(Text) > 0 && IsFocused;
            else
                DismissDropDown();
        }

        internal void Waehle(int position)
        {
            if (!IsPopupShowing) throw new Abgelehnt("no drop-down list is open under this field: type first");
            if (position < 0 || position >= Adapter.Count) throw new Abgelehnt("no item " + position + " in the drop-down list");
            _vervollstaendigt = true;
            try { Text = ((IFilterbar)Adapter).Vervollstaendigung(position); }
            finally { _vervollstaendigt = false; }
            // Parent and view are null here, where Android passes the drop-down list and the
            // picked row.
            ItemClick?.Invoke(this, new AdapterView.ItemClickEventArgs(null, null, position, Adapter.GetItemId(position)));
            DismissDropDown();
        }

        internal override string Zustand() => base.Zustand() + (IsPopupShowing ? " dropdown=" + AdapterView.Eintraege(Adapter, false) : string.Empty);
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }

        internal static string Eintraege(IAdapter adapter, bool aufgeklappt)
        {
            if (adapter == null) return "[]";
            var texte = new List<string>();
            for (int i = 0; i < adapter.Count; i++)
            {
                var zeile = aufgeklappt && adapter is ISpinnerAdapter s ? s.GetDropDownView(i, null, null) : adapter.GetView(i, null, null);
                texte.Add(Geraet.Zitat(string.Join(" ", zeile.FindeAlle().OfType<TextView>().Select(t => t.Text))));
            }
            return "[" + string.Join(", ", texte) + "]";
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }

            public View View { get; }

            public int Position { get; }

            public long Id { get; }
        }

        public class ItemLongClickEventArgs : ItemClickEventArgs
        {
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id) : base(parent, view, position, id)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }

        public class ItemSelectedEventArgs : ItemClickEventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { }
        }
    }

    public class Spinner : AdapterView
    {
        ISpinnerAdapter _adapter;
        int _auswahl = -1, _gemeldet = -1;
        long _gemeldeteId = -1;
        bool _geplant;

        public Spinner(Context context) : base(context) { }

        public ISpinnerAdapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter is BaseAdapter alt) alt.Geaendert -= DatenGeaendert;
                _adapter = value;
                if (_adapter is BaseAdapter neu) neu.Geaendert += DatenGeaendert;
                _gemeldet = -1;
                _auswahl = _adapter != null && _adapter.Count > 0 ? 0 : -1;
                Planen();
            }
        }

        public int SelectedItemPosition => _auswahl;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public void SetSelection(int position)
        {
            _auswahl = position;
            Planen();
        }

        void DatenGeaendert()
        {
            int anzahl = _adapter.Count;
            _auswahl = anzahl == 0 ? -1 : Math.Min(Math.Max(_auswahl, 0), anzahl - 1);
            Planen();
        }

        /// <summary>As Android's layout pass: the selection is checked after the current message.</summary>
        void Planen()
        {
            if (_geplant) return;
            _geplant = true;
            Geraet.Aktuell.Post(() =>
            {
                _geplant = false;
                long id = _auswahl >= 0 ? _adapter.GetItemId(_auswahl) : -1;
                if (_auswahl == _gemeldet && id == _gemeldeteId) return;
                _gemeldet = _auswahl;
                _gemeldeteId = id;
                if (_auswahl >= 0)
                    ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, null, _auswahl, id));
            });
        }

        internal void Waehle(int position)
        {
            if (_adapter == null || position < 0 || position >= _adapter.Count) throw new Abgelehnt("no item " + position + " in this spinner");
            SetSelection(position);
        }

        internal override string Zustand() => " selection=" + _auswahl + " items=" + Eintraege(_adapter, true);
    }

    public enum ChoiceMode
    {
        None = 0,
        Single = 1,
        Multiple = 2,
    }

    public class ListView : AdapterView
    {
        public ListView(Context context) : base(context) { }

        public IListAdapter Adapter { get; set; }

        /// <summary>
        /// The mode is only stored: no checked items are tracked, unlike Android's ListView.
        /// </summary>
        public ChoiceMode ChoiceMode { get; set; }

        public int DividerHeight { get; set; } = 1;

        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;

        internal void PerformItemLongClick(int position)
        {
            if (Adapter == null || position < 0 || position >= Adapter.Count) throw new Abgelehnt("no item " + position + " in this list");
            // The view passed is a fresh row from GetView, not the row on screen as on Android.
            ItemLongClick?.Invoke(this, new ItemLongClickEventArgs(true, this, Adapter.GetView(position, null, this), position, Adapter.GetItemId(position)));
        }

        internal override string Zustand() => " items=" + Eintraege(Adapter, false);
    }

    public interface IAdapter
    {
        int Count { get; }

        long GetItemId(int position);

        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter
    {
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        internal event Action Geaendert;

        public abstract int Count { get; }

        public virtual long GetItemId(int position) => position;

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);

        public void NotifyDataSetChanged() => Geaendert?.Invoke();
    }

    /// <summary>The filtering of an ArrayAdapter that an AutoCompleteTextView uses.</summary>
    internal interface IFilterbar
    {
        int Filtere(string text);

        string Vervollstaendigung(int position);
    }

    public class ArrayAdapter<T> : BaseAdapter, IFilterbar
    {
        List<T> _eintraege;
        List<T> _alle;

        /// <summary>
        /// The resource id is ignored and rows are plain TextViews. Android inflates that resource
        /// for each row.
        /// </summary>
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
        {
            Context = context;
            _eintraege = new List<T>(objects);
        }

        public Context Context { get; }

        public override int Count => _eintraege.Count;

        public T GetItem(int position) => _eintraege[position];

        /// <summary>A row shows the item's ToString.</summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView as TextView ?? new TextView(Context);
            view.Text = GetItem(position)?.ToString();
            return view;
        }

        /// <summary>Rows on this device are the adapter's own views, so the resource is not inflated.</summary>
        public void SetDropDownViewResource(int resource) { }

        public void Add(T @object)
        {
            (_alle ?? _eintraege).Add(@object);
            NotifyDataSetChanged();
        }

        public void Clear()
        {
            (_alle ?? _eintraege).Clear();
            NotifyDataSetChanged();
        }

        /// <summary>As Android's ArrayFilter: items whose ToString, or a word of it, starts with the text.</summary>
        int IFilterbar.Filtere(string text)
        {
            _alle = _alle ?? _eintraege;
            var praefix = text.ToLowerInvariant();
            _eintraege = _alle.Where(e =>
            {
                var wert = (e?.ToString() ?? string.Empty).ToLowerInvariant();
                return wert.StartsWith(praefix) || wert.Split(' ').Any(w => w.StartsWith(praefix));
            }).ToList();
            NotifyDataSetChanged();
            return _eintraege.Count;
        }

        string IFilterbar.Vervollstaendigung(int position) => GetItem(position)?.ToString();
    }

    public class NumberPicker : View
    {
        string[] _anzeige;
        int _wert;

        public NumberPicker(Context context) : base(context) { }

        /// <summary>
        /// Setting MinValue or MaxValue leaves Value unchanged even when it falls outside the new
        /// range, whereas Android moves the value into range.
        /// </summary>
        public int MinValue { get; set; }

        public int MaxValue { get; set; }

        public int Value
        {
            get => _wert;
            set => _wert = Math.Min(Math.Max(value, MinValue), MaxValue);
        }

        public void SetDisplayedValues(string[] displayedValues) => _anzeige = displayedValues;

        string Anzeige(int wert) => _anzeige != null && wert - MinValue < _anzeige.Length ? _anzeige[wert - MinValue] : wert.ToString();

        /// <summary>The person's pick: a shown value, or the number itself where none are shown.</summary>
        internal void Waehle(string text)
        {
            for (int wert = MinValue; wert <= MaxValue; wert++)
                if (Anzeige(wert) == text) { Value = wert; return; }
            throw new Abgelehnt("the picker has no value " + text + " (" + Anzeige(MinValue) + " to " + Anzeige(MaxValue) + ")");
        }

        internal override string Zustand() => " number=" + Anzeige(Value) + " (" + Anzeige(MinValue) + " to " + Anzeige(MaxValue) + ")";
    }

    public class DatePicker : View
    {
        public DatePicker(Context context) : base(context) { }

        /// <summary>
        /// Year, month and day stay at 0 until UpdateDate sets them, whereas Android's picker
        /// starts at the current date.
        /// </summary>
        public int Year { get; private set; }

        /// <summary>0 for January, as Android.</summary>
        public int Month { get; private set; }

        public int DayOfMonth { get; private set; }

        public void UpdateDate(int year, int month, int dayOfMonth)
        {
            Year = year;
            Month = month;
            DayOfMonth = dayOfMonth;
        }

        internal override string Zustand() => string.Format(" date={0:0000}-{1:00}-{2:00}", Year, Month + 1, DayOfMonth);
    }

    public class TimePicker : View
    {
        public TimePicker(Context context) : base(context) { }

        /// <summary>
        /// Hour and minute start at 0 here, whereas Android's picker starts at the current time.
        /// </summary>
        public int Hour { get; set; }

        public int Minute { get; set; }

        internal override string Zustand() => string.Format(" time={0:00}:{1:00}", Hour, Minute);
    }
}
