/*
 * Adds an activity extension that makes an image button start a ZXing camera scan and writes the
 * scanned text into an EditText of the same activity.
 */
using Android.App;
using Android.Widget;
using System;
using ZXing.Mobile;

namespace App_Android.Logiken
{
    static class BarcodeHelper
    {
        public static void RegisterBarcodeScanner(this Activity activity, int buttonId, int editTextId)
        {
            var buttonSelectCamera = activity.FindViewById<ImageButton>(buttonId);
            buttonSelectCamera.Click += async (sender, e) =>
            {
                MobileBarcodeScanner scanner = new MobileBarcodeScanner();
                // The click handler is async, so the UI thread stays free while the scanner
                // activity is open.
                var result = await scanner.Scan(activity, new MobileBarcodeScanningOptions());

                // A cancelled scan yields null and leaves the field unchanged.
                if (result != null)
                {
                    var edit = activity.FindViewById<EditText>(editTextId);
                    edit.Text = result.Text;
                }
            };
        }
    }
}
