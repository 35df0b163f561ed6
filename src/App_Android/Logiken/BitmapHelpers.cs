using Android.Graphics;

namespace App_Android.Logiken
{
    public static class BitmapHelpers
    {
        public static Bitmap LoadAndResizeBitmap(this string fileName, int width, int height)
        {
            // First we get the the dimensions of the file on disk
            BitmapFactory.Options options = new BitmapFactory.Options { InJustDecodeBounds = true };
            BitmapFactory.DecodeFile(fileName, options);

            // Next we calculate the ratio that we need to resize the image by
            // in order to fit the requested dimensions.
            int outHeight = options.OutHeight;
            int outWidth = options.OutWidth;
            int inSampleSize = 1;

            if (outHeight > height || outWidth > width)
            {
                // Integer division on the shorter side. Example: 4000x3000 against 1024x768 gives
                // 3000 / 768 = 3, and the decoder applies the power of two at or below that, which
                // is 2.
                inSampleSize = outWidth > outHeight
                                   ? outHeight / height
                                   : outWidth / width;
            }

            // Now we will load the image and have BitmapFactory resize it for us.
            options.InSampleSize = inSampleSize;
            options.InJustDecodeBounds = false;
            Bitmap resizedBitmap = BitmapFactory.DecodeFile(fileName, options);

            return resizedBitmap;
        }

        /// <summary>
        /// Decodes at full resolution, then scales proportionally and can rotate by 90°. The result
        /// is a new bitmap unless the early return applies.
        /// </summary>
        public static Bitmap LoadAndScaleBitmap(this string fileName, int width, int height, bool rotateNinetyDegrees = false)
        {
            // First we get the the dimensions of the file on disk
            BitmapFactory.Options options = new BitmapFactory.Options { InJustDecodeBounds = true };
            BitmapFactory.DecodeFile(fileName, options);

            options.InSampleSize = 1;
            options.InJustDecodeBounds = false;
            var loadedBitmap = BitmapFactory.DecodeFile(fileName, options);

            // Already small enough and no rotation requested: the decoded bitmap is returned as
            // is.
            if ((loadedBitmap.Width <= width && loadedBitmap.Height <= height) && !rotateNinetyDegrees)
                return loadedBitmap;

            float scaleWidth = 1;
            float scaleheight = 1;

            // Width is checked first, then the height after that factor, and only one factor is
            // used for both axes. Example: 2048x1536 with a 1024 limit gives 0.5, so 1024x768. A
            // limit of 0 or less skips that axis.
            if (loadedBitmap.Width > width && width > 0)
            {
                scaleWidth = width / (float)loadedBitmap.Width;
                scaleheight = scaleWidth;
            }
            if (loadedBitmap.Height * scaleheight > height && height > 0)
            {
                scaleheight = height / (float)loadedBitmap.Height;
                scaleWidth = scaleheight;
            }

            var matrix = new Matrix();
            matrix.PostScale(scaleWidth, scaleheight);

            if (rotateNinetyDegrees)
                matrix.PostRotate(90);

            var resizedBitmap = Bitmap.CreateBitmap(loadedBitmap, 0, 0, loadedBitmap.Width, loadedBitmap.Height, matrix, true);
            // The source is recycled once it has been copied into the scaled or rotated bitmap; an
            // unchanged one comes back as the source itself and stays.
            if (resizedBitmap != loadedBitmap)
                loadedBitmap.Recycle();

            return resizedBitmap;
        }
    }
}
