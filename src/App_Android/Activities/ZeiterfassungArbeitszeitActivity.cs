namespace App_Android.Activities
{
    using System;

    using Android.App;
    using Android.Content.PM;
    using Android.OS;
    using Android.Views;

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
            RegisterTimePicker(Resource.Id.textViewZEArbeitsbeginnValue, () => AktuelleTour.ArbeitszeitBeginn, zeit => AktuelleTour.ArbeitszeitBeginn = zeit);
            RegisterTimePicker(Resource.Id.textViewZEArbeitsendeValue, () => AktuelleTour.ArbeitszeitEnde, zeit => AktuelleTour.ArbeitszeitEnde = zeit);

            RegisterPausePicker();
            HideKeyBoard();
        }

        protected override bool ValidiereDaten(bool fehlerausgabe = true)
        {
            // Only an entered end closes the working time; without one it stays open and step 1
            // offers it again.
            AktuelleTour.BDTourAbgeschlossen = AktuelleTour.ArbeitszeitEnde.HasValue;
            return PruefeErgebnis(AktuelleTour.IsValidArbeitszeit(ServiceZeit, ShowProgressDialog, CloseProgressDialog), fehlerausgabe);
        }
    }
}
