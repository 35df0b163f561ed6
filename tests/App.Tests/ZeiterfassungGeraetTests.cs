/*
 * Device-level tests that drive the app with scripted actions against the in-process server and
 * then check the records it stored. Each Aktionen call returns the screen text afterwards, so the
 * tests look for dialog lines and "== Activity" markers to see which screen is showing. One test
 * follows a tour from step 1 to the end of step 3. One enters a special trip with one typed and
 * one scanned delivery note. One has a second driver record a waiting time on a tour that the
 * first driver saved.
 */
using System;
using System.Linq;
using Shared_Logik.Services;
using TransportApi;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// Jobs 6 to 8: a tour from step 1 to its end, a special trip, a waiting time on another
    /// employee's running tour.
    /// </summary>
    public class ZeiterfassungGeraetTests : GeraetTest
    {
        [Fact]
        public void TourWirdVonSchritt1BisSchritt3MitFotoAbgeschlossen()
        {
            Angemeldet();
            Aktionen("tap buttonTourZeiterfassung", "select scnTaetigkeiten 1", "select scnKunden 2", "type Kennzeichen HH", "select Kennzeichen 0", "select scnTouren 1", "tap ButtonWeiter", "yes",
                "tap textViewZEArbeitsbeginnValue", "time 06:00", "tap textViewZETourbeginnValue", "time 06:30", "type editTextZEKMTourbeginn 1000", "type editTextZEKundenanzahl 5",
                "camera " + Bild("beladung.jpg", 800, 600), "tap buttonZEFoto", "tap buttonZESchritt2Weiter",
                "tap textViewZETourendeValue", "time 14:00", "tap textViewZEArbeitsendeValue", "time 14:30");
            // Leaving the tour-end kilometre reading blank blocks step 3 with a dialog.
            Assert.Contains("dialog: AlertDialog \"Bitte den Kilometerstand bei Tourende eingeben.\"", Aktionen("tap buttonZESchritt3Weiter"));
            // The daily distance is the end reading minus the start reading: 1250 − 1000 = 250.
            Assert.Contains("textViewZETageskilometerValue: TextView \"250\"", Aktionen("yes", "type editTextZEKMTourende 1250"));
            Assert.Contains("== MainActivity", Aktionen("tap buttonZESchritt3Weiter"));

            var tour = Server.Daten.BDTouren.Single();
            // The closed tour keeps the end reading that was typed in.
            Assert.Equal((Datenbestand.Abgeschlossen, 1250), (tour.StatusId, tour.KM_Stand_Tourende.Value));
            // The photo record links the tour to a stored file by name, and that file must have
            // content.
            Assert.NotEmpty(Server.Daten.Beladefotos[Server.Daten.BDBeladefotos.Single(f => f.BD_Touren_Id == tour.Id).Name].FileData);
            // A new tour starts from the closed tour's activity, customer, vehicle and tour.
            var schritt1 = Aktionen("tap buttonTourZeiterfassung");
            // The new step 1 is prefilled. The plate "HH-TR 101" is the suggestion picked after
            // typing "HH".
            Assert.All(new[] { "scnTaetigkeiten: Spinner selection=1", "scnKunden: Spinner selection=2", "Kennzeichen: AutoCompleteTextView \"HH-TR 101\"", "scnTouren: Spinner selection=1" },
                zeile => Assert.Contains(zeile, schritt1));
        }

        [Fact]
        public void SonderfahrtMitGetipptemUndGescanntemLieferscheinErreichtSchritt2()
        {
            Angemeldet();
            // Choosing tour entry 3 opens the special-trip screen in place of step 2.
            Aktionen("tap buttonTourZeiterfassung", "select scnTaetigkeiten 1", "select scnKunden 2", "type Kennzeichen HH", "select Kennzeichen 0", "select scnTouren 3", "tap ButtonWeiter", "yes");
            Assert.Contains("dialog: AlertDialog \"Bitte eine Beschreibung der Sonderfahrt eingeben.\"", Aktionen("tap ButtonSonderfahrtWeiter"));
            // "LS-1001" is typed in. The second note is read from a generated image carrying
            // "LS-778899" through the scan button.
            Assert.Contains("== ZeiterfassungSchritt2Activity", Aktionen("yes", "type Beschreibung Getränke zum Fest", "type lieferscheinNr LS-1001", "tap addLieferschein",
                "camera " + Bild("lieferschein.jpg", 600, 200, "LS-778899"), "tap scan_button", "tap addLieferschein", "tap ButtonSonderfahrtWeiter"));
            // The barcodes are sorted, so the check does not depend on the order in which they
            // were saved.
            Assert.Equal(new[] { "LS-1001", "LS-778899" }, Server.Daten.BDLieferscheine.Select(l => l.Barcode).OrderBy(b => b));
        }

        [Fact]
        public void WartezeitAufLaufenderTourEinesAnderenWirdGespeichert()
        {
            // The first driver saves a running tour through the service directly, outside the app
            // screens.
            var zeit = ServiceManager.GetZeiterfassungService(Server.Angemeldet());
            zeit.SpeichereTour(ServerTests.NeueTour(zeit, zeit.DateTimeNow, 2, 1, 3).GetTourdaten());
            Angemeldet("fahrer2", "geheim2");
            // Activity 2 on that running tour goes to the working-time screen rather than to step
            // 2.
            Aktionen("tap buttonTourZeiterfassung", "select scnTaetigkeiten 2", "select scnKunden 2", "select scnTouren 1", "tap ButtonWeiter");
            Assert.Contains("dialog: AlertDialog \"Bitte den Arbeitsbeginn eingeben.\"", Aktionen("tap buttonZEArbeitszeitWeiter"));
            Assert.Contains("== MainActivity", Aktionen("yes", "tap textViewZEArbeitsbeginnValue", "time 09:00", "tap textViewZEPauseValue", "number 15",
                "tap textViewZEArbeitsendeValue", "time 10:00", "tap buttonZEArbeitszeitWeiter"));

            // Picks out the waiting-time record for employee 2.
            var wartezeit = Server.Daten.BDArbeitszeiten.Single(a => a.Mitarbeiter_Id == 2);
            // 09:00 to 10:00 with a 15-minute break is stored, and the record is closed.
            Assert.Equal((new TimeSpan(9, 0, 0), new TimeSpan(10, 0, 0), 15, Datenbestand.Abgeschlossen), (wartezeit.Arbeitsbeginn.Value, wartezeit.Arbeitsende.Value, wartezeit.Pause.Value, wartezeit.StatusId));
            // Only the waiting time is closed, not the tour.
            Assert.NotEqual(Datenbestand.Abgeschlossen, Server.Daten.BDTouren.Single().StatusId);
        }
    }
}
