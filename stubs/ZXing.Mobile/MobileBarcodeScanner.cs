// Stand-in of ZXing.Net.Mobile's camera scanner for this app: Scan opens the device's camera and
// decodes the picture it sees with ZXing.Net (the real decoder) through SkiaSharp; null where the
// picture holds no code or the person goes back.
using System.Threading.Tasks;
using Android.Content;
using SkiaSharp;
using StandIn;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
    }

    public class MobileBarcodeScanner
    {
        public Task<Result> Scan(Context context, MobileBarcodeScanningOptions options)
        {
            var ergebnis = new TaskCompletionSource<Result>();
            var geraet = Geraet.Aktuell;
            geraet.OeffneFremdeApp("camera", "scanner", geraet.Oben, pfad => ergebnis.SetResult(pfad == null ? null : Dekodiere(pfad)));
            return ergebnis.Task;
        }

        static Result Dekodiere(string pfad)
        {
            using (var geladen = SKBitmap.Decode(pfad))
            using (var bild = geladen?.Copy(SKColorType.Bgra8888))
            {
                if (bild == null) return null;
                var quelle = new RGBLuminanceSource(bild.Bytes, bild.Width, bild.Height, RGBLuminanceSource.BitmapFormat.BGRA32);
                var leser = new BarcodeReaderGeneric { AutoRotate = true };
                leser.Options.TryHarder = true;
                return leser.Decode(quelle);
            }
        }
    }

    /// <summary>The scanner's resource ids, set by the app's Resource.UpdateIdValues.</summary>
    public class Resource
    {
        public class Id
        {
            public static int contentFrame;
        }

        public class Layout
        {
            public static int zxingscanneractivitylayout;
            public static int zxingscannerfragmentlayout;
        }
    }
}
