/*
 * Shows a 24-hour time picker dialog and passes the chosen time to a caller-supplied handler. The
 * starting value comes from a caller-supplied provider, or else now. NewInstance stores both
 * delegates before the fragment is shown. OnTimeSet joins the picked hour and minute with the date
 * that GetDateTime yields.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using System;

namespace App_Android.Fragments
{
    class TimePickerFragment : DialogFragment, TimePickerDialog.IOnTimeSetListener
    {
        public static readonly string TAG = "X:" + typeof(TimePickerDialog).Name.ToUpper();
        /// <summary>
        /// Starts as an empty delegate, so a fragment built without NewInstance ignores the
        /// selection instead of failing.
        /// </summary>
        private Action<DateTime> _timeSelectedHandler = delegate { };
        private Func<DateTime?> _aktuelleZeit = null;

        public static TimePickerFragment NewInstance(Action<DateTime> onTimeSelected, Func<DateTime?> aktuelleZeit)
        {
            var fragment = new TimePickerFragment();
            fragment._timeSelectedHandler = onTimeSelected;
            fragment._aktuelleZeit = aktuelleZeit;
            return fragment;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            DateTime currently = GetDateTime();

            // The final true selects 24-hour mode.
            TimePickerDialog dialog = new TimePickerDialog(Activity, this, currently.Hour, currently.Minute, true);

            return dialog;
        }

        public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
        {
            var date = GetDateTime();
            // The day comes from the provider, or today, and seconds are zeroed. For example, a
            // provider value at 08:15 with 17:40 picked yields that same day at 17:40:00.
            var time = new DateTime(date.Year, date.Month, date.Day, hourOfDay, minute, 0);
            _timeSelectedHandler(time);
        }

        private DateTime GetDateTime()
        {
            DateTime date = new DateTime(DateTime.Today.Ticks, DateTimeKind.Unspecified);
            date = date.AddTicks(DateTime.Now.TimeOfDay.Ticks);

            if (_aktuelleZeit != null)
                date = _aktuelleZeit() ?? date;

            return date;
        }
    }
}
