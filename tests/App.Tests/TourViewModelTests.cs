/*
 * Unit tests for TourViewModel validation and delivery-note bookkeeping, run without a server.
 * Each test builds a view model through SetTourdaten and then Init, then checks which
 * ErgebnisValidierung value comes back as fields are filled in one at a time. Each assertion
 * expects the next missing item to be reported, so the order of the assertions follows the order
 * in which the validators check their fields.
 */
using Shared_Logik.Models;
using System;
using System.Linq;
using Xunit;

namespace App.Tests
{
    public class TourViewModelTests
    {
        /// <summary>
        /// Builds a view model over an empty TourModel, so every validator starts from nothing
        /// filled in.
        /// </summary>
        private static TourViewModel NeueTour()
        {
            var model = new TourViewModel();
            model.SetTourdaten(new TourModel());
            model.Init(7, new DateTime(2026, 12, 14));
            return model;
        }

        [Fact]
        public void SonderfahrtBrauchtBeschreibungUndVolleLieferscheine()
        {
            var model = NeueTour();
            // Before InitSonderfahrt there is no special-trip object, so validation stops at the
            // first check.
            Assert.Equal(ErgebnisValidierung.SonderfahrtObjektFehlt, model.IsValidSonderfahrt());
            model.InitSonderfahrt();
            Assert.Equal(ErgebnisValidierung.KeineSonderfahrtBeschreibung, model.IsValidSonderfahrt());
            model.SonderfahrtBeschreibung = "Eilfahrt";
            Assert.Equal(ErgebnisValidierung.KeineLieferscheine, model.IsValidSonderfahrt());
            // An empty barcode still adds an entry, so the list is no longer empty but the entry
            // fails as blank.
            model.AddLieferschein("");
            Assert.Equal(ErgebnisValidierung.LeererLieferschein, model.IsValidSonderfahrt());
            // Removing the blank note leaves only "4711", so validation passes.
            model.RemoveLieferschein(model.Lieferscheine[0].Id);
            model.AddLieferschein("4711");
            Assert.Equal(ErgebnisValidierung.OK, model.IsValidSonderfahrt());
        }

        [Fact]
        public void NeueLieferscheineZaehlenAbMinusEinsUndNurGespeicherteWerdenGeloescht()
        {
            var tour = new TourModel();
            // Id 7 stands for a delivery note already saved with the tour.
            tour.Lieferscheine.Add(new BD_Lieferscheine { Id = 7, Barcode = "alt" });
            var model = new TourViewModel();
            model.SetTourdaten(tour);
            model.Init(7, DateTime.Today);

            model.AddLieferschein("a");
            model.AddLieferschein("b");
            // New notes get ids counting down from -1, after the saved note with id 7.
            Assert.Equal(new long[] { 7, -1, -2 }, model.Lieferscheine.Select(l => l.Id));

            model.RemoveLieferschein(-1);
            model.RemoveLieferschein(7);
            // Id 99 is not in the list, so removing it changes nothing and queues nothing for
            // deletion.
            model.RemoveLieferschein(99);
            Assert.Equal(new long[] { -2 }, model.Lieferscheine.Select(l => l.Id));
            // Only the saved id 7 is queued for deletion on the tour. The unsaved -1 is simply
            // dropped.
            Assert.Equal(new long[] { 7 }, tour.LieferscheineLoeschen);
        }

        [Fact]
        public void ArbeitszeitPrueftBeginnUndEndeJeNachNachtfahrt()
        {
            var model = NeueTour();
            Action<string, string> zeige = (t, m) => { };
            Action schliesse = () => { };
            Assert.Equal(ErgebnisValidierung.KeinArbeitszeitBeginn, model.IsValidArbeitszeit(null, zeige, schliesse));

            model.ArbeitszeitBeginn = new TimeSpan(8, 0, 0);
            model.ArbeitszeitEnde = new TimeSpan(7, 0, 0);
            // On a day trip, an end of 07:00 before a start of 08:00 is rejected.
            Assert.Equal(ErgebnisValidierung.ArbeitszeitEndeKleinerAnfang, model.IsValidArbeitszeit(null, zeige, schliesse));

            model.Nachtfahrt = true;
            // With Nachtfahrt set, the same 08:00 to 07:00 range counts as crossing midnight and
            // passes.
            Assert.Equal(ErgebnisValidierung.OK, model.IsValidArbeitszeit(null, zeige, schliesse));
            model.ArbeitszeitEnde = new TimeSpan(9, 0, 0);
            // On a night trip, an end of 09:00 after the 08:00 start is rejected instead.
            Assert.Equal(ErgebnisValidierung.ArbeitszeitAnfangKleinerEnde, model.IsValidArbeitszeit(null, zeige, schliesse));

            // A tour definition that needs no working time skips every check.
            model.ArbeitszeitBeginn = null;
            Assert.Equal(ErgebnisValidierung.OK, model.IsValidArbeitszeit(null, zeige, schliesse, new SD_Touren { ArbeitszeitErforderlich = false }));
        }

        [Fact]
        public void Schritt1OhneTourTaetigkeitBrauchtKundeUndLaufendeTour()
        {
            var model = NeueTour();
            Action<string, string> zeige = (t, m) => { };
            Action schliesse = () => { };
            // Step 1 checks the activity first, then the customer, then the running tour id.
            Assert.Equal(ErgebnisValidierung.KeineTaetigkeitPerson, model.IsValidSchritt1(null, null, zeige, schliesse));

            model.TätigkeitId = (int)TaetigkeitEnum.Warten;
            Assert.Equal(ErgebnisValidierung.KeinKunde, model.IsValidSchritt1(null, null, zeige, schliesse));

            model.KundenId = 3;
            Assert.Equal(ErgebnisValidierung.KeineBDTourIDTaetigkeit, model.IsValidSchritt1(null, null, zeige, schliesse));

            model.BDTourId = 12;
            Assert.Equal(ErgebnisValidierung.OK, model.IsValidSchritt1(null, null, zeige, schliesse));
        }
    }
}
