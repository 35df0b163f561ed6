/*
 * Drives the time-recording and week-overview screens end to end, each test signing in on a fresh
 * device with its own test server. Server data is set up first by calling the shared services
 * directly, and then action lines step through the screens. Each test checks the printed screen
 * text, and the server's stored rows where a save should reach the server.
 */
using System;
using System.Linq;
using Shared_Logik.Services;
using Xunit;

namespace App.Tests
{
    public class PersonenzeitWochenuebersichtGeraetTests : GeraetTest
    {
        [Fact]
        public void PersonenzeitWirdGespeichertWiederGezeigtUndMitEndeAbgeschlossen()
        {
            Angemeldet();
            // Tapping Weiter before any activity is chosen only raises the dialog, so the
            // following yes closes it before the spinner is set.
            Assert.Contains("dialog: AlertDialog \"Bitte eine Tätigkeit wählen.\"", Aktionen("tap buttonPersonalZeiterfassung", "tap buttonPZESchritt1Weiter"));
            Assert.Contains("== MainActivity", Aktionen("yes", "select spinnerPZETaetigkeit 1", "tap textViewPZEArbeitsbeginnValue", "time 07:00", "tap buttonPZESchritt1Weiter"));

            // Reopening the screen loads the still-open entry from the server, so the chosen
            // activity and the start time come back.
            var bildschirm = Aktionen("tap buttonPersonalZeiterfassung");
            Assert.Contains("spinnerPZETaetigkeit: Spinner selection=1", bildschirm);
            Assert.Contains("textViewPZEArbeitsbeginnValue: TextView \"07:00\"", bildschirm);

            // Pause 30, the end time and Weiter close the entry, and the server then holds exactly
            // one working-time row with all three values.
            Assert.Contains("== MainActivity", Aktionen("tap textViewPZEPauseValue", "number 30", "tap textViewPZEArbeitsendeValue", "time 15:30", "tap buttonPZESchritt1Weiter"));
            var arbeitszeit = Server.Daten.BDArbeitszeiten.Single();
            Assert.Equal((new TimeSpan(7, 0, 0), 30, new TimeSpan(15, 30, 0)), (arbeitszeit.Arbeitsbeginn.Value, arbeitszeit.Pause.Value, arbeitszeit.Arbeitsende.Value));
            // The closed entry is not offered again.
            Assert.Contains("textViewPZEArbeitsbeginnValue: TextView \"\"", Aktionen("tap buttonPersonalZeiterfassung"));
        }

        [Fact]
        public void WochenuebersichtZeigtTagUndSummeUndLaedtBeiAnderemDatumNeu()
        {
            // The tour is stored through the services before the app starts. Work from 06:00 to
            // 14:30 minus a 30-minute pause gives 8 hours, km 1000 to 1250 gives 250, and NeueTour
            // sets 5 customers.
            var zeit = ServiceManager.GetZeiterfassungService(Server.Angemeldet());
            var tour = ServerTests.NeueTour(zeit, zeit.DateTimeNow, 1, 1, 1);
            tour.ArbeitszeitEnde = new TimeSpan(14, 30, 0);
            tour.Pause = 30;
            tour.KilometerStandEnde = 1250;
            tour.BDTourAbgeschlossen = true;
            Assert.NotNull(zeit.SpeichereTour(tour.GetTourdaten()));
            // DayOfWeek counts Sunday as 0, so the array starts with So.
            var heute = new[] { "So", "Mo", "Di", "Mi", "Do", "Fr", "Sa" }[(int)DateTime.Today.DayOfWeek];
            // Any weekday other than today will do, and that row must stay empty.
            var anderer = heute == "Mo" ? "Di" : "Mo";

            Angemeldet();
            var bildschirm = Aktionen("tap buttonWocheneubersicht");
            foreach (var zeile in new[] { heute, "Summe" })
                Assert.Contains($"textViewWochenuebersicht{zeile}Stunden: TextView \"8\"\ntextViewWochenuebersicht{zeile}KM: TextView \"250\"\ntextViewWochenuebersicht{zeile}Kunden: TextView \"5\"\n", bildschirm);
            Assert.Contains($"textViewWochenuebersicht{anderer}Stunden: TextView \"-\"", bildschirm);

            // A date one week ahead makes the overview reload that week, where today's weekday has
            // no tour.
            bildschirm = Aktionen("tap textViewWochenuebersichtDatum", "date " + DateTime.Today.AddDays(7).ToString("yyyy-MM-dd"));
            Assert.Contains($"textViewWochenuebersicht{heute}KM: TextView \"-\"", bildschirm);
        }
    }
}
