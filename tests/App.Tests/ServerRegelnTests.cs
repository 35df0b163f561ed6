/*
 * Checks the server behaviour the jobs depend on: vehicle locking, cached master data and cleanup
 * after a failed save. The fixture gives every test in the class the same TestServer. Each test
 * opens its own signed-in connections and edits the server's Daten directly to set up or trigger a
 * case.
 */
using System;
using System.Linq;
using Shared_Logik.Services;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The rules the jobs rest on, against a server of their own (its data is changed here).
    /// </summary>
    public class ServerRegelnTests : IClassFixture<TestServer>
    {
        private readonly TestServer _server;

        public ServerRegelnTests(TestServer server)
        {
            _server = server;
        }

        [Fact]
        public void FahrzeugEinerOffenenTourIstFuerAndereBlockiert()
        {
            using var fahrer1 = _server.Angemeldet();
            using var fahrer2 = _server.Angemeldet("fahrer2", "geheim2");
            var zeit = ServiceManager.GetZeiterfassungService(fahrer1);
            var offen = zeit.SpeichereTour(ServerTests.NeueTour(zeit, zeit.DateTimeNow, 1, 1, 1).GetTourdaten());

            // Vehicle 1 is held by fahrer1's open tour, so fahrer2 sees only vehicle 2. fahrer1,
            // passing the open tour's id, still sees both.
            Assert.Equal(new[] { 2 }, ServiceManager.GetFahrzeugeService(fahrer2).GetFahrzeuge().Select(f => f.Id));
            Assert.Equal(new[] { 1, 2 }, ServiceManager.GetFahrzeugeService(fahrer1).GetFahrzeuge(offen.Tour.Id).Select(f => f.Id));
            // The open tour uses tour definition 1 and vehicle 1, and for fahrer2 the check with
            // id 1 is false.
            Assert.False(ServiceManager.GetZeiterfassungService(fahrer2).IstSDTourVerfuegbar(null, 1));
        }

        [Fact]
        public void StammdatenWerdenNurBeiNeueremServerzeitpunktNeuGeladen()
        {
            using var connection = _server.Angemeldet();
            var service = ServiceManager.GetFahrzeugeService(connection);
            Assert.Contains(service.GetFahrzeuge(), f => f.Kennzeichen == "HH-TR 102");

            _server.Daten.Fuhrpark.Single(f => f.Id == 2).Kennzeichen = "HH-TR 202";
            // Changing only the row is not enough, because the service still returns the list it
            // loaded before.
            Assert.Contains(service.GetFahrzeuge(), f => f.Kennzeichen == "HH-TR 102");

            var sync = _server.Daten.Synchronisierungen.Single(s => s.Id == "sd_fuhrpark");
            // Moving the sync time of sd_fuhrpark forward by one minute is what makes the next
            // call load the vehicles again.
            sync.LetzteAktualisierung = sync.LetzteAktualisierung.AddMinutes(1);
            Assert.Contains(service.GetFahrzeuge(), f => f.Kennzeichen == "HH-TR 202");
        }

        [Fact]
        public void FehlgeschlageneTourSpeicherungLoeschtHochgeladeneFotos()
        {
            using var connection = _server.Angemeldet();
            var zeit = ServiceManager.GetZeiterfassungService(connection);
            var tour = ServerTests.NeueTour(zeit, zeit.DateTimeNow, 2, 2, 3);
            // The server has no tour with this id, so the save is bound to fail after the photo
            // upload.
            tour.BDTourId = 999999;
            tour.AddBeladefoto("verworfen.jpg");
            // The new photo gets one byte of content so that it is actually uploaded.
            tour.GetTourdaten().BeladefotoNeuDateien[0].FileData = new byte[] { 1 };

            Assert.Null(zeit.SpeichereTour(tour.GetTourdaten()));

            // The failed save must remove the uploaded photo and log an app error whose message is
            // marked NotFound.
            Assert.False(_server.Daten.Beladefotos.ContainsKey("verworfen.jpg"));
            Assert.Contains(_server.Daten.AppFehler, f => f.StackTrace == "SpeichereTour" && f.Message.StartsWith("[NotFound]"));
        }
    }
}
