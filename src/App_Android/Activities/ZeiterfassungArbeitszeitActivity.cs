namespace App_Android.Activities
{
    using System;

    using Android.App;
    using Android.Content.PM;
    using Android.OS;
    using Android.Views;
    using Android.Widget;

    using App_Android.Fragments;
    using App_Android.Logiken;

    using Shared_Logik.Models;

    /// <summary>
    /// Working time (waiting, loading) of the signed-in employee on the running tour chosen in
    /// step 1: working start, pause and end. Saved, it returns to the main menu; saved with an
    /// end, the employee's working time on the tour is closed.
    /// </summary>
    [Activity(Label = "Arbeitszeit zur Tour", Theme = "@style/ActionBarTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.StateHidden)]
    public class ZeiterfassungArbeitszeitActivity : ZeiterfassungBaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ZeiterfassungArbeitszeit);
            RestoreObjectsFromIntent(null);

            RegisterNavigationButtons(Resource.Id.buttonZEArbeitszeitWeiter, typeof(MainActivity), true, true);
            RegisterDatePickerDatum();
            RegisterTimePicker(this, Resource.Id.textViewZEArbeitsbeginnValue, () => AktuelleTour.ArbeitszeitBeginn, zeit => AktuelleTour.ArbeitszeitBeginn = zeit);
            RegisterTimePicker(this, Resource.Id.textViewZEArbeitsendeValue, () => AktuelleTour.ArbeitszeitEnde, zeit => AktuelleTour.ArbeitszeitEnde = zeit);

            TextView pause = FindViewById<TextView>(Resource.Id.textViewZEPauseValue);
            pause.Text = AktuelleTour.PauseInMinuten.ToString();
            pause.Click += (sender, e) => ActivityHelper.NumberPickerDialogPause(this, Resource.Id.textViewZEPauseValue, () => AktuelleTour.Pause, wert => AktuelleTour.Pause = wert);
            HideKeyBoard();
        }

        protected override bool ValidiereDaten(bool fehlerausgabe = true)
        {
            // Only an entered end closes the working time; without one it stays open and step 1
            // offers it again.
            AktuelleTour.BDTourAbgeschlossen = AktuelleTour.ArbeitszeitEnde.HasValue;
            var result = AktuelleTour.IsValidArbeitszeit(ServiceZeit, ShowProgressDialog, CloseProgressDialog);
            if (fehlerausgabe && result != ErgebnisValidierung.OK)
                ShowAlert(MeldungValidierung(this, result));

            return result == ErgebnisValidierung.OK;
        }

        /// <summary>
        /// Shows the time in the text view; a tap opens the time picker on it. Steps 2 and 3 use
        /// it as well.
        /// </summary>
        internal static void RegisterTimePicker(Activity activity, int textViewId, Func<TimeSpan?> getZeit, Action<TimeSpan?> setZeit)
        {
            TextView zeitTextView = activity.FindViewById<TextView>(textViewId);
            zeitTextView.Text = ActivityHelper.TimespanToString(getZeit());
            zeitTextView.Click += (sender, e) =>
            {
                TimePickerFragment fragment = TimePickerFragment.NewInstance(zeit =>
                {
                    setZeit(zeit.TimeOfDay);
                    zeitTextView.Text = ActivityHelper.TimespanToString(zeit.TimeOfDay);
                }, () => getZeit().HasValue ? DateTime.Today.Add(getZeit().Value) : (DateTime?)null);
                fragment.Show(activity.FragmentManager, TimePickerFragment.TAG);
            };
        }

        /// <summary>
        /// The message for a result of IsValidArbeitszeit, IsValidSchritt2 or IsValidSchritt3. An
        /// unknown result gives the technical error text with the enum's number.
        /// </summary>
        internal static string MeldungValidierung(Activity activity, ErgebnisValidierung result)
        {
            int meldung;
            switch (result)
            {
                case ErgebnisValidierung.ArbeitszeitObjektFehlt:
                    meldung = Resource.String.alertValidierungArbeitszeitObjektFehlt;
                    break;
                case ErgebnisValidierung.ArbeitszeitDatumUngueltig:
                    meldung = Resource.String.alertValidierungArbeitszeitDatumUngueltig;
                    break;
                case ErgebnisValidierung.KeinArbeitszeitBeginn:
                    meldung = Resource.String.alertValidierungKeinArbeitszeitBeginn;
                    break;
                case ErgebnisValidierung.ArbeitszeitBeginnUngueltig:
                    meldung = Resource.String.alertValidierungArbeitszeitBeginnUngueltig;
                    break;
                case ErgebnisValidierung.ArbeitszeitKeineMitarbeiterID:
                    meldung = Resource.String.alertValidierungArbeitszeitKeineMitarbeiterID;
                    break;
                case ErgebnisValidierung.ArbeitszeitAnfangKleinerEnde:
                    meldung = Resource.String.alertValidierungArbeitszeitAnfangKleinerEnde;
                    break;
                case ErgebnisValidierung.ArbeitszeitEndeKleinerAnfang:
                    meldung = Resource.String.alertValidierungArbeitszeitEndeKleinerAnfang;
                    break;
                case ErgebnisValidierung.KeinDatumTourBeginn:
                    meldung = Resource.String.alertValidierungKeinDatumTourBeginn;
                    break;
                case ErgebnisValidierung.DatumTourBeginnUngueltig:
                    meldung = Resource.String.alertValidierungDatumTourBeginnUngueltig;
                    break;
                case ErgebnisValidierung.DatumTourBeginnKleinerArbeitszeitBeginn:
                    meldung = Resource.String.alertValidierungDatumTourBeginnKleinerArbeitszeitBeginn;
                    break;
                case ErgebnisValidierung.KeinKMTourBeginn:
                    meldung = Resource.String.alertValidierungKeinKMTourBeginn;
                    break;
                case ErgebnisValidierung.KMTourBeginnUngueltig:
                    meldung = Resource.String.alertValidierungKMTourBeginnUngueltig;
                    break;
                case ErgebnisValidierung.KundenanzahlUngueltig:
                    meldung = Resource.String.alertValidierungKundenanzahlUngueltig;
                    break;
                case ErgebnisValidierung.BeladefotoListeFehlt:
                    meldung = Resource.String.alertValidierungBeladefotoListeFehlt;
                    break;
                case ErgebnisValidierung.KeineBeladefotos:
                    meldung = Resource.String.alertValidierungKeineBeladefotos;
                    break;
                case ErgebnisValidierung.KeinArbeitszeitEnde:
                    meldung = Resource.String.alertValidierungKeinArbeitszeitEnde;
                    break;
                case ErgebnisValidierung.ArbeitszeitEndeUngueltig:
                    meldung = Resource.String.alertValidierungArbeitszeitEndeUngueltig;
                    break;
                case ErgebnisValidierung.KeinDatumTourEnde:
                    meldung = Resource.String.alertValidierungKeinDatumTourEnde;
                    break;
                case ErgebnisValidierung.DatumTourEndeUngueltig:
                    meldung = Resource.String.alertValidierungDatumTourEndeUngueltig;
                    break;
                case ErgebnisValidierung.DatumTourEndeGroesserArbeitszeitEnde:
                    meldung = Resource.String.alertValidierungDatumTourEndeGroesserArbeitszeitEnde;
                    break;
                case ErgebnisValidierung.DatumTourBeginnKleinerTourEnde:
                    meldung = Resource.String.alertValidierungDatumTourBeginnKleinerTourEnde;
                    break;
                case ErgebnisValidierung.DatumTourEndeKleinerTourBeginn:
                    meldung = Resource.String.alertValidierungDatumTourEndeKleinerTourBeginn;
                    break;
                case ErgebnisValidierung.KeinKMTourEnde:
                    meldung = Resource.String.alertValidierungKeinKMTourEnde;
                    break;
                case ErgebnisValidierung.KMTourEndeUngültig:
                    meldung = Resource.String.alertValidierungKMTourEndeUngültig;
                    break;
                case ErgebnisValidierung.KMTourEndeKleinerKMTourBeginn:
                    meldung = Resource.String.alertValidierungKMTourEndeKleinerKMTourBeginn;
                    break;
                default:
                    return string.Format("{0}: {1}", activity.Resources.GetString(Resource.String.Meldung_TechnischerFehler), (int)result);
            }
            return activity.Resources.GetString(meldung);
        }
    }
}
