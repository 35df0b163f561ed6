// Stand-in of the Android API for this app: Android.Graphics's Bitmap, BitmapFactory and Matrix,
// handed on to SkiaSharp.
using System;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public sealed class Bitmap : Java.Lang.Object
    {
        internal SKBitmap Skia { get; private set; }

        internal Bitmap(SKBitmap skia)
        {
            Skia = skia;
            Width = skia.Width;
            Height = skia.Height;
        }

        /// <summary>As on Android, the size stays readable after Recycle.</summary>
        public int Width { get; }

        public int Height { get; }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            // After Recycle this throws a NullReferenceException, while Android throws an
            // IllegalStateException for a recycled bitmap.
            return Skia.Encode(stream, format.Format, quality);
        }

        public void Recycle()
        {
            Skia?.Dispose();
            Skia = null;
        }

        /// <summary>As Android: the source rectangle drawn through the matrix into a bitmap of the mapped bounds.</summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            var matrix = m?.Skia ?? SKMatrix.Identity;
            if (x == 0 && y == 0 && width == source.Width && height == source.Height && matrix.IsIdentity)
                return source;
            var ziel = new SKRect(0, 0, width, height);
            var grenzen = matrix.MapRect(ziel);
            var bitmap = new SKBitmap((int)Math.Round(grenzen.Width), (int)Math.Round(grenzen.Height));
            using (var leinwand = new SKCanvas(bitmap))
            using (var bild = SKImage.FromBitmap(source.Skia))
            {
                leinwand.Translate(-grenzen.Left, -grenzen.Top);
                leinwand.Concat(matrix);
                var abtastung = filter ? new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Linear) : new SKSamplingOptions(SKFilterMode.Nearest);
                leinwand.DrawImage(bild, new SKRect(x, y, x + width, y + height), ziel, abtastung, null);
            }
            return new Bitmap(bitmap);
        }

        /// <summary>The device's camera writing what it sees as a JPEG file.</summary>
        internal static void SpeichereAlsJpeg(string quelle, string ziel)
        {
            using (var bitmap = SKBitmap.Decode(quelle) ?? throw new IOException(quelle + " is not a picture"))
            using (var datei = File.Create(ziel))
                bitmap.Encode(datei, SKEncodedImageFormat.Jpeg, 95);
        }

        public sealed class CompressFormat : Java.Lang.Object
        {
            internal SKEncodedImageFormat Format { get; private set; }

            public static CompressFormat Jpeg { get; } = new CompressFormat { Format = SKEncodedImageFormat.Jpeg };
        }
    }

    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }

            public int InSampleSize { get; set; }

            public int OutWidth { get; set; }

            public int OutHeight { get; set; }
        }

        /// <summary>
        /// Null where the file holds no picture. InJustDecodeBounds reads only the size;
        /// InSampleSize shrinks by the power of two at or below it.
        /// </summary>
        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            // A null opts throws a NullReferenceException here, while Android's DecodeFile accepts
            // null and decodes at full size.
            opts.OutWidth = opts.OutHeight = -1;
            using (var codec = File.Exists(pathName) ? SKCodec.Create(pathName) : null)
            {
                if (codec == null) return null;
                opts.OutWidth = codec.Info.Width;
                opts.OutHeight = codec.Info.Height;
                if (opts.InJustDecodeBounds) return null;
                var bitmap = SKBitmap.Decode(codec);
                int teiler = 1;
                while (teiler * 2 <= opts.InSampleSize) teiler *= 2;
                if (teiler > 1)
                {
                    var klein = bitmap.Resize(new SKSizeI(bitmap.Width / teiler, bitmap.Height / teiler), new SKSamplingOptions(SKFilterMode.Linear));
                    bitmap.Dispose();
                    bitmap = klein;
                }
                opts.OutWidth = bitmap.Width;
                opts.OutHeight = bitmap.Height;
                return new Bitmap(bitmap);
            }
        }
    }

    public class Matrix : Java.Lang.Object
    {
        internal SKMatrix Skia { get; private set; } = SKMatrix.Identity;

        public bool PostScale(float sx, float sy)
        {
            Skia = Skia.PostConcat(SKMatrix.CreateScale(sx, sy));
            return true;
        }

        public bool PostRotate(float degrees)
        {
            Skia = Skia.PostConcat(SKMatrix.CreateRotationDegrees(degrees));
            return true;
        }
    }
}
