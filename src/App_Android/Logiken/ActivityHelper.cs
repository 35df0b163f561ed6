/*
 * Static helpers for activities that share no state. One sizes a ListView to its full content. One
 * reads a stored photo's bytes from the folder given by FotoLogik.CreateDirectoryForPictures. One
 * shows a pause picker in five-minute steps, and one formats a TimeSpan as hours and minutes.
 */
using Android.App;
using Android.Widget;
using Android.Views;
using Shared_Logik;
using System;

namespace App_Android.Logiken
{
    static class ActivityHelper
    {
        /// <summary>
        /// Sets the list's height to the sum of every row's measured height plus the dividers
        /// between rows, so all rows fit without scrolling. Example: three rows of 50 px with 2 px
        /// dividers give 150 + 2 × 2 = 154.
        /// </summary>
        public static void SetListViewSize(ListView listView, BaseAdapter adapter)
        {
            var totalHeight = 0;

            for (int i = 0; i < adapter.Count; i++)
            {
                View singleItem = adapter.GetView(i, null, listView);

                // Measure(0, 0) passes MeasureSpec UNSPECIFIED on both axes, so each row reports
                // its natural size.
                singleItem.Measure(0, 0);

                totalHeight += singleItem.MeasuredHeight;
            }

            var layoutParams = listView.LayoutParameters;

            layoutParams.Height = totalHeight + (listView.DividerHeight * (adapter.Count - 1));

            listView.LayoutParameters = layoutParams;
        }

        public static byte[] GetFotoData(string filename)
        {
            var pathToImages = FotoLogik.CreateDirectoryForPictures();
            var image = new Java.IO.File(pathToImages, filename);

            // A missing file throws here; only the reader's underlying stream is used, so the
            // bytes are copied unchanged.
            using (var streamReader = new System.IO.StreamReader(image.Path))
            using (var memoryStream = new System.IO.MemoryStream())
            {
                streamReader.BaseStream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }

        public static void NumberPickerDialogPause(Activity activity, int textViewPauseId, Func<int?> getPause, Action<int?> setPause)
        {
            var pauseTextView = activity.FindViewById<TextView>(textViewPauseId);

            // Entry i shows i × 5 minutes, so 37 entries cover 0 to 180.
            var value = new string[37]; // 0 - 180
            for (int i = 0; i < value.Length; i++) value[i] = (i * 5).ToString();

            var picker = new NumberPicker(activity);
            picker.MinValue = 0;
            picker.MaxValue = value.Length - 1;
            picker.SetDisplayedValues(value);
            // Stored minutes map to an entry by integer division: 47 selects entry 9, shown as 45,
            // and null starts at 0.
            picker.Value = (getPause() ?? 0) / 5;

            var dialog = new AlertDialog.Builder(activity).SetView(picker);

            dialog.SetTitle("Pause in Minuten");

            dialog.SetNegativeButton(Resource.String.abbrechen, (s, a) => { });

            // Only OK writes back, through setPause and the TextView; cancelling leaves both
            // untouched.
            dialog.SetPositiveButton(Resource.String.ok, (s, a) =>
            {
                var newValue = picker.Value * 5;
                setPause(newValue);
                pauseTextView.Text = newValue.ToString();
            });

            dialog.Show();
        }

        public static string TimespanToString(TimeSpan? time)
        {
            // Formats through a DateTime built from the ticks, so only the time of day shows: 1 h
            // 30 m gives "01:30" and 25 h gives "01:00". A negative span throws.
            return time != null ? new DateTime(time.Value.Ticks).ToString("HH:mm") : string.Empty;
        }
    }
}
