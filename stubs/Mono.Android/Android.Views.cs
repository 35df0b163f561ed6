// Stand-in of the Android API for this app: Android.Views. Views are headless objects with their state
// and C# events; a layout resource is inflated from the app's Resources/layout/<name>.axml.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Widget;
using StandIn;

namespace Android.Views
{
    /// <summary>
    /// Views are never drawn. Measure ignores its specs, and height comes only from a fixed layout
    /// height. Aufblaeher builds a layout from element names and a handful of android: attributes
    /// and skips every other attribute.
    /// </summary>
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    [Flags]
    public enum SoftInput
    {
        StateUnspecified = 0,
        StateUnchanged = 1,
        StateHidden = 2,
        StateAlwaysHidden = 3,
        StateVisible = 4,
        StateAlwaysVisible = 5,
        AdjustResize = 0x10,
        AdjustPan = 0x20,
    }

    public class View : Java.Lang.Object
    {
        public const int NoId = -1;

        internal ViewGroup Eltern;
        /// <summary>The element name in the layout, or the class name.</summary>
        internal string Art;

        public View(Context context)
        {
            Context = context;
            Art = GetType().Name;
        }

        public Context Context { get; }

        public int Id { get; set; } = NoId;

        public ViewStates Visibility { get; set; }

        public bool Enabled { get; set; } = true;

        internal bool IsFocused => (Context as Android.App.Activity)?.Fokus == this;

        /// <summary>Headless: a view is as high as its fixed layout height, else it has no height.</summary>
        public int Height => Math.Max(LayoutParameters.Height, 0);

        public int MeasuredHeight { get; private set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; } = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

        public event EventHandler Click;

        public event EventHandler<LongClickEventArgs> LongClick;

        public virtual bool PerformClick()
        {
            if (Click == null) return false;
            Click(this, EventArgs.Empty);
            return true;
        }

        public bool PerformLongClick()
        {
            var e = new LongClickEventArgs(true);
            if (LongClick == null) return false;
            LongClick(this, e);
            return e.Handled;
        }

        public bool RequestFocus()
        {
            // This always succeeds, even for a hidden, disabled or unfocusable view, whereas
            // Android returns false when the view cannot take focus.
            if (Context is Android.App.Activity activity) activity.Fokus = this;
            return true;
        }

        /// <summary>
        /// Both spec arguments are ignored. The result is Messe's fixed or line-count height, not a
        /// size fitted to the parent's constraints as on Android.
        /// </summary>
        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            MeasuredHeight = Messe();
        }

        /// <summary>The height the view asks for: its fixed layout height, text views a row a line.</summary>
        internal virtual int Messe() => Math.Max(LayoutParameters.Height, 0);

        /// <summary>
        /// A view whose Id was never set still has NoId, so FindViewById(NoId) can return it.
        /// Android returns null for NoId.
        /// </summary>
        public View FindViewById(int id) => FindeAlle().FirstOrDefault(v => v.Id == id);

        public T FindViewById<T>(int id) where T : View => Als<T>(FindViewById(id));

        internal static T Als<T>(View view) where T : View
        {
            if (view == null || view is T) return (T)view;
            throw new InvalidCastException(string.Format("view {0} is a {1}, not a {2}", Geraet.Aktuell?.App.Name("Id", view.Id), view.Art, typeof(T).Name));
        }

        /// <summary>This view and every view below it, in layout order.</summary>
        internal virtual IEnumerable<View> FindeAlle()
        {
            yield return this;
        }

        internal bool IstSichtbar => Visibility == ViewStates.Visible && (Eltern == null || Eltern.IstSichtbar);

        /// <summary>The view's line on the screen: kind, text, items, state.</summary>
        internal string Beschreibung()
        {
            var zustand = Zustand();
            if (!IstSichtbar) zustand += Visibility == ViewStates.Invisible ? " invisible" : " gone";
            if (!Enabled) zustand += " disabled";
            return Art + zustand;
        }

        internal virtual string Zustand() => string.Empty;

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) { Handled = handled; }

            public bool Handled { get; set; }
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> _kinder = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        /// <summary>
        /// A child that already has a parent is added again without complaint. Android throws an
        /// IllegalStateException in that case.
        /// </summary>
        public void AddView(View child)
        {
            child.Eltern = this;
            _kinder.Add(child);
        }

        internal override IEnumerable<View> FindeAlle()
        {
            yield return this;
            foreach (var kind in _kinder)
                foreach (var view in kind.FindeAlle())
                    yield return view;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }
    }

    public class Window : Java.Lang.Object
    {
        internal SoftInput SoftInputMode;

        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;
    }

    public interface IMenuItem
    {
        int ItemId { get; }

        bool IsVisible { get; }

        bool IsEnabled { get; }

        IMenuItem SetTitle(string title);

        IMenuItem SetVisible(bool visible);

        IMenuItem SetEnabled(bool enabled);
    }

    public interface IMenu
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);

        IMenuItem FindItem(int id);
    }

    public class MenuInflater : Java.Lang.Object
    {
        readonly Context _context;

        internal MenuInflater(Context context) { _context = context; }

        /// <summary>
        /// The items of Resources/menu/[name].xml, the name found in the app's Resource.Menu, or of
        /// Resources/layout/[name].axml where the app keeps its menu among the layouts.
        /// </summary>
        public void Inflate(int menuRes, IMenu menu)
        {
            var app = Geraet.Aktuell.App;
            var datei = app.Name("Menu", menuRes) != null ? app.Datei("Menu", "menu", menuRes) : app.Datei("Layout", "layout", menuRes);
            // Only item elements directly under the root are read, so items inside group elements
            // or submenus are skipped. Every item gets group 0 and order 0, whereas Android reads
            // both from the file.
            foreach (var item in datei.Elements("item"))
            {
                var eintrag = menu.Add(0, Aufblaeher.Id((string)item.Attribute(AppRessourcen.AndroidNs + "id")), 0, app.Aufloesen((string)item.Attribute(AppRessourcen.AndroidNs + "title")));
                eintrag.SetVisible((bool?)item.Attribute(AppRessourcen.AndroidNs + "visible") ?? true);
                eintrag.SetEnabled((bool?)item.Attribute(AppRessourcen.AndroidNs + "enabled") ?? true);
            }
        }
    }
}

namespace StandIn
{
    using Android.Views;

    /// <summary>An activity's options menu.</summary>
    internal sealed class Menue : Java.Lang.Object, IMenu
    {
        internal readonly List<Eintrag> Eintraege = new List<Eintrag>();

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var eintrag = new Eintrag { ItemId = itemId, Titel = title };
            Eintraege.Add(eintrag);
            return eintrag;
        }

        public IMenuItem FindItem(int id) => Eintraege.FirstOrDefault(e => e.ItemId == id);

        internal sealed class Eintrag : Java.Lang.Object, IMenuItem
        {
            internal string Titel;

            public int ItemId { get; set; }

            public bool IsVisible { get; private set; } = true;

            public bool IsEnabled { get; private set; } = true;

            public IMenuItem SetTitle(string title) { Titel = title; return this; }

            public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }

            public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
        }
    }

    /// <summary>Builds a layout's views: element name → view class, android:id → Resource.Id, @string → text.</summary>
    internal static class Aufblaeher
    {
        internal const int Dichte = 2;

        internal static View Aufblasen(Context context, XElement element)
        {
            var name = element.Name.LocalName;
            name = name.Substring(name.LastIndexOf('.') + 1);
            // An element name that matches no widget class here becomes a plain ViewGroup, where
            // Android's inflater would fail with an InflateException.
            var typ = typeof(View).Assembly.GetTypes().FirstOrDefault(t => t.Name == name && typeof(View).IsAssignableFrom(t)
                && (t.Namespace == "Android.Widget" || t.Namespace == "Android.Views")) ?? typeof(ViewGroup);
            var view = (View)Activator.CreateInstance(typ, context);
            view.Art = name;
            var app = Geraet.Aktuell.App;
            foreach (var attribut in element.Attributes().Where(a => a.Name.Namespace == AppRessourcen.AndroidNs))
            {
                var wert = attribut.Value;
                switch (attribut.Name.LocalName)
                {
                    case "id": view.Id = Id(wert); break;
                    case "visibility": view.Visibility = (ViewStates)Enum.Parse(typeof(ViewStates), wert, true); break;
                    case "enabled": view.Enabled = bool.Parse(wert); break;
                    case "layout_height": view.LayoutParameters.Height = Groesse(wert); break;
                    case "layout_width": view.LayoutParameters.Width = Groesse(wert); break;
                    case "text": if (view is TextView t) t.Text = app.Aufloesen(wert); break;
                    case "hint": if (view is TextView h) h.Hint = app.Aufloesen(wert); break;
                    case "inputType": if (view is TextView e) e.InputType = Eingabeart(wert); break;
                    case "checked": if (view is CompoundButton c) c.Checked = bool.Parse(wert); break;
                    case "src": if (view is ImageView i) i.Bildname = wert.Substring(wert.IndexOf('/') + 1); break;
                    case "dividerHeight": if (view is ListView l) l.DividerHeight = Groesse(wert); break;
                    case "completionThreshold": if (view is AutoCompleteTextView a) a.Threshold = int.Parse(wert); break;
                }
            }
            foreach (var kind in element.Elements())
                ((ViewGroup)view).AddView(Aufblasen(context, kind));
            return view;
        }

        internal static int Id(string wert)
        {
            var name = wert.Substring(wert.IndexOf('/') + 1);
            return Geraet.Aktuell.App.Wert("Id", name) ?? throw new InvalidOperationException("layout id " + wert + " is not in Resource.Id");
        }

        static int Groesse(string wert)
        {
            if (wert == "match_parent" || wert == "fill_parent") return ViewGroup.LayoutParams.MatchParent;
            if (wert == "wrap_content") return ViewGroup.LayoutParams.WrapContent;
            var zahl = new string(wert.TakeWhile(c => char.IsDigit(c) || c == '.').ToArray());
            // Every unit other than px is multiplied by the fixed density 2, including pt, mm and
            // in, which Android converts by their own factors. For example, "24dp" gives 48 and
            // "10px" gives 10.
            return (int)(double.Parse(zahl, System.Globalization.CultureInfo.InvariantCulture) * (wert.EndsWith("px") ? 1 : Dichte));
        }

        static Android.Text.InputTypes Eingabeart(string wert)
        {
            Android.Text.InputTypes art = 0;
            foreach (var teil in wert.Split('|'))
                switch (teil.Trim())
                {
                    case "text": art |= Android.Text.InputTypes.ClassText; break;
                    case "textPassword": art |= Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword; break;
                    case "textVisiblePassword": art |= Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationVisiblePassword; break;
                    case "number": art |= Android.Text.InputTypes.ClassNumber; break;
                    case "numberDecimal": art |= Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberFlagDecimal; break;
                    case "numberPassword": art |= Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberVariationPassword; break;
                    // Any other name, such as textEmailAddress, keeps only the text class here and
                    // loses the variation that Android's flag value carries.
                    default: art |= Android.Text.InputTypes.ClassText; break;
                }
            return art;
        }
    }
}
