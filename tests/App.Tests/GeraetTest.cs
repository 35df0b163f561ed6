using System;
using System.IO;
using StandIn;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// Base of the device tests: the app started on the stand-in device with its own data folder
    /// and its own server, driven by a person's action lines; each call gives the screen the device
    /// prints. The device runs one app at a time, so every device test is in one collection.
    /// </summary>
    [Collection("Geraet")]
    public abstract class GeraetTest : IDisposable
    {
        protected readonly TestServer Server = new TestServer();
        protected readonly string Datenordner = Path.Combine(Path.GetTempPath(), "geraet-" + Guid.NewGuid().ToString("N"));
        protected Geraet Geraet;

        /// <summary>Starts (or restarts) the app on the data folder.</summary>
        protected string Starte()
        {
            Geraet = new Geraet(Datenordner);
            return Geraet.Starte(typeof(App_Android.Resource).Assembly);
        }

        /// <summary>Runs the action lines in order and gives the last screen.</summary>
        protected string Aktionen(params string[] zeilen)
        {
            var bildschirm = string.Empty;
            foreach (var zeile in zeilen)
                bildschirm = Geraet.Aktion(zeile);
            return bildschirm;
        }

        /// <summary>
        /// Starts the app, points its settings at the test server and signs in with the password.
        /// </summary>
        protected string Angemeldet(string benutzer = "fahrer1", string passwort = "geheim1")
        {
            Starte();
            return Aktionen("menu menuItemEinstellungen", "type editTextEinstellungenUrl " + Server.Url,
                "tap buttonEinstellungenSpeichern", "yes",
                "type editTextSignInBenutzername " + benutzer, "type editTextSignInPasswort " + passwort, "tap buttonLogin");
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }
}
