using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Shared_Logik.Services;
using SQLite;
using TransportApi;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The server stand-in started in-process on a free loopback port, once per test class
    /// (IClassFixture), with its data store, and SQLite files whose apiUrl setting points at it.
    /// </summary>
    public sealed class TestServer : IDisposable
    {
        private readonly WebApplication _app;
        private readonly string _ordner = Path.Combine(Path.GetTempPath(), "app-tests-" + Guid.NewGuid().ToString("N"));

        public TestServer()
        {
            _app = Programm.Erstelle(new[] { "--urls", "http://127.0.0.1:0" });
            _app.StartAsync().GetAwaiter().GetResult();
            Url = _app.Urls.First() + "/";
            Directory.CreateDirectory(_ordner);
        }

        /// <summary>
        /// Base address as the settings screen stores it, e.g. http://127.0.0.1:41234/.
        /// </summary>
        public string Url { get; }

        public Datenbestand Daten => _app.Services.GetRequiredService<Datenbestand>();

        /// <summary>
        /// A new SQLite file, opened as the app opens its own, with the apiUrl setting.
        /// </summary>
        public SQLiteConnection NeueVerbindung()
        {
            var connection = new SQLiteConnection(Path.Combine(_ordner, Guid.NewGuid().ToString("N") + ".sqlite"), true);
            ServiceManager.GetEinstellungenService(connection).SpeichereApiUrl(Url);
            return connection;
        }

        /// <summary>
        /// A new SQLite file with the given seeded user signed in.
        /// </summary>
        public SQLiteConnection Angemeldet(string benutzer = "fahrer1", string passwort = "geheim1")
        {
            var connection = NeueVerbindung();
            var signIn = ServiceManager.GetSignInService(connection);
            signIn.ShowError = fehler => throw new Exception(fehler);
            Assert.True(signIn.SignIn(benutzer, passwort));
            return connection;
        }

        public void Dispose()
        {
            _app.StopAsync().GetAwaiter().GetResult();
            _app.DisposeAsync().AsTask().GetAwaiter().GetResult();
            try { Directory.Delete(_ordner, true); } catch (IOException) { }
        }
    }
}
