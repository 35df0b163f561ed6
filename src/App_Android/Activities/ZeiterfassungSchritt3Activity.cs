namespace App_Android.Activities
{
    using Android.App;
    using Android.Content.PM;
    using Android.OS;
    using Android.Views;
    using Android.Widget;


    using Shared_Logik.Models;

    /// <summary>
    /// The tour's end: tour end, working end, pause, km at end and the day's kilometres. Saving
    /// closes the tour and returns to the main menu.
    /// </summary>
    [Activity(Label = "Tourende", Theme = "@style/ActionBarTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.StateHidden)]
    public class ZeiterfassungSchritt3Activity : ZeiterfassungBaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ZeiterfassungSchritt3);
            RestoreObjectsFromIntent(null);

            RegisterNavigationButtons(Resource.Id.buttonZESchritt3Weiter, typeof(MainActivity), true, true);
            RegisterDatePickerDatum();
            RegisterTimePicker(Resource.Id.textViewZETourendeValue, () => AktuelleTour.TourEnde, zeit => AktuelleTour.TourEnde = zeit);
            RegisterTimePicker(Resource.Id.textViewZEArbeitsendeValue, () => AktuelleTour.ArbeitszeitEnde, zeit => AktuelleTour.ArbeitszeitEnde = zeit);

            RegisterPausePicker();

            RegisterKilometer();
            HideKeyBoard();
        }

        private void RegisterKilometer()
        {
            var kmTourende = FindViewById<EditText>(Resource.Id.editTextZEKMTourende);
            var tageskilometer = FindViewById<TextView>(Resource.Id.textViewZETageskilometerValue);
            kmTourende.Text = AktuelleTour.KilometerStandEnde?.ToString();
            tageskilometer.Text = AktuelleTour.KilometerTour.ToString();
            // Empty or non-numeric input clears the reading, so the check reports it missing.
            kmTourende.AfterTextChanged += (s, e) =>
            {
                int wert;
                AktuelleTour.KilometerStandEnde = int.TryParse(kmTourende.Text, out wert) ? wert : (int?)null;
                tageskilometer.Text = AktuelleTour.KilometerTour.ToString();
            };
        }

        protected override bool ValidiereDaten(bool fehlerausgabe = true)
        {
            // Saving from this step closes the tour.
            AktuelleTour.BDTourAbgeschlossen = true;
            return PruefeErgebnis(AktuelleTour.IsValidSchritt3(ServiceZeit, ShowProgressDialog, CloseProgressDialog), fehlerausgabe);
        }
    }
}
