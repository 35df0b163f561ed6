// Stand-in of the Android API for this app: the app's resources as the Android build would pack them.
// Ids come from the app's Resource.Designer.cs by name; layouts, menus and strings from the
// Resources/ folder and the manifest from Properties/AndroidManifest.xml beside the app's assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace StandIn
{
    internal sealed class AppRessourcen
    {
        internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        readonly Type _resource;
        readonly string _ordner;
        readonly Dictionary<string, Dictionary<int, string>> _namen = new Dictionary<string, Dictionary<int, string>>();
        readonly Dictionary<string, string> _texte = new Dictionary<string, string>();
        readonly XElement _manifest;

        internal AppRessourcen(Assembly app)
        {
            _resource = app.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Layout") != null && t.GetNestedType("Id") != null) ?? throw new InvalidOperationException(app.GetName().Name + " has no Resource class");
            var basis = Path.GetDirectoryName(app.Location);
            _ordner = Path.Combine(basis, "Resources");
            var werte = Path.Combine(_ordner, "values");
            if (Directory.Exists(werte))
                foreach (var datei in Directory.GetFiles(werte, "*.xml"))
                    foreach (var s in XDocument.Load(datei).Root.Elements("string"))
                        _texte[(string)s.Attribute("name")] = Entschluessele(s.Value);
            var manifest = Path.Combine(basis, "Properties", "AndroidManifest.xml");
            _manifest = File.Exists(manifest) ? XDocument.Load(manifest).Root : new XElement("manifest");
        }

        /// <summary>The app's Resource class (Resource.Designer.cs).</summary>
        internal Type Resource => _resource;

        /// <summary>Resource.[art].[name], or null where the designer lacks it.</summary>
        internal int? Wert(string art, string name)
        {
            var feld = _resource.GetNestedType(art)?.GetField(name, BindingFlags.Public | BindingFlags.Static);
            return feld == null ? (int?)null : (int)feld.GetValue(null);
        }

        /// <summary>The name of the constant in Resource.[art] that holds the value, or null.</summary>
        internal string Name(string art, int wert)
        {
            if (!_namen.TryGetValue(art, out var namen))
            {
                namen = new Dictionary<int, string>();
                var typ = _resource.GetNestedType(art);
                if (typ != null)
                    foreach (var feld in typ.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                        namen[(int)feld.GetValue(null)] = feld.Name;
                _namen[art] = namen;
            }
            return namen.TryGetValue(wert, out var name) ? name : null;
        }

        internal string Text(int id)
        {
            var name = Name("String", id);
            if (name == null || !_texte.TryGetValue(name, out var text))
                throw new Android.Content.Res.Resources.NotFoundException(string.Format("String resource ID #0x{0:x} ({1})", id, name));
            return text;
        }

        /// <summary>An attribute value: @string/x gives the text, anything else is taken as it is.</summary>
        internal string Aufloesen(string wert)
        {
            // Only @string/ references are looked up. Any other reference, such as @color/ or
            // @dimen/, comes back as its raw text, where Android would give the referenced
            // resource's value.
            if (wert != null && wert.StartsWith("@string/"))
            {
                var name = wert.Substring(8);
                return _texte.TryGetValue(name, out var text) ? text : throw new Android.Content.Res.Resources.NotFoundException("String resource " + name);
            }
            return wert;
        }

        /// <summary>Resources/[ordner]/[name].axml or .xml for the id in Resource.[art].</summary>
        internal XElement Datei(string art, string ordner, int id)
        {
            var name = Name(art, id) ?? throw new Android.Content.Res.Resources.NotFoundException(string.Format("{0} resource ID #0x{1:x}", art, id));
            foreach (var endung in new[] { ".axml", ".xml" })
            {
                var pfad = Path.Combine(_ordner, ordner, name + endung);
                if (File.Exists(pfad)) return XDocument.Load(pfad).Root;
            }
            throw new Android.Content.Res.Resources.NotFoundException("Resources/" + ordner + "/" + name + ".axml");
        }

        internal string PaketName => (string)_manifest.Attribute("package") ?? "app";

        internal int VersionCode => (int?)_manifest.Attribute(AndroidNs + "versionCode") ?? 1;

        internal string Label => Aufloesen((string)_manifest.Element("application")?.Attribute(AndroidNs + "label")) ?? PaketName;

        internal bool HatBerechtigung(string berechtigung)
        {
            return _manifest.Elements("uses-permission").Any(e => (string)e.Attribute(AndroidNs + "name") == berechtigung);
        }

        /// <summary>Android's escapes in string resources: \n, \t, \', \", \\ and surrounding quotes.</summary>
        static string Entschluessele(string roh)
        {
            var text = roh.Trim();
            if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
                text = text.Substring(1, text.Length - 2);
            var sb = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\\' && i + 1 < text.Length)
                {
                    char c = text[++i];
                    sb.Append(c == 'n' ? '\n' : c == 't' ? '\t' : c);
                }
                else sb.Append(text[i]);
            }
            return sb.ToString();
        }
    }
}
