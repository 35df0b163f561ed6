/*
 * Runs the fuelling and complaint screens on the device and checks what reaches the server.
 * Fuelling starts from a seeded earlier fuelling. The complaint flow feeds the camera with
 * pictures made by Bild: a plain photo and a CODE 128 barcode. Moving the stored photo file away
 * and back tests a failed save and its retry.
 */
using System;
using System.IO;
using System.Linq;
using Shared_Logik.Models;
using Shared_Logik.Services;
using SkiaSharp;
using Xunit;

namespace App.Tests
{
    public class TankenReklamationGeraetTests : GeraetTest
    {
        [Fact]
        public void BetankungZeigtLetztenStandUndVerbrauchUndWirdGespeichert()
        {
            // The earlier fuelling of vehicle 2 at 12000 km is the reading the screen shows and
            // uses for consumption.
            Server.Daten.BDTanken.Add(new BD_Tanken { Id = 900, Fuhrpark_Id = 2, KM_Stand_Betankung = 12000, Liter = 50, Zeitstempel = DateTime.Today.AddDays(-7) });
            Angemeldet();
            var bildschirm = Aktionen("tap buttonTanken", "type tankenautocomplete HH", "select tankenautocomplete 1",
                "type tankenkmStand 12650", "tap tankenMenuButton");
            Assert.Contains("tankenkmStandLetzteBetankung: TextView \"12000 km\"", bildschirm);
            Assert.Contains("dialog: AlertDialog \"Bitte die getankten Liter eingeben.\"", bildschirm);

            // Comma and dot both count, the last one as the decimal separator.
            Assert.Contains("tankendurchschnittVerbrauch: TextView \"189,9 Liter\"", Aktionen("yes", "type tankenliter 1.234,5"));
            // The distance is 12650 - 12000 = 650 km. With 1.234,5 read as 1234.5 l this gives
            // about 189.9 per 100 km, and 45.05 l gives about 6.9.
            Assert.Contains("tankendurchschnittVerbrauch: TextView \"6,9 Liter\"", Aktionen("type tankenliter 45,05"));

            Assert.Contains("== MainActivity", Aktionen("tap tankenMenuButton"));
            var gespeichert = Server.Daten.BDTanken.Last();
            // The saved row keeps 12000 as the last fuelling's km reading.
            Assert.Equal((2, 12650, 45.05m, 12000), (gespeichert.Fuhrpark_Id, gespeichert.KM_Stand_Betankung, gespeichert.Liter, gespeichert.KM_Stand_Letzte_Betankung.Value));
        }

        [Fact]
        public void ReklamationMitKamerafotoUndGescanntemLieferscheinWirdGespeichert()
        {
            // A complaint belongs to the employee's open tour.
            var zeit = ServiceManager.GetZeiterfassungService(Server.Angemeldet());
            // The complaint is tied to this tour's id when it is saved.
            var tour = zeit.SpeichereTour(ServerTests.NeueTour(zeit, zeit.DateTimeNow, 1, 1, 1).GetTourdaten());
            Angemeldet();
            // The 4000 by 3000 photo and the 600 by 200 barcode picture go through the camera. The
            // barcode decodes to LS-4711 and fills the delivery note field.
            var bildschirm = Aktionen("tap buttonReklamation", "camera " + Bild("foto.jpg", 4000, 3000), "tap reklamationAnpassenLinkeButton",
                "camera " + Bild("barcode.jpg", 600, 200, "LS-4711"), "tap reklamationAnpassenLieferscheinButton", "tap reklamationAnpassenMenueButton");
            Assert.Contains("reklamationAnpassenLieferscheinnummer: EditText \"LS-4711\"", bildschirm);
            Assert.Contains("dialog: AlertDialog \"Bitte eine Beschreibung eingeben.\"", bildschirm);

            // A photo that can't be read at saving fails the save, and a second try goes through.
            var datei = Directory.GetFiles(Path.Combine(Datenordner, "sdcard", "Pictures"), "Reklamation_*", SearchOption.AllDirectories).Single();
            // The stored photo must be exactly one file; while it is moved away, the save cannot
            // read it.
            File.Move(datei, datei + ".weg");
            Assert.Contains("dialog: AlertDialog \"Die Daten konnten nicht gespeichert werden.\"", Aktionen("yes", "type reklamationAnpassenBeschreibung Karton eingedrückt", "tap reklamationAnpassenMenueButton"));
            File.Move(datei + ".weg", datei);
            Assert.Contains("== MainActivity", Aktionen("yes", "tap reklamationAnpassenMenueButton"));
            var reklamation = Server.Daten.BDReklamationen.Single();
            Assert.Equal(("Karton eingedrückt", "LS-4711", tour.Tour.Id), (reklamation.Beschreibung, reklamation.Lieferscheinnummer, reklamation.BD_Touren_Id));
            using var foto = SKBitmap.Decode(Server.Daten.Reklamationsfotos[reklamation.Fotoname].FileData);
            // The 4000 by 3000 photo reaches the server as 1024 by 768, which keeps the 4:3 shape.
            Assert.Equal((1024, 768), (foto.Width, foto.Height));
        }
    }
}
