using System;
using System.IO;
using System.Runtime.InteropServices;
using SkiaSharp;
using StandIn;
using Xunit;
using ZXing;
using ZXing.Common;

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

        /// <summary>
        /// A picture for the device's camera or gallery, in the data folder: plain grey, or the
        /// given text as a CODE 128 barcode.
        /// </summary>
        protected string Bild(string name, int breite, int hoehe, string barcode = null)
        {
            using var bitmap = new SKBitmap(new SKImageInfo(breite, hoehe, SKColorType.Bgra8888, SKAlphaType.Premul));
            bitmap.Erase(SKColors.LightGray);
            if (barcode != null)
            {
                var pixel = new BarcodeWriterPixelData { Format = BarcodeFormat.CODE_128, Options = new EncodingOptions { Width = breite, Height = hoehe, Margin = 20 } }.Write(barcode);
                Marshal.Copy(pixel.Pixels, 0, bitmap.GetPixels(), pixel.Pixels.Length);
            }
            var pfad = Path.Combine(Datenordner, name);
            using (var datei = File.Create(pfad))
                bitmap.Encode(datei, SKEncodedImageFormat.Jpeg, 90);
            return pfad;
        }

        public void Dispose()
        {
            Server.Dispose();
            try { Directory.Delete(Datenordner, true); } catch (IOException) { }
        }
    }
}
