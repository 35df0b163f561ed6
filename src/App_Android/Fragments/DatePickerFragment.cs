/*
 * Shows a date picker dialog and passes the chosen date to a caller-supplied handler. The starting
 * value comes from a caller-supplied provider, or else today at the current time of day.
 * NewInstance stores both delegates in fields before the fragment is shown. OnCreateDialog reads
 * the start value through GetDateTime and registers the fragment itself as listener, so the result
 * arrives in OnDateSet.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using System;

namespace App_Android.Fragments
{
    class DatePickerFragment : DialogFragment, DatePickerDialog.IOnDateSetListener
    {
        public static readonly string TAG = "X:" + typeof(DatePickerFragment).Name.ToUpper();
        /// <summary>
        /// Starts as an empty delegate, so a fragment built without NewInstance, such as one the
        /// system re-creates, ignores the selection instead of failing.
        /// </summary>
        private Action<DateTime> _dateSelectedHandler = delegate { };
        private Func<DateTime?> _aktuellesDatum = null;

        public static DatePickerFragment NewInstance(Action<DateTime> onDateSelected, Func<DateTime?> aktuellesDatum)
        {
            var fragment = new DatePickerFragment();
            fragment._dateSelectedHandler = onDateSelected;
            fragment._aktuellesDatum = aktuellesDatum;
            return fragment;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            DateTime currently = GetDateTime();

            // Android expects months 0 to 11, so a December value (12) is passed as 11.
            DatePickerDialog dialog = new DatePickerDialog(Activity, this, currently.Year, currently.Month - 1, currently.Day);

            return dialog;
        }

        public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            // Monat Januar = 0 ; Dezember = 11
            var selectedDate = new DateTime(year, monthOfYear + 1, dayOfMonth);
            // The handler gets the picked day at midnight, because no time of day is carried over.
            _dateSelectedHandler(selectedDate);
        }

        private DateTime GetDateTime()
        {
            // Today's date plus the current time of day, with kind Unspecified; a non-null
            // provider result replaces it entirely.
            DateTime date = new DateTime(DateTime.Today.Ticks, DateTimeKind.Unspecified);
            date = date.AddTicks(DateTime.Now.TimeOfDay.Ticks);

            if (_aktuellesDatum != null)
                date = _aktuellesDatum() ?? date;

            return date;
        }
    }
}
