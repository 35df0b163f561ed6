/*
 * Runs one job each against a shared TestServer through connections from the fixture, starting
 * with sign-in. NeueTour builds the half-filled tour used by several tests here and in the device
 * tests. Tests leave the server with data, so their checks look at rows they created themselves or
 * filter by id and name.
 */
using System;
using System.Linq;
using Shared_Logik.Interfaces;
using Shared_Logik.Models;
using Shared_Logik.Services;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// One job each through ServiceManager's services against the server stand-in.
    /// </summary>
    public class ServerTests : IClassFixture<TestServer>
    {
        private readonly TestServer _server;

        public ServerTests(TestServer server)
        {
            _server = server;
        }

        /// <summary>
        /// A tour as step 1 and 2 fill it: activity Tour, customer, vehicle, tour definition,
        /// working start, tour start, km at start.
        /// </summary>
        internal static TourViewModel NeueTour(IZeiterfassungService zeit, DateTime datum, int kundenId, int fahrzeugId, int tourId)
        {
            var tour = new TourViewModel();
            // The view model first gets a fresh TourModel, which Init and the setters below fill
            // and GetTourdaten later returns for saving.
            tour.SetTourdaten(new TourModel());
            tour.Init(zeit.MitarbeiterId, datum);
            tour.TätigkeitId = (int)TaetigkeitEnum.Tour;
            tour.KundenId = kundenId;
            tour.FahrzeugId = fahrzeugId;
            tour.TourId = tourId;
            // No end values are set, so a tour saved as built stays open until a caller fills in
            // the end values and sets BDTourAbgeschlossen.
            tour.ArbeitszeitBeginn = new TimeSpan(6, 0, 0);
            tour.TourBeginn = new TimeSpan(6, 30, 0);
            tour.KilometerStandStart = 1000;
            tour.Kundenanzahl = 5;
            return tour;
        }

        [Fact]
        public void AnmeldungGelingtNurMitRichtigemPasswort()
        {
            using var connection = _server.NeueVerbindung();
            var signIn = ServiceManager.GetSignInService(connection);
            // The no-op handler swallows the error report that the failed sign-in raises.
            signIn.ShowError = fehler => { };

            Assert.False(signIn.SignIn("fahrer1", "falsch"));
            Assert.True(signIn.SignIn("fahrer1", "geheim1"));
            // Signing in as fahrer1 makes the service's MitarbeiterId 1, the id the other tests
            // write into their rows.
            Assert.Equal(1, signIn.MitarbeiterId);
            signIn.CheckSignInState();
            Assert.True(signIn.IsSignIn);

            // Another driver signing in over the stored user: the token still validates for them.
            Assert.True(signIn.SignIn("fahrer2", "geheim2"));
            signIn.CheckSignInState();
            Assert.True(signIn.IsSignIn);
        }

        [Fact]
        public void BetankungWirdAlsLetzteGelesen()
        {
            using var connection = _server.Angemeldet();
            var fahrzeuge = ServiceManager.GetFahrzeugeService(connection);
            var jetzt = fahrzeuge.DateTimeNow;

            Assert.True(fahrzeuge.SpeichereBetankung(new BD_Tanken { Fuhrpark_Id = 2, Mitarbeiter_Id = 1, KM_Stand_Betankung = 87500, Liter = 60m, Zeitstempel = jetzt.AddDays(-3) }));
            // The second fuelling continues from the first: 88100 - 87500 = 600 km on 54.5 l,
            // which is about 9.1 l per 100 km.
            Assert.True(fahrzeuge.SpeichereBetankung(new BD_Tanken { Fuhrpark_Id = 2, Mitarbeiter_Id = 1, KM_Stand_Betankung = 88100, Liter = 54.5m, KM_Stand_Letzte_Betankung = 87500, Durchschnittsverbrauch = 9.1m, Zeitstempel = jetzt }));

            // Vehicle 2 gets the second fuelling back, which is later both in time and in save
            // order. Vehicle 1 has none, so the call returns null.
            var letzte = fahrzeuge.GetLetzteBetankung(2);
            Assert.Equal(88100, letzte.KM_Stand_Betankung);
            Assert.Equal(54.5m, letzte.Liter);
            Assert.Null(fahrzeuge.GetLetzteBetankung(1));
        }

        [Fact]
        public void ReklamationMitFotoWirdGespeichert()
        {
            using var connection = _server.Angemeldet();
            var reklamation = new BD_Reklamation { Fotoname = "reklamation1.jpg", Foto = new byte[] { 1, 2, 3 }, Beschreibung = "Palette beschädigt", Lieferscheinnummer = "LS-4711", Zeitstempel = DateTime.Today };

            Assert.True(ServiceManager.GetReklamationService(connection).SpeichereReklamation(reklamation));

            // Saving writes the new server id back into the passed object, and the photo bytes are
            // stored under its Fotoname.
            Assert.True(reklamation.Id > 0);
            Assert.Equal(new byte[] { 1, 2, 3 }, _server.Daten.Reklamationsfotos["reklamation1.jpg"].FileData);
            Assert.Equal("LS-4711", _server.Daten.BDReklamationen.Single(r => r.Id == reklamation.Id).Lieferscheinnummer);
        }

        [Fact]
        public void TourWirdAngelegtGelesenUndAbgeschlossen()
        {
            using var connection = _server.Angemeldet("fahrer2", "geheim2");
            var zeit = ServiceManager.GetZeiterfassungService(connection);
            var tour = NeueTour(zeit, zeit.DateTimeNow, 3, 2, 5);
            tour.AddBeladefoto("beladung1.jpg");
            tour.GetTourdaten().BeladefotoNeuDateien[0].FileData = new byte[] { 7 };

            // A tour saved without end values is open, so it is found again together with its tour
            // definition, vehicle and uploaded load photo.
            var gespeichert = zeit.SpeichereTour(tour.GetTourdaten());
            var offen = zeit.GetOffeneTour(2);

            Assert.Equal(gespeichert.Tour.Id, offen.Tour.Id);
            Assert.Equal(5, offen.TätigkeitTour.Tour_Id);
            Assert.Equal(2, offen.TätigkeitFahrzeug.Fuhrpark_Id);
            Assert.Equal("beladung1.jpg", offen.Beladefotos.Single().Name);
            Assert.Equal(new byte[] { 7 }, _server.Daten.Beladefotos["beladung1.jpg"].FileData);
            Assert.Equal(1, zeit.GetAnzahlBDTouren(2, DateTime.Today));

            // The tour is reloaded from the server copy, so the closing save updates the stored
            // tour and does not add a new one.
            tour.SetTourdaten(offen);
            tour.TourEnde = new TimeSpan(14, 0, 0);
            tour.ArbeitszeitEnde = new TimeSpan(14, 30, 0);
            tour.KilometerStandEnde = 1180;
            tour.BDTourAbgeschlossen = true;
            Assert.NotNull(zeit.SpeichereTour(tour.GetTourdaten()));
            // Once the tour is closed, no open tour is returned any more.
            Assert.Null(zeit.GetOffeneTour(2));
        }

        [Fact]
        public void WochenuebersichtSummiertGespeicherteZeiten()
        {
            using var connection = _server.Angemeldet();
            var zeit = ServiceManager.GetZeiterfassungService(connection);
            // The date is a Monday, so both saved entries fall in the week being queried.
            var montag = new DateTime(2026, 3, 2);
            var tour = NeueTour(zeit, montag, 1, 1, 1);
            tour.ArbeitszeitEnde = new TimeSpan(14, 30, 0);
            tour.Pause = 30;
            tour.KilometerStandEnde = 1180;
            tour.BDTourAbgeschlossen = true;
            Assert.NotNull(zeit.SpeichereTour(tour.GetTourdaten()));
            var personenzeit = new ZeiterfassungModel
            {
                Arbeitszeit = new BD_Arbeitszeiten { Mitarbeiter_Id = 1, Datum = montag.AddDays(2), Arbeitsbeginn = new TimeSpan(8, 0, 0), Arbeitsende = new TimeSpan(12, 15, 0) },
                Tätigkeit = new BD_Taetigkeiten { Mitarbeiter_Id = 1, Ma_TK = true, Datum = montag.AddDays(2), Taetigkeiten_Id = 20 }
            };
            Assert.NotNull(zeit.SpeicherePersonenzeiten(personenzeit));

            // Any day of the week picks that week, here Friday. The result lists Monday to Sunday
            // and then a sum row.
            var zeilen = zeit.GetWochenuebersicht(montag.AddDays(4)).ToList();

            Assert.Equal(Enum.GetValues<DayOfWeek>().Skip(1).Append(DayOfWeek.Sunday), zeilen.Take(7).Select(z => z.Tag));
            Assert.Equal(new[] { false, false, false, false, false, false, false, true }, zeilen.Select(z => z.Summe));
            // Monday runs from 06:00 to 14:30 minus a 30-minute pause, which is 8 hours. Wednesday
            // runs from 08:00 to 12:15, which is 4.25 hours. The sum is 12.25.
            Assert.Equal(new decimal?[] { 8m, null, 4.25m, null, null, null, null, 12.25m }, zeilen.Select(z => z.Arbeitszeit));
            // Kilometres (1180 - 1000 = 180) and customers come only from the tour, so the
            // Wednesday personal time leaves them empty.
            Assert.Equal(new int?[] { 180, null, null, null, null, null, null, 180 }, zeilen.Select(z => z.Kilometer));
            Assert.Equal(new int?[] { 5, null, null, null, null, null, null, 5 }, zeilen.Select(z => z.Kunden));
        }

        [Fact]
        public void PersonenzeitWirdGelesenUndGespeichert()
        {
            using var connection = _server.Angemeldet();
            var zeit = ServiceManager.GetZeiterfassungService(connection);
            Assert.Contains(zeit.GetTätigkeitsartenZeitErfassung(), t => t.Id == 20);

            // With no open entry, the service returns a new one whose ids are 0.
            var neu = zeit.GetPersonenzeiten();
            Assert.Equal(0, neu.Tätigkeit.Id);
            neu.Tätigkeit.Taetigkeiten_Id = 20;
            neu.Arbeitszeit.Arbeitsbeginn = new TimeSpan(7, 0, 0);
            var gespeichert = zeit.SpeicherePersonenzeiten(neu);

            var offen = zeit.GetPersonenzeiten();
            Assert.Equal((gespeichert.Tätigkeit.Id, gespeichert.Arbeitszeit.Id, new TimeSpan(7, 0, 0)), (offen.Tätigkeit.Id, offen.Arbeitszeit.Id, offen.Arbeitszeit.Arbeitsbeginn.Value));
            offen.Arbeitszeit.Arbeitsende = new TimeSpan(11, 0, 0);
            // Adding the end time and saving again keeps the working-time id, so the stored row is
            // updated.
            Assert.Equal(gespeichert.Arbeitszeit.Id, zeit.SpeicherePersonenzeiten(offen).Arbeitszeit.Id);
            // After the end is stored the entry is closed, and the next read returns a new one
            // again.
            Assert.Equal(0, zeit.GetPersonenzeiten().Tätigkeit.Id);
        }
    }
}
